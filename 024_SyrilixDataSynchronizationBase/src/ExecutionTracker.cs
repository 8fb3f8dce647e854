/*
 * Tracks one synchronization run for display. It keeps a live text log and the current stage, and
 * hands per-entity counts to an EntityExecutionStatusBuilder whose left and right statuses
 * CreateExecutionInformation captures. Each reading or writing phase starts a background thread.
 * Once a second that thread asks the builder for the processed count and rewrites the log line
 * through a formatting delegate, until the matching Finish method or Abort stops it. Write phases
 * also show an estimated remaining duration. The builder decides which side a phase belongs to,
 * and whether write progress is logged at all.
 */
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.Persistence;
using Syrilix.Diagnostics;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Syrilix.Data.Synchronization.Base
{
	internal class ExecutionTracker
	{
		private readonly string _productEdition;

		private readonly string _connectionName;

		private const int TIME_ESTIMATION_SPAN = 5000;

		private Thread _progressLoggingThread;

		/// <summary>
		/// Loop flag for the progress thread; clearing it ends the loop at its next check.
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Turns a processed-item count into the progress line; it is replaced on each
		/// StartProgressReporting.
		/// </summary>
		private Func<int, string> _messageFormatting;

		private readonly EntityExecutionStatusBuilder _statusBuilder = new EntityExecutionStatusBuilder();

		private readonly LiveLog _log = new LiveLog();

		private ExecutionStage _stage = ExecutionStage.None;

		public ExecutionTracker(string productEdition, string connectionName)
		{
			_productEdition = productEdition;
			_connectionName = connectionName;
		}

		public void Abort()
		{
			// The progress thread is stopped before the abort message is logged and the stage
			// changes.
			StopProgressReporting();
			_log.Add("Aborting synchronization...");
			_stage = ExecutionStage.Aborting;
		}

		public IExecutionInformation CreateExecutionInformation()
		{
			return new ExecutionInformation(_log.ToString(), _stage, _statusBuilder.Left, _statusBuilder.Right);
		}

		public void Start()
		{
			_log.Clear();
			_log.Add("Current product edition is '{0}'", _productEdition);
			_log.Add("Current product version is '{0}'", Assembly.GetExecutingAssembly().GetName().Version);
			_stage = ExecutionStage.Preparing;
		}

		public void StartReading(IDataEntity dataEntity)
		{
			// The builder returns the side of the entity; any value other than Left is reported as
			// reading the right side.
			if (_statusBuilder.StartReading(dataEntity) == Side.Left)
			{
				_stage = ExecutionStage.ReadingLeft;
			}
			else
			{
				_stage = ExecutionStage.ReadingRight;
			}
			_log.Add(GetLoadingItemsMessage());
			// Pluralises the count, e.g. 1 gives "1 item" and 3 gives "3 items".
			StartProgressReporting((int processedItems) => string.Format(GetLoadingItemsMessage() + " {0} item{1}", processedItems, (processedItems != 1) ? "s" : string.Empty));
		}

		public void FinishReading(int count)
		{
			StopProgressReporting();
			_statusBuilder.FinishReading(count);
			// Writes the final count through Set, the same call the progress thread uses, e.g. 0
			// gives "0 items retrieved.".
			_log.Set(GetLoadingItemsMessage() + " {0} item{1} retrieved.", count, (count != 1) ? "s" : string.Empty);
		}

		public void Synchronize(EntityDirection direction)
		{
			_stage = ExecutionStage.Synchronizing;
			string value = (direction == EntityDirection.Bidirectional) ? "bi-directional" : "uni-directional";
			_log.Add("Executing {0} synchronization...", value);
		}

		public void StartWriting(string entityName, int adding, int changing, int deleting)
		{
			Stopwatch stopwatch;
			int lastEstimationItems;
			string estimationMessage;
			if (_statusBuilder.StartWriting(entityName, adding, changing, deleting) == Side.Left)
			{
				_stage = ExecutionStage.WritingLeft;
			}
			else
			{
				_stage = ExecutionStage.WritingRight;
			}
			// Without progress logging no line or thread is started; FinishWriting checks the same
			// flag before stopping the thread.
			if (!_statusBuilder.LogProgress)
			{
				return;
			}
			_log.Add(GetCommittingMessage());
			Logger.Write(LoggingLevel.Debug, GetCommittingMessage());
			// These locals are captured by the delegate below and start fresh for each write
			// phase.
			stopwatch = null;
			lastEstimationItems = 0;
			estimationMessage = string.Empty;
			StartProgressReporting(delegate(int processedItemsTotal)
			{
				if (stopwatch == null)
				{
					// The timing window opens at the first callback, which the loop makes only
					// once the processed count is above zero.
					stopwatch = Stopwatch.StartNew();
				}
				int itemsSinceLastEstimation = processedItemsTotal - lastEstimationItems;
				// Re-estimates once the window exceeds 5 seconds and items advanced; the second
				// check keeps the divisor in CalculateEstimatedTimeRemaining above zero.
				if (stopwatch.ElapsedMilliseconds > 5000 && itemsSinceLastEstimation > 0)
				{
					string value = CalculateEstimatedTimeRemaining(stopwatch, itemsSinceLastEstimation, _statusBuilder.OperationCount, processedItemsTotal).ToHumanReadable(DateTimeUnit.Minute, DateTimeUnit.Day);
					// When the readable duration is empty, no estimate line is shown.
					estimationMessage = (string.IsNullOrEmpty(value) ? string.Empty : (Environment.NewLine + "-> Estimated remaining duration: " + value));
					// Restarting the window and the baseline makes the next estimate use only the
					// most recent rate.
					stopwatch = Stopwatch.StartNew();
					lastEstimationItems = processedItemsTotal;
				}
				// Produces e.g. "Instructing 'X' to perform ... (400 of 1000)" plus any estimate
				// line.
				return $"{GetCommittingMessage()} ({processedItemsTotal} of {_statusBuilder.OperationCount}){estimationMessage}";
			});
		}

		public void FinishWriting(IEntityStatistics tableStatistics)
		{
			_statusBuilder.FinishWriting(tableStatistics.RecordsAdded, tableStatistics.RecordsChanged, tableStatistics.RecordsDeleted);
			if (_statusBuilder.LogProgress)
			{
				StopProgressReporting();
				_log.Set(GetCommittingMessage());
			}
			LogPerformedOperations(tableStatistics);
		}

		public void Finish(SynchronizationStatistics historyItem)
		{
			string summaryText = historyItem.GetSummaryText();
			string message = "Synchronization of connection '" + _connectionName + "' finished: " + Environment.NewLine + "-> " + summaryText;
			_log.Add(message);
			Logger.Write(LoggingLevel.Debug, message);
			_stage = ExecutionStage.None;
			_statusBuilder.Finish();
		}

		public void PostSync()
		{
			_log.Add("Performing post synchronization tasks...");
			_stage = ExecutionStage.WrappingUp;
		}

		private string GetOperationsMessage()
		{
			string inserts = _statusBuilder.Inserts.CreatePhrase("insert");
			string updates = _statusBuilder.Updates.CreatePhrase("update");
			string deletes = _statusBuilder.Deletes.CreatePhrase("delete");
			return new string[3]
			{
				inserts,
				updates,
				deletes
			}.ToHumanReadable();
		}

		private string GetCommittingMessage()
		{
			return "Instructing '" + _statusBuilder.Name + "' to perform " + GetOperationsMessage();
		}

		private string GetLoadingItemsMessage()
		{
			return "Loading items from '" + _statusBuilder.Name + "'...";
		}

		private void StartProgressReporting(Func<int, string> messageFormatting)
		{
			_messageFormatting = messageFormatting;
			_isActive = true;
			_progressLoggingThread = new Thread(LogProgress);
			_progressLoggingThread.Start();
		}

		private void StopProgressReporting()
		{
			_isActive = false;
			// Waits at most 2 seconds; the loop sleeps 1 second between checks. The thread is null
			// if no phase has started yet.
			_progressLoggingThread?.Join(2000);
		}

		private void LogProgress()
		{
			while (_isActive)
			{
				int elementsProcessed = _statusBuilder.ElementsProcessed;
				// Zero or negative counts skip formatting and only wait.
				if (elementsProcessed <= 0)
				{
					Thread.Sleep(1000);
					continue;
				}
				string text = _messageFormatting(elementsProcessed);
				// A null text leaves the log line unchanged.
				if (text != null)
				{
					_log.Set(text);
				}
				Thread.Sleep(1000);
			}
		}

		private static TimeSpan CalculateEstimatedTimeRemaining(Stopwatch stopwatch, int itemsProcessedSinceLastProgressUpdate, int changedRowCount, int processedItemsTotal)
		{
			// Integer division truncates: 6000 ms over 300 items gives 20 ms each, and with 1000
			// total and 400 done, 600 remaining give 12000 ms.
			long millisecondsPerItem = stopwatch.ElapsedMilliseconds / itemsProcessedSinceLastProgressUpdate;
			int remainingItems = changedRowCount - processedItemsTotal;
			return TimeSpan.FromMilliseconds(millisecondsPerItem * remainingItems);
		}

		private void LogPerformedOperations(IEntityStatistics tableStatistics)
		{
			if (!_statusBuilder.LogProgress)
			{
				return;
			}
			string text = tableStatistics.Errors.Count().CreatePhrase("error");
			string errorSuffix = string.Empty;
			if (!string.IsNullOrEmpty(text))
			{
				errorSuffix = " " + text + " occurred!";
			}
			string value = GetOperationsMessage() + " performed successfully." + errorSuffix;
			// Nothing is logged when no record was added, changed or deleted and no error
			// occurred.
			if (tableStatistics.RecordsAdded == 0 && tableStatistics.RecordsChanged == 0 && tableStatistics.RecordsDeleted == 0 && !tableStatistics.Errors.Any())
			{
				return;
			}
			if (tableStatistics.AbortingError != null)
			{
				value = "The write operation has been aborted due to an error!";
			}
			_log.Add(value);
		}
	}
}
