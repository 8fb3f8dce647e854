using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>Lets a view activate a form without knowing its model type.</summary>
    public interface ModelForm
    {
        void ActivateForm();
    }

    /// <summary>
    /// A form listing the model's properties (each IProperty in a PropertyControl, each link button view model
    /// in a LinkButtonControl) in the order the model declares them.
    /// </summary>
    public abstract class PropertyListForm<T> : BaseForm<T>, ModelForm
    {
        private static readonly MethodInfo _bind = typeof(PropertyControl).GetMethod(nameof(PropertyControl.Bind));
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1 };

        protected PropertyListForm()
        {
            AutoScroll = true;
            Controls.Add(_table);
        }

        public void ActivateForm() => Activate();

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
                    _table.Controls.Add(new LinkButtonControl(linkButton) { Dock = DockStyle.Top });
                }
            }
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
