/*
 * Drives a DELETE against a sheet. fp first runs VD, which performs the shared SheetRequestBase
 * setup and marks the request as a delete on path "/", and then runs Vt. Vt either loads the rows
 * named by a DELETE ... SELECT and passes them to Vy, or calls the abstract VV. If a reader d
 * exists, it then sends the request with this object as the row handler, so rows come back through
 * fs. Finally it reports the outcome from the subquery rows, from q's count, or as one affected
 * row when cuu is set.
 */
using System;
using EvdeFen.Sql;

namespace rlo220g
{
	/// <summary>
	/// this class is responsible for processing DELETE statements correctly and issuing HTTP requests
	/// </summary>
	internal abstract class DeleteOperationBase : SheetRequestBase, IDeleteOperation, IRowHandler, IOperation
	{
		protected internal new OtherTableRows W;
		protected internal RowList<jcx> C = new RowList<jcx>();
		protected internal new EvdeFen.Sql.ColumnInfo[] k = null;
		protected internal string cut;
		protected internal bool cuu = false;

		public abstract void VV();

		public virtual void fp(jlb props)
		{
			
			this.VD(props);
			Vt();

		}

		public virtual void VD(jlb props)
		{
			Vi(props);
			cui = "delete";
			S = "/";
		}

		public virtual void Vt()
		{

			SourceTableRows info;
			// DELETE with a SELECT: the table it names is looked up in the g.pu() store, and any
			// failure during that lookup is rethrown as xm.
			if(((OperationBase)(this)).m.GetDelete().GetSelect() != null)
			{
				cut = ((OperationBase)(this)).m.GetDelete().GetSelect().GetTableName();
				W = ((OperationBase)(this)).g.pu();

				try
				{
					// get the resource
					info = xa.hw(cut)?null:(W.U(new EvdeFen.Sql.SqlTable(cut)));

				}
				catch (Exception e)
				{
					throw new xm(ErrorUnwrapper.k(e));
				}


				Vy(info);

			}
			else
			{
				VV();
			}

			if(((OperationBase)(this)).d != null)
			{
				((OperationBase)(this)).y.DY(cuh);
				((OperationBase)(this)).y.k(S);
				((OperationBase)(this)).y.C(cui);

				this.Q(((OperationBase)(this)).d, ((OperationBase)(this)).N, this, ((OperationBase)(this)).y);
			}


			if(this.W != null)
				StatementHelper.l(this.k, W, C);
			else if(q.qK()>0)
			{
				StatementOutcome.x(((OperationBase)(this)).F, q.qK()); 
				StatementOutcome.k(((OperationBase)(this)).F, q); 
			} 
			else if (this.cuu)
				StatementOutcome.x(((OperationBase)(this)).F, 1);
		}

		public virtual void Vy(SourceTableRows info)
		{
			throw new Tn("Generic Delete", "You must override this method.");
		}

		public virtual void Vt(jcx row)
		{
			throw new Tn("Generic Delete", "You must override this method.");
		}

		/// <summary>
		/// Each returned row goes to Vt(row) when subquery rows were loaded into W, and otherwise
		/// to VV(row), which only calls F.yr().
		/// </summary>
		public virtual void fs(jcx row)
		{
			if(W != null)
			{
				Vt(row);
			}
			else
			{
				VV(row);
			}
		}

		public virtual void VV(jcx row)
		{
			((OperationBase)(this)).F.yr();
		}

		public string fz()
		{
			string @out = null;


			return @out;
		}



	}
}
