/*
 * Rewrites a pass-through query by replacing @name and ? placeholders with literal values from a
 * parameter collection and emitting every other character unchanged. Single-quoted, double-quoted
 * and backtick-quoted text and block comments are copied as whole runs, so placeholders inside
 * them are left alone. A single cursor walks the query, and each step appends to one output
 * buffer.
 */
using System;
using EvdeFen.Sql;


namespace Couchbase.Provider
{
	// Pass-through SQL query utilities
	internal class ParameterBinder
	{
		private string query;
		private int position;
		private int parameterIndex;
		private PathBuilder output;
		private QueryParameterCollection parameters;
		private JsonParser jsonParser = new JsonParser();
		private bool backslashEscapes = false;
		/// <summary>
		/// Set by SetQuoteStrings; when true, values whose type is outside the numeric and string
		/// groups are written unquoted and, if enabled, checked as JSON.
		/// </summary>
		private bool passRawValues = true;
		private bool validateJson = true;
		
		public ParameterBinder(string sql, QueryParameterCollection queryParameters)
		{
			query = sql;
			position = 0;
			parameterIndex = 1;
			output = new PathBuilder();
			parameters = queryParameters;
		}
		
		public void SetQuoteStrings(bool enabled)
		{
			passRawValues = enabled;
		}
		
		public void SetJsonValidation(bool enabled)
		{
			validateJson = enabled;
			if (enabled)
				jsonParser = new JsonParser();
		}
		
		public void SetBackslashEscapes(bool enabled)
		{
			backslashEscapes = enabled;
		}
		
		public string Rewrite()
		{
			// Without parameters the query is returned as-is, placeholders included.
			if (parameters == null || parameters.Size() == 0)
				return query;
			while (position < query.Length)
			{
				char c = query[position];
				if (c == '@')
					ReadNamedParameter();
				else if (c == '?')
					ReadPositionalParameter();
				else if (c == '\'')
					CopySingleQuoted();
				else if (c == '"')
					CopyDoubleQuoted();
				else if (c == '`')
					CopyQuotedIdentifier();
				else if (c == '/')
					CopyComment();
				else
				{
					position++;
					output.Ml(c);
				}
			}
			return output.ToString();
		}
		
		private void BindParameter(string name)
		{
			// The first parameter whose name passes nY against the placeholder name is bound;
			// positional ? placeholders use the names "1", "2" and so on, and a name that matches
			// no parameter throws.
			foreach(QueryParameter parameter in parameters)
			{
				bool matches = StringUtils.nY(name, parameter.GetName());
				if (!matches)
					continue;
				
				// A null original value becomes the literal null whatever the declared type.
				if (parameter.GetOriginalValue() == null)
				{
					output.Ml("null");
					return;
				}
				
				switch((SqlValueType)parameter.GetDataType())
				{
					case SqlValueType.BOOLEAN:
					case SqlValueType.BYTE:
					case SqlValueType.INTEGER:
					case SqlValueType.SHORT:
					case SqlValueType.LONG:
					case SqlValueType.DECIMAL:
					case SqlValueType.FLOAT:
						output.Ml(parameter.GetValueAsString());
						return;
					case SqlValueType.CHAR:
					case SqlValueType.STRING:
					case SqlValueType.XML:
						output.Ml(StringUtils.nI(StringUtils.RO(parameter.GetValueAsString()), "\"\""));
						return;
					default:
						if (passRawValues)
						{
							string s = parameter.GetValueAsString();
							if (validateJson)
								ValidateJson(name, s);
							output.Ml(s);
						}
						else
							output.Ml(StringUtils.nI(StringUtils.RO(parameter.GetValueAsString()), "\"\""));
						return;
				}
			}
			
			throw new CouchbaseException("Couchbase", "Could not bind parameter " + name + " in passthrough query");
		}
		
		private void ValidateJson(string name, string json)
		{
			jsonParser.h();
			jsonParser.L(false);
			jsonParser.s(false);
			json = json.Trim();
			// Bare scalars are wrapped in brackets so that a value such as 42 parses as an array
			// element; a parse failure becomes a CouchbaseException naming the parameter.
			bool isContainer = json.StartsWith("[") || json.StartsWith("{");
			if (!isContainer)
				json = "[" + json + "]";
			jsonParser.J(json);
			try
			{
				jsonParser.S();
				jsonParser.B();
			}
			catch(JsonParseException)
			{
				throw new CouchbaseException("Couchbase", "Could not parse parameter [" + name + "] as JSON value");
			}
		}
		
		private void ReadNamedParameter()
		{
			position++;
			if (position == query.Length)
			{
				output.Ml('@');
				return;
			}
			char c = query[position];
			// An '@' at the end, or before whitespace or another '@', is copied as a literal.
			// Otherwise the name runs over letters and digits only, so in "@id," the comma ends
			// it.
			if (c == '@' || char.IsWhiteSpace(c))
			{
				output.Ml('@');
				return;
			}
			PathBuilder name = new PathBuilder();
			while (position < query.Length)
			{
				c = query[position];
				if (!char.IsLetterOrDigit(c))
					break;
				
				name.Ml(c);
				position++;
			}
			BindParameter(name.ToString());
		}
		
		private void ReadPositionalParameter()
		{
			position++;
			// Positional placeholders are numbered from 1 in order of appearance outside quotes
			// and comments.
			BindParameter(parameterIndex.ToString());
			parameterIndex++;
		}
		
		private void CopySingleQuoted()
		{
			position++;
			output.Ml('\'');
			// With backslash escapes on, \' does not close the string; otherwise the first
			// following quote closes it.
			if (backslashEscapes)
			{
				bool escaped = false;
				while (position < query.Length)
				{
					char c = query[position];
					bool closing = !escaped && c == '\'';
					if (escaped)
						escaped = false;
					else if (c == '\\')
						escaped = true;
					
					output.Ml(c);
					position++;
					if (closing)
						break;
				}
			}
			else
			{
				while (position < query.Length)
				{
					char c = query[position];
					output.Ml(c);
					position++;
					if (c == '\'')
						break;
				}
			}
		}
		
		private void CopyDoubleQuoted()
		{
			position++;
			output.Ml('"');
			// Double-quoted strings always honour backslash escapes.
			bool escaped = false;
			while (position < query.Length)
			{
				char c = query[position];
				bool closing = !escaped && c == '"';
				if (escaped)
					escaped = false;
				else if (c == '\\')
					escaped = true;
				
				output.Ml(c);
				position++;
				if (closing)
					break;
			}
		}
		
		private void CopyQuotedIdentifier()
		{
			position++;
			output.Ml('`');
			// Copied through the closing backtick or to the end of the query.
			while (position < query.Length)
			{
				char c = query[position];
				output.Ml(c);
				position++;
				if (c == '`' && position < query.Length)
				{
					c = query[position];
					if (c != '`')
						break;
				}
			}
		}
		
		private void CopyComment()
		{
			position++;
			output.Ml('/');
			if (position == query.Length)
				return;
			 
			char c = query[position];
			if (c == '*')
			{
				bool star = false;
				while (position < query.Length)
				{
					c = query[position];
					output.Ml(c);
					position++;
					if (c == '*')
						star = true;
					else if (star && c == '/')
						break;
					else
						star = false;
				}
			}
		}
	}

}
