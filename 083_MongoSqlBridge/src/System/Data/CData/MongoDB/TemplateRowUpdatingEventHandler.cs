/*
 * Internal delegate for template row-updating events.
 */
namespace System.Data.CData.MongoDB;

internal delegate void TemplateRowUpdatingEventHandler(object sender, TemplateRowUpdatingEventArgs e);
