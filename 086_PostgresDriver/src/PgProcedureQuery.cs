/*
 * Lists PostgreSQL functions and procedures from pg_proc and builds a parameter list for each one.
 * BuildQuery chooses the selected columns by server version (proargnames from 8, proargmodes and
 * proallargtypes from 8.1, prokind from 11) and adds schema and name filters. ReadProcedures then
 * reads each row by column index, resolves type OIDs through GetTypeName, and orders the
 * parameters as return value or set marker first, then arguments, then the columns of a returned
 * composite type. Each SpInfo goes into the returned array and is passed with its parameter array
 * to the caller's map.
 */
using System;

namespace PostgresDriver {
    internal sealed class PgProcedureQuery : MetaQueryBase {
        /// <summary>
        /// Both lists are shared by every instance: the CursorFlags list itself is attached to
        /// refcursor parameters, while the entries of RecordFlags are copied into the flags of
        /// record-returning functions.
        /// </summary>
        private static ItemList<string> CursorFlags;
        private static ItemList<string> RecordFlags;
        static PgProcedureQuery() {
            CursorFlags = new ItemList<string>();
            CursorFlags.Add("iscursor");
            CursorFlags.Add("yes");
            RecordFlags = new ItemList<string>();
            RecordFlags.Add("isrecord");
            RecordFlags.Add("yes");
        }


        /// <summary>
        /// The query text is built by the static BuildQuery inside the base initializer, so it can
        /// use only the arguments and the connection, not instance fields.
        /// </summary>
        protected internal PgProcedureQuery(string schema, string procedureName, PostgresConnection connection)
            : base(BuildQuery(schema, procedureName, connection), connection) {
        }

        private static string BuildQuery(string schema, string procedureName, PostgresConnection connection) {
            int majorVersion = connection.Xf();
            int minorVersion = connection.XH();
            SqlBuilder2 sql = new SqlBuilder2("SELECT current_database(), n.nspname, p.proname, pronargs, " +
                "proretset, p.prorettype, proargtypes, p.prosrc, n.oid");
            // For example, server 8.0 adds only proargnames, 8.4 adds proargnames, proargmodes and
            // proallargtypes, and 12 adds all of those plus prokind. ReadProcedures reads indexes
            // 9 to 12 in this order, and every version that selects prokind also selects the 8.1
            // columns, so prokind always lands at index 12.
            if (majorVersion >= 8) {
                sql.CM(", proargnames");
                if (majorVersion > 8 || minorVersion >= 1) {
                    sql.CM(", proargmodes, proallargtypes");
                }
            }

            if (majorVersion >= 11) {
                sql.CM(", prokind");
            }

            sql.CM("\nFROM    pg_catalog.pg_namespace n\n").CM("JOIN    pg_catalog.pg_proc p\n")
                .CM("ON      p.pronamespace = n.oid\n");
            bool hasSchemaFilter = false, hasNameFilter = false;
            // An explicit schema replaces the connection's ignored and browsable lists rather than
            // combining with them; either list still sets hasSchemaFilter, because each one opens
            // the WHERE clause.
            if (!StringChecks.JY(schema)) {
                c(sql.CM("WHERE "), "nspname", schema, "n.");
                hasSchemaFilter = true;
            } else {
                string[] ignoredSchemas = connection.GetIgnoredSchemas();
                if (ignoredSchemas != null) {
                    m(sql.CM("WHERE "), "n.", ignoredSchemas, true);
                    hasSchemaFilter = true;
                }

                string[] browsableSchemas = connection.GetBrowsableSchemas();
                if (browsableSchemas != null) {
                    m(sql.CM(hasSchemaFilter ? " AND " : "WHERE "), "n.", browsableSchemas, false);
                    hasSchemaFilter = true;
                }
            }

            if (!StringChecks.JY(procedureName)) {
                // The filters start with WHERE and then use AND. This holds as well when the
                // ignored and browsable lists are both present.
                c(sql.CM(hasSchemaFilter ? " AND " : "WHERE "), "proname", procedureName, "p.");
                hasNameFilter = true;
            }

            // From version 11, only prokind values 'f' (function) and 'p' (procedure) are kept,
            // which leaves out aggregates and window functions.
            if (majorVersion >= 11) {
                sql.CM(hasSchemaFilter || hasNameFilter ? " AND " : "WHERE ");
                sql.CM("p.prokind IN ('f', 'p')");
            }

            string query = sql.ToString();
            return query;
        }

