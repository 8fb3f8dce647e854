/*
 * Row-updated event delegate carrying the standard ADO.NET RowUpdatedEventArgs.
 */
namespace System.Data.CData.MongoDB;

public delegate void RowUpdatedEventHandler(object sender, System.Data.Common.RowUpdatedEventArgs e);
