using System;
using EvdeFen.Sql;

namespace rlo220g
{
	/// <summary>
	/// this class is responsible for processing DELETE statements correctly and issuing HTTP requests
	/// </summary>
	internal abstract class DeleteOperationBase : SheetRequestBase, jDW, bI, aI
	{
		protected internal new nP W;
		protected internal jrS<jcx> C = new jrS<jcx>();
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

			OD info;
			// DELETE ... SELECT resolves the source table and hands it to Vy for subclasses to
			// process.
			if(((jDY)(this)).m.GetDelete().GetSelect() != null)
			{
				cut = ((jDY)(this)).m.GetDelete().GetSelect().GetTableName();
				W = ((jDY)(this)).g.pu();

				try
				{
					// get the resource
					info = xa.hw(cut)?null:(W.U(new EvdeFen.Sql.SqlTable(cut)));

				}
				catch (Exception e)
				{
					throw new xm(jVD.k(e));
				}


				Vy(info);

			}
			else
			{
				VV();
			}

			if(((jDY)(this)).d != null)
			{
				((jDY)(this)).y.DY(cuh);
				((jDY)(this)).y.k(S);
				((jDY)(this)).y.C(cui);

				this.Q(((jDY)(this)).d, ((jDY)(this)).N, this, ((jDY)(this)).y);
			}


			// Affected-row count comes from the SELECT results, else from the queued rows, else 1
			// when cuu is set.
			if(this.W != null)
				OE.l(this.k, W, C);
			else if(q.qK()>0)
			{
				jZD.x(((jDY)(this)).F, q.qK()); 
				jZD.k(((jDY)(this)).F, q); 
			} 
			else if (this.cuu)
				jZD.x(((jDY)(this)).F, 1);
		}

		public virtual void Vy(OD info)
		{
			throw new Tn("Generic Delete", "You must override this method.");
		}

		public virtual void Vt(jcx row)
		{
			throw new Tn("Generic Delete", "You must override this method.");
		}

		/// <summary>
		/// Rows from a nested SELECT go to Vt, others to VV.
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
			((jDY)(this)).F.yr();
		}

		public string fz()
		{
			string @out = null;


			return @out;
		}



	}
}
