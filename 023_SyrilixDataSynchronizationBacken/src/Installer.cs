/*
 * Registers the service with install tools, which find it through RunInstaller(true). One
 * installer makes the hosting process run as LocalSystem. The other sets the service name, display
 * name and manual start type, and both are added to Installers.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Syrilix.Data.Synchronization.BackendService {
    [RunInstaller(true)]
    public class Installer : global::System.Configuration.Install.Installer {
        public Installer() {
            var serviceProcessInstaller = new ServiceProcessInstaller();
            var serviceInstaller = new ServiceInstaller();

            // Service will run under system account.
            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            // Credentials are left null because the built-in LocalSystem account needs none.
            serviceProcessInstaller.Username = null;
            serviceProcessInstaller.Password = null;

            // Service will have Manual start type.
            serviceInstaller.DisplayName = "Syrilix Cloud Connector Service";
            serviceInstaller.StartType = ServiceStartMode.Manual;

            serviceInstaller.ServiceName = "Layer2CloudConnectorBackendService";

            // Add installers to collection. Order is not important.
            Installers.Add(serviceProcessInstaller);
            Installers.Add(serviceInstaller);
        }
    }
}
