/*
 * Three operations built on XBase, each of which starts by calling initialize. EvdeFenSelector
 * sends a DELETE request built from the parsed statement, and its tH callback writes an output row
 * when the response reports success. EvdeFenExecuter only dispatches FireAction. EvdeFenInserter
 * serializes the writable columns to JSON and sends them with POST, or with PUT for Customers. It
 * gathers every response row through tH and, once the request returns, writes a summary row
 * followed by one row per response. For Orders, an items value that names a "#Temp" table is
 * expanded from that table's rows.
 */
using System;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Transactions;
using System.Security;
using System.Windows.Forms;
using EvdeFen.Sql;

namespace bz220n
{
    internal class EvdeFenSelector : XBase, IOperation, IRowHandler
	{
		/// <summary>
		/// Needs nativeCachedTable to be non-null, so the query must be a supported DML statement;
		/// passing this as the handler routes every response to tH.
		/// </summary>
		public void lz(OperationContext dataView)
		{
			base.initialize(dataView);

			base.nativeCachedTable.h(eN.q(base.view, base.tableName, true));

			myProps.Ag("url", base.nativeCachedTable.x());
			myProps.Ag("requesttype", "DELETE");
			view.lA(new MagentoRequestOperation(), myProps, this);
		}

		public string tR()
		{
			return "";
		}

		/// <summary>
		/// Writes output only when the response's "result" contains "true"; any other response
		/// produces no row. Each matching response reports exactly one affected row.
		/// </summary>
		public void tH(NamedValues res)
		{
			if (res.Mk("result").Contains("true"))
			{
				view.MU().Ag("@affectedrows", "1");
				view.MJ();
				view.CU("id", base.nativeCachedTable.r());
				view.MJ();
			}
		}
	}

	internal class EvdeFenExecuter : XBase, IOperation
	{
		public void lz(OperationContext dataView)
		{
			base.initialize(dataView);
            string operationName = dataView.MC("operationName");

			// Any other operationName is accepted silently and nothing is sent.
			if (pq.Np(operationName, "FireAction"))
			{
				dataView.CF(new FireActionOperation(), myProps);
			}
		}

		public string tR()
		{
			return "";
		}
	}

	internal class EvdeFenInserter : XBase, IOperation, IRowHandler
	{
		/// <summary>
		/// Filled by tH while view.lA runs and read once lA has returned, so the counts below
		/// depend on lA having delivered every response by then.
		/// </summary>
		private Xqp<NamedValues> result = new Xqp<NamedValues>();
		public void lz(OperationContext dataView)
		{
			base.initialize(dataView);

			base.nativeCachedTable.h(eN.q(base.view, base.tableName, true));

			// Customers is sent with PUT; every other table uses POST.
			string requesttype = pq.Np(this.tableName, "Customers") ? "PUT" : "POST";

			myProps.Ag("url", base.nativeCachedTable.x());
			myProps.Ag("requesttype", requesttype);
			myProps.Ag("insertTableName", this.tableName);
            myProps.Ag("repeatelementxpath", "/json");  
            myProps.Ag("postdata", getJson(base.nativeCachedTable.e()));

			view.lA(new MagentoRequestOperation(), myProps, this);

            // With three responses, this writes four rows: a summary row with @affectedrows "1",
            // then three copied rows, each carrying "3". With no responses, it writes only a
            // single row with Success "false".
            if (result.c() > 0)
            {
                view.MU().My((string)null);
                view.MU().Ag("@affectedrows", "1");
                view.MU().Ag("Success", "true");
                view.MJ();
                for (int insertedrecords_index = 0; insertedrecords_index < result.c(); insertedrecords_index++)
                {
                    NamedValues insertedcolum = result.L(insertedrecords_index);
                    NamedValues newrow = view.MU();
                    newrow.Mz(insertedcolum.Mw());
                    newrow.Hv(insertedcolum.Mz());
                    newrow.Ag("Success", "true");
                    newrow.Ag("@affectedrows", result.c() + "");
                    view.MJ();
                }
            }
            else
            {
                view.MU().Ag("Success", "false");
                view.MJ();
            }
		}

		public string tR()
		{
			return null;
		}

		public void tH(NamedValues response)
		{
			result.Add(response);
		}

