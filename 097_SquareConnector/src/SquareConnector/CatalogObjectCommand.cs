/*
 * Creates a catalog object by building a JSON body from the operation's parameters and posting it
 * to catalog/object under BASE_API_URL, with this instance as the response handler. Execute stores
 * the request and its connection in fields before BuildRequestBody runs, because that method reads
 * both. HandleResponse then copies the returned catalog_object_id and catalog_object_image_id into
 * ObjectId and ImageId and sets Success to true.
 */
using System;
using cuZ;

using EvdeFen.Sql;
using System.Data.Common;

namespace SquareConnector
{
	internal class CatalogObjectCommand : IOperationHandler, IRequestHandler
	{
		private RequestContext context;
		private ConnectionWrapper connection = null;
		public string GetBody()
		{
			string result="";
			return result;
		}
		public void Execute(RequestContext request)
		{
			this.context = request;
			this.connection = (ConnectionWrapper)request.Hy("connection");
			ResultRow csfReqdata = request.Hz();
			KeywordRegistry.Hr(request.Hc(), csfReqdata, false);
			string apiUrl = request.Hv("BASE_API_URL");
			string url = apiUrl+"catalog/object";
			string body = this.BuildRequestBody(csfReqdata);
			ApiRequestRunner aCustomOAuth=new ApiRequestRunner();
			aCustomOAuth.SendRequest(this.context,"POST",url,body,this);
		}
		
		public void HandleResponse(RequestContext request)
		{
			ResultRow csfRow = request.Hm();
			csfRow.Bm("ImageId", csfRow.HX("catalog_object_image_id"));
			csfRow.Bm("ObjectId", csfRow.HX("catalog_object_id"));
			csfRow.Bm("Success", "true");
			request.AJ();
		}
		
		public void OnCompleted(ResultList<ResultRow> m)
		{
		}
		
		private string BuildRequestBody(ResultRow csfReqdata)
		{
			JsonBuilder body = new JsonBuilder();
			SpParameterInfo[] parameters = TypeMapper.W(this.context, this.context.Hv("operationname"));
			// Every body gets an idempotency key from KeywordRegistry.U and the object type ITEM
			// before any parameter is added, whatever the operation.
			body.i("/json/idempotency_key", KeywordRegistry.U(), FieldTypes<FieldType>.A);
			body.i("/json/object/type", "ITEM", FieldTypes<FieldType>.A);
			// A parameter's own name reads its value from the request row. Its other:internalName
			// extra info gives the JSON path the value is written to.
			foreach (SpParameterInfo paramMeta in parameters)
			{
				string name = paramMeta.GetParameterName();
				string val = csfReqdata.HX(name);
				string internalName = paramMeta.GetExtraInfo("other:internalName");
				if(!KeywordRegistry.mK(val))
				{	
					if(KeywordRegistry.vh(paramMeta.GetExtraInfo("other:isarray"),false))
					{
						// For the value a,b the loop yields ["a","b", and the trailing comma is
						// dropped before ] closes the list, giving ["a","b"], written with
						// FieldTypes c.
						string[] arr=KeywordRegistry.oU(val,",");
						StringAccumulator str=new StringAccumulator("[");
						foreach(string it in arr)
						{
							str.AF(@"""").AF(it).AF(@"""").AF(",");
						}
						if(str.AA(",") > -1)
						{
							str.Ap(str.V()-1);
						}
						str.AF("]");
						body.i("/json/" +internalName,str.ToString(),FieldTypes<FieldType>.c);
					}else if(KeywordRegistry.vh(paramMeta.GetExtraInfo("other:aggregate"),false)){
						// Aggregate values take one of two forms: a temp table name containing
						// #TEMP, or raw text starting with <, [ or {. Anything else is rejected
						// below.
						bool isTempTable = KeywordRegistry.Hl(val, "#TEMP", true);
						bool isRawValue = val.IndexOf('<') == 0 || val.IndexOf('[') == 0 || val.IndexOf('{') == 0;
						ConnectionSettings2 settings = this.connection.vI();
						if(isTempTable)
						{
							// The table metadata lookup gets the value cut at the position of
							// #TEMP. That position is searched in the upper-cased value, so a
							// lower-case suffix still gives the right position.
							TableMetadata table = TypeMapper.P(this.connection, cuL.l(val, 0, val.ToUpper().IndexOf("#TEMP")));
							ResultRow[] rows;
							try
							{
								rows = ocP.c(settings, val, name, "", true, true);
							}
							catch (Exception ex)
							{
								throw new ConnectorWrapperException(ex);
							}
							if(rows != null)
							{
								// Row i becomes element i of the internalName array. Each column
								// is written under its other:OutputName, typed from the column's
								// data type with FieldTypes A passed as the default.
								for(int i = 0; i < rows.Length; i++)
								{
									string[] columns = rows[i].An();
									// Rows from CatalogItemVariations#TEMP also get type
									// ITEM_VARIATION, so every variation element carries its own
									// type.
									if(KeywordRegistry.vX(val, "CatalogItemVariations#TEMP"))
									{
										body.i("/json/" + internalName + "[" + i + "]/type", "ITEM_VARIATION", FieldTypes<FieldType>.A);
									}
									foreach(string column in columns)
									{
										ColumnInfo columnInfo = table.j(column);
										int dataType = TypeMapper.ok(columnInfo.GetDataType(), FieldTypes<FieldType>.A);
										body.i("/json/" + internalName + "[" + i + "]/" + columnInfo.GetExtraInfo("other:OutputName"), rows[i].HX(column), dataType);
									}
								}
							}
						}
						else if(isRawValue)
						{
							// Raw values are handed to body.x at /json/ as they stand, after
							// body.Y(true), instead of being built field by field.
							body.Y(true);
							body.x("/json/", val);
						}
						else
						{
							throw new ConnectorWrapperException("The value inserted for Aggregate is not valid");
						}
					}else{
						// Any other parameter is written as one value at /json/ plus its internal
						// name, typed from the parameter's data type.
						body.i("/json/" +internalName,val,TypeMapper.ok(paramMeta.GetDataType(),FieldTypes<FieldType>.A));
					}
				}
			}
			string res=body.ToString();
			return res;
		}
	}
}
