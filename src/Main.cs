/*
 * Starts and stops the service's HTTP host. Start initializes Cat monitoring from app settings,
 * launches a background task that loads update times and the environment type through Comm, calls
 * MapArea.RegisterMapArea, and starts the WebApp either on the bare port or on a URL built from a
 * configured domain.
 */
using System;
using System.Configuration;
using System.Configuration.Install;
using System.Net.Sockets;
using System.Web.Http;
using Cyvivia.SOA.Framework.Server;
using Cyvivia.Common;

namespace Cyvivia.ConfigService
{
	public class Main
	{
        public static LogInfoWriter LogInfo = LogInfoWriter.GetInstance("Info");
        /// <summary>
        /// Parsed when the type initializes, so a missing or non-numeric Port setting fails before
        /// Start runs.
        /// </summary>
        private static readonly int Port = int.Parse(ConfigurationManager.AppSettings["Port"]);
        private static WebApp app;
        public static void Start()
        {
            Performance.Cat.CatConfig.Init(ConfigurationManager.AppSettings["CatDomain"], Convert.ToBoolean(ConfigurationManager.AppSettings["CatEnable"]), ConfigurationManager.AppSettings["CatServer"], 100000, 1);
            // Start does not wait for this task, so the server may begin listening before these
            // loads finish.
            System.Threading.Tasks.Task.Run(() =>
            {
                Comm.GetLastUpdateTimeFromDB();
                Comm.GetFileLastUpdateTimeFromDB();
                Comm.SetEnvironmentType();
            });
            
            Main.LogInfo.Info("Start http port:" + Port);
            app = new WebApp();
            MapArea.RegisterMapArea();
            string domainName = ConfigurationManager.AppSettings["ConfigServiceDomain"];
            if (string.IsNullOrEmpty(domainName))
            {
                app.Start(Port);
            }
            else
            {
                Microsoft.Owin.Hosting.StartOptions options = new Microsoft.Owin.Hosting.StartOptions();
                options.Urls.Add("http://" + domainName + ":" + Port);
                options.Port = Port;
                app.Start(0, "", options);
            }
        }

        public static void Stop()
        {
            app.Stop();
            Main.LogInfo.Info("service stop " + Port);
        }
    }
}
