using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;
using EvdeFen.Sql.Expressions;

namespace ft220W
{
	/// <summary>
	/// Result set that passes each source row through a transformer, which may keep it, drop it or
	/// expand it into several rows. It reads forward only.
	/// </summary>
	internal sealed class TransformingResultSet : IResultSet
	{
		private SqlParser query;

		private RowTransform transformer;

		private IResultSet source;

		private ColumnInfo[] metadata;

		/// <summary>
		/// Holds the extra rows of an expanded source row; pendingIndex is the one now being
		/// returned.
		/// </summary>
		private TransformRow[] pendingRows = null;

		private TransformEventArgs eventArgs;

		private object[] values;

		private int pendingIndex = -1;

		private TransformRow currentRow = null;

		public TransformingResultSet(RowTransform rowTransformer, SqlParser parser, IResultSet resultSet)
		{
			this.query = parser;
			this.transformer = rowTransformer;
			this.source = resultSet;
			this.eventArgs = new TransformEventArgs(this.query, this.source.GetMetadata());
			this.values = new object[this.source.GetMetadata().Length];
		}

		public bool Previous()
		{
			return false;
		}

		public bool Next()
		{
			this.currentRow = null;
			if (this.pendingRows != null)
			{
				this.pendingIndex = this.pendingIndex + 1;
				if (this.pendingIndex < this.pendingRows.Length)
				{
					this.currentRow = this.pendingRows[this.pendingIndex];
					return true;
				}
				this.pendingRows = null;
				this.pendingIndex = -1;
			}
			readNext:
			if (this.source.Next())
			{
				if (this.eventArgs.Row == null)
				{
					this.eventArgs.Row = new TransformRow(this.ReadValues());
				}
				else
				{
					// The Row object and the values array are reused for every source row, so
					// transformers must not keep references to them between calls.
					this.eventArgs.Row.Values = this.ReadValues();
				}
				this.transformer.Sc(this.eventArgs);
				if (this.eventArgs.TransformedRows == null)
				{
					this.currentRow = this.eventArgs.Row;
					return true;
				}
				if (this.eventArgs.TransformedRows.Length == 0)
				{
					// An empty array drops the source row; the next source row is read in its place.
					goto readNext;
				}
				this.pendingRows = this.eventArgs.TransformedRows;
				this.pendingIndex = 0;
				this.currentRow = this.eventArgs.TransformedRows[this.pendingIndex];
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool Absolute(int row)
		{
			return false;
		}

		public void Close()
		{
			this.source.Close();
		}

		public ColumnInfo[] GetMetadata()
		{
			if (this.metadata == null)
			{
				// Column metadata is computed on first request; with no transformed columns the
				// source metadata is used.
				this.transformer.Sb(this.eventArgs);
				this.metadata = ((this.eventArgs.TransformedColumns == null) ? this.source.GetMetadata() : this.eventArgs.TransformedColumns);
			}
			return this.metadata;
		}

		public object GetValue(int index)
		{
			return this.currentRow.Values[index];
		}

		public object GetValue(int index, int dataType)
		{
			return this.currentRow.Values[index];
		}

		public int GetColumnCount()
		{
			int result;
			try
			{
				result = this.GetMetadata().Length;
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		public int GetRowsAffected()
		{
			return this.source.GetRowsAffected();
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
		}

		private object[] ReadValues()
		{
			int num = this.values.Length;
			for (int i = 0; i < num; i++)
			{
				this.values[i] = this.source.GetValue(i);
			}
			return this.values;
		}
	}
}
