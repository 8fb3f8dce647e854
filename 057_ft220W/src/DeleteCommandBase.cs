using System;
using EvdeFen.Sql;

namespace ft220W
{
	internal abstract class DeleteCommandBase : TzU, EzF, Esa, ENJ
	{
		protected internal dQT<ENI> x = new dQT<ENI>();

		protected internal oYk j;

		protected internal string Y;

		protected internal ColumnInfo[] E;

		protected internal bool c;

		protected DeleteCommandBase()
		{
		}

		public abstract void SY();

		public virtual void hV(ENQ context)
		{
			dS(context);
			SX();
		}

		public virtual void dS(ENQ context)
		{
			this.dT(context);
			cnp = "delete";
			t = "/";
		}

		public virtual void SX()
		{
			// DELETE ... with a sub-select reads keys from the source table through dq; a plain
			// delete goes to SY.
			if (g.GetDelete().GetSelect() != null)
			{
				Y = g.GetDelete().GetSelect().GetTableName();
				j = i.XN();
				oYB source;
				try
				{
					source = (oCm.Ah(Y) ? null : j.P(new SqlTable(Y)));
				}
				catch (System.Exception ex)
				{
					throw new oCR(Tmg.Q(ex));
				}
				dq(source);
			}
			else
			{
				SY();
			}
			if (cnq != null)
			{
				a.eI(this.C);
				a.Q(t);
				a.u(cnp);
				E(cnq, P, this, a);
			}
			// Result precedence: rows from a sub-select, then collected rows, then a single
			// affected row when c is set.
			if (j != null)
			{
				oYo.m(E, j, x);
			}
			else if (I.cw() > 0)
			{
				AffectedRowsOp.D(M, I.cw());
				AffectedRowsOp.j(M, I);
			}
			else if (c)
			{
				AffectedRowsOp.D(M, 1);
			}
		}

		public virtual void dq(oYB source)
		{
			throw new ENT("Generic Delete", "You must override this method.");
		}

		public virtual void dp(ENI row)
		{
			throw new ENT("Generic Delete", "You must override this method.");
		}

		public virtual void aM(ENI row)
		{
			if (j != null)
			{
				this.dp(row);
			}
			else
			{
				this.@do(row);
			}
		}

		public virtual void @do(ENI row)
		{
			M.dq();
		}

		public string Mg()
		{
			return null;
		}
	}
}
