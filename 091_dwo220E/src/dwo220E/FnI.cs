/*
 * Applies select filters to an item and edits the JSON request body kept in an item's data
 * attribute. C and T run a SelectFilter over SELECT statements, T first taking the parser from the
 * context. W sets one value and b sets several. An empty body is built fresh with JsonBuilder, and
 * a body where no ancestor of the target paths exists gets the new JSON merged in by MergeJson.
 * Otherwise the body is parsed into a T instance, walked recursively to collect every value not on
 * a target path, and rebuilt with the new values appended. Only content types ending in json are
 * accepted.
 */
using MelmeTro;
using System;
using System.Collections;

namespace dwo220E
{
    /// Helpers that apply select filters and add values to JSON request bodies.
    internal class FnI
    {
        public static void C(EvdeFen.Sql.SqlParser parser, TableColumnList table, MIRORELItem item)
        {
            // Nothing happens unless all three arguments are present and the statement is a
            // SELECT.
            if (parser != null && table != null && item != null &&
                (parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT))
            {
                // SuppressFilter defaults to false; when set, L and v are skipped and only G and Q
                // run.
                if (!Vn.Oc(item.GetAttr("SuppressFilter"), false))
                {
                    EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)parser.GetSelect();
                    SelectFilter filter = new SelectFilter(select, table, EvdeFen.Sql.StatementType.SELECT, item);
                    filter.L(item);
                    filter.v(item);
                    filter.G(item, table);
                    filter.Q();
                }
                else
                {
                    EvdeFen.Sql.SqlSelectStatement select = (EvdeFen.Sql.SqlSelectStatement)parser.GetSelect();
                    SelectFilter filter = new SelectFilter(select, table, EvdeFen.Sql.StatementType.SELECT, item);
                    filter.G(item, table);
                    filter.Q();
                }
            }
        }

