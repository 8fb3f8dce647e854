namespace rqo220f
{
	using System.Runtime.CompilerServices;

	internal sealed class SalesOrderTxn : KRu
	{
		internal override string nA()
		{
			string text = "SalesOrder";
			return text;
		}

		internal override int ny()
		{
			int value = -1;
			return value;
		}

		internal override int nz()
		{
			int value = 35;
			return value;
		}

		protected internal override void nj()
		{
			// The base sets up the shared fields first; the R array is then replaced by a 41-slot
			// one, so base.g has to stay 41 to match.
			base.nj();
			this.R = new FieldBase[41];
			base.g = 41;
			this.dae = new KbG(this, "", "Customer", "CustomerRef", 0, 1, 2);
			this.djx = new KbS(this, 0, "IsManuallyClosed", "IsManuallyClosed", 1, 1, 2);
			this.A = new KbY(this, false, "IsFullyInvoiced", "IsFullyInvoiced", 2, 2, 0);
			this.djy = new Kbh(this, "", "PONumber", "PONumber", 1, 1, 2);
			this.p = new KbG(this, "", "Terms", "TermsRef", 1, 1, 2);
			this.c = new KOe(this, "", "Amount", "TotalAmount", 2, 2, 0);
			((KGM)this).n = new Kbz(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
			this.djz = new SalesOrderLineList(this, "SalesOrderLine", "SalesOrderLineGroup", "SalesOrderLineRet", "SalesOrderLineGroupRet", 0, 0, 2);
			((KGS)this).f = new KbG(this, "", "Template", "TemplateRef", 1, 1, 2);
			this.dap = new KbY(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
			base.A = new KbY(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			this.daq = new Kbh(this, "", "Other", "Other", 1, 1, 2);
			this.cyt = new Kbw(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			this.N = new KOe(this, "", "TotalAmountInHomeCurrency", "TotalAmountInHomeCurrency", 2, 2, 0);
			this.dap.b("6.0");
			base.A.b("6.0");
			this.daq.b("6.0");
			this.cyt.b("8.0");
			((KGS)this).f.b("3.0");
			((FieldBase)this.N).b("8.0");
			((KGM)this).X.L("CA3.0");
			this.R[25] = this.djx;
			this.R[26] = this.A;
			this.R[23] = this.c;
			this.R[0] = this.w;
			this.R[1] = this.s;
			this.R[2] = this.x;
			this.R[3] = this.u;
			this.R[4] = this.I;
			this.R[5] = this.dae;
			this.R[9] = this.daf;
			this.R[8] = this.B;
			this.R[17] = this.dag;
			this.R[14] = base.P;
			this.R[35] = this.djz;
			this.R[11] = this.j;
			this.R[10] = this.C;
			this.R[18] = this.y;
			this.R[19] = this.dah;
			this.R[20] = this.dai;
			this.R[22] = this.X;
			this.R[27] = this.E;
			this.R[28] = this.daj;
			this.R[29] = this.dak;
			this.R[15] = this.dal;
			this.R[12] = this.djy;
			this.R[13] = this.p;
			this.R[32] = this.n;
			this.R[21] = this.dam;
			this.R[16] = this.K;
			this.R[6] = this.d;
			this.R[36] = ((KGM)this).n;
			this.R[37] = ((KGM)this).k;
			this.R[38] = ((KGM)this).I;
			this.R[39] = ((KGM)this).X;
			this.R[7] = ((KGS)this).f;
			this.R[30] = this.dap;
			this.R[31] = base.A;
			this.R[33] = this.daq;
			this.R[34] = this.cyt;
			this.R[40] = this.N;
			// Slot 24 gets base.v, which completes the 0 to 40 range without a gap.
			this.R[24] = base.v;
		}

		public SalesOrderTxn(object owner, object parent) : base(parent)
		{
			bool flag = owner is KDh;
			if (flag)
			{
				this.cwa = (KDh)owner;
			}
			this.nj();
			// The default version is applied as a best effort; a ComponentException thrown here is swallowed, so
			// a failure leaves the component in its constructed state.
			try
			{
				this.sE("3.0");
			}
			catch (ComponentException)
			{
			}
		}

		protected internal override void nq()
		{
			bool flag = ((KYe)this).k("3.0");
			if (!flag)
			{
				throw new QbComponentException(752, "QBXMLVersion must be 3.0 or higher to modify Sales Orders.");
			}
		}

		public override void sE(string version)
		{
			// Versions below 2.1 are rejected, whereas nq requires 3.0 or higher before a modify.
			bool flag = KYe.M(version, "2.1");
			if (!flag)
			{
				throw new QbComponentException(752, "The SalesOrder component requires that QBXMLVersion be 2.1 or higher.");
			}
			base.sE(version);
		}

		public void b(string value)
		{
			this.djy.G(value);
		}

		public void f(string value)
		{
			this.p.P(value);
		}

		public void P(string value)
		{
			this.p.L(value);
		}

		public void G(int value)
		{
			this.djx.a(value);
		}

		public void i(string value)
		{
			this.daq.G(value);
		}

		public string L()
		{
			string text = this.djy.c();
			return text;
		}

		public string M()
		{
			string text = this.p.r();
			return text;
		}

		public string f()
		{
			string text = this.p.J();
			return text;
		}

		public string J()
		{
			string text = this.c.H();
			return text;
		}

		public bool k()
		{
			bool result = this.A.U();
			return result;
		}

		public int v()
		{
			int result = this.djx.b();
			return result;
		}

		public override nXA xA()
		{
			nXA result = this.djz.S();
			return result;
		}

		public nXA S()
		{
			nXA result = ((KGM)this).n.S();
			return result;
		}

		public string r()
		{
			string text = this.daq.c();
			return text;
		}

		/// <summary>
		/// Line-item properties are looked up by property.Q() with no range check, so an index out
		/// of range surfaces as the collection's own error.
		/// </summary>
		protected internal override string sq(nSO property)
		{
			bool flag = property.L("LineItems.InventorySiteId");
			string result;
			if (flag)
			{
				int index = property.Q();
				flag = !property.f();
				if (flag)
				{
					result = ((SalesOrderLine)this.djz.S().r(index)).r();
				}
				else
				{
					((SalesOrderLine)this.djz.S().r(index)).c(property.G());
					result = "";
				}
			}
			else
			{
				flag = property.L("LineItems.InventorySiteName");
				if (flag)
				{
					int index = property.Q();
					flag = !property.f();
					if (flag)
					{
						result = ((SalesOrderLine)this.djz.S().r(index)).k();
					}
					else
					{
						((SalesOrderLine)this.djz.S().r(index)).U(property.G());
						result = "";
					}
				}
				else
				{
					flag = property.L("LineItems.SerialNumber");
					if (flag)
					{
						int index = property.Q();
						flag = !property.f();
						if (flag)
						{
							result = ((SalesOrderLine)this.djz.S().r(index)).Sh();
						}
						else
						{
							((SalesOrderLine)this.djz.S().r(index)).vh(property.G());
							result = "";
						}
					}
					else
					{
						flag = property.L("LineItems.LotNumber");
						if (flag)
						{
							int index = property.Q();
							flag = !property.f();
							if (flag)
							{
								result = ((SalesOrderLine)this.djz.S().r(index)).Si();
							}
							else
							{
								((SalesOrderLine)this.djz.S().r(index)).vl(property.G());
								result = "";
							}
						}
						else
						{
							flag = property.L("LineItems.OverrideUOMSetName");
							if (flag)
							{
								int index = property.Q();
								flag = !property.f();
								if (flag)
								{
									result = ((SalesOrderLine)this.djz.S().r(index)).f();
								}
								else
								{
									((SalesOrderLine)this.djz.S().r(index)).i(property.G());
									result = "";
								}
							}
							else
							{
								flag = property.L("LineItems.OverrideUOMSetId");
								if (flag)
								{
									int index = property.Q();
									flag = !property.f();
									if (flag)
									{
										result = ((SalesOrderLine)this.djz.S().r(index)).v();
									}
									else
									{
										((SalesOrderLine)this.djz.S().r(index)).f(property.G());
										result = "";
									}
								}
								else
								{
									// The reset entries do something only on the f() branch; the
									// other branch falls through to the entries below.
									flag = (property.L("LineItems.ResetRate") && property.f());
									if (flag)
									{
										((SalesOrderLine)this.djz.S().r(property.Q())).W();
										result = "";
									}
									else
									{
										flag = (property.L("LineItems.ResetRatePercent") && property.f());
										if (flag)
										{
											((SalesOrderLine)this.djz.S().r(property.Q())).b();
											result = "";
										}
										else
										{
											flag = property.L("LineItems.Rate");
											if (flag)
											{
												int index = property.Q();
												flag = !property.f();
												if (flag)
												{
													result = ((SalesOrderLine)this.djz.S().r(index)).J();
												}
												else
												{
													((SalesOrderLine)this.djz.S().r(index)).nA(property.G());
													result = "";
												}
											}
											else
											{
												flag = property.L("LineItems.RatePercent");
												if (flag)
												{
													int index = property.Q();
													flag = !property.f();
													if (flag)
													{
														result = ((SalesOrderLine)this.djz.S().r(index)).c();
													}
													else
													{
														((SalesOrderLine)this.djz.S().r(index)).nl(property.G());
														result = "";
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
							}
						}
					}
				}
			}
			return result;
		}

		internal KbS djx;

		internal KbY A;

		internal Kbh djy;

		internal KbG p;

		internal KOe c;

		internal SalesOrderLineList djz;

		internal KOe N;
	}
}