        public EvdeFen.Sql.SpInfo[] ReadProcedures(KeyValueMap<EvdeFen.Sql.SpInfo, EvdeFen.Sql.SpParameterInfo[]> parameters) {
            Absolute(-1);
            ItemList<EvdeFen.Sql.SpInfo> procedures = new ItemList<EvdeFen.Sql.SpInfo>();
            try {
                while (Next()) {
                    string catalog = (string)hf(0);
                    string schema = (string)hf(1);
                    string procedureName = (string)hf(2);
                    // Indexes follow BuildQuery's SELECT: 3 pronargs, 4 proretset, 5 prorettype, 6
                    // proargtypes, 7 prosrc and 8 the namespace OID, then 9 proargnames, 10
                    // proargmodes, 11 proallargtypes and 12 prokind when the version selected
                    // them.
                    int argCount = (int)GetValue(3, 11);
                    bool returnsSet = (bool)GetValue(4, 3);
                    string returnTypeOid = (string)GetValue(5, 16);
                    bool isProcedure = false;
                    string argTypes = (string)GetValue(6);
                    string source = (string)GetValue(7);
                    string namespaceOid = (string)GetValue(8, 16);

                    string[] argNames = null;
                    int[] argModes = null;
                    string[] argTypeNames = null;
                    // proargtypes lists only the input argument types, separated by spaces; the
                    // fallback is an array of argCount nulls, so an empty value still leaves one
                    // slot per argument.
                    argTypeNames = ParseTypes(argTypes, new string[argCount], true);
                    int majorVersion = L().Xf();
                    if (majorVersion >= 8) {
                        if (majorVersion > 8 || L().XH() >= 1) {
                            string modes = (string)GetValue(10);
                            string allTypes = (string)GetValue(11);
                            // proallargtypes also includes output arguments, so when it parses,
                            // argTypeNames is replaced and argCount takes its length; when it is
                            // empty or unparsable, the input-only array is kept. The loop below
                            // indexes argTypeNames, argNames and argModes together, so all three
                            // are expected to hold argCount entries.
                            argTypeNames = ParseTypes(allTypes, argTypeNames, false);
                            argCount = argTypeNames.Length;
                            argModes = ParseModes(argCount, modes);
                        } else {
                            argModes = DefaultModes(argCount);
                        }

                        string names = (string)GetValue(9);
                        argNames = ParseNames(argCount, names);
                    }

                    if (majorVersion >= 11) {
                        string kind = (string)GetValue(12);
                        isProcedure = StringChecks.iR(kind, "p");
                    }

                    // Servers below 8 select no name or mode columns, so both arrays come from the
                    // defaults here; for example, three arguments give the names $1, $2 and $3 and
                    // the modes 1, 1 and 1.
                    if (argNames == null) {
                        argNames = DefaultNames(argCount);
                    }

                    if (argModes == null) {
                        argModes = DefaultModes(argCount);
                    }

                    string returnType = L().GetTypeName(returnTypeOid, true);
                    // returnTypeCode is -99 when the JY test on the name succeeds and otherwise
                    // comes from ColumnQuery.n; the -99 case together with proretset selects the
                    // composite path below.
                    int returnTypeCode = StringChecks.JY(returnType) ? -99 : ColumnQuery.n(returnType, -1);

                    ItemList<EvdeFen.Sql.SpParameterInfo> procedureParameters = new ItemList<EvdeFen.Sql.SpParameterInfo>();
                    ItemList<EvdeFen.Sql.SpParameterInfo> resultColumns = null;
                    int position = 1;
                    EvdeFen.Sql.ColumnInfo[] columns = null;
                    // The return type OID is passed as the second argument to GetColumnsByTable,
                    // and any exception there is swallowed. If no columns come back, a single
                    // returnSet parameter stands in for them, and the inner finally calls
                    // CloseHelperConnection after this lookup.
                    if (returnsSet && returnTypeCode == -99) {
                        try {
                            try {
                                columns = L().GetColumnsByTable(schema, Convert.ToString(returnTypeOid));
                            } catch (Exception) { }

                            if (columns != null && columns.Length > 0) {
                                resultColumns = new ItemList<EvdeFen.Sql.SpParameterInfo>();
                                // Result columns are numbered after all the arguments even though
                                // they are built first, because no return parameter was added on
                                // this path. For example, with two arguments and three columns the
                                // arguments get positions 1 and 2 and the columns 3, 4 and 5.
                                int columnPosition = position + argCount;
                                foreach (EvdeFen.Sql.ColumnInfo column in columns) {
                                    string nativeType = column.GetExtraInfo("native type");
                                    EvdeFen.Sql.SpParameterInfo columnParameter = CreateParameter(columnPosition++, catalog, schema, procedureName,
                                        column.GetColumnName(), column.GetDataType(), 3, nativeType);
                                    resultColumns.Add(columnParameter);
                                }
                            } else {
                                EvdeFen.Sql.SpParameterInfo setParameter = CreateParameter(position++, catalog, schema, procedureName, "returnSet",
                                    returnTypeCode, 3, returnType
                                );
                                procedureParameters.Add(setParameter);
                            }
                        } finally { L().CloseHelperConnection(); }
                    } else if (!StringChecks.iR(returnType, "void") && !StringChecks.iR(returnType, "record")) {
                        EvdeFen.Sql.SpParameterInfo returnParameter = CreateParameter(position++, catalog, schema, procedureName, "returnValue",
                            returnTypeCode, 5, returnType
                        );
                        procedureParameters.Add(returnParameter);
                    }

                    string procedureType = isProcedure ? "PROCEDURE" : "FUNCTION";
                    for (int index = 0; index < argCount; index++) {
                        string argType = argTypeNames[index];
                        int argTypeCode = StringChecks.JY(argType) ? -99 : ColumnQuery.n(argType, -1);

                        EvdeFen.Sql.SpParameterInfo argParameter = CreateParameter(position++, catalog, schema, procedureName, argNames[index], argTypeCode,
                            argModes[index], argType
                        );
                        procedureParameters.Add(argParameter);
                    }

                    if (resultColumns != null) {
                        using (SequenceEnumerator<EvdeFen.Sql.SpParameterInfo> columnEnumerator = resultColumns.m()) {
                            while (columnEnumerator.MoveNext()) {
                                procedureParameters.Add(columnEnumerator.Current);
                            }
                        }
                    }

                    // flags is a flat list of name and value entries: record-returning functions
                    // start with isrecord and yes, and every procedure ends with nsOid followed by
                    // its namespace OID.
                    ItemList<string> flags = new ItemList<string>();
                    if (StringChecks.iR(returnType, "record")) {
                        using (SequenceEnumerator<string> flagEnumerator = RecordFlags.m()) {
                            while (flagEnumerator.MoveNext()) {
                                flags.Add(flagEnumerator.Current);
                            }
                        }
                    }

                    flags.Add("nsOid");
                    flags.Add(namespaceOid);
                    EvdeFen.Sql.SpInfo procedure = new EvdeFen.Sql.SpInfo(catalog, schema, procedureName, procedureType, source, flags);
                    procedures.Add(procedure);
                    parameters.Ak(procedure, procedureParameters.B());
                }
            } finally {
                // This finally runs even when reading a row throws, so CloseHelperConnection is
                // called on every exit from the loop.
                L().CloseHelperConnection();
            }

            EvdeFen.Sql.SpInfo[] result = procedures.B();
            return result;
        }

