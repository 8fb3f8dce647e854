/*
 * Handles writes to association tables. UPSERT statements go to a separate handler, and other
 * statements run through the base insert writer with an association-specific request builder.
 * Before each batch it sets response paths to either the from/to object ids or the association
 * spec fields, depending on that builder, and rejects enabled batches that lack typeid or
 * category. Each response row is matched against the pending batch values in BatchValuesByIndex,
 * either by ids or by reading the id or definition named in a validation error message, and each
 * match is passed to ProcessResponseRecord. BuildAssociationKeys sets the key layout that the
 * matchers, SetAssociationResult and FillAssociationRow all read by position.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System;
using System.Data;
using EvdeFen.External.Json;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class AssociationSyncHandler : HubSpotInsertWriter
	{
		public override void RouteStatement(ActionContext context)
		{
			// Only UPSERT is diverted; every other statement type keeps the base routing.
			SqlParser parser = (SqlParser)context.OU("query");

			if (StatementType.UPSERT == parser.GetStatementType())
			{
				context.Oa(new UpsertAssociationHandler());
			}
			else
			{
				base.RouteStatement(context);
			}
		}

		public override void CreateAssociationBuilder()
		{
			base.CreateAssociationBuilder();
			// Runs after the base call so that the builder in t is an AssociationRequestBuilder;
			// the casts in MapResultPaths and SendBatch depend on this.
			t = new AssociationRequestBuilder();
		}

		public override void PrepareRequest()
		{
			base.PrepareRequest();

			if (IsAssociationTable)
			{
				// Both calls are limited to association tables, so other tables keep the base
				// request preparation unchanged.
				CopyMirroredValues();
				MapResultPaths();
			}
		}

		private void MapResultPaths()
		{
			if (IsAssociationTable)
			{
				// When the builder is enabled, the "id" and "associationid" names that the
				// matchers read point at the from and to object ids; otherwise category and typeid
				// come from the association spec.
				if (((AssociationRequestBuilder)t).IsEnabled())
				{
					F.L("id", "/json/results/fromObjectId");
					F.L("associationid", "/json/results/toObjectId");
				}
				else
				{
					F.L("category", "/json/results/associationSpec/associationCategory");
					F.L("typeid", "/json/results/associationSpec/associationTypeId");
				}
			}
		}

		public override void SendBatch(DataReader reader)
		{
			// Mapping is repeated before every batch, not only in PrepareRequest.
			MapResultPaths();

			// The error is thrown only for an association table with the builder enabled, and only
			// if typeid and category do not both pass the check on the reader's columns.
			if (IsAssociationTable && ((AssociationRequestBuilder)t).IsEnabled() && !(StringHelper.bY(reader.hU(), "typeid", true) &&
				StringHelper.bY(reader.hU(), "category", true)))
			{
				throw ErrorFactory2.CreateDataSourceError("TypeId or Category for the association is missing.");
			}

			base.SendBatch(reader);
		}

		protected internal override void MatchPairedResults(ResultRow response)
		{
			string fromId = response.Oc("id");
			string toId = response.Oc("associationid");
			// Walks every pending batch entry for one response row; entries with a null value are
			// skipped.
			MapEntryEnumerator entries = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);

			while (entries.SU())
			{
				int index = (int)entries.Sf();
				LookupDictionary<string, string> values = BatchValuesByIndex.C(index);

				if (values == null)
				{
					continue;
				}

				ResultRow row = RecordFactory.V();
				// Reads keys[2] and keys[3] as name=id pairs, which BuildAssociationKeys builds
				// only when ExpandAssociations is true.
				string[] keys = this.BuildAssociationKeys(dgw, values, ExpandAssociations);
				string typeId = keys[0];
				string category = keys[1];
				string fromPair = keys[2];
				string toPair = keys[3];
				string[] fromParts = StringHelper.ml(fromPair, "=");
				string[] toParts = StringHelper.ml(toPair, "=");

				// A success row must come from "/json/results" and match both ids. The loop then
				// stops, because one result pairs with one entry.
				if (StringHelper.oE(response.Oc("_repeatpath"), "/json/results") && StringHelper.oE(fromParts[1], fromId) &&
					StringHelper.oE(toParts[1], toId))
				{
					this.FillAssociationRow(row, response, typeId, category, "", "", "", fromParts, toParts);
					ProcessResponseRecord(row, ResultsByTraceId);
					BatchValuesByIndex.t(index);
					break;
				}
				else if (StringHelper.oE(response.Oc("category"), "VALIDATION_ERROR") &&
					StringHelper.bt(response.Oc("message"), "is not a valid association definition id", true))
				{
					// The text before "is not a valid association definition id" is compared with
					// category=typeId. For example, category "A" and typeId "7" match "A=7". The
					// loop continues, so every entry that uses that definition gets the error.
					string definition = StringHelper.B(response.Oc("message"), true,
						"is not a valid association definition id", true)[0];

					if (StringHelper.oE(definition, category + "=" + typeId))
					{
						this.FillAssociationRow(row, response, typeId, category, "", "", "", fromParts, toParts);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
						continue;
					}
				}
				else if (StringHelper.oE(response.Oc("category"), "VALIDATION_ERROR") &&
					StringHelper.bt(response.Oc("message"), "is not valid", true))
				{
					// The text before "is not valid" is read as object=id, and the object is
					// compared with each side of the table's internal name around "_to_".
					string definition = StringHelper.B(response.Oc("message"), true, "is not valid", true)[0];
					string[] definitionParts = StringHelper.ml(definition, "=");
					string invalidId = definitionParts[1];
					string objectName = definitionParts[0];

					// The first side of the internal name is tied to the from pair, and the second
					// side to the to pair.
					if (StringHelper.oE(objectName, StringHelper.ml(dgw.GetExtraInfo("other:internalName"), "_to_")[0]) &&
						StringHelper.oE(invalidId, fromParts[1]))
					{
						this.FillAssociationRow(row, response, typeId, category, "", "", "", fromParts, toParts);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
					}
					else if (StringHelper.oE(objectName, StringHelper.ml(dgw.GetExtraInfo("other:internalName"), "_to_")[1]) &&
						StringHelper.oE(invalidId, toParts[1]))
					{
						this.FillAssociationRow(row, response, typeId, category, "", "", "", fromParts, toParts);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
					}
				}
			}
		}

		protected internal override void MatchAssociationResults(ResultRow response)
		{
			string fromId = response.Oc("id");
			string toId = response.Oc("associationid");
			MapEntryEnumerator entries = StringHelper.ed<int, LookupDictionary<string, string>>(BatchValuesByIndex);

			while (entries.SU())
			{
				int index = (int)entries.Sf();
				LookupDictionary<string, string> values = BatchValuesByIndex.C(index);

				if (values == null)
				{
					continue;
				}

				// Unlike MatchPairedResults, this row comes from dgu rather than RecordFactory.
				ResultRow row = dgu.WK();
				row.ON(true);
				// Uses keys[4], which exists only when ExpandAssociations is false.
				string[] keys = this.BuildAssociationKeys(dgw, values, ExpandAssociations);
				string typeId = keys[0];
				string category = keys[1];
				string id = keys[2];
				string associationId = keys[3];
				string type = keys[4];

				if (StringHelper.oE(response.Oc("_repeatpath"), "/json/results") && StringHelper.oE(id, fromId) &&
					StringHelper.oE(associationId, toId))
				{
					this.FillAssociationRow(row, response, typeId, category, id, associationId, type, null, null);
					ProcessResponseRecord(row, ResultsByTraceId);
					BatchValuesByIndex.t(index);
					break;
				}
				else if (StringHelper.oE(response.Oc("category"), "VALIDATION_ERROR") &&
					StringHelper.bt(response.Oc("message"), "is not a valid association definition id", true))
				{
					string definition = StringHelper.B(response.Oc("message"), true,
						"is not a valid association definition id", true)[0];

					if (StringHelper.oE(definition, category + "=" + typeId))
					{
						this.FillAssociationRow(row, response, typeId, category, id, associationId, type, null, null);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
						continue;
					}
				}
				else if (StringHelper.oE(response.Oc("category"), "VALIDATION_ERROR") &&
					StringHelper.bt(response.Oc("message"), "is not valid", true))
				{
					string definition = StringHelper.B(response.Oc("message"), true, "is not valid", true)[0];
					string[] definitionParts = StringHelper.ml(definition, "=");
					string invalidId = definitionParts[1];
					string objectName = definitionParts[0];

					// The from side is found through the table's singular object type. The to side
					// is found by checking the row's Type value against the object name from the
					// message.
					if (StringHelper.oE(objectName, dgw.GetExtraInfo("other:objecttypesingular")) && StringHelper.oE(invalidId, id))
					{
						this.FillAssociationRow(row, response, typeId, category, id, associationId, type, null, null);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
					}
					else if (StringHelper.bt(type, objectName, true) && StringHelper.oE(invalidId, associationId))
					{
						this.FillAssociationRow(row, response, typeId, category, id, associationId, type, null, null);
						ProcessResponseRecord(row, ResultsByTraceId);
						BatchValuesByIndex.t(index, (LookupDictionary<string, string>)null);
					}
				}
			}
		}

		protected internal override string[] BuildAssociationKeys(TableInfo table, LookupDictionary<string, string> values, bool expandAssociations)
		{
			// The expanded layout needs only four slots (typeId, category, two pairs), and the
			// plain layout needs five (typeId, category, Id, AssociationId, Type).
			string[] keys = new string[expandAssociations ? 4 : 5];
			keys[0] = values.C("TypeId");
			keys[1] = values.C("Category");

			if (expandAssociations)
			{
				string[] associatedTables = StringHelper.ml(table.GetExtraInfo("other:associatedTable"), "|");

				// The names are those of the id columns: a self-association gets suffixes 1 and 2,
				// and "__c" is stripped, as the columns builder does.
				if (StringHelper.oE(associatedTables[0], associatedTables[1]))
				{
					// When both names are equal, for example "contact", they become "contact1" and
					// "contact2", and keys[2] becomes "contact1=" followed by the "contact1Id"
					// value.
					associatedTables[0] = associatedTables[0] + "1";
					associatedTables[1] = associatedTables[1] + "2";
				}

				associatedTables[0] = StringHelper.bR(associatedTables[0], "__c", "");
				associatedTables[1] = StringHelper.bR(associatedTables[1], "__c", "");
				keys[2] = associatedTables[0] + "=" + values.C(associatedTables[0] + "Id");
				keys[3] = associatedTables[1] + "=" + values.C(associatedTables[1] + "Id");
			}
			else
			{
				keys[2] = values.C("Id");
				keys[3] = values.C("AssociationId");
				keys[4] = values.C("Type");
			}

			return keys;
		}

		protected internal override void SetAssociationResult(LookupDictionary<string, string> values, ResultRow row)
		{
			string[] keys = this.BuildAssociationKeys(dgw, values, ExpandAssociations);

			// The branch matches FillAssociationRow's own ExpandAssociations check, so each layout
			// is passed to the arguments that it reads.
			if (ExpandAssociations)
			{
				string typeId = keys[0];
				string category = keys[1];
				string fromPair = keys[2];
				string toPair = keys[3];
				string[] fromParts = StringHelper.ml(fromPair, "=");
				string[] toParts = StringHelper.ml(toPair, "=");
				// In expanded mode FillAssociationRow does not write id, associationId or type, so
				// the values passed for them are not used.
				FillAssociationRow(row, null, typeId, category, "", "", "'", fromParts, toParts);
			}
			else
			{
				string typeId = keys[0];
				string category = keys[1];
				string id = keys[2];
				string associationId = keys[3];
				string type = keys[4];
				FillAssociationRow(row, null, typeId, category, id, associationId, type, null, null);
			}
		}

		private void FillAssociationRow(ResultRow row, ResultRow response, string typeId, string category, string id,
			string associationId, string type, string[] fromParts, string[] toParts)
		{
			// Response is null when the call comes from SetAssociationResult, so the status is set
			// without a server reply.
			SetResultStatus(row, response);
			row.KK("TypeId", typeId);
			row.KK("Category", category);

			if (ExpandAssociations)
			{
				// Column names are rebuilt as name plus "Id", the reverse of how
				// BuildAssociationKeys reads the expanded values.
				row.KK(fromParts[0] + "Id", fromParts[1]);
				row.KK(toParts[0] + "Id", toParts[1]);
			}
			else
			{
				row.KK("AssociationId", associationId);
				row.KK("Id", id);
				row.KK("Type", type);
			}
		}
	}
}
