using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Data.CData.Smartsheet {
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

	/// <summary>
	/// The property grid's editor for a setting that names a file: an open-file dialog (the file need not exist yet).
	/// </summary>
	public class FileSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			OpenFileDialog selectFile = new OpenFileDialog();
			selectFile.CheckFileExists = false;
			return selectFile.ShowDialog() == DialogResult.OK ? selectFile.FileName : value;
		}
	}
}
