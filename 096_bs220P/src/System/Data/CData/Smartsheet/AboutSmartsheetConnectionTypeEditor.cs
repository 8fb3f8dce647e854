/*
 * The editor hands all value editing to the inherited O method, passing 0 first, then the context,
 * provider and value unchanged.
 */
namespace System.Data.CData.Smartsheet
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutSmartsheetConnectionTypeEditor : bs220P.LLn
	{
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object result = O(0, context, provider, value);
			return result;
		}
	}
}