        public static void T(MIRORELContext context, TableColumnList table, MIRORELItem item)
        {
            if (context == null)
            {
                throw new MIRORELException("HttpAdoUtils", "MIRORELContext does not contain the SQl statement");
            }
            try
            {
                // Any exception from fetching or casting the query or from filtering is caught and
                // dropped, so after the null-context check T never throws.
                EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser)context.GetObject("query");
                C(parser, table, item);
            }
            catch (Exception)
            {

            }
        }

        public static void W(MIRORELItem item, string xpath, string value, int type)
        {
            string body;
            try
            {
                // A failing GetAttr leaves an empty body, which is then built from scratch.
                body = item.GetAttr("data");
            }
            catch (Exception)
            {
                body = "";
            }
            if (item.GetAttr("ContentType").EndsWith("json"))
            {
                if (body.Equals(""))
                {
                    // With no existing body, JsonBuilder creates a document holding only the one
                    // value.
                    JsonBuilder builder = new JsonBuilder(xpath, value, type, false);
                    body = builder.ToString();
                }
                else
                {
                    T json = new T();
                    json.O("StringProcessingOptions=3");
                    json.n(body);
                    json.n();
                    // Paths are normalised to start with /json, so "/a/b" becomes "/json/a/b"; the
                    // trailing slash is dropped only from the probe copy, not from xpath.
                    xpath = xpath.StartsWith("/json") ? xpath : "/json" + xpath;
                    string path = xpath;
                    if (path.EndsWith("/"))
                    {
                        path = Enw.F(path, 0, path.Length - 1);
                    }

                    bool found = false;
                    // Walks up from the full path, removing the last segment each time, until
                    // json.U accepts one; for "/json/a/b/c" it probes /json/a/b/c, /json/a/b and
                    // /json/a, never /json itself.
                    while (!path.Equals("/json"))
                    {
                        if (json.U(path))
                        {
                            found = true;
                            break;
                        }
                        path = Enw.F(path, 0, path.LastIndexOf("/"));
                    }
                    // If some ancestor exists the body is rebuilt around the new value; if none
                    // does, the new fragment is merged into the top level of the existing text.
                    if (found)
                    {
                        body = InsertIntoJson(json, xpath, value, type);
                    }
                    else
                    {
                        JsonBuilder builder = new JsonBuilder(xpath, value, type, false);
                        body = MergeJson(body, builder.ToString());
                    }
                }

                item.SetAttr("data", body);
            }
            else
            {
                throw new MIRORELException("httpadoUtils", "ModifyBody only supported for json right now");
            }
        }

        /// <summary>
        /// Joins two JSON object texts as plain text: everything before json's last closing brace,
        /// a comma, then addition from its second character; {"a":1} and {"b":2} give
        /// {"a":1,"b":2}, and an empty json returns addition unchanged.
        /// </summary>
        private static string MergeJson(string json, string addition)
        {
            string result;
            if (json.Equals(""))
            {
                json = addition;
            }
            else
            {
                json = Enw.F(json, 0, json.LastIndexOf("}")).Trim() + "," + Enw.U(addition, 1);
            }
            result = json;
            return result;
        }

        /// <summary>
        /// Maps a parser node type to the JsonValueKinds value JsonBuilder expects; types 0, 1 and
        /// 6 and any unknown type share JsonValueKinds.F.
        /// </summary>
        private static int ToValueType(int nodeType)
        {
            int valueType;
            switch (nodeType)
            {
                case 0:
                case 1:
                case 6:
                    valueType = JsonValueKinds.F;
                    break;
                case 2:
                    valueType = JsonValueKinds.o;
                    break;
                case 3:
                    valueType = JsonValueKinds.P;
                    break;
                case 4:
                    valueType = JsonValueKinds.k;
                    break;
                case 5:
                    valueType = JsonValueKinds.E;
                    break;
                default:
                    valueType = JsonValueKinds.F;
                    break;
            }
            return valueType;
        }

        private static string ToZeroBasedIndexes(string xpath)
        {
            string indexText;
            string format = "[{0}]";
            // Matches segments of the form /[n], as produced by the 1-based paths built while
            // walking the document.
            System.Text.RegularExpressions.Regex indexPattern = new System.Text.RegularExpressions.Regex("(/\\[[0-9]+\\])");
            IEnumerator matches = indexPattern.Matches(xpath).GetEnumerator();
            try
            {
                while (matches.MoveNext())
                {
                    System.Text.RegularExpressions.Match match = (System.Text.RegularExpressions.Match)matches.Current;
                    indexText = match.ToString();
                    try
                    {
                        // Each match becomes [n-1] without its leading slash, so
                        // "/json/items/[2]/name" turns into "/json/items[1]/name"; a
                        // MIRORELException from the replacement leaves that match as it was.
                        xpath = Vn.Ku(xpath, indexText, String.Format(format, Vn.OJ(Enw.F(indexText, 2, indexText.Length - 1), 0) - 1));
                    }
                    catch (MIRORELException)
                    {

                    }

                }
            }
            finally
            {
                System.IDisposable disposable = matches as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

            }
            string result = xpath;
            return result;
        }

        /// <summary>
        /// Walks the document from xpath and appends to xpaths, values and types every node that is
        /// not a target or an ancestor of one, so the caller can rebuild the body with those nodes
        /// kept and the targets supplied anew.
        /// </summary>
        private static void CollectValues(T json, string xpath, EcB<string> xpaths, EcB<string> values, EcB<int> types, EcB<string> targets)
        {
            json.B(xpath);
            int nodeType = json.R();
            bool isParent = false;
            IEnumerator targetEnum = targets.GetEnumerator();
            try
            {
                while (targetEnum.MoveNext())
                {
                    string target = (string)targetEnum.Current;
                    // One target at or under this node is enough to descend into it instead of
                    // keeping it whole.
                    if (IsPathPrefix(target, xpath))
                    {
                        isParent = true;
                        break;
                    }
                }
            }
            finally
            {
                System.IDisposable disposable = targetEnum as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (isParent)
            {
                // Type 1 children are addressed by 1-based /[n] segments and type 0 children by
                // the names json.q returns; a node of another type on a target path is neither
                // descended nor recorded, which drops the old value there.
                if (nodeType == 1)
                {
                    string format = xpath + "/[{0}]";
                    int count = json.j();
                    for (int index = 0; index < count; index++)
                    {
                        // The cursor is reset to this node before each child because the recursive
                        // call moves it with json.B.
                        json.B(xpath);
                        CollectValues(json, String.Format(format, (index + 1)), xpaths, values, types, targets);
                    }

                }
                else
                {
                    if (nodeType == 0)
                    {
                        string format = xpath + "/{0}";
                        int count = json.j();
                        for (int index = 0; index < count; index++)
                        {
                            json.B(xpath);
                            CollectValues(json, String.Format(format, json.q(index)), xpaths, values, types, targets);
                        }

                    }
                }
            }
            else
            {
                // A kept node is recorded with a zero-based path; type 0 and type 1 nodes keep
                // their raw text from the first { or [, other nodes the value from json.Y.
                xpaths.Add(ToZeroBasedIndexes(xpath));
                if (nodeType == 0)
                {
                    string text = json.O();
                    values.Add(Enw.U(text, text.IndexOf("{")));
                }
                else
                {
                    if (nodeType == 1)
                    {
                        string text = json.O();
                        values.Add(Enw.U(text, text.IndexOf("[")));
                    }
                    else
                    {
                        values.Add(json.Y());
                    }
                }
                // Adding the type last keeps xpaths, values and types the same length and aligned
                // by index.
                types.Add(ToValueType(nodeType));
            }
        }

        /// <summary>
        /// Treats xpath as a prefix only at a segment boundary: for "/json/ab", target "/json/ab/c"
        /// or "/json/ab[0]" matches but "/json/abc" does not.
        /// </summary>
        private static bool IsPathPrefix(string target, string xpath)
        {
            return target.StartsWith(xpath) && (target.Length == xpath.Length || target[xpath.Length] == '/' || target[xpath.Length] == '[');
        }

        /// <summary>
        /// Same walk as CollectValues but against one target path, so everything except the branch
        /// leading to target is kept.
        /// </summary>
        private static void CollectSiblingValues(T json, string xpath, EcB<string> xpaths, EcB<string> values, EcB<int> types, string target)
        {
            json.B(xpath);
            int nodeType = json.R();
            if (IsPathPrefix(target, xpath))
            {
                if (nodeType == 1)
                {
                    string format = "/[{0}]";
                    int count = json.j();
                    for (int index = 0; index < count; index++)
                    {
                        json.B(xpath);
                        CollectSiblingValues(json, xpath + String.Format(format, (index + 1)), xpaths, values, types, target);
                    }

                }
                else
                {
                    if (nodeType == 0)
                    {
                        string format = "/{0}";
                        int count = json.j();
                        for (int index = 0; index < count; index++)
                        {
                            json.B(xpath);
                            CollectSiblingValues(json, xpath + String.Format(format, json.q(index)), xpaths, values, types, target);
                        }

                    }
                }
            }
            else
            {
                xpaths.Add(ToZeroBasedIndexes(xpath));
                if (nodeType == 0)
                {
                    string text = json.O();
                    values.Add(Enw.U(text, text.IndexOf("{")));
                }
                else
                {
                    if (nodeType == 1)
                    {
                        string text = json.O();
                        values.Add(Enw.U(text, text.IndexOf("[")));
                    }
                    else
                    {
                        values.Add(json.Y());
                    }
                }
                types.Add(ToValueType(nodeType));
            }
        }

        private static string RebuildJson(T json, EcB<string> xpaths, EcB<string> values, EcB<int> types)
        {
            // targets is cloned because CollectValues appends to xpaths while enumerating targets;
            // the clone fixes the targets to the caller's paths, and collected entries follow the
            // caller's entries in all three lists.
            EcB<string> targets = (EcB<string>)xpaths.Clone();
            CollectValues(json, "/json", xpaths, values, types, targets);
            JsonBuilder builder = new JsonBuilder(xpaths, values, types, false);
            string result = builder.ToString();
            return result;
        }

        private static string InsertIntoJson(T json, string xpath, string value, int type)
        {
            EcB<string> xpaths = new EcB<string>();
            EcB<string> values = new EcB<string>();
            EcB<int> types = new EcB<int>();
            // Collected nodes come first and the new value is appended last, so all three lists
            // stay aligned for JsonBuilder.
            CollectSiblingValues(json, "/json", xpaths, values, types, xpath);
            xpaths.Add(xpath);
            values.Add(value);
            types.Add(type);
            JsonBuilder builder = new JsonBuilder(xpaths, values, types, false);
            string result = builder.ToString();
            return result;
        }

        public static void b(MIRORELItem item, EcB<string> xpaths, EcB<string> values, EcB<int> types)
        {
            // The three lists are matched by index, so unequal lengths are rejected before the
            // body is read.
            if (xpaths.D() != values.D())
            {
                throw new MIRORELException("HttpadoUtils", "xpaths and values must be vectors of the same length");
            }
            if (xpaths.D() != types.D())
            {
                throw new MIRORELException("HttpadoUtils", "xpaths and types must be vectors of the same length");
            }
            string body;
            try
            {
                body = item.GetAttr("data");
            }
            catch (Exception)
            {
                body = "";
            }

            if (item.GetAttr("ContentType").EndsWith("json"))
            {
                if (body.Equals(""))
                {
                    JsonBuilder builder = new JsonBuilder(xpaths, values, types, false);
                    body = builder.ToString();
                }
                else
                {
                    T json = new T();
                    json.O("StringProcessingOptions=3");
                    json.n(body);
                    json.n();

                    bool found = false;
                    // Each path is rewritten inside xpaths with the /json prefix, so RebuildJson
                    // later uses the prefixed form as its targets.
                    for (int index = 0; index < xpaths.D(); index++)
                    {
                        string path = xpaths.E(index);
                        if (!path.StartsWith("/json"))
                        {
                            path = "/json" + path;
                            xpaths.k(path, index);
                        }

                        if (path.EndsWith("/"))
                        {
                            path = Enw.F(path, 0, path.Length - 1);
                        }

                        while (!path.Equals("/json"))
                        {
                            if (json.U(path))
                            {
                                found = true;
                                break;
                            }
                            path = Enw.F(path, 0, path.LastIndexOf("/"));
                        }
                        // One match is enough to rebuild the body from all the paths; the loop
                        // still runs on so every path gets the "/json" prefix.
                    }
                    if (found)
                    {
                        // With any existing ancestor the whole body is rebuilt from all paths;
                        // otherwise every new value is merged in as one fragment.
                        body = RebuildJson(json, xpaths, values, types);
                    }
                    else
                    {
                        JsonBuilder builder = new JsonBuilder(xpaths, values, types, false);
                        body = MergeJson(body, builder.ToString());
                    }
                }

                item.SetAttr("data", body);
            }
            else
            {
                throw new MIRORELException("httpadoUtils", "ModifyBody only supported for json right now");
            }
        }
    }
}
