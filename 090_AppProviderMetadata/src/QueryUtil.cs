/*
 * Static helpers that convert between Redis type names and numeric codes, test keys against simple
 * wildcard patterns, read the value assigned to a SQL column, and order column metadata. Each
 * method works only on its arguments and keeps no state. Type names are compared through
 * ConnectionStringParser.Yr. ComparisonFilter calls IsPatternKey to decide whether a comparison
 * value can be used as a literal key.
 */
using System.Runtime.CompilerServices;

namespace App.ProviderMetadata
{
    internal class QueryUtil
    {
        /// <summary>
        /// Maps a type name to a code: string 1, hash 2, list 3, set 4, zset 5, none 6, and any
        /// other name 255. For example, "zset" passes through the chain to its fourth test and
        /// returns 5.
        /// </summary>
        public static int ToRedisTypeCode(string typeName)
        {
            int code;
            bool different = !ConnectionStringParser.Yr(typeName, "string");
            if (!different)
            {
                code = 1;
            }
            else
            {
                different = !ConnectionStringParser.Yr(typeName, "list");
                if (!different)
                {
                    code = 3;
                }
                else
                {
                    different = !ConnectionStringParser.Yr(typeName, "set");
                    if (!different)
                    {
                        code = 4;
                    }
                    else
                    {
                        different = !ConnectionStringParser.Yr(typeName, "zset");
                        if (!different)
                        {
                            code = 5;
                        }
                        else
                        {
                            different = !ConnectionStringParser.Yr(typeName, "hash");
                            if (!different)
                            {
                                code = 2;
                            }
                            else
                            {
                                different = !ConnectionStringParser.Yr(typeName, "none");
                                if (!different)
                                {
                                    code = 6;
                                }
                                else
                                {
                                    code = 255;
                                }
                            }
                        }
                    }
                }
            }

            return code;
        }

