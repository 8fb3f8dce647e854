/*
 * Turns an OData-style query string, or a simple SQL SELECT statement, into an ODataQuery, and
 * writes a query back out as a query string. A static table of parameter handlers drives both
 * directions. FromDictionary separates "$"-prefixed keys from the others, rejects unknown ones,
 * and lets each matching handler read its value into the query. ToDictionary lets every handler
 * write its value back. Merge serializes two queries, lets the second override the first, then
 * parses the result again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Web;

namespace Syrilix.OData
{
    internal class ODataQuery
    {
        /// <summary>
        /// Drives both parsing and serializing. FromDictionary looks handlers up by exact name
        /// against lowercased keys, so every name here is written in lowercase.
        /// </summary>
        private static readonly IEnumerable<IODataQueryParameter> _parameterHandler = new IODataQueryParameter[]
        {
            new StringParameter("$filter", (query, value) => query.Filter = value, query => query.Filter),
            new IntegerParameter("$top", (query, value) => query.Top = value, query => query.Top, -1),
            new IntegerParameter("$skip", (query, value) => query.Skip = value, query => query.Skip, 0),
            new SelectParameter(),
            new OrderByParameter(),
            new ExpandParameter(),
            new UnsupportedParameter("$value"),
            new UnsupportedParameter("$inlinecount"),
            new UnsupportedParameter("$count"),
            new UnsupportedParameter("$format") 
        };

        private readonly IList<ODataField> _select = new List<ODataField>();
        private readonly IList<ODataExpandedField> _expand = new List<ODataExpandedField>();
        private readonly IList<ODataOrderedField> _orderBy = new List<ODataOrderedField>();
        private int _skip;
        private int _top;
        /// <summary>
        /// Holds keys without a "$" prefix so they survive a round trip. It is not readonly because
        /// FromDictionary and RemoveAllODataParameters assign it through object initializers.
        /// </summary>
        private IDictionary<string, string> _additionalQueryParameters = new Dictionary<string, string>();

        /// <summary>
        /// Top starts at -1, the lowest value its setter accepts. Filter starts empty rather than
        /// null, and Skip stays 0.
        /// </summary>
        public ODataQuery()
        {
            Top = -1;
            Filter = string.Empty;
        }

        /// <summary>
        /// Null or whitespace input gives a default query. Input whose trimmed text starts with
        /// "SELECT" in any casing goes to the SQL path, so "  select Name from Users" is handled by
        /// ParseSql. Anything else is read as a query string.
        /// </summary>
        public static ODataQuery Parse(string queryString)
        {
            if (string.IsNullOrWhiteSpace(queryString))
            {
                return new ODataQuery();
            }

            if (queryString.Trim().StartsWith("SELECT", StringComparison.CurrentCultureIgnoreCase))
            {
                return ParseSql(queryString);
            }

            return FromDictionary(QueryStringParser.Parse(queryString));
        }

        public static string CreateQueryString(ODataQuery query)
        {
            return QueryStringParser.CreateQueryString(ToDictionary(query));
        }

        /// <summary>
        /// The setter accepts -1 and above. For example, -1 and 0 pass, while -2 throws.
        /// </summary>
        public int Top
        {
            get
            {
                return _top;
            }
            set
            {
                if (value < -1)
                {
                    throw ErrorHandling.CreateException("The value '{0}' is invalid for the top-parameter. It must be -1 or more.", value);
                }

                _top = value;
            }
        }

        public IEnumerable<ODataOrderedField> OrderBy
        {
            get
            {
                return _orderBy;
            }
        }

        /// <summary>
        /// Any field named exactly "*" makes this return a new empty list, so a wildcard reads as
        /// "no explicit selection". The stored list still contains the "*" entry.
        /// </summary>
        public IEnumerable<ODataField> Select
        {
            get
            {
                if (_select.Any(x => x.FieldName == "*"))
                {
                    return new List<ODataField>();
                }

                return _select;
            }
        }

        public IEnumerable<ODataExpandedField> Expand
        {
            get
            {
                return _expand;
            }
        }

        /// <summary>
        /// The setter rejects negative values, so 0 is the lowest accepted skip.
        /// </summary>
        public int Skip
        {
            get
            {
                return _skip;
            }
            set
            {
                if (value < 0)
                {
                    throw ErrorHandling.CreateException("The value '{0}' is invalid for the skip-parameter. It must be 0 or more.", value);
                }

                _skip = value;
            }
        }

        public void AddOrderBy(string fieldName, ODataSortOrder sortOrder)
        {
            _orderBy.Add(new ODataOrderedField(fieldName, sortOrder));
        }

        /// <summary>
        /// The ordered and expanded lists can be passed as IEnumerable&lt;ODataField&gt; only
        /// because their element types derive from ODataField. In each list, only the first
        /// case-insensitive match is renamed.
        /// </summary>
        public void CorrectCasing(string properlyCasedFieldName)
        {
            CorrectCasing(properlyCasedFieldName, _select);
            CorrectCasing(properlyCasedFieldName, _orderBy);
            CorrectCasing(properlyCasedFieldName, _expand);
        }

        public string Filter { get; set; }
        public string Collection { get; set; }

        public void AddSelect(string fieldName)
        {
            _select.Add(new ODataField(fieldName));
        }

        public void AddExpand(ODataExpandedField expandedField)
        {
            _expand.Add(expandedField);
        }

        public void AddExpand(string fieldName)
        {
            _expand.Add(new ODataExpandedField(fieldName, new string[0]));
        }

        /// <summary>
        /// First throws InvalidOperationException when no selected field matches. Only the first
        /// match is removed.
        /// </summary>
        public void RemoveSelect(string fieldName)
        {
            var field = _select.First(x => x.FieldName.EqualsIgnoreCase(fieldName));
            _select.Remove(field);
        }

        /// <summary>
        /// Both dictionaries compare keys case-insensitively, so "$TOP" from the second query
        /// replaces "$top" from the base. Any key that the second query writes wins.
        /// </summary>
        public static ODataQuery Merge(ODataQuery baseQuery, ODataQuery secondQuery)
        {
            var baseValues = new Dictionary<string, string>(ToDictionary(baseQuery), StringComparer.CurrentCultureIgnoreCase);
            foreach (var extraValue in ToDictionary(secondQuery))
            {
                baseValues[extraValue.Key] = extraValue.Value;
            }

            var query = FromDictionary(baseValues);

            // Collection is not part of the dictionary, so it has to be carried over by hand. An
            // empty value keeps the base query's collection.
            query.Collection = baseQuery.Collection;
            if (!string.IsNullOrEmpty(secondQuery.Collection))
            {
                query.Collection = secondQuery.Collection;
            }

            return query;
        }

        /// <summary>
        /// The new query holds the same dictionary instance as the source, not a copy, so later
        /// changes to either are visible in both.
        /// </summary>
        public static ODataQuery RemoveAllODataParameters(ODataQuery query)
        {
            return new ODataQuery
                {
                    _additionalQueryParameters = query._additionalQueryParameters
                };
        }

        private static void CorrectCasing(string properlyCasedFieldName, IEnumerable<ODataField> fields)
        {
            var field = fields.FirstOrDefault(x => x.FieldName.EqualsIgnoreCase(properlyCasedFieldName));

            if (field == null)
            {
                return;
            }

            field.FieldName = properlyCasedFieldName;
        }

        /// <summary>
        /// The unknown-parameter check runs before the query is built, so a single unrecognized "$"
        /// key throws before any handler reads its value.
        /// </summary>
        private static ODataQuery FromDictionary(IDictionary<string, string> queryValues)
        {
            var odataParameters = GetODataQueryParameters(queryValues);
            CheckForUnknownODataParameters(odataParameters);

            var query = new ODataQuery
                {
                    _additionalQueryParameters = FindNonODataParameters(queryValues)
                };

            foreach (var parameter in odataParameters)
            {
                _parameterHandler.First(x => x.Name == parameter.Key).Read(query, parameter.Value);
            }

            return query;
        }

        /// <summary>
        /// Handlers write straight into the query's own additional-parameter dictionary, and that
        /// same instance is returned.
        /// </summary>
        private static IDictionary<string, string> ToDictionary(ODataQuery query)
        {
            var dictionary = query._additionalQueryParameters;
            foreach (var writer in _parameterHandler)
            {
                writer.Write(query, dictionary);
            }

            return dictionary;
        }

        /// <summary>
        /// Wraps any CheckQuery failure in an exception whose message is prefixed with the
        /// statement context.
        /// </summary>
        private static ODataQuery ParseSql(string queryString)
        {
            var parser = SqlSelectStatement.Parse(queryString);

            try
            {
                CheckQuery(parser);
            }
            catch (Exception e)
            {
                throw ErrorHandling.CreateException("Error in select-statement: {0}", e.Message);
            }

            var query = new ODataQuery();

            foreach (var field in parser.Fields)
            {
                query.AddSelect(field.Name);
            }

            if (!string.IsNullOrWhiteSpace(parser.Filter))
            {
                // The order of replacements matters. "<>", ">=" and "<=" are handled before the
                // single-character operators. For example, "Age>=18" becomes "Age ge 18" rather
                // than "Age> eq 18". Added spaces can double up, so "Age >= 18" becomes "Age  ge
                // 18".
                query.Filter = parser.Filter
                    .Replace("<>", " ne ").Replace("<>", " ne ")
                    .Replace(">=", " ge ")
                    .Replace("<=", " le ")
                    .Replace("=", " eq ")
                    .Replace(">", " gt ")
                    .Replace("<", " lt ");
            }

            // Top is copied only when positive, so a parsed 0 leaves the default of -1.
            if (parser.Top > 0)
            {
                query.Top = parser.Top;
            }

            // Skip is likewise copied only when positive, which leaves the default of 0 otherwise.
            if (parser.Skip > 0)
            {
                query.Skip = parser.Skip;
            }

            // The collection comes from the first table, which after CheckQuery is the only table.
            // A statement with no tables leaves Collection null.
            var collection = parser.Tables.Select(x => x.Name).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(collection))
            {
                query.Collection = collection;
            }

            return query;
        }

        /// <summary>
        /// Rejects field aliases, more than one table, and a table alias. A statement with no table
        /// passes.
        /// </summary>
        private static void CheckQuery(SqlSelectStatement parser)
        {
            foreach (var field in parser.Fields)
            {
                if (!string.IsNullOrWhiteSpace(field.Alias))
                {
                    throw ErrorHandling.CreateException("The field '{0}' is selected to have the alias '{1}'. Aliases are currently not supported!", field.Name, field.Alias);
                }
            }

            var tableCount = parser.Tables.Count();
            if (tableCount > 1)
            {
                throw ErrorHandling.CreateException("The statement specifies {0} tables (collections): {1}. Only one table can be specified!", tableCount, parser.Tables.Select(x => x.Name).ToHumanReadable(JoinWord.And));
            }

            var table = parser.Tables.FirstOrDefault();
            if (table != null && !string.IsNullOrWhiteSpace(table.Alias))
            {
                throw ErrorHandling.CreateException("The table '{0}' is selected to have the alias '{1}'. Aliases are currently not supported!", table.Name, table.Alias);
            }
        }

        private static Dictionary<string, string> FindNonODataParameters(IDictionary<string, string> queryValues)
        {
            // Keys that differ only in casing collide under this comparer, so ToDictionary throws
            // ArgumentException on them.
            return queryValues.Where(x => !x.Key.StartsWith("$")).ToDictionary(x => x.Key, x => x.Value, StringComparer.CurrentCultureIgnoreCase);
        }

        private static void CheckForUnknownODataParameters(Dictionary<string, string> queryParameters)
        {
            // The lookup is case-insensitive, but keys are already lowercased by
            // GetODataQueryParameters.
            var unknownParameter = queryParameters.Select(x => x.Key).FirstOrDefault(x => !HandlerExists(x));
            if (unknownParameter != null)
            {
                throw ErrorHandling.CreateException("Unknown OData query-parameter '{0}'!", unknownParameter);
            }
        }

        private static bool HandlerExists(string parameterName)
        {
            return _parameterHandler.Any(x => x.Name.EqualsIgnoreCase(parameterName));
        }

        private static Dictionary<string, string> GetODataQueryParameters(IDictionary<string, string> queryValues)
        {
            // Keys are lowercased so that the exact-name handler lookup in FromDictionary matches.
            // If "$Top" and "$top" both appear, they collide, and ToDictionary throws
            // ArgumentException.
            return queryValues.Where(x => x.Key.StartsWith("$")).ToDictionary(x => x.Key.ToLower(), x => x.Value, StringComparer.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// FieldName is settable so that CorrectCasing can rewrite it in place. ToString returns the
    /// name alone.
    /// </summary>
    internal class ODataField
    {
        public ODataField(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; set; }

        public override string ToString()
        {
            return FieldName;
        }
    }
}
