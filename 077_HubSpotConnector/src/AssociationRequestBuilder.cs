/*
 * Builds association requests. Output is always built in raw mode. For association tables, the
 * JSON body is assembled from the criteria rather than by the base builder. Each criterion key is
 * routed by its column's insertXPath, or else by its name, into the from, to or types fields of
 * one input. ApplyRemainingCriteria turns at most one Id and one Type condition into path or
 * filter values, and reports every condition still pending as unsupported.
 */
using StatementType = EvdeFen.Sql.StatementType;
using System.Data;
using EvdeFen.External.Json;
using EvdeFen.Sql;

namespace HubSpotConnector
{
	internal class AssociationRequestBuilder : HubSpotQueryBuilder
	{
		public override string BuildOutput()
		{
			this.SetRawMode(true);
			return base.BuildOutput();
		}

		public override string BuildJsonBody()
		{
			if (AssociationTable.IsAssociationTable(Table))
			{
				RequestClient client = new RequestClient();
				string[] keys = this.GetKeysArray(Criteria);

				// Every key writes to inputs[0], so the body holds a single input assembled from
				// the current criteria.
				for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++)
				{
					string key = (string)keys[keyIndex];
					this.AddAssociationInput(client, key, Criteria.C(key).r(), Criteria.C(key).C().GetExtraInfo("other:insertXPath"), 0);
				}

				return client.ToString();
			}
			else
			{
				return base.BuildJsonBody();
			}
		}

		public override void AddAssociationInput(RequestClient client, string name, string value, string xPath, int index)
		{
			if (StringHelper.oE(xPath, "/from/id"))
			{
				client.C("/json/inputs[" + index + "]/from/id", value, JsonFieldTypes<RequestMethod>.K);
			}
			else if (StringHelper.oE(xPath, "/to/id"))
			{
				// A DELETE on a builder that is not enabled puts the target under the array
				// element to[0] instead of a single to object.
				if (StatementKind == StatementType.DELETE && !IsEnabled())
				{
					client.C("/json/inputs[" + index + "]/to[0]/id", value, JsonFieldTypes<RequestMethod>.K);
				}
				else
				{
					client.C("/json/inputs[" + index + "]/to/id", value, JsonFieldTypes<RequestMethod>.K);
				}
			}
			else if (StringHelper.oE(name, "typeid"))
			{
				client.C("/json/inputs[" + index + "]/types[0]/associationTypeId", value, JsonFieldTypes<RequestMethod>.K);
			}
			else if (StringHelper.oE(name, "category"))
			{
				client.C("/json/inputs[" + index + "]/types[0]/associationCategory", value, JsonFieldTypes<RequestMethod>.K);
			}
		}

		protected internal override void ApplyRemainingCriteria()
		{
			HubSpotQueryBuilder.CriteriaStats stats = this.CollectCriteriaStats();

			// Conditions are extracted only when there is at most one Id and at most one Type
			// condition; with more, nothing is removed and all of them become unsupported below.
			if (stats.IdCount <= 1 && stats.TypeCount <= 1)
			{
				if (!usesAssociations)
				{
					if (stats.IdInCriteria != null)
					{
						pendingCriteria.Remove(stats.IdInCriteria);
						singleValueFilter = BuildInValue(stats.IdInCriteria, true);
					}

					// Without usesAssociations, the Id equality becomes basePath only when it is
					// paired with an Id IN or a Type IN condition.
					if (stats.IdEqualCriteria != null && stats.IdInCriteria != null)
					{
						pendingCriteria.Remove(stats.IdEqualCriteria);
						basePath = BuildInValue(stats.IdEqualCriteria, false);
					}
					else if (stats.IdEqualCriteria != null && stats.TypeInCriteria != null)
					{
						pendingCriteria.Remove(stats.IdEqualCriteria);
						basePath = BuildInValue(stats.IdEqualCriteria, false);
						secondaryCriteria = stats.TypeInCriteria;
					}
					else if (stats.TypeEqualCriteria != null && stats.IdInCriteria != null)
					{
						primaryCriteria = stats.TypeEqualCriteria;
					}
					else if (stats.TypeInCriteria != null)
					{
						singleValueFilter = BuildInValue(stats.TypeInCriteria, true);
					}
				}
				else
				{
					if (stats.IdEqualCriteria != null)
					{
						pendingCriteria.Remove(stats.IdEqualCriteria);
						basePath = BuildInValue(stats.IdEqualCriteria, false);
					}
					else if (stats.TypeEqualCriteria != null)
					{
						primaryCriteria = stats.TypeEqualCriteria;
					}
				}
			}

			// Whatever is still in pendingCriteria here, including the conditions not removed
			// above, is reported as unsupported at Where rank.
			using (ItemEnumerator<SqlCriteria> criteriaEnumerator = pendingCriteria.Y())
			{
				while (criteriaEnumerator.MoveNext())
				{
					UnsupportedItems.Add(new UnsupportedCondition(criteriaEnumerator.Current, OperationRank.Where));
				}
			}
		}

		protected internal override bool CanPushCriteria(SqlExpression expression)
		{
			// Tables not flagged as objects-API tables refuse the push and report both the
			// expression and its right operand. The cast assumes the expression is an SqlCriteria.
			if (!StringHelper.ob(Table.GetExtraInfo("other:isObjectsApiTable"), false))
			{
				UnsupportedItems.Add(new UnsupportedCondition(expression, OperationRank.Where));
				UnsupportedItems.Add(new UnsupportedCondition(((SqlCriteria)expression).GetRight(), OperationRank.Where));
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
