/*
 * A property-grid editor that shows a modal open-file dialog and returns the chosen path, or the
 * unchanged value if the dialog is cancelled.
 */
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;

namespace System.Data.CData.Square {
    /// <summary>
    /// Opens a graphical file selector.
    /// </summary>
    public class FileSelector : UITypeEditor 
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            OpenFileDialog selectFile = new OpenFileDialog();
            // The file need not exist, so a new file name can be typed in.
            selectFile.CheckFileExists = false;
            DialogResult r = selectFile.ShowDialog();
            // Any result other than OK leaves the property value as it was.
            if (r == DialogResult.OK) {
                return selectFile.FileName;
            } else {
                return value;
            }
        }
    }
}
