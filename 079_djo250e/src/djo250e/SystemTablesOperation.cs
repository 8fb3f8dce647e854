/*
 * Produces the table list for a JSON connection. Each table entry is a run of n.Cs calls naming
 * catalog, schema, table name, path hints and read-only flags, closed by n.Qb. sC picks one of two
 * paths. The compatibility path v emits at most one table. The discovery path runs O, which tries
 * candidate uris until g succeeds. g handles the JSONROWS format by mapping prefixed JSONPath
 * entries. Otherwise it finds repeat elements and emits either one table for the shared root path
 * or, in the relational model, one linked table per path. w, H and J split path lists and convert
 * paths to $-notation.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class SystemTablesOperation : OperationBase, IOperation
    {
        /// <summary>
        /// Catalog name captured in sC and written as BaseCatalogName on every emitted table.
        /// </summary>
        internal string x;
        /// <summary>
        /// Schema name captured in sC and written as BaseSchemaName on every emitted table.
        /// </summary>
        internal string S;
        /// <summary>
        /// Set from i in the discovery branch. When true, JSONROWS and document-model entries also
        /// carry other:pusherrorsinresultset TRUE; relational and TableName entries never do.
        /// </summary>
        internal bool k = false;

        public string Ir()
        {
            return "";
        }

        /// <summary>
        /// Nothing is emitted when rQ.jr(n) is false.
        /// </summary>
        public void sC(OperationContext input)
        {
            base.x(input);
            x = dvf.GetCatalogName();
            S = dvf.GetSchemaName();
            bool canRun = rQ.jr(n);
            string[] uris;
            bool flag = canRun;
            if (!flag)
            {
                return;
            }

            // The BackwardsCompatibilityMode branch passes only the first uri from yMI.k to v, or
            // null when yMI.k returns null. The other branch sets k and runs discovery through O.
            flag = !TextUtil.aW(dve.po("BackwardsCompatibilityMode"), false);
            if (!flag)
            {
                uris = yMI.k(dve.sT("URI", 0), n, dve, true);
                v(input, uris != null ? uris[0] : null);
            }
            else
            {
                k = i(n, dve);
                O(input);
            }
        }

        /// <summary>
        /// Emits one read-only table. It is named from the TableName connection property when that
        /// is set. Otherwise it is named JSONData, but only if a uri attribute exists. With
        /// neither, nothing is emitted.
        /// </summary>
        public void v(OperationContext input, string uri)
        {
            bool flag = TextUtil.jY(dvf.GetConnectionProperty("TableName"));
            if (!flag)
            {
                n.Cs("BaseCatalogName", x);
                n.Cs("BaseSchemaName", S);
                n.Cs("tablename", dvf.GetConnectionProperty("TableName"));
                n.Cs("TableType", "TABLE");
                n.Cs("other:uri", uri);
                n.Cs("IsInsertable", "false");
                n.Cs("IsUpdateable", "false");
                n.Cs("IsDeletable", "false");
                n.Qb();
            }
            else
            {
                flag = TextUtil.jY(dve.po("uri"));
                if (!flag)
                {
                    n.Cs("BaseCatalogName", x);
                    n.Cs("BaseSchemaName", S);
                    n.Cs("tablename", "JSONData");
                    n.Cs("TableType", "TABLE");
                    n.Cs("other:uri", uri);
                    n.Cs("IsInsertable", "false");
                    n.Cs("IsUpdateable", "false");
                    n.Cs("IsDeletable", "false");
                    n.Qb();
                }
            }
        }

        /// <summary>
        /// When metadatadiscoveryuri is set, it becomes uri and g runs once against it. Otherwise
        /// each candidate from d is stored as uri and tried in turn.
        /// </summary>
        public void O(OperationContext input)
        {
            bool flag = !TextUtil.jY(dve.po("metadatadiscoveryuri"));
            if (!flag)
            {
                ILogger logger = rQ.jE(n);
                Exception lastError = null;
                QzT<string> uris = d.k();

                try
                {
                    while (uris.MoveNext())
                    {
                        string current = uris.get_Current();
                        dve.sY("uri", current);

                        try
                        {
                            // The first candidate for which g completes ends O. A failure is
                            // logged at level 3 with its exception, and the loop moves on to the
                            // next candidate.
                            g(input);
                            return;
                        }
                        catch (Exception ex)
                        {
                            lastError = ex;

                            flag = logger != null;
                            if (flag)
                            {
                                logger.Log(3, xz.jG.WithModExtra("JSONValidation"), string.Concat(current, " is not a valid JSON resource."));
                                logger.Log(3, xz.jG.WithModExtra("JSONValidation"), ex);
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when the loop exits through the early return
                    // after a successful g.
                    flag = uris != null;
                    if (flag)
                    {
                        ((IDisposable)uris).Dispose();
                    }
                }

                // The exception thrown is built from the last failure, not the first. A separate
                // message covers an empty candidate list. Both are marked non-fatal for metadata.
                flag = lastError != null;
                if (flag)
                {
                    throw yw.cj(lastError, new ErrorRecord(ErrorSource.METADATA, string.Concat("Unable to find any valid JSON resource for supplied URI: ", TextUtil.rY(lastError)))).SetFatalForMetadata(false);
                }

                throw yw.N(new ErrorRecord(ErrorSource.METADATA, "Unable to find any valid JSON resource for supplied URI.")).SetFatalForMetadata(false);
            }

            dve.sY("uri", dve.po("metadatadiscoveryuri"));
            g(input);
        }

        public void g(OperationContext input)
        {
            // Fallback table name, used for the /json path and when no usable root segment exists.
            string defaultTableName = OperationBase.x(dve, null);
            jjh<string> paths;
            bool flag;
            QzT<string> pathEnumerator;
            // The JSONROWS format requires a JSONPath value. It emits exactly one table whose path
            // attributes come from the prefixed entries in that list.
            if (TextUtil.aT(dvf.GetConnectionProperty("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS"))
            {
                flag = TextUtil.jY(dve.po("JSONPath"));
                if (flag)
                {
                    throw yw.N(new ErrorRecord(ErrorSource.METADATA, 327683, string.Concat("A JSONPath value must be specified when using the ", dvf.GetConnectionProperty("JSONFormat").ToUpper(), " JSONFormat.")));
                }

                n.Cs("BaseCatalogName", x);
                n.Cs("BaseSchemaName", S);
                paths = w(dve.po("jsonpath"));
                pathEnumerator = paths.k();

                try
                {
                    while (pathEnumerator.MoveNext())
                    {
                        string current = pathEnumerator.get_Current();
                        // Each entry's prefix selects the attribute it sets: column: sets
                        // columnspath, columnname: sets columnnamepath, row: sets rowspath and
                        // rowvalue: sets rowvaluepath. An entry without a prefix also sets
                        // rowspath. The numbers 7, 11, 4 and 9 are the lengths of these prefixes.
                        flag = current.StartsWith("column:");
                        if (flag)
                        {
                            n.Cs("columnspath", J(QzS.i(current, 7)));
                            continue;
                        }

                        flag = current.StartsWith("columnname:");
                        if (flag)
                        {
                            n.Cs("columnnamepath", J(QzS.i(current, 11)));
                            continue;
                        }

                        flag = current.StartsWith("row:");
                        if (flag)
                        {
                            n.Cs("rowspath", J(QzS.i(current, 4)));
                            continue;
                        }

                        flag = current.StartsWith("rowvalue:");
                        if (flag)
                        {
                            n.Cs("rowvaluepath", J(QzS.i(current, 9)));
                        }
                        else
                        {
                            n.Cs("rowspath", J(current));
                        }
                    }
                }
                finally
                {
                    flag = pathEnumerator != null;
                    if (flag)
                    {
                        ((IDisposable)pathEnumerator).Dispose();
                    }
                }

                n.Cs("jsonformat", dvf.GetConnectionProperty("JSONFormat").ToUpper());
                n.Cs("tablename", defaultTableName);
                n.Cs("TableType", "TABLE");
                flag = !k;
                if (!flag)
                {
                    n.Cs("other:pusherrorsinresultset", "TRUE");
                }

                n.Cs("IsInsertable", "false");
                n.Cs("IsUpdateable", "false");
                n.Cs("IsDeletable", "false");
                n.Qb();
                return;
            }

            // Outside JSONROWS, nothing is emitted unless a first uri value exists.
            flag = !TextUtil.jY(dve.sT("uri", 0));
            if (!flag)
            {
                return;
            }

            string uri = dve.sT("uri", 0);
            // Only a DataModel that upper-cases to RELATIONAL selects the per-path layout. The
            // separator joins path segments into table names.
            bool relational = TextUtil.aT(dvf.GetConnectionProperty("DataModel"), "DOCUMENT").ToUpper().Equals("RELATIONAL");
            string separator = TextUtil.aT(dvf.GetConnectionProperty("PathSeparator"), "_");
            TextBuilder jsonPaths = new TextBuilder();
            TableDiscoveryOperation discovery = new TableDiscoveryOperation();
            // Without jsonpath, the paths are the repeatelement values returned by running
            // TableDiscoveryOperation through n.IA, and they are not de-duplicated. With jsonpath,
            // discovery still runs through n.DX with rows discarded, and the configured list from
            // w is used. In both cases, jsonPaths ends up as the $-forms joined by semicolons.
            flag = TextUtil.jY(dve.po("jsonpath"));
            if (flag)
            {
                paths = new jjh<string>();
                NamedValues[] elements = n.IA(discovery, dve, null);
                for (int j = 0; j < elements.Length; j++)
                {
                    string repeatElement = elements[j].po("repeatelement");
                    paths.Add(repeatElement);

                    flag = jsonPaths.x() > 0;
                    if (flag)
                    {
                        jsonPaths.mE(";");
                    }

                    jsonPaths.mE(J(repeatElement));
                }
            }
            else
            {
                n.DX(discovery, dve, new DiscardRowHandler());
                paths = w(dve.po("jsonpath"));
                pathEnumerator = paths.k();

                try
                {
                    while (pathEnumerator.MoveNext())
                    {
                        string current = pathEnumerator.get_Current();

                        flag = jsonPaths.x() > 0;
                        if (flag)
                        {
                            jsonPaths.mE(";");
                        }

                        jsonPaths.mE(J(current));
                    }
                }
                finally
                {
                    flag = pathEnumerator != null;
                    if (flag)
                    {
                        ((IDisposable)pathEnumerator).Dispose();
                    }
                }
            }

            OperationBase.t(paths, dvf.GetConnectionProperty("DataModel"));
            string connectionTableName = dvf.GetConnectionProperty("TableName");
            // In the document model, a TableName yields a single table carrying all joined paths.
            // The relational model ignores TableName.
            flag = relational || TextUtil.jY(connectionTableName);
            if (!flag)
            {
                n.Cs("BaseCatalogName", x);
                n.Cs("BaseSchemaName", S);
                n.Cs("tablename", connectionTableName);
                n.Cs("TableType", "TABLE");
                n.Cs("other:metadatadiscoveryuri", uri);

                flag = jsonPaths.x() > 0;
                if (flag)
                {
                    n.Cs("other:jsonpath", jsonPaths.ToString());
                }

                n.Cs("IsInsertable", "false");
                n.Cs("IsUpdateable", "false");
                n.Cs("IsDeletable", "false");
                n.Qb();
            }
            else if (relational)
            {
                // tablePaths maps each chosen table name to its path. usedNames remembers every
                // name ever taken, even after a rename, so later paths with the same last segment
                // keep gaining parent prefixes.
                QxM<string, string> usedNames = new QxM<string, string>();
                QxM<string, string> tablePaths = new QxM<string, string>();

                for (int j = 0; j < paths.Yn(); j++)
                {
                    string path = paths.oV(j);
                    jjh<string> segments = H(path, TextUtil.aO(dve.po("escapexpathcharacters"), false), true);
                    int index = segments.Yn() - 1;
                    // The last segment is the first candidate name, with any dot replaced by the
                    // separator.
                    string tableName = TextUtil.Ez(segments.oV(index), ".", separator);
                    bool isArray = false;
                    bool otherIsArray = false;
                    // When the last segment equals DocumentReaderBase.h, the segment before it
                    // names the table, and the path is flagged as an array for the _child suffix
                    // later.
                    flag = tableName.Equals(DocumentReaderBase.h);
                    if (flag)
                    {
                        index--;
                        tableName = segments.oV(index);
                        isArray = true;
                    }

                    // A single-segment name that is already taken gets a numeric suffix starting
                    // at 2. For example, if x and x2 are taken, the name becomes x3.
                    flag = index == 0 && tablePaths.ContainsKey(tableName);
                    if (flag)
                    {
                        int suffix = 2;
                        while (tablePaths.ContainsKey(tableName + suffix))
                        {
                            suffix++;
                        }

                        tableName = tableName + suffix;
                    }

                    flag = path.Equals("/json");
                    if (flag)
                    {
                        tableName = defaultTableName;
                    }

                    // Resolves a collision by lengthening both names with parent segments. For
                    // example, with /json/a/b and then /json/c/b, the second path collides on b.
                    // The earlier table is renamed a_b, and the new candidate becomes c_b, which
                    // is free, so the loop stops.
                    while (usedNames.ContainsKey(tableName) && index > 0)
                    {
                        usedNames.w(tableName, "");
                        flag = tablePaths.ContainsKey(tableName);
                        if (flag)
                        {
                            string otherPath = tablePaths.N(tableName);
                            // The same path seen twice keeps its existing name instead of being
                            // renamed.
                            flag = otherPath.Equals(path);
                            if (flag)
                            {
                                break;
                            }

                            jjh<string> otherSegments = H(otherPath, TextUtil.aO(dve.po("escapexpathcharacters"), false), true);
                            int otherIndex = otherSegments.Yn() - 1;
                            string otherName = otherPath.Equals("/json") ? tableName : otherSegments.oV(otherIndex);
                            flag = otherName.Equals(DocumentReaderBase.h);
                            if (flag)
                            {
                                otherIndex--;

                                flag = otherIndex > 0;
                                if (flag)
                                {
                                    otherName = otherSegments.oV(otherIndex);
                                }

                                otherIsArray = true;
                            }

                            // The other name gains parent segments until it is longer than the
                            // current candidate or only the root segment is left. The root segment
                            // is never added. A parent equal to the h marker joins with _child_
                            // instead of the separator.
                            while (otherName.Length <= tableName.Length && otherIndex > 0)
                            {
                                otherIndex--;
                                if (otherIndex == 0)
                                {
                                    break;
                                }

                                flag = otherSegments.oV(otherIndex).Equals(DocumentReaderBase.h);
                                if (flag)
                                {
                                    otherName = string.Concat(otherSegments.oV(otherIndex), "_child_", otherName);
                                }
                                else
                                {
                                    otherName = string.Concat(otherSegments.oV(otherIndex), separator, otherName);
                                }
                            }

                            flag = !isArray && otherIsArray && tablePaths.ContainsKey(otherName);
                            if (flag)
                            {
                                otherName += "_child";
                            }

                            tablePaths.u(tableName);
                            tablePaths.w(otherName, otherPath);
                            usedNames.w(otherName, "");
                        }

                        index--;

                        flag = index > 0;
                        if (flag)
                        {
                            tableName = string.Concat(segments.oV(index), separator, tableName);
                        }
                    }

                    // An array path whose name is still taken gets _child appended. The
                    // single-segment numeric suffix rule is then applied once more.
                    flag = isArray && tablePaths.ContainsKey(tableName);
                    if (flag)
                    {
                        tableName += "_child";
                    }

                    flag = index == 0 && tablePaths.ContainsKey(tableName);
                    if (flag)
                    {
                        int suffix = 2;
                        while (tablePaths.ContainsKey(tableName + suffix))
                        {
                            suffix++;
                        }

                        tableName = tableName + suffix;
                    }

                    usedNames.w(tableName, "");
                    tablePaths.w(tableName, path);
                }

                usedNames.Clear();
                // Inverts the final name map, so a parent path can be turned back into its table
                // name when entries are emitted.
                QxM<string, string> pathTables = new QxM<string, string>();
                QzQ keys = tablePaths.P();

                while (keys.Uh())
                {
                    string tableName = (string)keys.UG();
                    pathTables.w(tablePaths.N(tableName), tableName);
                }

                keys = tablePaths.P();

                // Emits one table per final name, with its own path in $-form.
                while (keys.Uh())
                {
                    string tableName = (string)keys.UG();
                    string path = tablePaths.N(tableName);
                    tableName = TextUtil.Ez(tableName, ".", separator);
                    n.Cs("BaseCatalogName", x);
                    n.Cs("BaseSchemaName", S);
                    n.Cs("tablename", tableName);
                    n.Cs("TableType", "TABLE");
                    n.Cs("other:metadatadiscoveryuri", uri);
                    n.Cs("other:jsonpath", J(path));

                    TextBuilder excludePaths = new TextBuilder();
                    string parentPath = "";
                    pathEnumerator = paths.k();

                    try
                    {
                        // excludePaths collects every other discovered path lying under this one.
                        // parentPath becomes the longest path this one lies under. For example,
                        // with /json/a and /json/a/b, the table for /json/a excludes /json/a/b,
                        // and the table for /json/a/b has parent /json/a.
                        while (pathEnumerator.MoveNext())
                        {
                            string current = pathEnumerator.get_Current();
                            flag = current.Equals(path);
                            if (!flag)
                            {
                                flag = current.StartsWith(string.Concat(path, "/"));
                                if (flag)
                                {
                                    flag = excludePaths.x() > 0;
                                    if (flag)
                                    {
                                        excludePaths.mE(";");
                                    }

                                    excludePaths.mE(current);
                                    continue;
                                }

                                flag = !path.StartsWith(string.Concat(current, "/"));
                                if (flag)
                                {
                                    continue;
                                }

                                flag = current.Length > parentPath.Length;
                                if (flag)
                                {
                                    parentPath = current;
                                }
                            }
                        }
                    }
                    finally
                    {
                        flag = pathEnumerator != null;
                        if (flag)
                        {
                            ((IDisposable)pathEnumerator).Dispose();
                        }
                    }

                    // excludePaths is written using raw paths, not $-forms. parenttablename is
                    // written only when the parent path has a table, while parenttablepath is
                    // written for every relational table.
                    n.Cs("other:excludepaths", excludePaths.ToString());
                    flag = pathTables.ContainsKey(parentPath);
                    if (flag)
                    {
                        n.Cs("other:parenttablename", pathTables.N(parentPath));
                    }

                    n.Cs("other:parenttablepath", J(parentPath));
                    n.Cs("IsInsertable", "false");
                    n.Cs("IsUpdateable", "false");
                    n.Cs("IsDeletable", "false");
                    n.Qb();
                }
            }
            else
            {
                // rootPath starts as the first path and is replaced only by a later path that it
                // starts with. For example, /json/a/b followed by /json/a gives /json/a, while
                // /json/a followed by /json/b stays /json/a.
                string rootPath = "";
                pathEnumerator = paths.k();

                try
                {
                    while (pathEnumerator.MoveNext())
                    {
                        string current = pathEnumerator.get_Current();

                        flag = rootPath.Length == 0;
                        if (flag)
                        {
                            rootPath = current;
                        }
                        else
                        {
                            flag = rootPath.StartsWith(current);
                            if (flag)
                            {
                                rootPath = current;
                            }
                        }
                    }
                }
                finally
                {
                    flag = pathEnumerator != null;
                    if (flag)
                    {
                        ((IDisposable)pathEnumerator).Dispose();
                    }
                }

                // The table name is the text after the last slash. If that equals the h marker,
                // the segment before it is used instead, unless no slash remains past position 0.
                // For example, /json/items/h gives items, while /json/h and /json fall back to the
                // default name.
                string tableName = defaultTableName;
                flag = TextUtil.jY(rootPath);
                if (!flag)
                {
                    int slash = rootPath.LastIndexOf('/');
                    tableName = QzS.i(rootPath, slash + 1);
                    flag = tableName.Equals(DocumentReaderBase.h);
                    if (flag)
                    {
                        rootPath = QzS.v(rootPath, 0, slash);
                        slash = rootPath.LastIndexOf('/');
                        flag = slash > 0;

                        if (flag)
                        {
                            tableName = QzS.i(rootPath, slash + 1);
                        }
                        else
                        {
                            tableName = defaultTableName;
                        }
                    }
                    else
                    {
                        flag = rootPath.Equals("/json");
                        if (flag)
                        {
                            tableName = defaultTableName;
                        }
                    }
                }

                n.Cs("BaseCatalogName", x);
                n.Cs("BaseSchemaName", S);
                n.Cs("tablename", TextUtil.Ez(tableName, ".", separator));
                n.Cs("TableType", "TABLE");
                n.Cs("other:metadatadiscoveryuri", uri);

                flag = k;
                if (flag)
                {
                    n.Cs("other:pusherrorsinresultset", "TRUE");
                }

                flag = jsonPaths.x() > 0;
                if (flag)
                {
                    n.Cs("other:jsonpath", jsonPaths.ToString());
                }

                n.Cs("IsInsertable", "false");
                n.Cs("IsUpdateable", "false");
                n.Cs("IsDeletable", "false");
                n.Qb();
            }
        }

        /// <summary>
        /// Splits the list on semicolons and passes each entry through DocumentReaderBase.x. An
        /// entry equal to one already added is skipped.
        /// </summary>
        private jjh<string> w(string jsonPath)
        {
            string[] parts = TextUtil.Ea(jsonPath, true, ";");
            jjh<string> result = new jjh<string>();
            foreach (string text in parts)
            {
                bool flag = TextUtil.aT(dvf.GetConnectionProperty("JSONFormat"), "JSON").ToUpper().Equals("JSONROWS");
                string item;
                if (flag)
                {
                    // Under JSONROWS, a prefix ending at the first :$ or :/ found past position 0
                    // is kept, colon included, and only the rest is passed on. For example,
                    // row:/json/x keeps row: and passes /json/x on.
                    flag = text.IndexOf(":$") > 0;
                    if (flag)
                    {
                        item = QzS.v(text, 0, text.IndexOf(":$") + 1) + DocumentReaderBase.x(QzS.i(text, text.IndexOf(":$") + 1));
                    }
                    else
                    {
                        flag = text.IndexOf(":/") > 0;
                        if (flag)
                        {
                            item = QzS.v(text, 0, text.IndexOf(":/") + 1) + DocumentReaderBase.x(QzS.i(text, text.IndexOf(":/") + 1));
                        }
                        else
                        {
                            item = DocumentReaderBase.x(text);
                        }
                    }
                }
                else
                {
                    item = DocumentReaderBase.x(text);
                }

                flag = !result.Contains(item);
                if (flag)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// With escaped set, segments come from GGD.M with backslash as the escape character, and
        /// each one passes through GGD.J. Otherwise the path is split on slashes, honouring
        /// removeEmpty. g always passes removeEmpty as true.
        /// </summary>
        private jjh<string> H(string path, bool escaped, bool removeEmpty)
        {
            bool flag = !escaped;
            if (!flag)
            {
                jjh<string> segments = new jjh<string>();
                QzT<string> segmentEnumerator = GGD.M(path, false, '\\').k();

                try
                {
                    while (segmentEnumerator.MoveNext())
                    {
                        string current = segmentEnumerator.get_Current();
                        segments.Add(GGD.J(current));
                    }
                }
                finally
                {
                    flag = segmentEnumerator != null;
                    if (flag)
                    {
                        ((IDisposable)segmentEnumerator).Dispose();
                    }
                }

                return segments;
            }

            return TextUtil.he(TextUtil.Ea(path, removeEmpty, "/"));
        }

        /// <summary>
        /// Builds $-notation from a path. An empty path gives an empty string, and a path with no
        /// segments gives "$.". Otherwise each segment follows a dot, and a segment containing a
        /// dot is wrapped in brackets, after GGD.J when escapexpathcharacters is set. For example,
        /// segments json, a.b and c give $.json.[a.b].c.
        /// </summary>
        private string J(string path)
        {
            bool flag = !TextUtil.jY(path);
            if (!flag)
            {
                return "";
            }

            TextBuilder builder = new TextBuilder();
            builder.mE("$");
            jjh<string> segments = GGD.M(path, true, '\\');

            flag = segments.Yn() == 0;
            if (flag)
            {
                builder.mE(".");
            }
            else
            {
                for (int i = 0; i < segments.Yn(); i++)
                {
                    builder.mE(".");
                    string segment = segments.oV(i);

                    flag = segment.IndexOf(".") >= 0;
                    if (flag)
                    {
                        flag = TextUtil.aO(dve.po("escapexpathcharacters"), false);
                        if (flag)
                        {
                            segment = GGD.J(segment);
                        }

                        builder.mE("[").mE(segment).mE("]");
                    }
                    else
                    {
                        builder.mE(segment);
                    }
                }
            }

            return builder.ToString();
        }
    }
}
