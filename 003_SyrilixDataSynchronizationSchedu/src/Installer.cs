/*
 * Registers the scheduler as a Windows service for install tools. The process runs under the
 * LocalSystem account without credentials, and the service installs with manual start.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Syrilix.Data.Synchronization.Scheduler
{
    [RunInstaller(true)]

    public class Installer : global::System.Configuration.Install.Installer
    {
        public Installer() : base()
        {
            var process = new ServiceProcessInstaller();
            var service = new ServiceInstaller();

            process.Account = ServiceAccount.LocalSystem;
            process.Username = null;
            process.Password = null;

            service.DisplayName = "Syrilix Cloud Connector Scheduler";
            service.StartType = ServiceStartMode.Manual;
            // ServiceName is the key used to control the service. DisplayName is only the label
            // that is shown.
            service.ServiceName = "Layer2CloudConnectorScheduler";
            
            Installers.Add(process);
            Installers.Add(service);
        }
    }
}
