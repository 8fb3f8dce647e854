/*
 * Editor whose EditValue passes its context, provider and value to the inherited W with 0 first,
 * returning W's result.
 */
using System;

namespace System.Data.CData.GoogleAnalytics
{
  [System.Runtime.InteropServices.ComVisible(false)]
  public class AboutGoogleAnalyticsConnectionTypeEditor : AnalyticsConnector.pGR
  {
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      object a =  this.W(0, context, provider, value);
      return a;
    }
  }
}
