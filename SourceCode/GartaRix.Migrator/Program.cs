/*
 * Console entry point for database work. Without special arguments it boots ABP from a module that
 * depends only on the data module, then resolves the host migrator and runs it. Given "-target
 * file", it skips ABP and writes the current EF model into that resource file's Target entry.
 * Returns 0 on success and 1 after printing any exception.
 */
using System;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.IO.Compression;
using System.Xml;
using Abp;
using Abp.Modules;
using GartaRix.EF;
using GartaRix.Migrations;

namespace GartaRix.Migrator
{
    [DependsOn(typeof(GartaRixDataModule))]
    public class GartaRixMigratorModule : AbpModule
    {
    }

    public static class Program
    {
        /// <summary>
        /// 创建或升级宿主数据库并初始化数据；-target 文件：写出迁移的 Target 资源（模型变化后）
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                // Needs exactly two arguments. "-target" with any other count falls through to a
                // normal migration.
                if (args.Length == 2 && args[0] == "-target")
                {
                    WriteTarget(args[1]);
                    return 0;
                }
                using (var bootstrapper = AbpBootstrapper.Create<GartaRixMigratorModule>())
                {
                    bootstrapper.Initialize();
                    var migrator = bootstrapper.IocManager.Resolve<CalrivexDbMigrator>();
                    migrator.CreateOrMigrateForHost();
                    // Releasing hands the migrator back to Windsor, so its transient dependencies
                    // are cleaned up before the bootstrapper is disposed.
                    bootstrapper.IocManager.Release(migrator);
                }
                Console.WriteLine("HOST database migration completed.");
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("An error occured during migration of host database:");
                Console.Error.WriteLine(ex);
                return 1;
            }
        }

        private static void WriteTarget(string resxPath)
        {
            string target;
            using (var context = new GartaRixDbContext())
            using (var stream = new MemoryStream())
            {
                // This inner using closes the XML and GZip writers before ToArray, which flushes
                // the gzip footer into the stream. Reading the stream earlier would give a
                // truncated blob.
                using (var gzip = new GZipStream(stream, CompressionMode.Compress))
                using (var writer = XmlWriter.Create(gzip, new XmlWriterSettings { Indent = true }))
                {
                    EdmxWriter.WriteEdmx(context, writer);
                }
                target = Convert.ToBase64String(stream.ToArray());
            }
            var resx = File.ReadAllText(resxPath);
            // Takes the first <value> after name="Target" and replaces everything up to the next
            // </value>. If the file has no Target entry, IndexOf receives -1 as its start, throws,
            // and Main returns 1.
            var start = resx.IndexOf("<value>", resx.IndexOf("name=\"Target\"")) + "<value>".Length;
            File.WriteAllText(resxPath, resx.Substring(0, start) + target + resx.Substring(resx.IndexOf("</value>", start)));
        }
    }
}
