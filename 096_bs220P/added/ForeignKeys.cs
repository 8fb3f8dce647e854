// The data-access layer that gives a table's foreign keys (SmartsheetForeignKeyDataAccess fills them in, per table).
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bs220P {
	/// <summary>A layer of the chain whose foreign keys are the ones uJ lists for a table (none by default).</summary>
	internal class ForeignKeyDataAccess : ProxyIDataAccess {
		protected internal SmartsheetDataConnection czg;

		public ForeignKeyDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }

		public virtual RtV<ForeignKeyLink> uJ(string tableName) { return new RtV<ForeignKeyLink>(); }

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			List<ForeignKeyInfo> keys = new List<ForeignKeyInfo>();
			short sequence = 1;
			foreach (ForeignKeyLink key in uJ(table)) {
				keys.Add(new ForeignKeyInfo(sequence++, czg.GetCatalogName(), czg.GetSchemaName(), key.Table, key.Column, czg.GetCatalogName(), czg.GetSchemaName(), table, key.Name, null, null, 0, null));
			}
			return keys.ToArray();
		}
	}

	/// <summary>A foreign key: the column (Name) and the table and column it refers to.</summary>
	internal class ForeignKeyLink {
		public readonly string Name;
		public readonly string Table;
		public readonly string Column;

		public ForeignKeyLink(string name, string table, string column) {
			Name = name;
			Table = table;
			Column = column;
		}
	}
}
