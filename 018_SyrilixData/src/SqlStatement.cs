/*
 * Common parse entry for statement classes. Parse<T> rejects null or empty text, creates a parser
 * and a fresh T, and lets T read itself through the instance Parse. It rewraps
 * InvalidOperationException and InvalidSqlQueryException with T's Description, and TryParse<T>
 * turns those into false.
 */
using System;


namespace Syrilix.Data
{
	public abstract class SqlStatement
	{
		/// <summary>
		/// sqlStatement is left at default, null, whenever false is returned.
		/// </summary>
		protected static bool TryParse<T>(string statement, bool parsePrefixes, out T sqlStatement) where T : SqlStatement, new()
		{
			sqlStatement = default;
			try
			{
				sqlStatement = Parse<T>(statement, parsePrefixes);
				return true;
			}
			catch (InvalidSqlQueryException)
			{
				return false;
			}
		}

		protected static T Parse<T>(string statement, bool parsePrefixes) where T : SqlStatement, new()
		{
			if (String.IsNullOrEmpty(statement))
			{
				throw new InvalidSqlQueryException("The statement cannot be null or empty!");
			}

			var parser = new SqlParser(statement, parsePrefixes);
			var result = new T();

			try
			{
				result.Parse(parser);
			}
			catch (InvalidOperationException e)
			{
				var message = "Could not parse " + result.Description + ": " + e.Message;
				throw new InvalidSqlQueryException(message, e);
			}
			catch (InvalidSqlQueryException e)
			{
				var message = "Could not parse " + result.Description + ": " + e.Message;
				throw new InvalidSqlQueryException(message, e);
			}

			return result;
		}

		internal abstract void Parse(SqlParser parser);

		protected abstract string Description { get; }
	}
}
