/*
 * Turns a SQL-like command text that names one web method with a bracketed argument list into a
 * method name, argument values and field names. For example, "select a from M(1, x) where y"
 * yields the arguments "1" and "x", and the text "select a from M where y" goes to the SQL parser.
 * The parser and the aliaser built from its fields are created on first use and cached in fields.
 * Most members read the cached parser, so the command text must be set before any of them is first
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services.Description;
using Syrilix.Data;
using Syrilix.Diagnostics;
using Syrilix.Soap.SoapProxy;
using Strings = Syrilix.Common.Strings;

namespace Syrilix.Soap
{
    abstract class SoapBaseDataCommand : Data.ProviderBase.BaseDataCommand
    {
        protected override bool SupportsCommandText
        {
            get { return true; }
        }

        protected string Method
        {
            get
            {
                // Each parsed table is taken as a method name, so more than one table in the
                // statement is rejected here.
                SqlElement[] methods = SqlParser.Tables.ToArray();
                if (methods.Count() > 1)
                {
                    throw Common.ErrorHandling.CreateException(Syrilix_Soap_Provider_Texts.InvalidSelectOnlyOneMethodAllowed);
                }
                else
                {
                    return methods.ElementAt(0).Name;
                }
            }
        }

        /// <summary>
        /// Built once from the parsed fields and cached; every later call returns the same
        /// instance.
        /// </summary>
        protected Data.ProviderBase.Aliaser Aliaser
        {
            get
            {
                if (_aliaser != null)
                {
                    return _aliaser;
                }
                else
                {
                    IEnumerable<SqlElement> aliases = SqlParser.Fields;
                    _aliaser = CreateAliaser(aliases);

                    return _aliaser;
                }
            }
        }

        private Data.ProviderBase.Aliaser CreateAliaser(IEnumerable<SqlElement> aliases)
        {
            var ret = new Data.ProviderBase.Aliaser();

            // Maps each field name to its alias; ToDictionary throws on a duplicate field name, so
            // a field listed twice fails here.
            ret.Add(aliases.ToDictionary(k => k.Name, v => v.Alias));

            return ret;
        }

        /// <summary>
        /// The parser reads the command text with the bracketed argument list removed, since the
        /// SQL grammar would not accept it after the method name.
        /// </summary>
        protected Data.SqlParser SqlParser
        {
            get
            {
                if (_parser != null)
                {
                    return _parser;
                }
                else
                {
                    var _sqlParserRelevantCommandText = GetSqlParserRelevantCommandTextSubstring();
                    var _sqlParserled = new Data.SqlParser();
                    _sqlParserled.Parse(_sqlParserRelevantCommandText);

                    _parser = _sqlParserled;

                    return _parser;
                }
            }
        }

        protected string GetMethodParameterCommandTextPart()
        {
            string _methodPart = CommandText;
            // Only text before the first "where" is searched for the argument list, so brackets in
            // the where clause are never taken as arguments; a match at position 0 is not cut.
            var _pos = CommandText.IndexOf("where", StringComparison.OrdinalIgnoreCase);
            if (_pos > 0)
            {
                _methodPart = CommandText.Substring(0, _pos);
            }

            // The lazy match runs from the first "(" to the nearest ")", so "M(a, (b))" yields
            // "(a, (b)".
            var _getMethodParameterRegex = new Regex(@"\(.*?\)");
            return _getMethodParameterRegex.Match(_methodPart).Value;
        }

        protected string[] GetMethodParameters()
        {
            // All brackets are stripped before splitting on commas; with no bracketed part this
            // returns null, not an empty array.
            string _parameterDescription = GetMethodParameterCommandTextPart().Replace("(", string.Empty).Replace(")", "");
            if (!string.IsNullOrEmpty(_parameterDescription))
            {
                return _parameterDescription.Split(',').Select(m => m.Trim()).ToArray();
            }

            return null;
        }

        private string GetSqlParserRelevantCommandTextSubstring()
        {
            string _sqlParserRelevantCommandText = GetMethodParameterCommandTextPart();
            if (!string.IsNullOrEmpty(_sqlParserRelevantCommandText))
            {
                // Replace removes every occurrence of the argument text, not just the first.
                return CommandText.Replace(_sqlParserRelevantCommandText, string.Empty);
            }

            return CommandText;
        }

        protected string[] GetFieldNames()
        {
            // Field names are mapped back from aliases to source names; any "*" among them
            // collapses the whole list to just "*".
            var _fieldNames = SqlParser.Fields.Select(x => Aliaser.GetName(x.Name)).ToArray();
            if (_fieldNames.Contains("*"))
            {
                _fieldNames = new string[] { "*" };
            }

            return _fieldNames;
        }

        protected bool HasAliasesDefined()
        {
            return SqlParser.Fields.Select(x => Aliaser.GetAlias(x.Name)).ToArray().Length > 0;
        }

        /// <summary>
        /// Caches filled by the Aliaser and SqlParser getters; once set, a later change to
        /// CommandText does not reach them.
        /// </summary>
        private Data.ProviderBase.Aliaser _aliaser = null;
        protected Data.SqlParser _parser = null;
    }
}
