/*
 * Generates an .rsd schema file for one table from the columns the connection reports. Exec first
 * checks the file name. It then sets _ignore_generateschemafiles and _TableName on the connection
 * while au.U reads the columns, and resets them afterwards. It keeps the named table's columns
 * without repeats and builds the schema text with au.C. The embedded URI is rejected if it has
 * special characters and has its backslashes doubled. Its other:uri attribute is then stripped
 * from the text, and SchemaFileWriter.U writes the file, placed under the Location attribute when
 * that is set.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
    class CreateSchemaOperation : FileOperationBase, MIRORELOperation, MIRORELCallback
    {
        /// <summary>
        /// tW is not read or written anywhere in this class.
        /// </summary>
        internal static char[] tW;
        public void Exec(MIRORELContext context)
        {
            a(context);
            rg connection = (rg)context.GetObject("connection");
            connection.G(xV.T, "CreateSchema");
            String tableName = context.GetInput("TableName");
            String fileName = context.GetInput("FileName");
            // A missing or empty FileName becomes TableName + ".rsd". A given name must pass the
            // check below: the value Vn.G returns for it, lowercased, must equal ".rsd", so casing
            // of the extension does not matter.
            if (fileName == null || fileName.Equals(""))
            {
                fileName = tableName + ".rsd";
            } else if (!Vn.G(fileName).ToLower().Equals(".rsd"))
            {
                throw OperationErrors.E("CreateSchema", "The file extension must be {0}.", "rsd");
            }
            String uriInput = context.GetInput("URI");
            String location = cyy.GetAttr("Location");
            try
            {
                // These two properties are set before au.U reads the columns and reset to "false"
                // and "" right after. Any failure while setting or resetting them is rethrown as a
                // "Cannot create schema" error carrying Vn.yI's text.
                connection.SetConnectionProperty("_ignore_generateschemafiles", "true");
                connection.SetConnectionProperty("_TableName", tableName);
            }
            catch (Exception ex)
            {
                throw OperationErrors.E("", "Cannot create schema. {0}", Vn.yI(ex));
            }
            EvdeFen.Sql.TableInfo table = new EvdeFen.Sql.TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), tableName, null, null, null, false, null);
            EvdeFen.Sql.ColumnInfo[] columns = au.U(connection, tableName);
            TableColumnList columnSet = new TableColumnList();
            String lowerTableName = tableName.ToLower();
            foreach (EvdeFen.Sql.ColumnInfo column in columns)
            {
                // A column is kept when its table name equals the requested name
                // case-insensitively and columnSet.P returns false for its name and alias. A
                // column already in the set under the same name and alias is therefore skipped.
                if (column.GetTableName().ToLower().Equals(lowerTableName) && !columnSet.P(column.GetColumnName(), column.GetColumnAlias()))
                {
                    columnSet.i(column);
                }
            }
            try
            {
                connection.SetConnectionProperty("_ignore_generateschemafiles", "false");
                connection.SetConnectionProperty("_TableName", "");
            }
            catch (Exception ex)
            {
                throw OperationErrors.E("", "Cannot create schema. {0}", Vn.yI(ex));
            }
            MIRORELItem item = context.CreateItem();
            // The URI comes from the URI input first. Failing that, it comes from the first
            // column's other:uri extra info, and last from the URI attribute. columns[0] is read
            // only when no URI input was given.
            String uri = (uriInput != null ? uriInput : columns[0].GetExtraInfo("other:uri"));
            if (uri == null)
            {
                uri = cyy.GetAttr("URI");
            }
            Ena escaped = new Ena();
            for (int index = 0; index < uri.Length; index++)
            {
                char ch = uri[index];

                // Each of the listed characters aborts with error "300". A backslash is doubled,
                // so C:\data\a.csv is embedded as C:\\data\\a.csv; every other character is copied
                // unchanged.
                switch (ch)
                {
                    case '"':
                    case '\'':
                    case ',':
                    case '*':
                    case '[':
                    case ']':
                    case '=':
                    case '|':
                    case ';':
                        throw OperationErrors.E("300", "Invalid URI, please make sure the filename does not contain any special characters.");
                    case '\\':
                        escaped.VY("\\\\");
                        break;
                    default:
                        escaped.VY(ch);
                        break;
                }
            }
            string uriAttribute = "other:uri=\"" + escaped.ToString() + "\"";
            string schema;
            // With AggregateFiles passing Vn.Oc (given false), the item's uri is the unescaped URI
            // attribute and only the get operation name is passed to au.C. Otherwise the escaped
            // URI is used, with get, add, merge and delete names.
            if (Vn.Oc(connection.GetConnectionProperty("AggregateFiles"), false))
            {
                item.SetAttr("uri", cyy.GetAttr("URI"));
                schema = au.C(table, columnSet.D(), item, "csvproviderCSVOPTIONSWRAPPER", null, null, null, null, false);
            }
            else
            {
                item.SetAttr("uri", escaped.ToString());
                uriAttribute = "other:uri=\"" + escaped.ToString() + "\"";
                schema = au.C(table, columnSet.D(), item, "csvproviderGet", "csvproviderAdd", "csvproviderMerge", "csvproviderDelete", null, false);
            }

            // This removes the exact text other:uri="<escaped uri>" from the generated schema. It
            // only takes effect if au.C emitted the URI in that same escaped form.
            schema = schema.Replace(uriAttribute, "");
            if (location != null)
            {
                fileName = Vn.Q(location, fileName);
            }
            // The result output is set and the item pushed only after the write returns; a
            // throwing write pushes nothing.
            SchemaFileWriter.U(context, schema, fileName, 2, false);
            context.SetOutput("result", "success");
            context.PushItem();
        }
        public string Info()
        {
            string result = "";
            return result;
        }
        public void FireItem(MIRORELItem item) { }
    }
}
