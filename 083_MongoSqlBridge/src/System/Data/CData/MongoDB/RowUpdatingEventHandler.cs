/*
 * Row-updating event delegate carrying the standard ADO.NET RowUpdatingEventArgs.
 */
namespace System.Data.CData.MongoDB;

public delegate void RowUpdatingEventHandler(object sender, System.Data.Common.RowUpdatingEventArgs e);