        /// <summary>
        /// Reverses ToRedisTypeCode for codes 1 to 5 only, using upper-case display names, with
        /// code 5 shown as "SORTED SET". Codes 6 and 255, which ToRedisTypeCode can return, throw
        /// RedisCommandException, as does any other value.
        /// </summary>
        public static string ToRedisTypeName(int typeCode)
        {
            string name;
            bool different = !(typeCode == 1);
            if (!different)
            {
                name = "STRING";
            }
            else
            {
                different = !(typeCode == 3);
                if (!different)
                {
                    name = "LIST";
                }
                else
                {
                    different = !(typeCode == 4);
                    if (!different)
                    {
                        name = "SET";
                    }
                    else
                    {
                        different = !(typeCode == 5);
                        if (!different)
                        {
                            name = "SORTED SET";
                        }
                        else
                        {
                            different = !(typeCode == 2);
                            if (!different)
                            {
                                name = "HASH";
                            }
                            else
                            {
                                throw new RedisCommandException("CoreException", "Unknown Redis Type");
                            }
                        }
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Keys that ConnectionStringParser.yt flags are never patterns; for the rest, the wildcard
        /// test below decides.
        /// </summary>
        public static bool IsPatternKey(string key, ConnectionSettings2 settings)
        {
            bool isPattern;
            bool notEmpty = !ConnectionStringParser.yt(key);
            if (!notEmpty)
            {
                isPattern = false;
            }
            else
            {
                // Only a '*' or '%' found after the first character makes the key a pattern.
                // "user*" is one, while "*user" is not, because IndexOf returns 0 for it.
                bool plain = key.IndexOf("*") <= 0 && !(key.IndexOf("%") > 0);
                if (!plain)
                {
                    isPattern = true;
                }
                else
                {
                    isPattern = false;
                }
            }

            return isPattern;
        }

        /// <summary>
        /// A pattern with neither '*' nor '%' never matches, not even an identical key. '*' takes
        /// precedence: its last occurrence is used, and '%' is used only when no '*' exists.
        /// </summary>
        public static bool PatternMatches(string pattern, string key, ConnectionSettings2 settings)
        {
            int wildcard = pattern.LastIndexOf("*");
            wildcard = wildcard < 0 ? pattern.LastIndexOf("%") : wildcard;
            string prefix;
            bool matches;
            bool found = wildcard >= 0;
            if (!found)
            {
                matches = false;
            }
            else
            {
                // The key only has to pass StartsWith against what StringHelper.o yields for the
                // range from 0 to the wildcard index. No other check follows.
                prefix = StringHelper.o(pattern, 0, wildcard);
                bool mismatch = !key.StartsWith(prefix);
                if (!mismatch)
                {
                    matches = true;
                }
                else
                {
                    matches = false;
                }
            }

            return matches;
        }

        /// <summary>
        /// Returns the value a SQL column is assigned. A parameter reference is looked up by name
        /// in parameters, and a literal that can be evaluated is turned into text. Every other
        /// case, including a missing expression or a literal that evaluates to NULL, returns the
        /// empty string.
        /// </summary>
        public static string GetColumnValue(EvdeFen.Sql.SqlColumn column, EvdeFen.Sql.QueryParameterCollection parameters)
        {
            string value = "";
            EvdeFen.Sql.SqlExpression expression = column.GetValueExpr();
            EvdeFen.Sql.SqlValueExpression valueExpression;
            string parameterName;
            int index;
            EvdeFen.Sql.QueryParameter parameter;
            EvdeFen.Sql.SqlValue evaluated;
            string result;
            bool skip = expression == null || !((object) expression is EvdeFen.Sql.SqlValueExpression);
            if (!skip)
            {
                valueExpression = (EvdeFen.Sql.SqlValueExpression) ((object) expression);
                // A parameter expression with null parameters is not looked up. It falls to the
                // else branch and produces a value only if it is evaluatable.
                skip = !valueExpression.IsParameter() || parameters == null;
                if (!skip)
                {
                    parameterName = valueExpression.GetParameterName();
                    // Names written with a leading '@' go through StringHelper.o from index 1
                    // before the lookup; other names are used as they stand.
                    skip = !parameterName.StartsWith("@");
                    if (!skip)
                    {
                        parameterName = StringHelper.o(parameterName, 1, parameterName.Length);
                    }

                    // The scan does not stop at a match, so with duplicate names the last matching
                    // parameter's value wins.
                    for (index = 0; index < parameters.Size(); index++)
                    {
                        parameter = parameters.Get(index);
                        skip = !ConnectionStringParser.Yr(parameter.GetName(), parameterName);
                        if (!skip)
                        {
                            value = parameter.GetValueAsString();
                        }
                    }
                }
                else
                {
                    skip = !valueExpression.IsEvaluatable();
                    if (!skip)
                    {
                        evaluated = valueExpression.Evaluate();
                        skip = evaluated.GetValueType() == EvdeFen.Sql.SqlValueType.NULL;
                        if (!skip)
                        {
                            result = evaluated.GetValueAsString("");
                            return result;
                        }
                    }
                }
            }

            result = value;
            return result;
        }

        /// <summary>
        /// Orders columns by name and renumbers them. Only the last column flagged as key is held
        /// back. With keyFirst it is given to H at position 0; without keyFirst it is not added to
        /// the result at all.
        /// </summary>
        public static EvdeFen.Sql.ColumnInfo[] SortKeyColumns(bool keyFirst, EvdeFen.Sql.ColumnInfo[] columns)
        {
            EvdeFen.Sql.ColumnInfo keyColumn = null;
            ItemList<EvdeFen.Sql.ColumnInfo> sorted = new ItemList<EvdeFen.Sql.ColumnInfo>();
            bool skip;
            for (int index = 0; index < columns.Length; index++)
            {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                skip = !column.GetIsKey();
                if (!skip)
                {
                    keyColumn = column;
                }
                else
                {
                    bool inserted = false;
                    int position;
                    // A non-key column is given to H at the first position whose name compares
                    // greater under String.CompareTo, or appended when none does. A column whose
                    // name equals an existing one goes after it.
                    for (position = 0; position < sorted.kC(); position++)
                    {
                        skip = sorted.jj(position).GetColumnName().CompareTo(column.GetColumnName()) <= 0;
                        if (!skip)
                        {
                            sorted.H(position, column);
                            inserted = true;
                            break;
                        }
                    }

                    skip = inserted;
                    if (!skip)
                    {
                        sorted.Add(column);
                    }
                }
            }

            skip = !keyFirst || keyColumn == null;
            if (!skip)
            {
                sorted.H(0, keyColumn);
            }

            // Each column is rebuilt with its final index, so the numbering follows the sorted
            // order.
            ItemList<EvdeFen.Sql.ColumnInfo> numbered = new ItemList<EvdeFen.Sql.ColumnInfo>();
            for (int index = 0; index < sorted.kC(); index++)
            {
                numbered.Add(new EvdeFen.Sql.ColumnInfo(index, sorted.jj(index)));
            }

            EvdeFen.Sql.ColumnInfo[] result = numbered.R();
            return result;
        }
    }
}
