// Stand-in for IIS: starts the ASP.NET app domain for a web root and keeps it serving.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web.Hosting;

namespace WebHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("Usage: mono WebHost.exe <webRoot> [port]");
                return 2;
            }
            string webRoot = Path.GetFullPath(args[0]);
            string port = args.Length > 1 ? args[1] : "5000";
            // Only loopback over plain HTTP is served, unlike IIS, which listens on every binding
            // the site lists.
            string prefix = "http://127.0.0.1:" + int.Parse(port) + "/";
            CopySelfToBin(webRoot);

            bool announced = false;
            while (true)
            {
                // The app always runs at virtual root "/", never under a subpath as an IIS
                // application can.
                var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", webRoot);
                host.Start(prefix);
                if (!announced)
                {
                    Console.WriteLine("Listening on " + prefix);
                    announced = true;
                }
                // ASP.NET unloads its app domain when bin or Web.config changes; then start a fresh one.
                while (IsAlive(host))
                {
                    Thread.Sleep(1000);
                }
                Console.WriteLine("Application domain unloaded, restarting");
            }
        }

        static bool IsAlive(Host host)
        {
            try
            {
                return host.IsAlive();
            }
            catch (Exception)
            {
                return false;
            }
        }

        // The ASP.NET app domain loads the Host type from <webRoot>/bin.
        static void CopySelfToBin(string webRoot)
        {
            string bin = Path.Combine(webRoot, "bin");
            Directory.CreateDirectory(bin);
            string exe = Assembly.GetExecutingAssembly().Location;
            foreach (string source in new[] { exe, Path.ChangeExtension(exe, ".pdb") })
            {
                string target = Path.Combine(bin, Path.GetFileName(source));
                if (File.Exists(source) && Path.GetFullPath(source) != Path.GetFullPath(target))
                {
                    File.Copy(source, target, true);
                }
            }
        }
    }
}
