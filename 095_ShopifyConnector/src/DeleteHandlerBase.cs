/*
 * Runs a delete request in two steps: PrepareDelete initializes the shared request state and sets
 * two fields, then ProcessDeleteBatch executes the delete. When the delete statement carries a
 * sub-select, the rows of the selected table are read through a new DeleteBatch and passed to
 * ExecuteDelete(selection); otherwise the parameterless ExecuteDelete runs. Completion then takes
 * the first matching path of three: DeleteBatch set, ckn holding entries, or SingleRowDelete.
 * HandleRow sends rows to DeleteRow only when a DeleteBatch exists.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Novus.Datasync;

namespace ShopifyConnector
{
	internal abstract class DeleteHandlerBase : MetafieldRequestBase, isc, IRowHandler, IActionHandler
	{
		public abstract void ExecuteDelete();

		public virtual void ExecuteDeleteRequest(IRequestContext context)
		{
			// PrepareDelete must come first, because Initialize sets up the context, connection
			// and parsed statement that ProcessDeleteBatch reads.
			PrepareDelete(context);
			ProcessDeleteBatch();
		}

		public virtual void PrepareDelete(IRequestContext context)
		{
			Initialize(context);
			u = "delete";
			ckl = "/";
		}

		public virtual void ProcessDeleteBatch()
		{
			if (ckk.GetDelete().GetSelect() != null)
			{
				this.DeleteTableName = ckk.GetDelete().GetSelect().GetTableName();
				this.DeleteBatch = this.n.kO();
				TempTableRows selection;
				try
				{
					// When StringUtil.wy accepts the table name, selection stays null and
					// ExecuteDelete(selection) still runs with null.
					selection = (StringUtil.wy(this.DeleteTableName) ? null : this.DeleteBatch.n(new EvdeFen.Sql.SqlTable(this.DeleteTableName)));
				}
				catch (global::System.Exception ex)
				{
					// Any failure while reading the selected rows is rethrown as an
					// ApiWrapperException.
					throw new ApiWrapperException(ium.o(ex));
				}

				this.ExecuteDelete(selection);
			}
			else
			{
				this.ExecuteDelete();
			}

			if (this.ckm != null)
			{
				c.YX(Y);
				c.c(ckl);
				c.V(u);
				this.P(this.ckm, G, this, c);
			}

			// The order matters: once DeleteBatch is set, the ckn and SingleRowDelete branches are
			// skipped.
			if (this.DeleteBatch != null)
			{
				ColumnInfoHelper.y(KeyColumns, this.DeleteBatch, Rows);
				return;
			}

			if (this.ckn.vH() > 0)
			{
				xKm.e(s, this.ckn.vH());
				xKm.o(s, this.ckn);
				return;
			}

			if (SingleRowDelete)
			{
				xKm.e(s, 1);
			}

		}

		public virtual void ExecuteDelete(TempTableRows selection)
		{
			// A subclass that uses the sub-select path must override this, or every such delete
			// throws.
			throw new ApiException("Generic Delete", "You must override this method.");
		}

		public virtual void DeleteRow(DataRecord row)
		{
			throw new ApiException("Generic Delete", "You must override this method.");
		}

		public virtual void HandleRow(DataRecord row)
		{
			// DeleteBatch is set only on the sub-select path, so rows from the plain path go to
			// SkipRow.
			if (this.DeleteBatch != null)
			{
				this.DeleteRow(row);
				return;
			}

			this.SkipRow(row);
		}

		public virtual void SkipRow(DataRecord row)
		{
			s.Wx();
		}

		public string GetResourceName()
		{
			return null;
		}

		protected internal NodeList<DataRecord> Rows = new NodeList<DataRecord>();
		protected internal EvdeFen.Sql.ColumnInfo[] KeyColumns = null;
		protected internal bool SingleRowDelete = false;
		protected internal CatalogConnection DeleteBatch;
		protected internal string DeleteTableName;
	}

}
