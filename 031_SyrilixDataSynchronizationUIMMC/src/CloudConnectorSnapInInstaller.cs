/*
 * Lets installer tools such as InstallUtil register this assembly's snap-in with MMC.
 */
using Microsoft.ManagementConsole;
using System.ComponentModel;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    [RunInstaller(true)]
    public class CloudConnectorSnapInInstaller : SnapInInstaller
    {
        public CloudConnectorSnapInInstaller()
        { }
    }
}
