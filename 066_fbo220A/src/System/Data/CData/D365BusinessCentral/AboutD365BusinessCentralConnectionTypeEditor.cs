/*
 * Overrides the design-time EditValue call so that editing is passed, unchanged, to the inherited
 * s with a leading 0.
 */
using System.ComponentModel;
using System.Data.CData.D365BusinessCentral;
using fbo220A;
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

namespace System.Data.CData.D365BusinessCentral
{
  [ComVisibleAttribute(false)]
  public class AboutD365BusinessCentralConnectionTypeEditor : Mfk
  {

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // The constant 0 goes ahead of the caller's three arguments, and s's result is returned as
      // the edited value.
      object result = s(0, context, provider, value);
      return result;
    }
  }
}
