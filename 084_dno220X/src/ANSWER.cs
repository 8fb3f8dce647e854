/*
 * Builds a schema script (.rsd file) that describes the columns of a Restlet's paged search
 * result. RestletSchemaCreator.ft checks the statement and the connection, then runs a
 * RestletSavedSearchCallOperation with itself as the row receiver. Its fG callback adds one or two
 * attr elements per field to the shared attributes builder and keeps columnCount equal to the
 * number of elements written, while usedNames and usedPaths keep column names and paths distinct
 * across fields. ft then wraps the attributes in an api:script document and writes it into the
 * SuiteTalk subfolder of Location. ColumnNameMatch and NamedResultReader are small helpers, and
 * SearchResultNode and ColumnMapping only hold data.
 */
using System;
using System.IO;
using EvdeFen.Sql;
using System.Runtime;

namespace dno220X
{
    /// <summary>
    /// Plain data node: every string field starts empty and Children starts as a new, empty
    /// collection.
    /// </summary>
    internal sealed class SearchResultNode
    {
        public string Key = "";
        public string Name = "";
        public string Label = "";
        public string Type = "";
        public string Value = "";
        public string Join = "";
        public string Text = "";
        public qTd<SearchResultNode> Children = new qTd<SearchResultNode>();
    }

    /// <summary>
    /// Pairs a name with a reader. GV returns the name, GR replaces it, and Reader keeps whatever
    /// was passed to the constructor.
    /// </summary>
    internal sealed class NamedResultReader : Bqn
    {
        private string name = "";
        public qKl Reader = null;

        public NamedResultReader(string name, qKl reader)
        {
            this.name = name;
            this.Reader = reader;
        }

        public string GV()
        {
            return this.name;
        }

        public void GR(string value)
        {
            this.name = value;
        }
    }

    internal sealed class ColumnNameMatch
    {
        /// <summary>
        /// Rebuilds the value one comma-separated part at a time and stops at the first candidate
        /// that OperationBase.i accepts for context. For "a,b,c" the candidates are "a", then
        /// "a,b", then "a,b,c"; if "a,b" is accepted, Name becomes "a,b" and Remainder comes from
        /// qGJ.Ha at offset 3. If no candidate is accepted, Name stays the whole value and
        /// Remainder stays empty.
        /// </summary>
        public void Parse(string value, TypeModel context)
        {
            if (!xG.AI(value))
            {
                string[] parts = qGJ.HB(value, ",");
                this.Name = value;
                this.Remainder = "";
                string candidate = "";
                for (int i = 0; i < parts.Length; i += 1)
                {
                    if (candidate.Length > 0)
                    {
                        candidate += ",";
                    }

                    candidate += parts[i];
                    if (OperationBase.i(candidate, context))
                    {
                        this.Found = true;
                        this.Name = candidate;
                        // A match as long as the whole value leaves Remainder empty.
                        if (this.Name.Length < value.Length)
                        {
                            this.Remainder = qGJ.Ha(value, this.Name.Length);
                        }

                        break;
                    }
                }
            }
        }

        public string Name = "";
        public string Remainder = "";
        /// <summary>
        /// Parse only ever sets Found to true and never resets it, so a reused instance keeps true
        /// from an earlier match.
        /// </summary>
        public bool Found = false;
    }

    /// <summary>
    /// Holder only: ColumnsByName starts empty and every array starts null.
    /// </summary>
    internal sealed class ColumnMapping
    {
        public fzv<string, ColumnInfo> ColumnsByName = new fzv<string, ColumnInfo>();

        public ColumnNameMatch[] NameMatches = null;

        public string[] Names = null;

        public int[] Ordinals = null;

        public ColumnInfo[] Columns = null;

        public ColumnInfo[] MappedColumns = null;

        public string[] ExtraNames = null;

        public int[] ExtraOrdinals = null;

        public ColumnInfo[] ExtraColumns = null;
    }

