using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// This class constructs the column metadata for a SELECT operation.
	/// </summary>
	internal sealed class MetaColumnProvider : ColumnInfoProviderBase {
		protected internal MetaColumnProvider(Connection connection, string name, ShellCommandBase command) : base(connection, name) { }

		/// <summary>
		/// Retrieve all metadata for DESCRIBE.
		/// </summary>
		/// <param name="databaseName">The database name</param>
		/// <param name="collectionName">The collection name</param>
		/// <returns>The column information</returns>
		protected internal override ColumnInfo[] GetEmptyColumns(string databaseName, string collectionName) {
			ColumnInfo[] columns = new ColumnInfo[] { };
			return columns;
		}

		/// <summary>
		/// Retrieve the metadata for SELECT.
		/// </summary>
		/// <param name="databaseName">The database name</param>
		/// <param name="command">The collection name, verified as a FindCommand</param>
		/// <returns>The column information</returns>
		protected internal override ColumnInfo[] GetProjectedColumns(string databaseName, object command) {
			// Anything that is not a FindCommand gives no columns.
			if (false == command is FindCommand) {
				return new MetaInfo[] { };
			} else {
				FindCommand find = (FindCommand)command;
				ColumnInfoProviderBase provider;
				// Collection paths with more than one segment use the extended resolver.
				if (1 < find.GetSegments().AK()) {
					provider = new ColumnResolverExtended(this.dns, P);
				} else {
					provider = new ColumnInfoProvider(this.dns, P);
				}
				if (null != w) {
					provider.y(w);
				}
				string collectionName = StringHelper.rg(dnt.dpm, find.GetSegments().k(typeof(string)));
				ColumnInfo[] columns = provider.GetEmptyColumns(databaseName, collectionName);
				ItemList<ProjectionField> fields = find.ParseProjection();
				ColumnInfo[] result = null;
				// An empty projection returns every column of the collection.
				if (0x00 == fields.AK()) {
					result = columns;
				} else {
					ColumnCatalog catalog = new ColumnCatalog();
					int index = 0x00;
					foreach (ColumnInfo column in columns) {
						ColumnInfo match = null;
						IStringEnumerator<ProjectionField> enumerator = fields.c();
						try {
							while (enumerator.MoveNext()) {
								ProjectionField field = enumerator.Current;
								// Columns keep their catalog order, not projection order, and are
								// numbered again from zero; excluded fields (value 0) still count
								// as matches.
								if (StringHelper.lH(column.GetColumnName(), field.FieldName) || StringHelper.CC(column.GetColumnName(), field.FieldName, false)) {
									match = column;
									break;
								}
							}
						} finally {
							if (null != enumerator) {
								((System.IDisposable)enumerator).Dispose();
							}
						}
						if (null != match) {
							catalog.r(new ColumnInfo(index++, match));
						}
					}
					result = catalog.v();
				}
				return InfoUtilities.ConvertToMetaInfos(result);
			}
		}
	}
}
