/*
 * Counts and classifies row errors raised while changes are written. Each error becomes one or
 * more DataRowError entries. Exceptions whose exact type is listed as skippable are counted on the
 * connection as restriction violations, while others are logged, kept in RowErrors and raise
 * UpdateRowErrors. A successful update resets that counter, so passing maxErrors means that many
 * consecutive failures and throws TooManyConsecutiveErrorsException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.ProviderBase
{
	public class RowErrorHandler
	{
		/// <summary>
		/// List for all row errors (written list continue to be incremented in order to determine if repetitions
		/// have been made too often.
		/// </summary>
		private readonly List<Exception> _rowErrors = new List<Exception>();

		public int UpdateRowErrors { get; private set; }

		public IEnumerable<Exception> RowErrors => _rowErrors;

		private readonly ICollection<Type> _skippableExceptions;
		private readonly BaseDataConnection _connection;
		private readonly int _maxErrors;

		public RowErrorHandler(int updateRowErrors, int maxErrors, ICollection<Type> skippableExceptions,
			BaseDataConnection connection)
		{
			// The starting value lets a consecutive-error count carry over from earlier work.
			UpdateRowErrors = updateRowErrors;
			_maxErrors = maxErrors;
			_skippableExceptions = skippableExceptions;
			_connection = connection;
		}

		public void HandleRowErrorAfterUpdate(DataRow row, Exception error)
		{
			if (error == null)
			{
				UpdateRowErrors = 0;
				return;
			}

			// A row that already carries an error is taken to have failed earlier, so a follow-up
			// single-row error is only logged and not counted.
			if (row.HasRelevantErrors() && !(error is MultipleRowErrorsException))
			{
				var exception = ErrorHandling.CreateException(error,
					"Error '{0}' was thrown and will be treated as a consecutive fault for the error '{1}'.",
					error.Message, row.RowError);
				Logger.LogException(LoggingLevel.Error, exception);
			}
			else
			{
				HandleRowError(row, error);
			}
		}

		public void HandleRowError(DataRow row, Exception error)
		{
			if (error.IsMarkedToEscalate())
			{
				throw error;
			}
			if (error is MultipleRowErrorsException multipleRowErrorsException)
			{
				HandleRowErrors(multipleRowErrorsException);
			}
			else
			{
				HandleRowErrorInternal(row, error);
			}
		}

		public void HandleRowErrors(MultipleRowErrorsException rowErrors)
		{
			// No single row is passed, so no RowError is assigned here, and each inner row error
			// is processed in turn.
			HandleRowErrors(null, rowErrors.RowErrors.ToArray(), rowErrors);
		}

		private void HandleRowErrorInternal(DataRow row, Exception error)
		{
			HandleRowErrors(row, new[] { new DataRowError(row, error) }, error);
		}

		private void HandleRowErrors(DataRow row, DataRowError[] rowErrors, Exception error)
		{
			AssignRowError(row, rowErrors, error);
			HandleRowErrors(rowErrors);
		}

		private static void AssignRowError(DataRow row, IEnumerable<DataRowError> rowErrors, Exception error)
		{
			if (row == null)
			{
				// Not row specific - no row error to set.
				return;
			}
			if (row.HasRelevantErrors())
			{
				// Row error already exists. Continue with the original one.
				return;
			}

			// The message is written only when the row is one of the failing rows, matched by
			// Id().
			if (rowErrors.Any(x => AreSameRows(row, x)))
			{
				row.RowError = error.Message;
			}
		}

		private static bool AreSameRows(DataRow row, DataRowError x)
		{
			return x.Row.Id().Equals(row.Id());
		}

		private void HandleRowErrors(IEnumerable<DataRowError> rowErrors)
		{
			foreach (DataRowError rowError in rowErrors)
			{
				if (_skippableExceptions.Contains(rowError.Error.GetType()))
				{
					HandleRestrictionViolation(rowError.Row, rowError.Error);
					continue;
				}

				Logger.LogException(rowError.Error);
				_rowErrors.Add(rowError.Error);
				++UpdateRowErrors;
				// A limit of 0 disables the check. With a limit of 3, the fourth counted failure
				// without a success in between throws.
				if (_maxErrors != 0 && UpdateRowErrors > _maxErrors)
				{
					throw new TooManyConsecutiveErrorsException(
						$"More than {_maxErrors} consecutive errors while writing the changes. Write operation is aborted. The last error was '{rowError.Error.Message}'",
						rowError.Error);
				}
			}
		}

		private void HandleRestrictionViolation(DataRow row, Exception exception)
		{
			_connection.IncrementRestrictionViolationCount();
			// Overwrites any existing row error; skipped rows neither raise nor reset the
			// consecutive-error count.
			row.RowError = "The current item violates the target system restrictions and will be skipped.";
			Logger.Write(LoggingLevel.Info,
				"The current item violates the target system restrictions and will be skipped: " + exception.Message);
		}
	}
}
