/*
 * Defines the columns of an association table in one of two layouts. When associations are
 * expanded, the "other:associatedTable" extra info is split on "|" into a source and a target
 * table, and each gets its own Id column bound to /from/id or /to/id. Otherwise a fixed Id,
 * AssociationId and Type layout is used. Both layouts end with TypeId, Category and TypeLabel.
 */
using System;
using EvdeFen.External.Json;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class AssociationColumnsBuilder : HubSpotTableMetadata
	{
		protected internal override void AddAssociationColumns(bool expandAssociations)
		{
			string associatedTable = dgw.GetExtraInfo("other:associatedTable");

			if (expandAssociations)
			{
				// Index 1 is read below, so expanded mode expects at least two names separated by
				// "|"; the second names the target table.
				string[] tableNames = StringHelper.ml(associatedTable, "|");
				TableInfo toTable = this.Schema.t(tableNames[1]);
				string toTableName = HubSpotBatchConnector.GetInternalTableName(toTable);

				if (StringHelper.oE(toTableName, "line_items"))
				{
					toTableName = "line items";
				}

				// A table associated with itself gets the suffixes 1 and 2, so the two generated
				// Id columns have different names.
				if (StringHelper.oE(tableNames[0], tableNames[1]))
				{
					tableNames[0] = tableNames[0] + "1";
					tableNames[1] = tableNames[1] + "2";
				}

				// The /from/id and /to/id paths set here are the xPaths that
				// AssociationRequestBuilder.AddAssociationInput routes into the request inputs.
				AddBasicColumn(StringHelper.bR(tableNames[0], "__c", "") + "Id", "long", true, false, false, true, true, "",
					tableNames[0] + ".Id", tableNames[0] + " ID", "/from/id",
					"");
				AddBasicColumn(StringHelper.bR(tableNames[1], "__c", "") + "Id", "long", true, false, false, true, true, "",
					tableNames[1] + ".Id", tableNames[1] + " ID", "/to/id", toTableName);
			}
			else
			{
				AddBasicColumn("Id", "long", true, false, false, true, true, "id", associatedTable + ".Id",
					associatedTable + " ID", "/from/id", "");
				AddBasicColumn("AssociationId", "long", true, false, false, true, true, "",
					"", "ID of the object that this " + associatedTable +
					" object is associated with.", "/to/id",
					"");
				AddColumn("Type", "string", true, false, false, true, true, true, "",
					"",
					"Type of the associated object, which can be a contact, deal etc.",
					"", "");
			}

			// TypeId and Category exist in both layouts because the writers check for them before
			// sending when the builder is enabled.
			AddColumn("TypeId", "string", true, false, false, false, false, true, "",
				"",
				"The numeric ID for the association type. This column is empty for " +
				"more general associations queries.", "", "");
			AddColumn("Category", "string", true, false, false, false, false, true,
				"", "",
				"The category of the association type for the specified object pair." +
				" This column is empty for more generic associations " + "queries.",
				"", "");
			AddColumn("TypeLabel", "string", false, true, false, false, false, false, "",
				"",
				"The label assigned to the association type between objects.",
				"", "");
		}
	}
}
