/*
 * Holds a flat set of public option flags, text fields and a choice list as a plain data record,
 * with no behavior of its own.
 */
namespace Couchbase.Provider
{
	internal sealed class ProcedureOptions
	{
		public bool IsOptional;
		public bool IsRequired;
		public NativeConnection ParserState;
		public EvdeFen.Sql.SqlStatement Statement;
		public string RawText;
		public string[] Choices;
		public string Label;
		public string Prefix;
		public string Suffix;
		public string Source;
		public bool IsEnabled;
		public bool IsSealed;
		public bool IsNullable;
		public bool IsCaseSensitive;
		public bool IsMultiline;
		public bool IsDeprecated;
		public bool IsVisible;
		public bool IsDefault;
		public bool IsValidated;
		/// <summary>
		/// MaxLength is the only field with an initializer, starting at -1; every other field keeps
		/// its type default (false or null) until assigned.
		/// </summary>
		public bool IsReadOnly; public int MaxLength = -1;

		public bool IsCached;
	}
}
