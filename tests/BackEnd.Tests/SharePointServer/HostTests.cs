using System;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Syrilix.SharePoint.Base.License;
using Syrilix.SharePoint.UI.Administration.Lists;
using Syrilix.SharePoint.UI.Administration.Lists.Configuration;
using Syrilix.SharePoint.UI.Administration.Lists.FieldMapping;
using Syrilix.SharePoint.UI.Administration.Lists.License;
using Xunit;
using Example = SharePointAdministration.Example.Program;

namespace BackEnd.Tests.SharePointServer
{
    /// <summary>The host's calls into the connector (features, item receivers, timer job), made as the example makes them.</summary>
    [Collection("SharePointServerHost")]
    public class HostTests
    {
        private static SPSite NewSite() => Example.CreateHost("http://localhost/sites/t" + Guid.NewGuid().ToString("N"));

        private static SPList NewList(SPSite site) =>
            site.RootWeb.Lists[site.RootWeb.Lists.Add("Files", "", SPListTemplateType.GenericList)];

        [Fact]
        public void ActivatingTheConnectorCreatesTheConfigurationListAndItsFeatures()
        {
            var site = NewSite();

            site.Features.Add(Constants.BDLC_FEATURE_ID);

            Assert.NotNull(site.Features[Constants.BDLC_FEATURE_RIBBON_ID]);
            Assert.NotNull(site.Features[Constants.BDLC_FEATURE_CONFIG_ID]);
            using (var configList = new BdlcConfigurationList(site.RootWeb))
            {
                Assert.True(configList.Exists());
                Assert.True(configList.CheckIfListIsOriginalBdlcConfig());
                Assert.Equal(0, configList.Count());
            }

            site.Features.Remove(Constants.BDLC_FEATURE_ID);
            Assert.Null(site.Features[Constants.BDLC_FEATURE_CONFIG_ID]);
        }

        [Fact]
        public void TimerJobFeatureInstallsOneUpdateJobAndRemovesItAgain()
        {
            var site = NewSite();
            var jobs = SPAdministrationWebApplication.Local.JobDefinitions;

            site.Features.Add(Example.TimerJobFeatureId);
            site.Features.Remove(Example.TimerJobFeatureId);
            site.Features.Add(Example.TimerJobFeatureId);

            var job = Assert.Single(jobs, j => j.Name == "BDLC Update Job");
            Assert.Equal(15, ((SPMinuteSchedule)job.Schedule).Interval);
            site.Features.Remove(Example.TimerJobFeatureId);
            Assert.DoesNotContain(jobs, j => j.Name == "BDLC Update Job");
        }

        [Fact]
        public void SavingAConnectionAddsAConfigurationItemThroughTheItemReceiver()
        {
            var site = NewSite();
            site.Features.Add(Constants.BDLC_FEATURE_ID);
            var list = NewList(site);

            Example.Connect(list, "folder");

            using (var configList = new BdlcConfigurationList(site.RootWeb))
            {
                var item = configList.GetItemBySpList(list);
                Assert.Equal("Directory=folder", item.ConnectionString);
                Assert.Equal("FilePath", item.PrimaryKey);
                Assert.Equal(15, item.Interval);
                // The configuration list's own receivers are bound to its ItemAdded/ItemUpdated events.
                var configSpList = site.RootWeb.Lists.Cast<SPList>().Single(l => l.ID != list.ID);
                Assert.Contains(configSpList.EventReceivers.Cast<SPEventReceiverDefinition>(), d => d.Type == SPEventReceiverType.ItemAdded && d.Class.EndsWith("ConfigurationItemEvents"));
            }
        }

        [Fact]
        public void UpdateJobRunsDueListsAndReschedulesThemWhenTheSourceFails()
        {
            var site = NewSite();
            site.Features.Add(Constants.BDLC_FEATURE_ID);
            site.Features.Add(Example.TimerJobFeatureId);
            var list = NewList(site);
            Example.Connect(list, Path.Combine(Path.GetTempPath(), "no-such-folder-" + Guid.NewGuid().ToString("N")));
            var started = DateTime.Now;

            SPAdministrationWebApplication.Local.JobDefinitions.Single(j => j.Name == "BDLC Update Job").RunNow();

            using (var configList = new BdlcConfigurationList(site.RootWeb))
            {
                var item = configList.GetItemBySpList(list);
                Assert.True(item.LastRun >= started.AddSeconds(-1));
                Assert.True(item.NextRun > DateTime.Now);
                Assert.False(item.Locked);
                Assert.False(string.IsNullOrEmpty(item.Result));
            }
            Assert.Equal(0, list.ItemCount);
            site.Features.Remove(Example.TimerJobFeatureId);
        }

        [Fact]
        public void ReschedulingAnItemWithoutAnIntervalKeepsItsNextRun()
        {
            var site = NewSite();
            site.Features.Add(Constants.BDLC_FEATURE_ID);
            var list = NewList(site);
            Example.Connect(list, "folder");

            using (var configList = new BdlcConfigurationList(site.RootWeb))
            {
                var item = configList.GetItemBySpList(list);
                var nextRun = item.NextRun;
                item.ClearInterval();

                item.SetNextRun();

                Assert.Equal(nextRun, item.NextRun);
            }
        }

        [Fact]
        public void AnItemKeepingItsOwnValueInAUniqueFieldIsNotItsOwnDuplicate()
        {
            var list = NewList(NewSite());
            var code = list.Fields[list.Fields.Add("Code", SPFieldType.Text, false)];
            code.EnforceUniqueValues = true;
            var item = list.AddItem();
            item["Code"] = "A1";
            item.SystemUpdate();
            var other = list.AddItem();
            other["Code"] = "B2";
            other.SystemUpdate();

            Assert.False(ListFunctions.CheckForUnique(new MappingItem(code), "A1", item));
            Assert.True(ListFunctions.CheckForUnique(new MappingItem(code), "B2", item));
        }

        [Fact]
        public void WithoutALicenceFileTheConnectorRunsInSharewareMode()
        {
            Example.CreateHost("http://localhost/sites/licence" + Guid.NewGuid().ToString("N"));

            Assert.False(BusinessDataListConnectorLogic.ValidateLicense(out string error));
            Assert.Equal(string.Empty, error);
            Assert.Throws<LicenseFileNotFoundException>(() => new LicenseValidator().Validate());
            Assert.Null(new LicenseValidator().Licensee);
        }

        private sealed class MissingFeatureValidator : ProductLicenseValidator
        {
            protected override Guid FeatureId => new Guid("00000000-0000-0000-0000-0000000000a1");
            protected override string ProductId => "Other";
            protected override Version ProductVersion => new Version(1, 0);
        }

        [Fact]
        public void AProductWhoseFeatureIsNotInstalledIsRefused()
        {
            Assert.Throws<FeatureNotInstalledException>(() => new MissingFeatureValidator().Validate());
            Assert.False(BusinessDataListConnectorLogic.ValidateLicense(new MissingFeatureValidator(), out string error));
            Assert.StartsWith("Missing Feature - ", error);
        }
    }
}
