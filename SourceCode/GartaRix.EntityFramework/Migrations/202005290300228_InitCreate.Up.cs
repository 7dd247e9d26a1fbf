namespace GartaRix.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class InitCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "wechat01_012345.SysConfigGroups",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: false),
                        IsSys = c.Int(nullable: false),
                        Name = c.String(maxLength: 32),
                        Icon = c.String(maxLength: 50),
                        Color = c.String(maxLength: 50)
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "wechat01_012345.SysConfigs",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        GroupName = c.String(maxLength: 32),
                        GroupValue = c.String(maxLength: 50),
                        Name = c.String(nullable: false, maxLength: 50),
                        Value = c.String(nullable: false, maxLength: 50),
                        Icon = c.String(nullable: false, maxLength: 100),
                        Remark = c.String(nullable: false, maxLength: 100),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleteId = c.Long(),
                        DeleteTime = c.DateTime(),
                        EditTime = c.DateTime(),
                        EditId = c.Long(),
                        CreateTime = c.DateTime(nullable: false),
                        CreateId = c.Long()
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "wechat01_012345.SysLogs",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        TenantId = c.Int(),
                        UserName = c.String(nullable: false, maxLength: 96),
                        LogContent = c.String(),
                        Remark = c.String(maxLength: 512),
                        Ip = c.String(maxLength: 250),
                        Client = c.String(maxLength: 512),
                        HttpMethod = c.String(maxLength: 96),
                        LogType = c.Byte(nullable: false),
                        CreateTime = c.DateTime(nullable: false),
                        CreateId = c.Long()
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "wechat01_012345.SysTasks",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(nullable: false),
                        UserId = c.Long(),
                        Name = c.String(),
                        Url = c.String(maxLength: 256),
                        Header = c.String(),
                        Cron = c.String(maxLength: 256),
                        Remark = c.String(),
                        Parameters = c.String(maxLength: 1024),
                        Last = c.DateTime(nullable: false),
                        RunMode = c.Int(nullable: false),
                        ClientIp = c.String(maxLength: 64),
                        ClientName = c.String(maxLength: 128),
                        BrowserInfo = c.String(maxLength: 512),
                        Error = c.String(maxLength: 2000),
                        EditId = c.Long(),
                        EditTenantId = c.Int(),
                        CustomData = c.String(maxLength: 2000),
                        Duration = c.Int(nullable: false)
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "wechat01_012345.SysTenants",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TenantName = c.String(maxLength: 50),
                        TenantCode = c.String(maxLength: 50),
                        DbType = c.String(maxLength: 50),
                        Domain = c.String(maxLength: 100),
                        Address = c.String(maxLength: 200),
                        ConnectionString = c.String(maxLength: 500),
                        LogoUrl = c.String(maxLength: 500),
                        Description = c.String(maxLength: 500),
                        Remark = c.String(maxLength: 500),
                        Settings = c.String(),
                        CreateTime = c.DateTime(nullable: false),
                        CreateId = c.Long()
                    })
                .PrimaryKey(t => t.Id);
            
            CreateGartaRixTables();
        }
    }
}
