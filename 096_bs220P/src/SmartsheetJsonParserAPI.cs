/*
 * KYK holds static helpers for building output rows: create by reflection, write a column
 * description as an @isschema row, test an array for an exact runtime type, and copy one record's
 * fields into another. KYL is the OAuth token-exchange operation. It loads the settings, adds the
 * scope, lets B adjust them, runs OAuthFlow.R in a mode chosen by AuthMode and writes the tokens
 * through O. On the way it rewords some provider failures into clearer errors.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Transactions;
using System.ComponentModel;

namespace bs220P
{
    class KYK
    {
        /// <summary>
        /// Calls the public parameterless constructor. Any failure, including a type without one
        /// (GetConstructor then returns null), becomes a ProviderException with code 500.
        /// </summary>
        public static object q(Type type)
        {
            try {
                return type.GetConstructor(new Type[0]).Invoke(new object[0]);
            }
            catch (Exception e) {
                throw new ProviderException("500", WK.sO(e));
            }
        }

        public static void x(OperationContext dataReader, EvdeFen.Sql.ColumnInfo column)
        {
            Record row = dataReader.PJ();
            row.tP("@isschema", "true");
            // Catalog and schema names are written only when WK.hq is false for them. The other
            // fields are always written, with flags as "true" or "false" and the ordinal as
            // decimal text.
            if (!(WK.hq(column.GetCatalogName()))) {
                row.tP("CatalogName", column.GetCatalogName());
            }
            if (!(WK.hq(column.GetSchemaName()))) {
                row.tP("SchemaName", column.GetSchemaName());
            }
            row.tP("TableName", column.GetTableName());
            row.tP("ColumnName", column.GetColumnName());
            row.tP("DataTypeName", column.GetDataTypeName());
            row.tP("Description", column.GetDescription());
            row.tP("IsKey", (column.GetIsKey() ? "true" : "false"));
            row.tP("IsNullable", (column.GetIsNullable() ? "true" : "false"));
            row.tP("Ordinal", column.GetOrdinal() + "");
            dataReader.PK();
        }

        public static bool s(object[] objArray, Type type)
        {
            for (int index = 0; index < objArray.Length; index++) {
                // Equals on the exact runtime type means a subclass instance does not match, and
                // each element must be non-null.
                if (objArray[index].GetType().Equals(type)) {
                    return true;
                }
            }
            return false;
        }

        public static void O(Record source, Record target)
        {
            // The target is reset with PS(null) and takes source.Pr() through PZ before any values
            // are copied.
            target.PS(null);
            target.PZ(source.Pr());
            string[] names = source.PQ();
            for (int index = 0; index < names.Length; index++) {
                string name = names[index];
                // Multi-valued fields are copied value by value, each at its original index.
                for (int valueIndex = 0; valueIndex < source.PQ(name); valueIndex++) {
                    target.eP(name, source.tL(name, valueIndex), valueIndex);
                }
            }
        }
        private static DateTimeValue helper = new DateTimeValue();
        public static bool g = false;
    }
	internal class KYL : eD
    {
		protected internal OAuthExchangeSettings u;
		public void GF(OperationContext reader)
        {
			// The settings stay in the field so that B and O overrides, and code after the
			// exchange, work on the same object.
			u = OAuthExchangeSettings.nt(reader);
			if (WK.hq(reader.Pt("scope")) == false)
            {
				u.Eg().B("scope", reader.Pt("scope"));
			}
			this.B(reader, u);
			string authMode = reader.Pt("AuthMode");
			try
            {
				// Mode 0 is used only when WK.hq is false for AuthMode and WK.hf matches it to
				// WEB; every other case uses mode 1.
				if (WK.hq(authMode) == false && WK.hf(authMode, "WEB") == true)
                {
					OAuthFlow.R(u, reader, true, 0);
				}
				else
                {
					OAuthFlow.R(u, reader, true, 1);
				}
			}
			catch (ProviderException ex)
            {
				// The description parameter name comes from errorDescriptionParameterName, with
				// "error" as the WK.ha fallback.
				string errorParameter = WK.ha(reader.Pt("errorDescriptionParameterName"), "error");
				string error = (string)u.Ey().B("error");
				// The response's own error text wins only when WK.hq is false for it and true for
				// u.O(). The message is WK.sn(error), followed by " : " and WK.sn(description)
				// when a description is present.
				if ((WK.hq(error) == false) && (WK.hq(u.O()) == true))
                {
					string message = WK.sn(error);
					string description = (string)u.Ey().B(errorParameter);
					if (WK.hq(description) == false)
                    {
						message = message + " : " + WK.sn(description);
					}
					throw KYR.B("500", message);
				}
				else
                {
					// A timeout message from the flow is reworded to point at server, credential
					// or callback URL problems. Any other provider error is thrown again.
					if (ex.H().Equals("Timeout. Please try again.") == true)
                    {
						throw KYR.B("500", "Request timed out. Either there is a server issue, or you've entered wrong credentials or wrong callback url.");
					}
					else
                    {
						throw ex;
					}
				}
			}
			this.O(reader, u);
		}

		public virtual void B(OperationContext css, OAuthExchangeSettings kRD)
        {
        }

		public virtual void O(OperationContext reader, OAuthExchangeSettings kRD)
        {
			reader.Xh("OAuthAccessToken", kRD.a());
			reader.Xh("OAuthRefreshToken", kRD.DO());
			reader.Xh("ExpiresIn", kRD.Dn().ToString());
			reader.PK();
		}

		public string GQ()
        {
			return "";
		}
	}
}
