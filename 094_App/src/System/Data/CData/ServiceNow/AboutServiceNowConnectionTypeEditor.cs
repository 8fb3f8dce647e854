/*
 * Design-time editor that passes each edit, with its context and service provider, to the
 * inherited m with a leading 0 and returns the result.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using System.ComponentModel;

namespace System.Data.CData.ServiceNow {
        [ComVisible(false)]public class AboutServiceNowConnectionTypeEditor : App.Data.TypeEditorBase { public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) { object agj = m(0, context, provider, value); return agj; } } 
}
