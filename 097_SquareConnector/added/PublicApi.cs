// The namespaces the part's files name with using directives (cuZ, CData): no file of the part declares a type in
// them.
namespace cuZ {
}

namespace CData {
}

namespace System.Data.CData.Square {
	using System.Collections.Generic;
	using System.Data.Common;

	/// <summary>
	/// Fired for each trace message the provider writes (SquareConnection.Log).
	/// </summary>
	public delegate void LogEventHandler(object sender, string message);

	/// <summary>
	/// Fired when a transformation is applied to a schema or a row (SquareConnection.SyncTransformSchema).
	/// </summary>
	public delegate void SyncTransformEventHandler(object sender, global::EvdeFen.Sql.TransformEventArgs e);

	/// <summary>
	/// Fired before a row's command runs (SquareDataAdapter.RowUpdating).
	/// </summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

	/// <summary>
	/// Fired after a row's command ran (SquareDataAdapter.RowUpdated).
	/// </summary>
	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);

	/// <summary>
	/// A schema definition a caller gives the connection (SetSchemaDefinition): the schema names it lists and a schema's
	/// text.
	/// </summary>
	public interface ISchemaDefinition {
		IList<string> ListSchemas();
		string GetSchema(string name);
	}
}
