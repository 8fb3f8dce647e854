namespace EvdeFen.Sql {
	/// <summary>
	/// How SqlBuilder writes a statement back as text: the identifier quoting pattern ("\"{0}\"", "`{0}`", "{0}"),
	/// the parameter pattern ("@{0}", "${0}", "?": {0} is the name without its @/:/$ prefix), whether LIMIT, TOP and
	/// OFFSET are written, whether parameters are written as their bound values, and whether identifiers are quoted
	/// only when they need it (not a plain name, or a keyword).
	/// </summary>
	public class RebuildOptions {
		/// <summary>The generic form: [name] when needed, @name, LIMIT/OFFSET.</summary>
		public static readonly RebuildOptions SQL = new RebuildOptions("[{0}]", "@{0}", true, false, true, false, true);

		/// <summary>MySQL/MariaDB: `name`, @name, LIMIT/OFFSET.</summary>
		public static readonly RebuildOptions MySQL = new RebuildOptions("`{0}`", "@{0}", true, false, true, false, false);

		/// <summary>SQLite: "name", @name, LIMIT/OFFSET.</summary>
		public static readonly RebuildOptions SQLite = new RebuildOptions("\"{0}\"", "@{0}", true, false, true, false, false);

		private string _identifierQuotePattern;
		private string _paraNamePattern;
		private bool _useLimit;
		private bool _useTop;
		private bool _useOffset;
		private bool _resolveParameterValues;
		private bool _quoteOnlyWhenNeeded;

		public RebuildOptions(string identifierQuotePattern, string paraNamePattern, bool useLimit, bool useTop, bool useOffset, bool resolveParameterValues, bool quoteOnlyWhenNeeded) {
			_identifierQuotePattern = identifierQuotePattern;
			_paraNamePattern = paraNamePattern;
			_useLimit = useLimit;
			_useTop = useTop;
			_useOffset = useOffset;
			_resolveParameterValues = resolveParameterValues;
			_quoteOnlyWhenNeeded = quoteOnlyWhenNeeded;
		}

		/// <summary>
		/// As above; keywords are always written in capitals, so uppercaseKeywords changes nothing.
		/// </summary>
		public RebuildOptions(string identifierQuotePattern, string paraNamePattern, bool useLimit, bool useTop, bool useOffset, bool resolveParameterValues, bool quoteOnlyWhenNeeded, bool uppercaseKeywords)
			: this(identifierQuotePattern, paraNamePattern, useLimit, useTop, useOffset, resolveParameterValues, quoteOnlyWhenNeeded) {
		}

		public string GetIdentifierQuotePattern() { return _identifierQuotePattern; }
		public void SetIdentifierQuotePattern(string pattern) { _identifierQuotePattern = pattern; }
		public string GetParaNamePattern() { return _paraNamePattern; }
		public void SetParaNamePattern(string pattern) { _paraNamePattern = pattern; }
		public bool IsUseLimit() { return _useLimit; }
		public void SetUseLimit(bool value) { _useLimit = value; }
		public bool IsUseTop() { return _useTop; }
		public void SetUseTop(bool value) { _useTop = value; }
		public bool IsUseOffset() { return _useOffset; }
		public void SetUseOffset(bool value) { _useOffset = value; }
		public bool IsResolveParameterValues() { return _resolveParameterValues; }
		public void SetResolveParameterValues(bool value) { _resolveParameterValues = value; }
		public bool IsQuoteOnlyWhenNeeded() { return _quoteOnlyWhenNeeded; }

		public RebuildOptions Clone() {
			return (RebuildOptions)MemberwiseClone();
		}
	}
}
