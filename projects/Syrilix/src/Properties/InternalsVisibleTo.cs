using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BackEnd.Tests")]
[assembly: InternalsVisibleTo("Syrilix.Data.Synchronization.UI.MMC")]
[assembly: InternalsVisibleTo("Syrilix.UnitTests.Common")]
[assembly: InternalsVisibleTo("Syrilix.Data.Synchronization.MainSystem.Test")]
[assembly: InternalsVisibleTo("Syrilix.Data.Synchronization.Api.Common.Test")]
[assembly: InternalsVisibleTo("Syrilix.SharePoint.Provider.Test")]
[assembly: InternalsVisibleTo("Syrilix.Data.Synchronization.Scheduler")]
