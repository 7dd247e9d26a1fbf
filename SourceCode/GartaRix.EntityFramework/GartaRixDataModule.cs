/*
 * ABP module for the Entity Framework layer: once its two dependency modules are set up, it turns
 * off EF database initialization for GartaRixDbContext, uses the connection string named Default,
 * and registers this assembly's classes by convention.
 */
using System.Data.Entity;
using System.Reflection;
using Abp.EntityFramework;
using Abp.Modules;
using CalrivexZero;
using GartaRix.EF;
namespace GartaRix
{
    [DependsOn(typeof(CalrivexZeroEfModule), typeof(GartaRixCoreModule))]
    public class GartaRixDataModule : AbpModule
    {
        public override void PreInitialize()
        {
            Database.SetInitializer<GartaRixDbContext>(null);

            Configuration.DefaultNameOrConnectionString = "Default";
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(Assembly.GetExecutingAssembly());
        }
    }
}
