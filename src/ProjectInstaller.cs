/*
 * Describes the service for installation: the process runs as LocalSystem, and the service is
 * named by CyviviaApplicationService.Name and starts automatically at boot.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Cyvivia.ConfigService
{
    /// <summary>
    /// 服务安装：/i 与 /u 通过反射找到它
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller() { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller() { ServiceName = CyviviaApplicationService.Name, StartType = ServiceStartMode.Automatic });
        }
    }
}
