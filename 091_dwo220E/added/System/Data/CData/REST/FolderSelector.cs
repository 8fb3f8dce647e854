using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Data.CData.REST {
	/// <summary>
	/// The property grid's editor for a setting that names a folder: a folder dialog.
	/// </summary>
	public class FolderSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			FolderBrowserDialog selectFolder = new FolderBrowserDialog();
			return selectFolder.ShowDialog() == DialogResult.OK ? selectFolder.SelectedPath : value;
		}
	}
}