        /// <summary>
        /// nameParts follow the {0} to {3} order of nameFormat: catalog, schema, procedure name and
        /// parameter name. Length, scale, precision and the data type name are all derived from
        /// typeCode, while nativeType only decides whether the shared CursorFlags list is attached,
        /// which happens for refcursor.
        /// </summary>
        private EvdeFen.Sql.SpParameterInfo CreateParameter(int position, string catalog, string schema, string procedureName,
            string parameterName, int typeCode, int direction, string nativeType
        ) {
            string nameFormat = "[{0}].[{1}].[{2}].[@{3}]";
            string[] nameParts = new string[4];
            nameParts[0] = catalog;
            nameParts[1] = schema;
            nameParts[2] = procedureName;
            nameParts[3] = parameterName;
            string fullName = StringChecks.YG(nameFormat, nameParts);
            int length = PostgresTypes.a(typeCode);
            int scale = PostgresTypes.T(typeCode), precision = PostgresTypes.U(PostgresTypes.j(typeCode, length), length);
            string dataTypeName = PostgresTypes.j(typeCode);
            bool isCursor = StringChecks.iR(nativeType, "refcursor");

            EvdeFen.Sql.SpParameterInfo parameter = new EvdeFen.Sql.SpParameterInfo(position, fullName, catalog, schema, procedureName, parameterName, direction,
                typeCode, length, precision, scale, true, false, dataTypeName, "", isCursor ? CursorFlags : null
            );
            return parameter;
        }

