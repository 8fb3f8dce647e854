using System;
using System.Collections.Generic;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
	[Serializable]
	internal class TableWriteStatistics : IEntityStatistics
	{
		private readonly IList<IRecordError> _errors = new List<IRecordError>();

		internal TableWriteStatistics(string tableName, DateTime startTime)
		{
			EntityName = tableName;
			StartTime = startTime;
		}

		internal TableWriteStatistics(IEntityStatistics entityStatistics)
		{
			IsAborted = entityStatistics.IsAborted;
			EntityName = entityStatistics.EntityName;
			AbortingError = entityStatistics.AbortingError;
			RecordsAdded = entityStatistics.RecordsAdded;
			RecordsChanged = entityStatistics.RecordsChanged;
			RecordsDeleted = entityStatistics.RecordsDeleted;
			// The error list is copied; deletion protection is not copied and always starts as
			// false. StartTime and EndTime are copied, so Duration is the original one.
			StartTime = (entityStatistics as TableWriteStatistics)?.StartTime ?? default(DateTime);
			EndTime = (entityStatistics as TableWriteStatistics)?.EndTime ?? default(DateTime);
			_errors = new List<IRecordError>(entityStatistics.Errors);
			DeletionProtectionThresholdExceeded = false;
		}

		public TimeSpan Duration
		{
			get
			{
				return EndTime - StartTime;
			}
		}

		public DateTime EndTime { get; set; }

		public int RecordOperations
		{
			get
			{
				return RecordsAdded + RecordsChanged + RecordsDeleted;
			}
		}

		public DateTime StartTime { get; }

		public IError AbortingError { get; set; }

		public bool DeletionProtectionThresholdExceeded { get; set; }

		public string EntityName { get; }

		public int RecordsAdded { get; set; }

		public int RecordsChanged { get; set; }

		public int RecordsDeleted { get; set; }

		public IEnumerable<IRecordError> Errors => _errors;

		public bool IsAborted { get; set; }
	}
}
