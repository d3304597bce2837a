/*
 * Chooses how the executable runs from its first argument, compared case-insensitively. With no
 * arguments it runs as a Windows service; /d or -d runs Main.Start in the console; /i or -i and /u
 * or -u install or uninstall through the assembly's own installers. Any other first argument does
 * nothing and the process exits. Later arguments are never read.
 */
using Cyvivia.SOA.Framework.Common;
using Cyvivia.SOA.Framework.Server;
using System;
using System.Resources;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Configuration.Install;
using System.Collections;

namespace Cyvivia.ConfigService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                // ServiceBase.Run blocks until the service stops, with the service control manager
                // driving CyviviaApplicationService.
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[]
                {
                    new CyviviaApplicationService()
                };
                ServiceBase.Run(ServicesToRun);
            }
            else if (args[0].ToLower() == "/d" || args[0].ToLower() == "-d")
            {
                Cyvivia.ConfigService.Main.Start();
                // Main.Start returns after starting the host, so this loop keeps the console
                // process alive until it is killed.
                while (true)
                {
                    Thread.Sleep(1000);
                }
            }
            else if (args[0].ToLower() == "/i" || args[0].ToLower() == "-i")
            {
                // Installs through the assembly's own installers; a failure prints its message and ends
                // with exit code 1.
                try
                {
                    // An empty command line gives the installers no extra options.
                    string[] cmdline = new string[] { };
                    string exe = Assembly.GetExecutingAssembly().Location;
                    TransactedInstaller transactedInstaller = new TransactedInstaller();
                    AssemblyInstaller assemblyInstaller = new AssemblyInstaller(exe, cmdline);
                    transactedInstaller.Installers.Add(assemblyInstaller);
                    // The TransactedInstaller rolls the install back if any installer fails.
                    transactedInstaller.Install(new Hashtable());
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    Environment.ExitCode = 1;
                }
            }
            else if (args[0].ToLower() == "/u" || args[0].ToLower() == "-u")
            {
                // Uninstall passes a null saved state; a failure likewise prints its message and ends
                // with exit code 1.
                try
                {
                    string[] cmdline = new string[] { };
                    string exe = Assembly.GetExecutingAssembly().Location;
                    TransactedInstaller transactedInstaller = new TransactedInstaller();
                    AssemblyInstaller assemblyInstaller = new AssemblyInstaller(exe, cmdline);
                    transactedInstaller.Installers.Add(assemblyInstaller);
                    transactedInstaller.Uninstall(null);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    Environment.ExitCode = 1;
                }
            }
        }
    }
}
