/*
 * Adapts a record source and an operation executor to the ADO.NET connection model. Queries and
 * connection tests go through Read and Open, while row changes are queued by AddOperation into a
 * batch. FlushBatch sends that batch to the executor when it reaches the batch size, and Finish
 * sends whatever is left. Each remote call runs on a separate thread that the caller joins, and
 * its exception is rethrown on the caller. Returned values are written back into the DataRows, and
 * failed rows are collected and raised together.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public abstract class RecordDataConnection: BaseDataConnection
	{
		IRecordSource _recordSource;
		IOperationExecutor _operationExecutor;
		ProgressIndicator _progressIndicator;
		private int _batchSize;

		public int ElementsProcessed
		{
			// Falls back to 0 whenever no indicator exists, which is the case after Read ends or
			// Finish runs.
			get { return _progressIndicator == null ? 0 : _progressIndicator.ElementsProcessed; }
		}


		/// <summary>
		/// Runs the action on a new thread that carries the caller's thread name, and blocks until
		/// it ends; an exception thrown there is captured and rethrown on the calling thread
		/// through Rethrow.
		/// </summary>
		protected void ExecuteInThread(Action action)
		{
			Exception exception = null;
			var callingThreadName = Thread.CurrentThread.Name;
			var thread = new Thread(() =>
			{
				try
				{
					Thread.CurrentThread.Name = callingThreadName;
					action();
				}
				catch (Exception ex)
				{
					exception = ex;
				}
			});
			thread.Start();
			thread.Join();

			if (exception != null)
				exception.Rethrow();
		}

		protected void Initialize(int batchSize, IRecordSource recordSource, IOperationExecutor operationExecutor)
		{
			_batchSize = batchSize;
			_recordSource = recordSource;
			_operationExecutor = operationExecutor;
		}

		protected void Initialize(IRecordSource recordSource, IOperationExecutor operationExecutor)
		{
			// With int.MaxValue as the batch size, the count check in AddOperation is in practice
			// never met, so queued operations are sent by Finish.
			Initialize(int.MaxValue, recordSource, operationExecutor);
		}

		/// <summary>
		/// A parameter is kept when its column exists in the row's table and FieldNeedsToBeUpdated
		/// agrees, when its name starts with "Metadata." in any letter case, or when
		/// IsPrimaryKeyField accepts it.
		/// </summary>
		public virtual bool DoIncludeParameter(DataRow row, DataParameter parameter)
		{
			//unkown columns should not be included, unless they seem to be meta-fields:
			if (row.Table.Columns.Contains(parameter.ParameterName) && FieldNeedsToBeUpdated(row, parameter))
				return true;

			if (parameter.ParameterName.StartsWith("Metadata.", StringComparison.CurrentCultureIgnoreCase))
				return true;

			if (IsPrimaryKeyField(row, parameter))
				return true;

			return false;
		}

		OperationsBatch _batch = new OperationsBatch();
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

		public RecordSet Read(string query, int maxItems)
		{
			if (_recordSource == null)
				return RecordSet.Empty;

			// A fresh indicator counts this read, and the finally block clears it so
			// ElementsProcessed drops back to 0 even when the read fails.
			_progressIndicator = new ProgressIndicator();

			var result = RecordSet.Empty;
			try
			{
				ExecuteInThread(() => result = _recordSource.ReadAsync(query, maxItems, _progressIndicator, _cancellationTokenSource.Token).WaitFor(_cancellationTokenSource));
			}
			finally
			{
				_progressIndicator = null;	
			}
			return result;
		}

		internal void AddOperation(DataRow row, RecordOperation recordOperation)
		{
			// The indicator is created by the first queued operation and shared until Finish
			// clears it.
			if (_progressIndicator == null)
				_progressIndicator = new ProgressIndicator();

			_batch.Add(row, recordOperation);
			// This is checked after every add, so with a batch size of 2 the second, fourth and
			// sixth rows each trigger a send, and any leftover rows wait for Finish.
			if (_batch.Operations.Count() == _batchSize)
			{
				ExecuteInThread(FlushBatch);
			}
		}

		public override void Open()
		{
			if (_recordSource != null && State != ConnectionState.Open)
			{
				// The source is only tested when the connection is not open yet, and a failing
				// test throws before base.Open runs.
				ExecuteInThread(() => _recordSource.TestConnectionAsync(_cancellationTokenSource.Token).WaitFor(_cancellationTokenSource));
			}

			base.Open();
		}

		private void FlushBatch()
		{
			// Initialize must have supplied an executor before any batch is sent.
			if (_operationExecutor == null)
				throw ErrorHandling.CreateException("Cannot execute operation: Connection has not been initialized!");

			try
			{
				var rowErrors = new List<DataRowError>();

				_operationExecutor.ExecuteAsync(_batch.Operations, x =>
				{
					var row = _batch.GetRow(x);

					if (x.Success)
					{
						// Returned values are written back only for added or modified rows;
						// deleted rows get no write-back and are just accepted.
						if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
						{
							var record = x.Record.Flatten();

							foreach (var fieldName in record.FieldNames)
							{
								var readOnly = false;
								// Only fields that exist as columns are written back. ReadOnly is
								// lifted for the write and restored in finally, and a null value
								// is stored as DBNull.
								if (row.Table.Columns.Contains(fieldName))
								{
									try
									{
										readOnly = row.Table.Columns[fieldName].ReadOnly;
										row.Table.Columns[fieldName].ReadOnly = false;
										row[fieldName] = record[fieldName] ?? DBNull.Value;
									}
									catch (Exception exception)
									{
										row.RowError = exception.Message;
										rowErrors.Add(new DataRowError(row, exception));
										// The first failing field stops the write-back for this
										// row, and the RowError it sets keeps the row from being
										// accepted below.
										break;
									}
									finally
									{
										row.Table.Columns[fieldName].ReadOnly = readOnly;
									}
								}
							}

							if (string.IsNullOrEmpty(row.RowError))
							{
								row.AcceptChanges();
							}
						}
						else if (row.RowState == DataRowState.Deleted)
						{
							row.AcceptChanges();
						}
					}
					else
					{
						// A failed operation marks its row and adds it to the collected errors,
						// while the rest of the batch is still processed.
						var error = x.Error;
						row.RowError = error.Message;
						rowErrors.Add(new DataRowError(row, error));
					}

					_progressIndicator.Increment();
				}, _cancellationTokenSource.Token).WaitFor(_cancellationTokenSource);
				// The batch is replaced before row errors are thrown, so failed rows are not sent
				// again with the next batch.
				_batch = new OperationsBatch();

				if (rowErrors.Any())
					throw new MultipleRowErrorsException(rowErrors);
			}
			catch (AggregateException ex)
			{
				// Only the first inner exception of an AggregateException reaches the caller.
				throw ex.InnerExceptions.First();
			}
		}


		protected override System.Data.Common.DbCommand CreateCommandInternal()
		{
			return new RecordReadCommand();
		}

		public void Finish()
		{
			// Sends any operations still queued, then clears the indicator.
			ExecuteInThread(FlushBatch);
			_progressIndicator = null;
		}
	}
}