    /// <summary>
    /// fG keeps adding to the instance fields and nothing resets them, so each schema build needs
    /// its own instance.
    /// </summary>
    internal class RestletSchemaCreator : OperationBase, IProviderOperation, IRowReceiver
    {
        public void ft(qAx statement)
        {
            j(statement);
            // The operation is refused before any statement value is read.
            if (!csz.UG(Mv.s))
            {
                throw dB.d("CreateSchemaStatement", "The provider does not allow the \"{0}\" operation.", new object[] { "CreateRestletSchema" });
            }

            // The current value (true) is passed as the fallback; the result later chooses decimal
            // or double in MapFieldType.
            this.useDecimals = csz.tI(Bnw.z, this.useDecimals);
            string tableName = statement.Do("tablename");
            if (xG.AI(tableName))
            {
                throw BnT.O("500", "Please specify a table name to save the reslet schema with.", new object[0]);
            }

            // The table name becomes both the file name and the info title, so brackets and
            // backslashes are escaped first.
            tableName = EscapeName(xG.uA(tableName));
            string description = EscapeName(statement.Do("description"));
            if (xG.AI(description))
            {
                description = "The Restlet table " + tableName + ".";
            }

            string location = csz.GetConnectionProperty("Location");
            if (xG.AI(location))
            {
                throw BnT.O("CreateSavedSearchSchema", "The Location connection string property must be set. The Location is the folder where schema files are created and it must be specified to define new schemas.", new object[0]);
            }

            // Location is required because the schema file is written beneath it.
            OperationBase.r(statement, o, 0);
            // A trailing separator is needed so that the concatenation below produces a subfolder
            // path.
            if (!location.EndsWith(qTv.A()))
            {
                location += qTv.A();
            }

            string deploymentNum = statement.Do("deploymentnum");
            string scriptId = statement.Do("scriptid");
            string searchId = statement.Do("searchid");
            // Both flags start as true and are overridden only by what xG.Rt returns for the
            // statement values.
            this.useLabels = xG.Rt(statement.Do("uselabels"), this.useLabels);
            this.flattenSelects = xG.Rt(statement.Do("flattenSelects"), this.flattenSelects);
            OperationBase.ll(csz, o);
            try
            {
                // The call operation passes fields back through fG on this instance, which fills
                // attributes and columnCount before they are read below.
                this.C(new RestletSavedSearchCallOperation(), statement, o, this);
            }
            catch (Ew ex)
            {
                // An error whose text contains INVALID_PAGE_RANGE is reported as an empty result;
                // any other error is rethrown.
                if (xG.kS(ex).Contains("INVALID_PAGE_RANGE"))
                {
                    throw BnT.O("500", "There were 0 results returned from the Restlet. A schema can only be created if there is at least 1 result.", new object[0]);
                }

                throw ex;
            }

            // Zero means no field reached fG, so no file is written.
            if (this.columnCount == 0)
            {
                throw BnT.O("500", "Unable to read the Restlet response. Only restlets that return a paged search result are supported at this time.", new object[0]);
            }

            string fileName = tableName + ".rsd";
            string schemaFolder = location + "SuiteTalk" + qTv.A();
            location = schemaFolder + fileName;
            // A table name such as "..\x" would resolve outside SuiteTalk, so it is rejected
            // before anything is written.
            if (!IsInsideFolder(schemaFolder, location))
            {
                throw BnT.O("500", "The table name must not refer to a file outside of the schema folder.", new object[0]);
            }
            // The collected attr lines go inside api:info. The three statement values are stored
            // as api:set entries, and a GET method calls the restlet operation and pushes its
            // rows.
            qGG script = new qGG();
            script.su("<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\r\n\r\n");
            script.su("  <api:info title=\"").su(tableName).su("\" other:version=\"").su("20").su("\" description=\"").su(System.Security.SecurityElement.Escape(description)).su("\">\r\n\r\n");
            script.su(this.attributes);
            script.su("  </api:info>\r\n\r\n");
            script.su("  <api:set attr=\"searchid\" value=\"").su(xG.ub(xG.ub(searchId))).su("\"/>\r\n");
            script.su("  <api:set attr=\"scriptid\" value=\"").su(xG.ub(xG.ub(scriptId))).su("\"/>\r\n");
            script.su("  <api:set attr=\"deploymentnum\" value=\"").su(xG.ub(xG.ub(deploymentNum))).su("\"/>\r\n\r\n");
            script.su("<api:script method='GET'>\r\n");
            script.su("  <api:call op='netsuiteadoExecuteRestlet'>\r\n");
            script.su("    <api:push/>\r\n");
            script.su("  </api:call>\r\n");
            script.su("\r\n</api:script>\r\n\r\n\r\n");
            script.su("</api:script>");
            su.F(csy, script.ToString(), location, 2, false);
            // columnCount is turned into text by concatenation with an empty string.
            csy.XG("result", "success");
            csy.XG("schemafile", location);
            csy.XG("columns", "" + this.columnCount);
            csy.Xo("Schema: " + tableName + ".rsd", "The schema " + location + " was created.");
        }

