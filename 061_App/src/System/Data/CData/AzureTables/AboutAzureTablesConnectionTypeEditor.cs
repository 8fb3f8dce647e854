/*
 * Supplies a design-time type editor whose EditValue passes selector 0 and all its arguments to
 * the inherited t method and returns its result.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

using App.Cryptography;

namespace System.Data.CData.AzureTables {
  [ComVisible(false)]
  public class AboutAzureTablesConnectionTypeEditor : TypeEditorBase {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) { return t(0, context, provider, value); }
  }
}
