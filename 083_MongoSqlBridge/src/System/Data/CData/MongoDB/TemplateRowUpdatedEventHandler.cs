/*
 * Internal delegate for template row-updated events.
 */
namespace System.Data.CData.MongoDB;

internal delegate void TemplateRowUpdatedEventHandler(object sender, TemplateRowUpdatedEventArgs e);
