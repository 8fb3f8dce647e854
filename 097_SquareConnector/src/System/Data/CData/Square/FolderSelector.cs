/*
 * A property-grid editor that opens a modal folder browser and returns the selected folder path.
 */
using System;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace System.Data.CData.Square {
    public class FolderSelector : UITypeEditor 
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the grid show a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            FolderBrowserDialog selectFolder = new FolderBrowserDialog();
            DialogResult r = selectFolder.ShowDialog();
            // Cancelling or closing the dialog returns the value passed in, so the property stays
            // unchanged.
            if (r == DialogResult.OK) {
                return selectFolder.SelectedPath;
            } else {
                return value;
            }
        }
    }
}
