namespace rqo220f
{
	using System;
	using System.Runtime.CompilerServices;

	internal sealed class ReceivePaymentTxn : KGM
	{
		internal override string nA()
		{
			string text = "ReceivePayment";
			return text;
		}

		internal override int ny()
		{
			int value = -1;
			return value;
		}

		internal override int nz()
		{
			int value = -1;
			return value;
		}

		protected internal override void nj()
		{
			// The field table has exactly 20 slots and base.g holds the same count; every index
			// assigned below must stay under 20, and a new field needs both numbers raised
			// together.
			base.R = new FieldBase[20];
			base.g = 20;
			this.n = new Kbh(this, "", "Id", "TxnID", 2, 0, 0);
			this.djn = new Kbt(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
			this.d = new Kbh(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
			this.djp = new KbM(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
			this.J = new Kbh(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			this.g = new Kbh(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			this.u = new Kbh(this, "", "EditSequence", "EditSequence", 2, 0, 0, 16);
			this.K = new KbG(this, "", "Customer", "CustomerRef", 0, 1, 2);
			this.djo = new KbG(this, "", "ARAccount", "ARAccountRef", 1, 1, 2);
			this.djr = new KbG(this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
			this.djs = new Kbh(this, "", "Memo", "Memo", 1, 1, 2, 4095);
			this.djt = new KbG(this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
			this.djq = new KOe(this, "", "Amount", "TotalAmount", 1, 1, 2);
			this.A = new KOe(this, "", "UnusedPayment", "UnusedPayment", 2, 2, 0);
			this.dju = new KOe(this, "", "UnusedCredits", "UnusedCredits", 2, 2, 0);
			this.h = new KbR(this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
			this.djv = new KeX(this, "AppliedToTxn", "", "AppliedToTxnRet", "", 1, 1, 2);
			this.djw = new KbG(this, "", "Currency", "CurrencyRef", 2, 2, 0);
			this.cyt = new Kbw(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			// Card details are only sent from version 4.1 on, and "EXCLUDE" is passed on for this
			// field.
			this.h.b("4.1");
			this.h.c();
			this.h.X("EXCLUDE");
			this.w = new AutoApplyField(this);
			// Currency is read-only here and, like ExchangeRate, needs version 8.0.
			this.djw.b("8.0");
			this.djw.c();
			this.cyt.b("8.0");
			// AutoApply defaults to 2, which emits IsAutoApply 1, so an Add passes the check in sI
			// unless a caller resets it.
			this.o = 2;
			// Slots are filled out of textual order; the slot number, not the order of these
			// lines, fixes each field's position in the table.
			this.R[0] = this.n;
			this.R[1] = this.J;
			this.R[2] = this.g;
			this.R[3] = this.u;
			this.R[4] = this.djn;
			this.R[8] = this.d;
			this.R[7] = this.djp;
			this.R[9] = this.djq;
			this.R[10] = this.djw;
			this.R[15] = this.A;
			this.R[16] = this.dju;
			this.R[14] = this.djt;
			this.R[6] = this.djo;
			this.R[12] = this.djr;
			this.R[5] = this.K;
			this.R[11] = this.cyt;
			this.R[13] = this.djs;
			// Slot 18 holds the AutoApply writer, just ahead of the applied-transactions
			// collection in slot 19.
			this.R[18] = this.w;
			this.R[19] = this.djv;
			this.R[17] = this.h;
		}

		public ReceivePaymentTxn(object owner, object parent) : base(parent)
		{
			// An owner of any other type leaves cwa unset without failing.
			bool flag = owner is KfD;
			if (flag)
			{
				this.cwa = (KfD)owner;
			}
			this.nj();
		}

		public int N()
		{
			int o = this.o;
			return o;
		}

		/// <summary>
		/// Only 0 to 3 are accepted; anything else throws error 104 and leaves the current mode
		/// unchanged.
		/// </summary>
		public void X(int value)
		{
			int mode = value;
			switch (mode)
			{
			case 0:
			case 1:
			case 2:
			case 3:
				this.o = value;
				break;
			default:
				throw new QbComponentException(104, "Bad value for enumerated field AutoApply.");
			}
		}

		public string r()
		{
			string text = this.n.c();
			return text;
		}

		public string b()
		{
			string text = this.d.c();
			return text;
		}

		public string M()
		{
			string text = this.djp.c();
			return text;
		}

		public string T()
		{
			string text = this.K.J();
			return text;
		}

		public string S()
		{
			string text = this.K.r();
			return text;
		}

		public string U()
		{
			string text = this.djo.J();
			return text;
		}

		public string e()
		{
			string text = this.djo.r();
			return text;
		}

		public string a()
		{
			string text = this.djs.c();
			return text;
		}

		public string X()
		{
			string text = this.djq.H();
			return text;
		}

		public string Y()
		{
			string text = this.djt.J();
			return text;
		}

		public string Q()
		{
			string text = this.djt.r();
			return text;
		}

		public string dj()
		{
			string text = this.djr.J();
			return text;
		}

		public string dd()
		{
			string text = this.djr.r();
			return text;
		}

		public string dN()
		{
			string text = this.A.H();
			return text;
		}

		public string dr()
		{
			string text = this.h.nI();
			return text;
		}

		public nXA db()
		{
			nXA result = this.djv.S();
			return result;
		}

		public void Y(string value)
		{
			this.d.nE(value);
		}

		public void T(string value)
		{
			this.djp.nE(value);
		}

		public void H(string value)
		{
			this.K.L(value);
		}

		public void N(string value)
		{
			this.K.P(value);
		}

		public void W(string value)
		{
			this.djo.L(value);
		}

		public void D(string value)
		{
			this.djo.P(value);
		}

		public void e(string value)
		{
			this.djs.G(value);
		}

		public void L(string value)
		{
			this.djq.f(value);
		}

		public void c(string value)
		{
			this.djt.L(value);
		}

		public void S(string value)
		{
			this.djt.P(value);
		}

		public void U(string value)
		{
			this.djr.L(value);
		}

		public void a(string value)
		{
			this.djr.P(value);
		}

		public void G(string value)
		{
			this.h.G(value);
		}

		/// <summary>
		/// Resolves special property names first and falls back to the base lookup. In each branch
		/// f() true means a read, and false means a write, which returns an empty string.
		/// </summary>
		protected internal override string sq(nSO property)
		{
			bool flag = property.L("CreditCardTxnInfo") || property.L("CCAggregate");
			string result;
			if (flag)
			{
				flag = !property.f();
				if (flag)
				{
					this.G(property.G());
					result = "";
				}
				else
				{
					result = this.dr();
				}
			}
			else
			{
				flag = property.P().StartsWith("CreditCardTxnInfo/CreditCardTxnInputInfo/", StringComparison.Ordinal);
				if (flag)
				{
					flag = !property.f();
					if (flag)
					{
						// Removes the first 41 characters, the length of the
						// "CreditCardTxnInfo/CreditCardTxnInputInfo/" prefix, so only the child
						// name reaches the card object.
						this.h.f(nSb.Yp(property.P(), 41), property.G());
						result = "";
					}
					else
					{
						result = this.h.c(nSb.Yp(property.P(), 41));
					}
				}
				else
				{
					flag = property.P().StartsWith("CreditCardTxnInfo/CreditCardTxnResultInfo/", StringComparison.Ordinal);
					if (flag)
					{
						flag = !property.f();
						if (flag)
						{
							// Removes 42 characters here because "CreditCardTxnResultInfo/" is one
							// character longer than the input prefix.
							this.h.f(nSb.Yp(property.P(), 42), property.G());
							result = "";
						}
						else
						{
							result = this.h.c(nSb.Yp(property.P(), 42));
						}
					}
					else
					{
						// TotalAmountInHomeCurrency is served only on the f() branch, from the
						// returned values; a name absent from C gives an empty string.
						flag = (property.L("TotalAmountInHomeCurrency") && property.f());
						if (flag)
						{
							nXA names = base.C;
							int index = names.IndexOf(property.P());
							flag = (index != -1);
							if (flag)
							{
								result = (string)base.p.H(index);
							}
							else
							{
								result = "";
							}
						}
						else
						{
							flag = property.L("AppliedToAggregate");
							if (flag)
							{
								int index = property.Q();
								// An index outside the collection gives an empty string rather
								// than throwing.
								flag = (index < 0 || index >= this.djv.S().Q());
								if (flag)
								{
									result = "";
								}
								else
								{
									KGA appliedTxn = (KGA)this.djv.S().r(index);
									flag = property.f();
									if (flag)
									{
										result = appliedTxn.nI();
									}
									else
									{
										appliedTxn.O(property.G());
										result = "";
									}
								}
							}
							else
							{
								result = base.sq(property);
							}
						}
					}
				}
			}
			return result;
		}

		protected internal override void ss(KOf request)
		{
			// Applied transactions are handed the request before the base fields so that they are
			// filled as well.
			this.djv.J(request);
			base.ss(request);
		}

		protected internal override void nq()
		{
			bool flag = base.k("6.0");
			if (!flag)
			{
				throw new QbComponentException(752, "QBXMLVersion must be 6.0 or higher to modify Received Payments.");
			}
		}

		protected internal override string sI(int action)
		{
			// An Add with AutoApply 0 and an empty applied list is refused here, before the base
			// builds the request.
			bool flag = action == 0 && this.N() == 0 && this.db().Q() == 0;
			if (flag)
			{
				throw new QbComponentException(201, "You must specify either the AutoApply property, or individual transactions in the ApplyTo array properties.");
			}
			string result2 = base.sI(action);
			return result2;
		}

		internal Kbh n;

		internal Kbt djn;

		internal Kbh J;

		internal Kbh g;

		internal Kbh u;

		internal KbG K;

		internal KbG djo;

		internal KbM djp;

		internal Kbh d;

		internal KOe djq;

		internal KbG djr;

		internal Kbh djs;

		internal KbG djt;

		internal KOe A;

		internal KOe dju;

		internal AutoApplyField w;

		internal KeX djv;

		internal KbR h;

		internal KbG djw;

		internal int o;
	}
}