		/// <summary>
		/// Writes each writable column at "/json/" plus a prefix plus its path. With INSERTREQUIRED
		/// "product" and path "sku", the target is "/json/product/sku". When INSERTREQUIRED
		/// contains ";", the prefix is empty and the target is "/json/sku".
		/// </summary>
		protected internal string getJson(afe<rB> columns)
        {
            JsonPathWriter jsonbuilder = new JsonPathWriter();

            TableInfo tableInfo = eN.q(view, this.tableName, true);
            string parentelement = tableInfo.GetExtraInfo("OTHER:INSERTREQUIRED");
            var requiredelement = parentelement != null && parentelement.Contains(";") ? "" : tableInfo.GetExtraInfo("OTHER:INSERTREQUIRED") + "/";
            int customCounter = 0;

            Xqe<rB> enumer = columns.W();
            try
            {
                while (enumer.MoveNext())
                {
                    rB item = enumer.Current;
                    EvdeFen.Sql.ColumnInfo colum = item.O;

                    // Read-only columns are left out of the request body entirely.
                    if(!colum.GetIsReadonly()){
                        var xpath = !pq.Lb(colum.GetExtraInfo("OTHER:XPATH")) ? colum.GetExtraInfo("OTHER:XPATH") : colum.GetExtraInfo("OTHER:INTERNALNAME");
                        var type = DbTypeNames.i(colum.GetDataType());

                        // Any column with an aggregate name is written as an array, whatever its
                        // declared data type.
                        if (!pq.Lb(colum.GetExtraInfo("OTHER:AGGREGATENAME")))
                        {
                            type = "array";
                        }

                        // For Orders, any failure while building a column becomes a generic 500
                        // "Insert operation failed." error, and the original exception is
                        // discarded.
                        if (pq.Np(this.tableName, "Orders"))
                        {
                            try
                            {
                                resolveJsonOrders(jsonbuilder, requiredelement, item, colum.GetColumnName(), type, xpath);
                            }
                            catch (Exception)
                            {
                                throw ProviderErrors.i("500", "{0} operation failed.",
                                                new object[] { "Insert" });
                            }
                        }
                        else{
                            int dataType = getDataType(type);
                            var value = item.j;

                            // Custom attributes become code/value pairs under custom_attributes,
                            // indexed from 0 in column order, so two such columns fill indexes 0
                            // and 1. This path always begins with "/json/product" and ignores the
                            // INSERTREQUIRED prefix.
                            if (!pq.NA(colum.GetExtraInfo("OTHER:ISCUSTOMATTR"), false))
                            {

                                jsonbuilder.w("/json/" + requiredelement + xpath, value, dataType);
                            }
                            else
                            {
                                jsonbuilder.w("/json/product/custom_attributes["+customCounter+"]/attribute_code", colum.GetExtraInfo("OTHER:INTERNALNAME"), Xe<Xi>.aha);
                                jsonbuilder.w("/json/product/custom_attributes[" + customCounter + "]/value", value, dataType);
                                customCounter ++;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when a column throws, so the enumerator from columns.W() is always
                // disposed.
                if (enumer != null)
                {
                    ((IDisposable)enumer).Dispose();
                }
            }

            var json = jsonbuilder.ToString();
            return json;
		}

        /// <summary>
        /// Only the column named "items" whose value matches "#Temp" under pq.yf is replaced by the
        /// expanded item list; every other value is written unchanged.
        /// </summary>
        private void resolveJsonOrders(JsonPathWriter jsonbuilder, string requiredelement, rB colum, string column, string type, string xpath)
        {
            string value;
            var dataType = getDataType(type);

            if (pq.Np(column, "items") && pq.yf(colum.j, "#Temp", true))
            {
                value = resolveOrderitems(colum);
            }
            else{
                value = colum.j;
            }

            jsonbuilder.w("/json/" + requiredelement + xpath, value, dataType);
        }


        /// <summary>
        /// Queries the table named by colums.sv() through the connection's view. For each row,
        /// every orderitems column that the result contains and for which lN holds is written under
        /// items[n], keyed by its internal name. n advances once per row, even when that row wrote
        /// nothing. The method returns the slice of the serialized text that XqV.i cuts out, not
        /// the whole document.
        /// </summary>
        private string resolveOrderitems(rB colums)
        {
            var view = ((MagentoConnection)this.dataConn).lU();
            var stmt = view.B(new SqlTable(colums.sv()));
            JsonPathWriter jsonbuilder = new JsonPathWriter();
            jsonbuilder.i(false);
            var currentrecord = eN.B(this.view, "orderitems");
            var itemsIndex = 0;

            if (stmt.tA() > 0)
            {
                while (stmt.ts())
                {
                    for (int index = 0; index < currentrecord.x(); index++)
                    {
                        var colum = currentrecord.O(index);

                        if (colum == null)
                        {
                            continue;
                        }

                        var position = stmt.lU(colum.GetColumnName());

                        if (position > -1 && stmt.lN(position))
                        {
                            var value = stmt.lF(position);

                            var columName = colum.GetExtraInfo("OTHER:INTERNALNAME");

                            jsonbuilder.w("/json/entity/items["+itemsIndex+"]/"+columName, value, Xe<Xi>.aha);
                        }
                    }
                    
                    itemsIndex ++;
                }
            }

            string jsonSting = jsonbuilder.ToString();

            string jsonobj = XqV.i(jsonSting, 19, jsonSting.Length-2);

            return jsonobj;
        }
        
		/// <summary>
		/// The comparison is case-sensitive: "int" and "bool" map to Xe&lt;Xi&gt;.s, "array" maps
		/// to Xe&lt;Xi&gt;.J, and anything else, including "Int", stays Xe&lt;Xi&gt;.aha.
		/// </summary>
		private int getDataType(string type)
		{
			int result = Xe<Xi>.aha;

			if(type.Equals("decimal") || type.Equals("double") || type.Equals("integer") || type.Equals("int") || type.Equals("long") || type.Equals("bool")){
				result = Xe<Xi>.s;
			}
			if(type.Equals("array")){
				result = Xe<Xi>.J;
			}
			
			return result;
		} 
	}
}
