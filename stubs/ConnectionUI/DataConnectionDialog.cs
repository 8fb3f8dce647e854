// Stand-in for Microsoft.Data.ConnectionUI (the data connection dialog library): a plain dialog to pick a provider and enter a connection string.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI
{
    public class DataConnectionDialog : Form
    {
        private readonly ComboBox _providers = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _connectionString = new TextBox { Dock = DockStyle.Top };

        public DataConnectionDialog()
        {
            Text = "Connection Properties";
            Width = 500;
            Height = 160;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_connectionString);
            Controls.Add(_providers);
            Controls.Add(cancel);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public ICollection<DataSource> DataSources { get; } = new List<DataSource>();
        public DataSource UnspecifiedDataSource { get; } = new DataSource("UnspecifiedDataSource", "Other");
        public DataSource SelectedDataSource { get; set; }
        public DataProvider SelectedDataProvider { get; set; }

        public string ConnectionString
        {
            get { return _connectionString.Text; }
            set { _connectionString.Text = value; }
        }

        public string DisplayConnectionString => ConnectionString;

        /// <summary>
        /// One list of every source and provider pair plus a free-text connection string box, where
        /// the library's dialog has a source chooser, a per-provider property editor and a Test
        /// Connection button. With no preselected match, OK picks the first pair.
        /// </summary>
        public static DialogResult Show(DataConnectionDialog dialog)
        {
            var pairs = dialog.DataSources.SelectMany(s => s.Providers.Select(p => new KeyValuePair<DataSource, DataProvider>(s, p))).ToList();
            dialog._providers.DisplayMember = "Value";
            dialog._providers.DataSource = pairs;
            var selected = pairs.FindIndex(p => p.Key == dialog.SelectedDataSource && p.Value == dialog.SelectedDataProvider);
            if (selected >= 0) dialog._providers.SelectedIndex = selected;

            var result = dialog.ShowDialog();
            if (result == DialogResult.OK && dialog._providers.SelectedItem is KeyValuePair<DataSource, DataProvider> pick)
            {
                dialog.SelectedDataSource = pick.Key;
                dialog.SelectedDataProvider = pick.Value;
            }
            return result;
        }
    }
}
