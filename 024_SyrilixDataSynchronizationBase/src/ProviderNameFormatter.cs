/*
 * Turns a data provider's name into display text by passing it along a chain of formatters.
 * BaseProviderNameFormatter.Format tests the name against its own pattern, ignoring case. On a
 * match it returns that formatter's rewrite; otherwise it hands the name to its successor.
 * ProviderNameFormatterFactory builds the chain, and ProviderNameFormatter builds it once and
 * forwards every call to it. Both chains the factory builds end in UnknownProviderNameFormatter,
 * whose pattern accepts any name, so they always return a string.
 */
namespace Syrilix.Data.Synchronization.Base
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;

    using global::System.Text.RegularExpressions;

    public abstract class BaseProviderNameFormatter : IProviderNameFormatter
    {
        private readonly string _namePattern;
        /// <summary>
        /// May be null, which makes this formatter the last link of its chain.
        /// </summary>
        private readonly IProviderNameFormatter _successor;

        protected BaseProviderNameFormatter(string namePattern, IProviderNameFormatter successor)
        {
            _namePattern = namePattern;
            _successor = successor;
        }

        /// <summary>
        /// A null providerName throws from Regex.Match before any formatter is tried. If the
        /// pattern fails and there is no successor, the result is null.
        /// </summary>
        public string Format(string providerName)
        {
            var match = Regex.Match(providerName, _namePattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return FormatInternal(providerName);
            }

            return _successor?.Format(providerName);
        }

        /// <summary>
        /// Called only after this formatter's pattern has matched the name, so subclasses can rely
        /// on the name having that shape.
        /// </summary>
        protected abstract string FormatInternal(string providerName);
    }

    public class CDataProviderNameFormatter : BaseProviderNameFormatter
    {
        private const string PATTERN = @"^(?<Company>CData)\s*(ADO.NET Provider for )(?<System>.*)$";

        public CDataProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            // Example: "CData ADO.NET Provider for Salesforce" captures System "Salesforce" and
            // returns "Salesforce (CData)"; a Group formats as its captured value.
            var groups = Regex.Match(providerName, PATTERN).Groups;
            return string.Format("{0} ({1})", groups["System"].Value, groups["Company"]);
        }
    }

    public class DevArtProviderNameFormatter : BaseProviderNameFormatter
    {
        private const string PATTERN = @"^(?<Company>Devart)\s*(dotConnect for )(?<System>.*)$";

        public DevArtProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            // Example: "Devart dotConnect for MySQL" captures System "MySQL" and returns "MySQL
            // (Devart)".
            var groups = Regex.Match(providerName, PATTERN).Groups;
            return string.Format("{0} ({1})", groups["System"].Value, groups["Company"]);
        }
    }

    public class IBMProviderNameFormatter : BaseProviderNameFormatter
    {
        /// <summary>
        /// The greedy System group still has to leave room for the fixed suffix, so "IBM DB2 .NET
        /// Provider" captures System "DB2".
        /// </summary>
        private const string PATTERN = @"^(?<Company>IBM)(?<Trademark>®)*\s*(?<System>.*)\s*( Provider for .NET| .NET Provider)$";

        public IBMProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            var groups = Regex.Match(providerName, PATTERN).Groups;
            // The company appears twice, e.g. "IBM DB2 .NET Provider" becomes "IBM DB2 (IBM)".
            return string.Format("{0} {1} ({2})", groups["Company"].Value, groups["System"].Value, groups["Company"]);
        }
    }

    public class Layer2ProviderNameFormatter : BaseProviderNameFormatter
    {
        /// <summary>
        /// Example: "Syrilix Foo" becomes "Foo (Syrilix)".
        /// </summary>
        private const string PATTERN = @"^(?<Company>Syrilix)\s*(?<ProviderName>.*)$";

        public Layer2ProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            var groups = global::System.Text.RegularExpressions.Regex.Match(providerName, PATTERN).Groups;
            return string.Format("{0} ({1})", groups["ProviderName"].Value, groups["Company"]);
        }
    }

    public class NETProviderNameFormatter : BaseProviderNameFormatter
    {
        private const string PATTERN = @"^(?<FrameworkInfo>.Net Framework Data Provider for |.Net Data Provider for )(?<System>.*)$";

        /// <summary>
        /// Keys only have to start the captured System text, so "SqlServer" also covers any longer
        /// name that begins with it.
        /// </summary>
        Dictionary<string, string> _mapping = new Dictionary<string, string>
            {
                {"Odbc", "Microsoft"},
                {"OleDb", "Microsoft"},
                {"SqlServer", "Microsoft"},
                {"Microsoft SQL Server Compact", "Microsoft" },
                {"Oracle", "Oracle"},
                {"SQL Anywhere", "SAP"},
                {"Firebird", "Firebird"},
            };

        public NETProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            // The pattern is anchored at both ends and runs without multiline mode, so the loop
            // sees at most one match.
            var regex = new Regex(PATTERN, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (Match match in regex.Matches(providerName))
            {
                var systemName = match.Groups["System"].Value;
                if (_mapping.Any(x => systemName.StartsWith(x.Key)))
                {
                    var company = _mapping.Where(x => systemName.StartsWith(x.Key)).Select(x => x.Value).FirstOrDefault();
                    // Example: ".Net Framework Data Provider for Odbc" captures System "Odbc" and
                    // returns "Odbc (Microsoft)".
                    return systemName + " (" + company + ")";
                }
            }

            // When no key prefixes the System text, only the framework prefix is dropped: ".Net
            // Data Provider for Foo" becomes "Foo".
            return regex.Replace(providerName, "${System}");
        }
    }

    public class OracleProviderNameFormatter : BaseProviderNameFormatter
    {
        private const string PATTERN = @"^(?<Company>Oracle)\s*(Data Provider for .NET,)\s*(?<System>.*)$";

        public OracleProviderNameFormatter(IProviderNameFormatter successor) : base(PATTERN, successor)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            var groups = Regex.Match(providerName, PATTERN).Groups;
            // Example: "Oracle Data Provider for .NET, Managed Driver" returns "Oracle Managed
            // Driver (Oracle)".
            return string.Format("{0} {1} ({2})", groups["Company"].Value, groups["System"].Value, groups["Company"]);
        }
    }

    public class ProviderNameFormatter
    {
        private readonly IProviderNameFormatter _formatter;

        public ProviderNameFormatter(ProviderNameFormatterFactory formatterFactory)
        {
            // The chain is built once here and reused for every Format call, so the factory's
            // short-name choice is fixed for this instance's lifetime.
            _formatter = formatterFactory.Create();
        }

        public string Format(string providerName)
        {
            return _formatter.Format(providerName);
        }
    }

    public class ProviderNameFormatterFactory
    {
        private readonly bool _shortNames;

        public ProviderNameFormatterFactory(bool shortNames)
        {
            _shortNames = shortNames;
        }

        /// <summary>
        /// Chain order decides which formatter wins when several patterns match. Without short
        /// names, only names starting with Syrilix are reshaped.
        /// </summary>
        public IProviderNameFormatter Create()
        {
            if (_shortNames)
            {
                // Layer2 is tried first and UnknownProviderNameFormatter last, so a name that no
                // vendor pattern matches comes back unchanged.
                return
                    new Layer2ProviderNameFormatter(
                        new OracleProviderNameFormatter(
                            new IBMProviderNameFormatter(
                                new NETProviderNameFormatter(
                                    new CDataProviderNameFormatter(
                                        new DevArtProviderNameFormatter(new UnknownProviderNameFormatter()))))));
            }

            return new Layer2ProviderNameFormatter(new UnknownProviderNameFormatter());
        }
    }

    public class UnknownProviderNameFormatter : BaseProviderNameFormatter
    {
        /// <summary>
        /// An empty pattern matches any string, so this formatter accepts every name and returns it
        /// as is. That is why it needs no successor and passes null.
        /// </summary>
        private const string PATTERN = @"";

        public UnknownProviderNameFormatter() : base(PATTERN, null)
        {
        }

        protected override string FormatInternal(string providerName)
        {
            return providerName;
        }
    }
}
