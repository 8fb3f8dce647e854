/*
 * Design-time type editor that opens a product page and returns a fixed description string.
 * OpenAboutPage gets a status and serial from CKx.a, builds a query string from them and launches
 * it. GetEditStyle decides when the editor shows as a modal dialog.
 */
using FacebookConnector;
namespace FacebookConnector {
												[System.Runtime.InteropServices.ComVisible(false)]
public class ProductInfoEditor                            :System.Drawing.Design.UITypeEditor {
																				public object OpenAboutPage(int code, System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object 
																				value) {
																					// An exception from CKx.a is swallowed, so serial
																					// stays null and status keeps whatever value it held
																					// when the call failed. status then becomes a letter
																					// counted from 'A': 0 gives 'A' and 2 gives 'C'.
																					int                         status = 0                                  ;
																					string                      serial = null                               ;
																					try           {serial    = CKx.a(code, null, ref status, ref serial, false);}
																					catch        (System.Exception){                                           }
																					char                        statusCode = (char)(65 + status)            ;
																					string                      url = "http://www.vendor.example/about/?prod=RBN22A"        ;
																					url                         +=   "&code=" + statusCode + "&bld=8257" + "&nodeid=" + KVW.H() + "&sno=" + serial               ;
																					// Process.Start opens the assembled string with the
																					// system's default handler; the code, build, node id
																					// and serial travel as query parameters.
																					System.Diagnostics.Process.Start(url)                               ;
																					object result         = "CData ADO.NET Provider for Facebook 2022 [Build 8257]"         ;
																					return                  result                                          ;
																				                                }
public	override   System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext 
	context) {
	// Falls back to the base style when there is no context or no instance; otherwise it returns
	// Modal.
	bool               noInstance   = context == null || context.Instance == null               ;
	System.Drawing.Design.UITypeEditorEditStyle result;
	if (noInstance) {result = base.GetEditStyle(context)                                         ;}
	else            {result = System.Drawing.Design.UITypeEditorEditStyle.Modal                  ;}
	return                  result                                                            ;
	}
	}
	}
