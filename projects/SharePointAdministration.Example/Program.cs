using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Syrilix.SharePoint.UI.Administration.Lists;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using MainFeature = Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BusinessDataListConnector.Layer2ProductsEventReceiver;
using ConfigListFeature = Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BDLCConfigurationList.Layer2ProductsEventReceiver;
using TimerJobFeature = Syrilix.SharePoint.UI.Administration.Lists.Features.Syrilix.Products.BDLCTimerJob.Layer2ProductsEventReceiver;

namespace SharePointAdministration.Example
{
    /// <summary>
    /// Plays the SharePoint host for the list connector: installs its features in a stand-in farm,
    /// creates a site with a list, activates the features, connects the list to a folder (which saves
    /// a configuration item and so fires its item receiver) and runs the background update job.
    /// Usage: SharePointAdministration.Example.exe [data folder]
    /// </summary>
    public static class Program
    {
        /// <summary>The host's id of the timer job feature (the package gives the receiver, not the id).</summary>
        public static readonly Guid TimerJobFeatureId = new Guid("7b00adbc-7f4e-4623-b617-76e3437cdb79");

        public static int Main(string[] args)
        {
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));
            Trace.AutoFlush = true;
            string dataFolder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;

            var site = CreateHost("http://localhost/sites/bdlc");
            var list = site.RootWeb.Lists[site.RootWeb.Lists.Add("Files", "Files of a folder", SPListTemplateType.GenericList)];

            Console.WriteLine("== Activating the connector feature on " + site.Url);
            site.Features.Add(Constants.BDLC_FEATURE_ID);
            Console.WriteLine("== Activating the timer job feature");
            site.Features.Add(TimerJobFeatureId);

            Console.WriteLine("== Connecting list <" + list.Title + "> to folder " + dataFolder);
            Connect(list, dataFolder);

            Console.WriteLine("== Running the background update job");
            var job = SPAdministrationWebApplication.Local.JobDefinitions.Single(j => j.Name == "BDLC Update Job");
            job.RunNow();

            Console.WriteLine("== Result: list <" + list.Title + "> holds " + list.ItemCount + " items");
            using (var configList = new BdlcConfigurationList(site.RootWeb))
            {
                var item = configList.GetItemBySpList(list);
                Console.WriteLine("   configuration: last run " + item.LastRun + ", result: " + item.Result);
            }
            return 0;
        }

        /// <summary>The farm with the product's features installed and one site collection.</summary>
        public static SPSite CreateHost(string siteUrl)
        {
            var farm = SPFarm.Local;
            string features = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FEATURES");
            if (!farm.FeatureDefinitions.Any(d => d.Id == Constants.BDLC_FEATURE_ID))
            {
                // The licence file is looked for in the main feature's folder; none is shipped.
                farm.InstallFeature(new SPFeatureDefinition(Constants.BDLC_FEATURE_ID, "BusinessDataListConnector", Path.Combine(features, "Syrilix.Products.BusinessDataListConnector"), typeof(MainFeature)));
                farm.InstallFeature(new SPFeatureDefinition(Constants.BDLC_FEATURE_RIBBON_ID, "BDLCRibbon", Path.Combine(features, "Syrilix.Products.BDLCRibbon"), null));
                farm.InstallFeature(new SPFeatureDefinition(Constants.BDLC_FEATURE_CONFIG_ID, "BDLCConfigurationList", Path.Combine(features, "Syrilix.Products.BDLCConfigurationList"), typeof(ConfigListFeature)));
                farm.InstallFeature(new SPFeatureDefinition(TimerJobFeatureId, "BDLCTimerJob", Path.Combine(features, "Syrilix.Products.BDLCTimerJob"), typeof(TimerJobFeature)));
            }
            return SPSite.Create(siteUrl, "Connector demo");
        }

        /// <summary>What the list's connection settings page saves: the data source and a due background update.</summary>
        public static void Connect(SPList list, string folder)
        {
            using (var logic = new BusinessDataListConnectorLogic())
            {
                logic.Init(list);
                var settings = logic.LoadSettings();
                settings.ConnectionString = "Directory=" + folder;
                settings.Provider = "Syrilix.FileSystem.Provider";
                settings.SelectStatement = "SELECT *";
                settings.PrimaryKeys = "FilePath";
                settings.HasTimerJob = true;
                settings.Interval = "15";
                settings.NextRun = DateTime.Now.AddMinutes(-1);
                logic.SaveSettings(settings, false);
            }
        }
    }
}
