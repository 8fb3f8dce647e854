/*
 * Deletes records of several entity types and wraps an inner component for deposit data. Each
 * delete operation reads "id" from the OperationItem and throws OperationErrors.k with code "500"
 * when StringUtil.oC returns true for it. Otherwise it runs a lookup step and then a delete step
 * on one record object. Each step is bracketed by Z calls and reported through Kh, and "id" and
 * "success" are written back only after both steps succeed. KKS forwards settings and calls to an
 * inner KRS and relays its events to an optional listener; DepositComponent is a KKS that XzD.Wi
 * fills from an OperationItem.
 */
using System;
namespace rqo220f
{
	internal class ItemReceiptDeleteOperation : ItemReceiptOperationBase, IQbOperation
	{
		public void pz(OperationItem h)
		{
			// The record is built before the try, so an exception from the ItemReceiptRecord
			// constructor reaches the caller unwrapped, not as OperationException.
			ItemReceiptRecord l = new ItemReceiptRecord(h);
			try
			{
				// Everything thrown by the delete sequence, including an OperationException already raised inside
				// T and the OperationErrors.k error for a missing ID, is wrapped once more in OperationException here, so
				// callers see OperationException as the outer exception.
				T(h, l);
			}
			catch (Exception m)
			{
				throw new OperationException(m);
			}
		}
		/// <summary>
		/// Returns a new empty string on every call; no state is read.
		/// </summary>
		public string uB()
		{
			string h;
			h = "";
			return h;
		}
		/// <summary>
		/// Runs in a fixed order: validate the ID, look up, report, delete, report, then write
		/// results. The two Kh calls run only when their bracketed call returned normally, because
		/// an exception leaves through the finally and skips them.
		/// </summary>
		private void T(OperationItem h, ItemReceiptRecord l)
		{
			string m;
			// The ID is read once and used three times: for the check, for M and for the echo at
			// the end, so all three see the same value.
			m = h.Ez("id");
			Exception s;
			bool u;
			// An ID that fails StringUtil.oC stops the delete before any query is issued; the entity name
			// in w fills the {0} slot of the message, giving "Please enter the ID of the
			// ItemReceipt you want to delete."
			u = !StringUtil.oC(m);
			if (!u)
			{
				string x;
				string y;
				object[] w;
				x = "500";
				y = "Please enter the ID of the {0} you want to delete.";
				w = new object[1];
				w[0] = "ItemReceipt";
				throw OperationErrors.k(x, y, w);
			}
			// Z is called with a step name and a null third argument to open the lookup step; the
			// finally closes it with a null name and the record's Rq().
			Z(h, "ItemReceiptQuery", null);
			// The finally below always runs Z(h, null, l.Rq()), so the lookup's step is closed
			// even when the lookup throws; only the OperationException wrapper escapes.
			try
			{
				try
				{
					// M receives the same l object that S uses later, so anything the lookup
					// stores on l is visible to the delete step.
					M(h, l, m);
				}
				catch (Exception z)
				{
					s = z;
					// The wrapped exception leaves T and is wrapped again by pz, so a lookup
					// failure reaches callers two OperationException layers deep.
					throw new OperationException(s);
				}
			}
			finally
			{
				Z(h, null, l.Rq());
			}
			// Rw() is read after the lookup finished, so Kh gets the record's value as it stands
			// after M.
			this.Kh(h, "ItemReceiptQuery", l.Rw());
			// The delete step opens only after the lookup step is closed and reported, so the two
			// steps never overlap.
			Z(h, "TxtDel", null);
			try
			{
				try
				{
					S(h, l);
				}
				catch (Exception aa)
				{
					s = aa;
					throw new OperationException(s);
				}
			}
			finally
			{
				// Closes the delete step with Rq() whether S succeeded or threw.
				Z(h, null, l.Rq());
			}
			this.Kh(h, "TxtDel", l.Rw());
			// These results are set only when both steps succeeded; any earlier exception means
			// the item gets neither "id" nor "success".
			h.qR("id", m);
			h.qR("success", "true");
			// hn is called last, after both values are set on the item.
			h.hn();
		}
		public ItemReceiptDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Follows the same validate, lookup, delete and report sequence as the ItemReceipt delete,
	/// using b for the lookup and i for the delete.
	/// </summary>
	internal class JournalEntryDeleteOperation : JournalEntryOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			// Built outside the try, so a failing JournalEntryRecord constructor is not wrapped in
			// OperationException.
			JournalEntryRecord g = new JournalEntryRecord(e);
			try
			{
				T(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void T(OperationItem e, JournalEntryRecord g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "JournalEntry";
				// With "JournalEntry" in the {0} slot, the message reads "Please enter the ID of
				// the JournalEntry you want to delete.".
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "JournalEntryQuery", null);
			try
			{
				try
				{
					b(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			// Reached only when b returned normally; a thrown exception skips this report.
			this.Kh(e, "JournalEntryQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					this.i(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			// The echoed ID is the unmodified value read at the start.
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public JournalEntryDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses f for the lookup and H for the delete; the steps are bracketed and reported the same
	/// way as in the transaction deletes.
	/// </summary>
	internal class PriceLevelDeleteOperation : PriceLevelOperationBase, IQbOperation
	{
		public void pz(OperationItem g)
		{
			PriceLevelRecord h = new PriceLevelRecord(g);
			try
			{
				L(g, h);
			}
			catch (Exception l)
			{
				throw new OperationException(l);
			}
		}
		public string uB()
		{
			string g;
			g = "";
			return g;
		}
		private void L(OperationItem g, PriceLevelRecord h)
		{
			string l;
			l = g.Ez("id");
			Exception m;
			bool s;
			s = !StringUtil.oC(l);
			if (!s)
			{
				string w;
				string x;
				object[] u;
				w = "500";
				x = "Please enter the ID of the {0} you want to delete.";
				u = new object[1];
				u[0] = "PriceLevel";
				// No Z or Kh call is made when the check fails, so no step is opened for a
				// rejected ID.
				throw OperationErrors.k(w, x, u);
			}
			Z(g, "PriceLevelQuery", null);
			try
			{
				try
				{
					f(g, h, l);
				}
				catch (Exception y)
				{
					m = y;
					throw new OperationException(m);
				}
			}
			finally
			{
				Z(g, null, h.Rq());
			}
			this.Kh(g, "PriceLevelQuery", h.Rw());
			Z(g, "ListDel", null);
			try
			{
				try
				{
					H(g, h);
				}
				catch (Exception z)
				{
					m = z;
					throw new OperationException(m);
				}
			}
			finally
			{
				Z(g, null, h.Rq());
			}
			// Kh runs only when H returned normally.
			this.Kh(g, "ListDel", h.Rw());
			g.qR("id", l);
			g.qR("success", "true");
			g.hn();
		}
		public PriceLevelDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses P for the lookup and T for the delete on one PurchaseOrderRecord shared by both steps.
	/// </summary>
	internal class PurchaseOrderDeleteOperation : PurchaseOrderOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			PurchaseOrderRecord g = new PurchaseOrderRecord(e);
			try
			{
				this.v(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void v(OperationItem e, PurchaseOrderRecord g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "PurchaseOrder";
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "PurchaseOrderQuery", null);
			try
			{
				try
				{
					P(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				// Runs even when P throws, so the lookup step is closed before the exception
				// reaches pz.
				Z(e, null, g.Rq());
			}
			this.Kh(e, "PurchaseOrderQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					T(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public PurchaseOrderDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses N for the lookup and D for the delete, both on the same ReceivePaymentRecord.
	/// </summary>
	internal class ReceivePaymentDeleteOperation : ReceivePaymentOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			ReceivePaymentRecord g = new ReceivePaymentRecord(e);
			try
			{
				a(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void a(OperationItem e, ReceivePaymentRecord g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "ReceivePayment";
				// The "500" code and the entity name go to OperationErrors.k, and the returned
				// exception is thrown directly.
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "ReceivePaymentQuery", null);
			try
			{
				try
				{
					N(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "ReceivePaymentQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					D(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public ReceivePaymentDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses Y for the lookup and D for the delete on one SalesOrderRecord.
	/// </summary>
	internal class SalesOrderDeleteOperation : SalesOrderOperationBase, IQbOperation
	{
		public void pz(OperationItem g)
		{
			SalesOrderRecord l = new SalesOrderRecord(g);
			try
			{
				this.c(g, l);
			}
			catch (Exception m)
			{
				throw new OperationException(m);
			}
		}
		public string uB()
		{
			string g;
			g = "";
			return g;
		}
		private void c(OperationItem g, SalesOrderRecord l)
		{
			string m;
			m = g.Ez("id");
			Exception s;
			bool u;
			u = !StringUtil.oC(m);
			if (!u)
			{
				string x;
				string z;
				object[] w;
				x = "500";
				z = "Please enter the ID of the {0} you want to delete.";
				w = new object[1];
				w[0] = "SalesOrder";
				throw OperationErrors.k(x, z, w);
			}
			Z(g, "SalesOrderQuery", null);
			try
			{
				try
				{
					this.Y(g, l, m);
				}
				catch (Exception aa)
				{
					s = aa;
					throw new OperationException(s);
				}
			}
			finally
			{
				Z(g, null, l.Rq());
			}
			this.Kh(g, "SalesOrderQuery", l.Rw());
			Z(g, "TxnDel", null);
			try
			{
				try
				{
					D(g, l);
				}
				catch (Exception ad)
				{
					s = ad;
					throw new OperationException(s);
				}
			}
			finally
			{
				Z(g, null, l.Rq());
			}
			this.Kh(g, "TxnDel", l.Rw());
			// Written only after the delete step has been closed and reported.
			g.qR("id", m);
			g.qR("success", "true");
			g.hn();
		}
		public SalesOrderDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses X for the lookup and k for the delete on one SalesReceiptRecord.
	/// </summary>
	internal class SalesReceiptDeleteOperation : SalesReceiptOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			SalesReceiptRecord g = new SalesReceiptRecord(e);
			try
			{
				this.Q(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void Q(OperationItem e, SalesReceiptRecord g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "SalesReceipt";
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "SalesReceiptQuery", null);
			try
			{
				try
				{
					X(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "SalesReceiptQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					// k receives only the item and the record, not the ID, so the delete works
					// from what the record holds.
					k(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public SalesReceiptDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Deletes a StatementChargeRecord; T does the lookup and Q the delete.
	/// </summary>
	internal class ChargeDeleteOperation : ChargeOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			StatementChargeRecord g = new StatementChargeRecord(e);
			try
			{
				H(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void H(OperationItem e, StatementChargeRecord g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "StatementCharge";
				// The message names "StatementCharge", not the "ChargeQuery" step name used below.
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "ChargeQuery", null);
			try
			{
				try
				{
					T(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "ChargeQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					this.Q(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public ChargeDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses M for the lookup and T for the delete on a TimeTrackingComponent.
	/// </summary>
	internal class TimeTrackingDeleteOperation : TimeTrackingOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			TimeTrackingComponent g = new TimeTrackingComponent(e);
			try
			{
				J(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void J(OperationItem e, TimeTrackingComponent g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "TimeTracking";
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "TimeTrackingQuery", null);
			try
			{
				try
				{
					M(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TimeTrackingQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					T(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public TimeTrackingDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses Kl for the lookup and L for the delete on a VendorComponent.
	/// </summary>
	internal class VendorDeleteOperation : VendorOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			VendorComponent g = new VendorComponent(e);
			try
			{
				H(e, g);
			}
			catch (Exception h)
			{
				throw new OperationException(h);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void H(OperationItem e, VendorComponent g)
		{
			string h;
			h = e.Ez("id");
			Exception l;
			bool m;
			m = !StringUtil.oC(h);
			if (!m)
			{
				string u;
				string w;
				object[] s;
				u = "500";
				w = "Please enter the ID of the {0} you want to delete.";
				s = new object[1];
				s[0] = "Vendor";
				throw OperationErrors.k(u, w, s);
			}
			Z(e, "VendorQuery", null);
			try
			{
				try
				{
					this.Kl(e, g, h);
				}
				catch (Exception x)
				{
					l = x;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "VendorQuery", g.Rw());
			Z(e, "ListDel", null);
			try
			{
				try
				{
					// L receives the component after Kl ran, so anything Kl stored on g is visible
					// here.
					L(e, g);
				}
				catch (Exception y)
				{
					l = y;
					throw new OperationException(l);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "ListDel", g.Rw());
			e.qR("id", h);
			e.qR("success", "true");
			e.hn();
		}
		public VendorDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Uses Y for the lookup and tu for the delete on a KQf built from the item.
	/// </summary>
	internal class VendorCreditDeleteOperation : VendorCreditOperationBase, IQbOperation
	{
		public void pz(OperationItem e)
		{
			KQf g = new KQf(e);
			try
			{
				S(e, g);
			}
			catch (Exception l)
			{
				throw new OperationException(l);
			}
		}
		public string uB()
		{
			string e;
			e = "";
			return e;
		}
		private void S(OperationItem e, KQf g)
		{
			string l;
			l = e.Ez("id");
			Exception s;
			bool x;
			x = !StringUtil.oC(l);
			if (!x)
			{
				string z;
				string aa;
				object[] y;
				z = "500";
				aa = "Please enter the ID of the {0} you want to delete.";
				y = new object[1];
				y[0] = "VendorCredit";
				throw OperationErrors.k(z, aa, y);
			}
			Z(e, "VendorCreditQuery", null);
			try
			{
				try
				{
					this.Y(e, g, l);
				}
				catch (Exception ad)
				{
					s = ad;
					throw new OperationException(s);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "VendorCreditQuery", g.Rw());
			Z(e, "TxnDel", null);
			try
			{
				try
				{
					this.tu(e, g);
				}
				catch (Exception af)
				{
					s = af;
					throw new OperationException(s);
				}
			}
			finally
			{
				Z(e, null, g.Rq());
			}
			this.Kh(e, "TxnDel", g.Rw());
			e.qR("id", l);
			e.qR("success", "true");
			// As in the other deletes, hn follows the "id" and "success" writes.
			e.hn();
		}
		public VendorCreditDeleteOperation()
			:
			base ()
		{
			return;
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Wrapper that forwards settings and calls to the inner KRS object P and relays events to the
	/// nYz listener held in a. ComponentException thrown by P is rethrown as ComponentWrapperException.
	/// </summary>
	internal class KKS : KKA, XzK, v, IDisposable
	{
		/// <summary>
		/// Chains with a null listener, so every event relay method returns without doing anything.
		/// </summary>
		public KKS()
			:
			this ((nYz)null)
		{
			return;
		}
		/// <summary>
		/// Passes a null second argument, so the KRS is given this wrapper in both of its
		/// constructor slots.
		/// </summary>
		public KKS(nYz b)
			:
			this (b, (object)null)
		{
			return;
		}
		/// <summary>
		/// Null after Dispose, or when the KRS constructor threw ComponentException.
		/// </summary>
		private KRS P = null;
		/// <summary>
		/// Optional listener; each relay method checks it for null before forwarding.
		/// </summary>
		private nYz a = null;
		public KKS(nYz b, object d)
		{
			a = b;
			try
			{
				// The second argument is d, or the wrapper itself when d is null.
				P = new KRS(this, d == null ? this : d);
				// These ten calls use the same P members as the setters G, v, Y, c, Gp, Gj, GA,
				// Rl, RC and GR, so each of those settings starts as "" or 0.
				P.G("");
				P.P("");
				P.e("");
				P.v("");
				P.U("");
				P.Y("");
				P.L("");
				P.gJ("");
				P.M(0);
				P.k("");
			}
			catch (ComponentException)
			{
				return;
			}
		}
		/// <summary>
		/// A second call finds P null and returns, so Dispose can be called more than once.
		/// </summary>
		public void Dispose()
		{
			bool b;
			b = P == null;
			if (b)
			{
				return;
			}
			P.Dispose();
			P = null;
		}
		/// <summary>
		/// Getters have no try; a ComponentException from P reaches the caller unwrapped.
		/// </summary>
		public string W()
		{
			string b;
			b = P.X();
			return b;
		}
		/// <summary>
		/// Setters catch only ComponentException; any other exception from P passes through
		/// unchanged.
		/// </summary>
		public void G(string b)
		{
			try
			{
				P.G(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		/// <summary>
		/// Getter and setter names do not match the P members they use: G(string) calls P.G, but
		/// X() reads P.M().
		/// </summary>
		public string X()
		{
			string b;
			b = P.M();
			return b;
		}
		public void v(string b)
		{
			try
			{
				P.P(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string G()
		{
			string b;
			b = P.S();
			return b;
		}
		public void Y(string b)
		{
			try
			{
				P.e(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string N()
		{
			string b;
			b = P.Q();
			return b;
		}
		public string T()
		{
			string b;
			b = P.e();
			return b;
		}
		public void c(string b)
		{
			try
			{
				P.v(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		/// <summary>
		/// The index members below act directly on the list from P.i(): an index out of range, or
		/// an item that is not a KRw, throws from the list or the cast and is not wrapped in ComponentWrapperException.
		/// </summary>
		public void T(int b)
		{
			P.i().RemoveAt(b);
		}
		public void O()
		{
			P.i().Clear();
		}
		public void f()
		{
			// Appends at the end, so the new item's index equals i() before the call; with 2
			// items, the new one is at index 2.
			P.i().Add((object)new KRw());
		}
		public int i()
		{
			int b;
			b = P.i().Count;
			return b;
		}
		public string H(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).T();
			return d;
		}
		public void Q(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).P(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string f(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).H();
			return d;
		}
		public void e(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).v(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string D(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).GG();
			return d;
		}
		public void J(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).lS(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string Q(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).D();
			return d;
		}
		public void S(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).i(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string M(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).W();
			return d;
		}
		public void M(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).O(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string W(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).GI();
			return d;
		}
		public void D(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).Z(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string GI(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).Y();
			return d;
		}
		public void k(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).S(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string GG(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).c();
			return d;
		}
		public void H(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).M(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		/// <summary>
		/// The element must be both a KRw and a KGf; otherwise the second cast throws
		/// InvalidCastException.
		/// </summary>
		public string Gv(int b)
		{
			string d;
			d = ((KGf)(KRw)P.i()[b]).G();
			return d;
		}
		public void T(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).Y(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string Gn(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).f();
			return d;
		}
		public void U(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).e(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string Gx(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).Gv();
			return d;
		}
		public void L(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).lM(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string GB(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).Gn();
			return d;
		}
		public void gV(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).lP(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string GY(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).Q();
			return d;
		}
		public void gg(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).f(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string Gs(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).M();
			return d;
		}
		public void gQ(int b, string d)
		{
			try
			{
				((KRw)P.i()[b]).a(d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public string GK(int b)
		{
			string d;
			d = ((KRw)P.i()[b]).v();
			return d;
		}
		/// <summary>
		/// Reads P.G(), while the setter G(string) writes through P.G(string); the two are
		/// different members of P.
		/// </summary>
		public string r()
		{
			string b;
			b = P.G();
			return b;
		}
		public void Gp(string b)
		{
			try
			{
				P.U(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string D()
		{
			string b;
			b = P.r();
			return b;
		}
		public void Gj(string b)
		{
			try
			{
				P.Y(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string U()
		{
			string b;
			b = P.N();
			return b;
		}
		public void GA(string b)
		{
			try
			{
				P.L(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public void Rl(string b)
		{
			try
			{
				P.gJ(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string Rq()
		{
			string b;
			b = P.KY();
			return b;
		}
		/// <summary>
		/// The only numeric setting; the constructor sets it to 0 through the same P.M call.
		/// </summary>
		public void RC(int b)
		{
			try
			{
				P.M(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string Rw()
		{
			string b;
			b = P.KK();
			return b;
		}
		public void Rp(string b)
		{
			try
			{
				P.sd(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public void Ru(string b)
		{
			try
			{
				P.sE(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public string WK()
		{
			string b;
			b = P.c();
			return b;
		}
		public string WW()
		{
			string b;
			b = P.H();
			return b;
		}
		public string WX()
		{
			string b;
			b = P.O();
			return b;
		}
		public void GR(string b)
		{
			try
			{
				P.k(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		/// <summary>
		/// Parameterless operations on P are wrapped the same way as the setters.
		/// </summary>
		public void Wp()
		{
			try
			{
				P.nw();
			}
			catch (ComponentException b)
			{
				throw new ComponentWrapperException(b);
			}
		}
		/// <summary>
		/// P is cast to KYO before the call; a failed cast is not a ComponentException and is not
		/// wrapped.
		/// </summary>
		public string Rj(string b)
		{
			try
			{
				return ((KYO)P).U(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		public void WC()
		{
			try
			{
				P.KX();
			}
			catch (ComponentException b)
			{
				throw new ComponentWrapperException(b);
			}
		}
		public void Gc(string b)
		{
			try
			{
				P.sm(b);
			}
			catch (ComponentException d)
			{
				throw new ComponentWrapperException(d);
			}
		}
		/// <summary>
		/// Passes both strings to P.v in the same order they were received.
		/// </summary>
		public void ge(string b, string d)
		{
			try
			{
				P.v(b, d);
			}
			catch (ComponentException g)
			{
				throw new ComponentWrapperException(g);
			}
		}
		public void Wl()
		{
			try
			{
				P.nt();
			}
			catch (ComponentException b)
			{
				throw new ComponentWrapperException(b);
			}
		}
		/// <summary>
		/// Virtual, so a subclass can replace the relay; the base version does nothing when no
		/// listener is set.
		/// </summary>
		public virtual void wK(int b, string d)
		{
			bool g;
			g = a == null;
			if (g)
			{
				return;
			}
			a.om(b, d);
		}
		/// <summary>
		/// The bool array is passed as the same reference, so values the listener sets in j are
		/// visible to whoever raised the event.
		/// </summary>
		public virtual void A(byte[] b, string d, string g, string h, bool[] j)
		{
			bool l;
			l = a == null;
			if (l)
			{
				return;
			}
			a.ld(b, d, g, h, j);
		}
		public virtual void A(string b)
		{
			bool d;
			d = a == null;
			if (d)
			{
				return;
			}
			a.FV(b);
		}
		public virtual void RA(string b)
		{
			bool d;
			d = a == null;
			if (d)
			{
				return;
			}
			a.Fo(b);
		}
		/// <summary>
		/// Forwards to the listener's og with the same arguments when a listener is set.
		/// </summary>
		public virtual void wF(int b, string d)
		{
			bool g;
			g = a == null;
			if (g)
			{
				return;
			}
			a.og(b, d);
		}
	}
}
namespace rqo220f
{
	/// <summary>
	/// Adds no members of its own; all behaviour comes from KKS and Xzf.
	/// </summary>
	internal class DepositComponent : KKS, Xzf
	{
		public DepositComponent()
			:
			base ()
		{
			return;
		}
		/// <summary>
		/// base() runs first, so P exists with its initial empty values and no listener before
		/// XzD.Wi receives this wrapper.
		/// </summary>
		public DepositComponent(OperationItem b)
			:
			base ()
		{
			XzD.Wi(b, this);
		}
	}
}
