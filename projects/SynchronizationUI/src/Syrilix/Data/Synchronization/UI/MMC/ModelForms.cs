using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// A form listing the model's properties (each IProperty in a PropertyControl, each link button view model
    /// in a LinkButtonControl) in the order the model declares them.
    /// </summary>
    public abstract class PropertyListForm<T> : BaseForm<T>
    {
        private static readonly MethodInfo _bind = typeof(PropertyControl).GetMethod(nameof(PropertyControl.Bind));
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1 };

        protected PropertyListForm()
        {
            AutoScroll = true;
            Controls.Add(_table);
        }

        protected override void BindInternal()
        {
            _table.Controls.Clear();
            foreach (var member in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.MetadataToken))
            {
                var value = member.GetValue(Model);
                if (value == null)
                    continue;

                var propertyType = member.PropertyType.IsGenericType && member.PropertyType.GetGenericTypeDefinition() == typeof(IProperty<>)
                    ? member.PropertyType
                    : null;
                if (propertyType != null)
                {
                    var row = new PropertyControl { Dock = DockStyle.Top, Width = 700 };
                    try
                    {
                        _bind.MakeGenericMethod(propertyType.GetGenericArguments()[0]).Invoke(row, new[] { value });
                    }
                    catch (TargetInvocationException e) when (e.InnerException is UnsupportedPropertyTypeException)
                    {
                        continue;
                    }
                    _table.Controls.Add(row);
                }
                else if (value is LinkButtonViewModel linkButton)
                {
                    var linkButtonControl = new LinkButtonControl(linkButton) { Dock = DockStyle.Top };
                    _table.Controls.Add(linkButtonControl);
                    // A check that runs by itself (e.g. NameVerification) runs when the property it checks (Name) changes.
                    var checkedProperty = typeof(T).GetProperty(member.Name.Replace("Verification", string.Empty))?.GetValue(Model) as global::System.ComponentModel.INotifyPropertyChanged;
                    if (linkButton.SupportsAutoExecution && checkedProperty != null)
                        checkedProperty.PropertyChanged += (sender, e) => { if (e.PropertyName == "Value") linkButtonControl.AutoAction(); };
                }
            }
            if (Model is ConnectionSpecificViewModel connection)
                BindStatusControl(FindStatusControl(this), connection);
        }

        /// <summary>The status control's buttons run the connection's commands and follow their state.</summary>
        private static void BindStatusControl(SynchronizationStatusControl status, ConnectionSpecificViewModel model)
        {
            if (status == null)
                return;
            BindingHelper.Bind(status.RunNowButton, model.RunSynchronizationCommand);
            BindingHelper.Bind(status.AbortButton, model.AbortSynchronizationCommand);
            BindingHelper.Bind(status.RunWithoutDeletionPreventionButton, model.RunWithoutDeletionProtectionCommand);
            BindingHelper.Bind(status.DisableDeletionPreventionButton, model.DisableDeletionProtectionCommand);
            status.ExplainDeletionPreventionButton.Click += (sender, e) => model.ExplainDeletionProtectionCommand.Execute();
            status.ExplainDeletionPreventionButton.DataBindings.Add("Visible", model.ExplainDeletionProtectionCommand, "IsVisible");
            status.DeletionPreventionNotice.DataBindings.Add("Visible", model.RunWithoutDeletionProtectionCommand, "IsVisible");
        }

        private static SynchronizationStatusControl FindStatusControl(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                var found = child as SynchronizationStatusControl ?? FindStatusControl(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class RootNodeForm : PropertyListForm<RootViewModel>
    {
    }

    public class ConnectionForm : PropertyListForm<ConnectionPropertiesViewModel>
    {
    }

    public class DataEntityForm : PropertyListForm<DataEntityViewModel>
    {
    }
}
