/*
 * Builds DDL text for the table named by the "TableName" context entry and passes it, with the
 * "FileName" entry, to mD.w, then calls am with "result" and "success". GetSchemaText feeds the
 * generator the table and column lookups and a set of custom attributes taken from the context.
 */
using System;
using System.IO;
using EvdeFen.Sql;
using evdefen.util;

namespace ehp220I
{
	/// <summary>
	/// File-based procedure which returns the DDL statement to 
	/// create the schema for the specified table.
	/// </summary>
	[Serializable]
	internal class CreateSchemaProcedure : IOperation {
		public void kZ(OperationContext procedureContext) {
			string fileContents = GetSchemaText(procedureContext);
			mD.w(procedureContext, fileContents, procedureContext.wU("FileName"), 2, false);
			procedureContext.am("result", "success"); 
			procedureContext.wy();
		}
		
		private string GetSchemaText(OperationContext procedureContext) {
			ProviderDataConnection conn = (ProviderDataConnection) procedureContext.wp("connection");
			conn.N(eJ.I, "CreateSchema");
			string tableName = procedureContext.wU("TableName");
            Exception propertyError;
			try {
				// The "_ignore_generateschemafiles" property is set to "true" only around the two
				// catalog lookups and reset to "false" after them. If setting it throws, the
				// lookups still run.
				conn.SetConnectionProperty("_ignore_generateschemafiles", "true");
			} catch (Exception ex) {propertyError = ex;}
			TableInfo tableInfo = CatalogLookups.Y(procedureContext, tableName, true);
			ColumnInfo[] catalog = CatalogLookups.R(conn, tableName);
			try {
				conn.SetConnectionProperty("_ignore_generateschemafiles", "false");
			} catch (Exception ex) {propertyError = ex;}

			// custom schema as overrider.
			NamedValues customSchema = procedureContext.wm();
			string[] propertyNames = procedureContext.ww().wO("rsdattr:*");
			for (int rsdattrIndex = 0; rsdattrIndex < propertyNames.Length; rsdattrIndex++) {
				string propertyName = propertyNames[rsdattrIndex];
				// Each "rsdattr:"-prefixed property is stored without its prefix, so "rsdattr:foo"
				// becomes key "foo" with that property's value.
				customSchema.Uw(propertyName.Substring("rsdattr:".Length), procedureContext.wU(propertyName));
			}

            string generatedSchema = CatalogLookups.v(tableInfo, catalog, customSchema, "cosmosdbadoMultiThreadSelect", "cosmosdbadoMultiThreadCUD", "cosmosdbadoMultiThreadCUD", "cosmosdbadoMultiThreadCUD", null, false);
			return generatedSchema;
		}

		public string rX() {
            string ret = null;
            return ret;
        }
	}
}
