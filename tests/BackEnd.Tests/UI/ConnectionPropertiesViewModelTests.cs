using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BackEnd.Tests.Api;
using Microsoft.Owin.Hosting;
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.UI;
using Xunit;
using ClientManager = Syrilix.Data.Synchronization.System.Client.SynchronizationManager;
using ClientSystem = Syrilix.Data.Synchronization.System.Client.SynchronizationSystem;

namespace BackEnd.Tests.UI
{
    /// <summary>
    /// The console's connection view models against the back end's REST API on a free local port (as the snap-in
    /// reaches the back end service).
    /// </summary>
    [Collection("Api")]
    public sealed class ConnectionPropertiesViewModelTests : IDisposable
    {
        private sealed class SameThread : ISynchronizeInvoke
        {
            public bool InvokeRequired => false;
            public IAsyncResult BeginInvoke(Delegate method, object[] args) => throw new NotSupportedException();
            public object EndInvoke(IAsyncResult result) => throw new NotSupportedException();
            public object Invoke(Delegate method, object[] args) => method.DynamicInvoke(args);
        }

        private sealed class NoDialogs : IDialogProvider
        {
            public string ShowOpenFileDialog(string caption, string extension) => string.Empty;
            public string ShowSaveFileAsDialog(string caption, string extension, string initialDirectory, string defaultFileName) => string.Empty;
            public bool ShowMessageBox(string messageText, string messageBoxTitle, string messageBoxButtons, string messageBoxIcon) => false;
        }

        private readonly IDisposable _server;

        public ConnectionPropertiesViewModelTests(ApiFixture fixture)
        {
            var url = ApiFixture.FreeLocalUrl();
            _server = WebApp.Start<ApiTestStartup>(url);
            // The console's client of the back end, at this address (its constructor would start the Windows service).
            var system = (ClientSystem)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ClientSystem));
            typeof(ClientSystem).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(system, new SynchronousClient(url.TrimEnd('/'), 0, 0, TimeSpan.FromSeconds(30)));
            SetClient(system);
        }

        public void Dispose()
        {
            SetClient(null);
            _server.Dispose();
        }

        private static void SetClient(ClientSystem system)
        {
            typeof(ClientManager).GetField("_system", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, system);
            typeof(ConnectionPropertiesViewModel).Assembly.GetType("Syrilix.Data.Synchronization.UI.Model")
                .GetField("_model", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private static ConnectionPropertiesViewModel CreateConnectionView()
        {
            var name = "Connection " + Guid.NewGuid().ToString("N");
            ClientManager.CurrentSystem.CreateConnection(name);
            return new ConnectionPropertiesViewModel(new SameThread(), ClientManager.CurrentSystem.GetConnection(name), false, new NoDialogs(), null);
        }

        private static IConnectionDefinition Saved(ConnectionPropertiesViewModel view) => ClientManager.CurrentSystem.GetConnection(view.Name.Value);

        [Fact]
        public void Direction_schedule_and_thresholds_edited_in_the_properties_are_saved_through_the_api()
        {
            var view = CreateConnectionView();
            Assert.True(view.MappingViewModel.ConflictResolutionMode.IsVisible);   // a new connection runs both ways

            view.ConnectionType.Value.ConnectionType = ConnectionTypeEnum.LeftToRight;
            Assert.False(view.MappingViewModel.ConflictResolutionMode.IsVisible);
            view.SchedulingEnabled.Value = true;
            view.SynchronizationInterval.Value = new TimeSpan(1, 30, 59);
            view.MaximumConsecutiveErrors.Value = 5;
            view.DataEntityViewModels[(int)EntitySide.Right].DeletionProtectionThreshold.Value = 30;
            Assert.True(view.SynchronizationInterval.IsEditable);
            Assert.True(view.SaveChangesCommand.IsEnabled);
            view.SaveChangesCommand.Execute();

            var saved = Saved(view);
            Assert.Equal(new[] { EntityDirection.Source, EntityDirection.Destination }, saved.DataEntityDefinitions.Select(entity => entity.Type).ToArray());
            Assert.True(saved.IsEnabled);
            Assert.Equal(90, saved.Interval);   // whole minutes
            Assert.Equal(5, saved.MaximumConsecutiveErrors);
            Assert.Equal(30, saved.DataEntityDefinitions[(int)EntitySide.Right].DeletionProtectionThreshold);
            Assert.False(view.IsDirty);
        }

        [Fact]
        public void A_failed_save_leaves_the_saved_state_for_discard()
        {
            var view = CreateConnectionView();
            view.MaximumConsecutiveErrors.Value = 7;
            ClientManager.CurrentSystem.DeleteConnection(view.Name.Value);

            Assert.ThrowsAny<Exception>(() => view.MappingViewModel.SaveChanges());
            view.DiscardChanges();

            Assert.NotEqual(7, view.EditedConnection.MaximumConsecutiveErrors);
        }

        [Theory]
        [InlineData("", false, "Error. Name cannot be empty.")]
        [InlineData("  ", false, "Error. Name cannot be empty.")]
        [InlineData(null, false, "Entities of a connection may not have the same names. ")]   // the left entity's name
        [InlineData("Target", true, "")]
        public void An_entity_needs_a_name_of_its_own(string name, bool valid, string message)
        {
            var view = CreateConnectionView();
            var right = view.DataEntityViewModels[(int)EntitySide.Right];

            right.Name.Value = name ?? view.DataEntityViewModels[(int)EntitySide.Left].Name.Value;
            right.NameVerification.AutoAction();

            Assert.Equal(valid, right.IsValid);
            Assert.Equal(message, right.NameVerification.LinkButtonText.Value);
            Assert.Equal(valid, right.SaveChangesCommand.IsEnabled);
        }

        [Fact]
        public void A_primary_key_list_stays_trimmed_when_another_entity_property_changes_after_it()
        {
            var view = CreateConnectionView();
            var left = view.DataEntityViewModels[(int)EntitySide.Left];

            left.PrimaryKey.Value = "Id; Name";
            left.DeletionProtectionThreshold.Value = 20;

            Assert.Equal(new[] { "Id", "Name" }, left.DataEntity.PrimaryKey);
        }

        [Fact]
        public void Disabling_deletion_protection_saves_the_threshold_100_on_both_sides()
        {
            var view = CreateConnectionView();
            view.DataEntityViewModels[(int)EntitySide.Left].DeletionProtectionThreshold.Value = 20;

            view.DisableDeletionProtectionCommand.Execute();

            Assert.Equal(new[] { 100, 100 }, Saved(view).DataEntityDefinitions.Select(entity => entity.DeletionProtectionThreshold).ToArray());
            Assert.False(view.DisableDeletionProtectionCommand.IsVisible);
            Assert.False(view.IsDirty);
        }
    }
}
