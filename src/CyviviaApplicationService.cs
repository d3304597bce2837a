/*
 * Windows service whose start and stop callbacks only forward to Main.Start and Main.Stop, with no
 * other work of their own.
 */
using System.ServiceProcess;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// Windows服务：启动时开启http监听，停止时关闭
    /// </summary>
    public class CyviviaApplicationService : ServiceBase
    {
        /// <summary>
        /// ProjectInstaller registers the service under this same constant, so a change here
        /// renames both.
        /// </summary>
        public const string Name = "Cyvivia.ConfigService";

        public CyviviaApplicationService()
        {
            ServiceName = Name;
        }

        protected override void OnStart(string[] args)
        {
            Main.Start();
        }

        protected override void OnStop()
        {
            Main.Stop();
        }
    }
}
