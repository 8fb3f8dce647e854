using System.Collections.Concurrent;
using System.Data.Common;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;
using EvdeFen.Sql.Expressions;

namespace ft220W
{
	/// <summary>
	/// Chains two transformers; column changes made by the first one feed into the second.
	/// </summary>
	internal sealed class ChainedTransform : RowTransform
	{
		private dQC<RowTransform> transformers;

		public ChainedTransform(RowTransform first, RowTransform second)
		{
			this.transformers = new dQC<RowTransform>();
			this.transformers.Add(first);
			this.transformers.Add(second);
		}

		public override void Sb(TransformEventArgs args)
		{
			if (this.transformers == null)
			{
				return;
			}
			ColumnInfo[] transformedColumns = null;
			// Each transformer gets fresh args carrying the latest columns, so a transformer that
			// leaves the columns alone does not reset the earlier change.
			TransformEventArgs transformEventArgs = new TransformEventArgs(args.Query, args.Columns);
			using (dQl<RowTransform> enumerator = this.transformers.t())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Sb(transformEventArgs);
					if (transformEventArgs.TransformedColumns != null)
					{
						transformedColumns = transformEventArgs.TransformedColumns;
						transformEventArgs = new TransformEventArgs(args.Query, transformedColumns);
					}
					else
					{
						transformEventArgs = new TransformEventArgs(args.Query, transformEventArgs.Columns);
					}
				}
			}
			args.TransformedColumns = transformedColumns;
		}

		public override void Sc(TransformEventArgs args)
		{
			if (this.transformers == null)
			{
				return;
			}
			// Row handling calls each transformer's Sc in turn, on the same args.
			using (dQl<RowTransform> enumerator = this.transformers.t())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Sc(args);
				}
			}
		}
	}
}