        /// <summary>
        /// Handles proargnames in brace-wrapped array text such as {a,b}; an empty value, or one
        /// not wrapped in braces, falls back to $1 through $count. When the braces are present, the
        /// result length follows the listed entries rather than count. An empty entry is named from
        /// its own counter, so the first unnamed entry is $1 whatever its position.
        /// </summary>
        private string[] ParseNames(int count, string names) {
            if (StringChecks.JY(names)) {
                return DefaultNames(count);
            }

            if (names.StartsWith("{") && names.EndsWith("}")) {
                names = StringHelper.o(names, 1, names.Length - 1);
                if (StringChecks.JY(names)) {
                    return DefaultNames(count);
                }

                string[] parts = StringChecks.YX(names, ",");
                if (parts == null) {
                    return DefaultNames(count);
                }

                count = parts.Length;
                string[] result = new string[count];
                int unnamedIndex = 1;
                for (int index = 0; index < count; index++) {
                    string name = parts[index];
                    if (StringChecks.JY(name)) {
                        name = "$" + unnamedIndex++;
                    }

                    result[index] = name;
                }

                return result;
            }

            return DefaultNames(count);
        }

        /// <summary>
        /// Names are 1-based: a count of 2 gives $1 and $2, and a count of 0 gives an empty array.
        /// </summary>
        private string[] DefaultNames(int count) {
            string[] names = new string[count];
            for (int index = 1; index <= count; index++) {
                names[index - 1] = "$" + index;
            }

            return names;
        }

        /// <summary>
        /// spaceSeparated chooses between the proargtypes form, with OIDs separated by spaces, and
        /// the brace-wrapped, comma-separated proallargtypes form. A GetTypeName lookup that throws
        /// leaves that slot null instead of ending the parse.
        /// </summary>
        private string[] ParseTypes(string types, string[] fallback, bool spaceSeparated) {
            if (StringChecks.JY(types)) {
                return fallback;
            }

            string[] parts = null;
            if (spaceSeparated) {
                parts = StringChecks.YX(types, " ");
            } else {
                if (!(types.StartsWith("{") && types.EndsWith("}"))) {
                    return fallback;
                }

                types = StringHelper.o(types, 1, types.Length - 1);
                if (StringChecks.JY(types)) {
                    return fallback;
                }

                parts = StringChecks.YX(types, ",");
            }

            if (parts == null) {
                return fallback;
            }

            int count = parts.Length;
            string[] typeNames = new string[count];
            for (int index = 0; index < count; index++) {
                try {
                    string typeOid = parts[index];
                    string typeName = this.L().GetTypeName(typeOid, true);
                    typeNames[index] = typeName;
                }
                catch (Exception) {
                }
            }

            return typeNames;
        }

        /// <summary>
        /// Parses proargmodes such as {i,o}; an empty or unwrapped value gives count entries of
        /// mode 1, and a parsed value sets the result length from the listed entries rather than
        /// from count.
        /// </summary>
        private int[] ParseModes(int count, string modes) {
            if (StringChecks.JY(modes)) {
                return DefaultModes(count);
            }

            if (!(modes.StartsWith("{") && modes.EndsWith("}"))) {
                return DefaultModes(count);
            }

            modes = StringHelper.o(modes, 1, modes.Length - 1);
            if (StringChecks.JY(modes)) {
                return DefaultModes(count);
            }

            string[] parts = StringChecks.YX(modes, ",");
            if (parts == null) {
                return DefaultModes(count);
            }

            count = parts.Length;
            int[] result = new int[count];
            for (int index = 0; index < count; index++) {
                int direction = 0;
                // The letters are pg_proc argument modes: 'i' (IN) gives 1, 'o' (OUT) 4 and 'b'
                // (INOUT) 2, and the separate test below maps 't' (TABLE) to 5. Any other letter
                // keeps 0, so {i,o,t} becomes 1, 4, 5.
                if (StringChecks.iR(parts[index], "i")) {
                    direction = 1;
                } else {
                    if (StringChecks.iR(parts[index], "o")) {
                        direction = 4;
                    } else {
                        if (StringChecks.iR(parts[index], "b")) {
                            direction = 2;
                        }
                    }
                }

                if (StringChecks.iR(parts[index], "t")) {
                    direction = 5;
                }

                result[index] = direction;
            }

            return result;
        }

        private int[] DefaultModes(int count) {
            int[] modes = new int[count];
            for (int index = 0; index < count; index++) {
                modes[index] = 1;
            }

            return modes;
        }
    }

}