        public string fI()
        {
            return "";
        }

        /// <summary>
        /// Every branch adds to columnCount exactly as many attr elements as it writes: two for
        /// text/value select pairs and one otherwise.
        /// </summary>
        public void fG(qKl field)
        {
            string type = field.sY("type");
            // 16 is the code that the append helpers pair with xs:type "string".
            int[] stringMetadata = fqT.j(csz, 16, null, null, null, false);
            bool noSummary = xG.AI(field.sY("summary"));
            if (!noSummary)
            {
                // The parentheses wrap a non-unique local path. A field named "amount" with no
                // join gives "(amount)", and a second field like it becomes "(amount)_1".
                string path = MakeUniquePath("(" + BuildLocalPath(field, true, false, this.usedPaths) + ")", this.usedPaths);
                string summary = field.sY("summary");
                if (summary.Equals("GROUP"))
                {
                    // A select that xG.RA matches against subsidiarynohierarchy gets a single
                    // summary column instead of a text/value pair.
                    if ((type.Equals("select") && xG.RA(field.sY("name"), "subsidiarynohierarchy")))
                    {
                        AppendSummaryAttribute(this.attributes, summary, path, this.usedNames, this.useLabels, field, stringMetadata, type);
                        this.columnCount += 1;
                    }
                    else
                    {
                        if (type.Equals("select"))
                        {
                            AppendGroupAttributes(this.attributes, summary, path, this.usedNames, this.useLabels, field, stringMetadata, type, this.flattenSelects);
                            this.columnCount += 2;
                        }
                        else
                        {
                            AppendGroupAttributes(this.attributes, summary, path, this.usedNames, this.useLabels, field, stringMetadata, type, this.flattenSelects);
                            this.columnCount += 1;
                        }
                    }
                }
                else
                {
                    // COUNT maps to int, SUM and AVERAGE map to double, and any other summary
                    // keeps string.
                    string summaryType = "string";
                    if (summary.Equals("COUNT"))
                    {
                        summaryType = "int";
                    }
                    else
                    {
                        if (summary.Equals("SUM") || summary.Equals("AVERAGE"))
                        {
                            summaryType = "double";
                        }
                    }

                    int[] summaryMetadata = fqT.j(csz, fqT.U(summaryType), null, null, null, false);
                    AppendSummaryAttribute(this.attributes, summary, path, this.usedNames, this.useLabels, field, summaryMetadata, summaryType);
                    this.columnCount += 1;
                }
            }
            else
            {
                // Unflattened selects fall into the plain branch, where BuildLocalPath appends [0]
                // to their path.
                bool plain = xG.AI(type) || !type.Equals("select") || !this.flattenSelects;
                if (!plain)
                {
                    string path = BuildLocalPath(field, this.flattenSelects, false, this.usedPaths);
                    AppendSelectAttributes(this.attributes, this.usedNames, this.useLabels, field, stringMetadata, path);
                    this.columnCount += 2;
                }
                else
                {
                    string columnType = MapFieldType(field.sY("type"), this.useDecimals);
                    int[] columnMetadata = fqT.j(csz, fqT.U(columnType), null, null, null, false);
                    AppendAttribute(this.attributes, this.usedNames, this.useLabels, field, columnMetadata, columnType, this.flattenSelects, this.usedPaths);
                    this.columnCount += 1;
                }
            }

            // A line break separates the output of each field.
            this.attributes.su("\r\n");
        }

        /// <summary>
        /// Every column written here is declared as string. For summary "GROUP" and path
        /// "([item.amount])", the combined "GROUP([item.amount])" contains a '.', so it is
        /// bracketed. Selects add /text and /value to that path, with [0] inserted before them when
        /// selects are not flattened.
        /// </summary>
        public static void AppendGroupAttributes(qGG builder, string summary, string path, fiB<string> usedNames, bool useLabels, qKl field, int[] metadata, string type, bool flattenSelects)
        {
            string localPath = QuotePath(summary + path);
            if (type.Equals("select"))
            {
                builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, (useLabels ? field.sY("label") : field.sY("name")) + "_text", true), false, true), summary + path, "string", uA.q(16, metadata[0], metadata[1], metadata[2]), localPath + (flattenSelects ? "" : "[0]") + "/text", "" }));
                builder.su("\r\n");
                builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, (useLabels ? field.sY("label") : field.sY("name")) + "_value", true), false, true), summary + path, "string", uA.q(16, metadata[0], metadata[1], metadata[2]), localPath + (flattenSelects ? "" : "[0]") + "/value", "" }));
            }
            else
            {
                builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, useLabels ? field.sY("label") : field.sY("name"), true), false, true), summary + path, "string", uA.q(16, metadata[0], metadata[1], metadata[2]), localPath, "" }));
            }
        }

        /// <summary>
        /// The column name is summary, an underscore, then the label or name (for example
        /// SUM_amount). Both desc and localpath receive summary+path without QuotePath.
        /// </summary>
        public static void AppendSummaryAttribute(qGG builder, string summary, string path, fiB<string> usedNames, bool useLabels, qKl field, int[] metadata, string type)
        {
            builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, summary + "_" + (useLabels ? field.sY("label") : field.sY("name")), true), false, true), summary + path, type, uA.q(fqT.U(type), metadata[0], metadata[1], metadata[2]), summary + path, "" }));
        }

        /// <summary>
        /// Local paths use the dotted suffixes ".0.text" and ".0.value", and desc is the raw field
        /// name.
        /// </summary>
        public static void AppendSelectAttributes(qGG builder, fiB<string> usedNames, bool useLabels, qKl field, int[] metadata, string path)
        {
            builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, (useLabels ? field.sY("label") : field.sY("name")) + "_text", true), false, true), field.sY("name"), "string", uA.q(16, metadata[0], metadata[1], metadata[2]), path + ".0.text", "" }));
            builder.su("\r\n");
            builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, (useLabels ? field.sY("label") : field.sY("name")) + "_value", true), false, true), field.sY("name"), "string", uA.q(16, metadata[0], metadata[1], metadata[2]), path + ".0.value", "" }));
        }

        /// <summary>
        /// The {5} slot receives the ispercent attribute for percent fields and is empty otherwise.
        /// </summary>
        public static void AppendAttribute(qGG builder, fiB<string> usedNames, bool useLabels, qKl field, int[] metadata, string type, bool flattenSelects, fzv<string, string> usedPaths)
        {
            builder.su(xG.XI("    <attr name=\"{0}\" desc=\"{1}\" xs:type=\"{2}\" {3} other:localpath=\"{4}\" {5}/>", new string[] { xG.Xu(xG.K(usedNames, useLabels ? field.sY("label") : field.sY("name"), true), false, true), field.sY("name"), type, uA.q(fqT.U(type), metadata[0], metadata[1], metadata[2]), BuildLocalPath(field, flattenSelects, true, usedPaths), PercentAttribute(field) }));
        }

        /// <summary>
        /// Types not listed here, including select, map to string. Currency, float and percent
        /// become decimal only when useDecimals is set.
        /// </summary>
        public static string MapFieldType(string fieldType, bool useDecimals)
        {
            string type = "string";
            if (fieldType.Equals("date"))
            {
                type = "date";
            }
            else
            {
                if (fieldType.Equals("datetime") || fieldType.Equals("datetimetz"))
                {
                    type = "datetime";
                }
                else
                {
                    if (fieldType.Equals("timeofday"))
                    {
                        type = "time";
                    }
                    else
                    {
                        if (fieldType.Equals("currency") || fieldType.Equals("float") || fieldType.Equals("percent"))
                        {
                            type = (useDecimals ? "decimal" : "double");
                        }
                        else
                        {
                            if (fieldType.Equals("integer"))
                            {
                                type = "int";
                            }
                            else
                            {
                                if (fieldType.Equals("checkbox"))
                                {
                                    type = "boolean";
                                }
                            }
                        }
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// With join "customer" and name "email" and unique false, the result is
        /// "[customer.email]". When unique is true, the uniqueness check runs before quoting, so
        /// usedPaths stores the unquoted text.
        /// </summary>
        public static string BuildLocalPath(qKl field, bool flattenSelects, bool unique, fzv<string, string> usedPaths)
        {
            string path = "";
            if (!xG.AI(field.sY("join")))
            {
                path = (unique ? QuotePath(MakeUniquePath(field.sY("join") + "." + field.sY("name"), usedPaths)) : QuotePath(field.sY("join") + "." + field.sY("name")));
            }
            else
            {
                path = (unique ? QuotePath(MakeUniquePath(field.sY("name"), usedPaths)) : QuotePath(field.sY("name")));
            }

            if (!flattenSelects && field.sY("type").Equals("select"))
            {
                path += "[0]";
            }

            return path;
        }

        /// <summary>
        /// The trailing space separates this attribute from the closing "/&gt;" in the attr
        /// template.
        /// </summary>
        public static string PercentAttribute(qKl field)
        {
            string attribute = "";
            string type = field.sY("type");
            if (!xG.AI(type))
            {
                if (type.Equals("percent"))
                {
                    attribute = "other:ispercent=\"true\" ";
                }
            }

            return attribute;
        }

        /// <summary>
        /// Brackets are added only when the first '.' or '/' occurs after index 0. "a.b" becomes
        /// "[a.b]", while "name" and ".x" stay as they are.
        /// </summary>
        public static string QuotePath(string path)
        {
            string result;
            if (path.IndexOf('.') <= 0 && path.IndexOf('/') <= 0)
            {
                result = path;
            }
            else
            {
                result = "[" + path + "]";
            }

            return result;
        }

        /// <summary>
        /// The comparison ignores case through the lowercased key, and the returned path keeps its
        /// original case. If "amount" and "amount_1" are already taken, "Amount" becomes "Amount_2"
        /// and "amount_2" is recorded. The suffix keeps increasing until a free key is found.
        /// </summary>
        public static string MakeUniquePath(string path, fzv<string, string> usedPaths)
        {
            string key = path.ToLower();
            if (usedPaths.Contains(key))
            {
                for (int suffix = 1; true; suffix += 1)
                {
                    if (!usedPaths.ContainsKey(key + "_" + suffix))
                    {
                        path = path + "_" + suffix;
                        key = key + "_" + suffix;
                        break;
                    }
                }
            }

            usedPaths.d(key, key);
            return path;
        }

        /// <summary>
        /// The folder gets a trailing separator so that a sibling such as "SuiteTalkX" cannot pass
        /// the prefix test. For example, "C:\loc\SuiteTalk\..\x.rsd" resolves to "C:\loc\x.rsd" and
        /// returns false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string file)
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullFolder.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }

            string fullFile = Path.GetFullPath(file);
            return fullFile.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null is returned unchanged. Backslashes are doubled first so that the ones added for
        /// brackets are not doubled again: "a\b[c]" becomes "a\\b\[c\]".
        /// </summary>
        private static string EscapeName(string value)
        {
            string result;
            if (value == null)
            {
                result = value;
            }
            else
            {
                value = value.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Equals the number of attr elements in attributes; ft treats zero as an unreadable
        /// response.
        /// </summary>
        private int columnCount = 0;

        private bool useLabels = true;

        private bool flattenSelects = true;

        private bool useDecimals = true;

        private qGG attributes = new qGG();

        /// <summary>
        /// Shared across all fields through xG.K, so repeated labels or names get distinct column
        /// names.
        /// </summary>
        private fiB<string> usedNames = new fiB<string>();

        /// <summary>
        /// Keys are the lowercased paths recorded by MakeUniquePath.
        /// </summary>
        private fzv<string, string> usedPaths = new fzv<string, string>();
    }
}
