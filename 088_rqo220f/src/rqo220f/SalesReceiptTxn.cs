namespace rqo220f
{
	using System;
	using System.Runtime.CompilerServices;

	internal sealed class SalesReceiptTxn : KRu
	{
		internal override string nA()
		{
			string text = "SalesReceipt";
			return text;
		}

		internal override int nz()
		{
			int value = 36;
			return value;
		}

		internal override int ny()
		{
			int value = -1;
			return value;
		}

		protected internal override void nj()
		{
			base.nj();
			// This table has 40 slots, and base.g must match it.
			this.R = new FieldBase[40];
			base.g = 40;
			// Customer is optional on Add here, mode 1, while SalesOrder requires it with mode 0.
			this.dae = new KbG(this, "", "Customer", "CustomerRef", 1, 1, 2);
			this.x = new KOe(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
			this.dka = new KbG(this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
			this.c = new Kbh(this, "", "CheckNumber", "CheckNumber", 1, 1, 2, 25);
			this.l = new KbG(this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
			this.Q = new KbY(this, false, "IsPending", "IsPending", 1, 1, 2);
			this.b = new SalesReceiptLineList(this, "SalesReceiptLine", "SalesReceiptLineGroup", "SalesReceiptLineRet", "SalesReceiptLineGroupRet", 1, 1, 2);
			this.Y = new KbR(this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
			((KGS)this).f = new KbG(this, "", "Template", "TemplateRef", 1, 1, 2);
			// Card details follow the same rules as on received payments: version 4.1 and up, and
			// the "EXCLUDE" value is passed on.
			this.Y.b("4.1");
			this.Y.c();
			this.Y.X("EXCLUDE");
			((KGS)this).f.b("3.0");
			this.R[0] = this.w;
			this.R[1] = this.s;
			this.R[2] = base.x;
			this.R[3] = this.u;
			this.R[4] = this.I;
			this.R[5] = this.dae;
			this.R[32] = this.dka;
			this.R[9] = this.daf;
			this.R[8] = this.B;
			this.R[17] = this.dag;
			this.R[15] = base.P;
			this.R[36] = this.b;
			this.R[11] = this.j;
			this.R[10] = this.C;
			this.R[18] = this.y;
			this.R[20] = this.dah;
			this.R[21] = this.dai;
			this.R[23] = base.X;
			this.R[24] = this.x;
			this.R[25] = base.v;
			this.R[26] = this.E;
			this.R[27] = this.daj;
			this.R[28] = this.dak;
			this.R[16] = this.dal;
			this.R[12] = this.Q;
			this.R[13] = this.c;
			this.R[14] = this.l;
			this.R[31] = this.n;
			this.R[22] = this.dam;
			this.R[19] = this.K;
			this.R[6] = this.d;
			this.R[33] = this.Y;
			this.R[37] = ((KGM)this).k;
			this.R[38] = ((KGM)this).I;
			this.R[39] = ((KGM)this).X;
			this.R[7] = ((KGS)this).f;
			this.R[35] = this.cyt;
			this.R[34] = this.daq;
			this.R[29] = this.dap;
			this.R[30] = this.A;
		}

		public SalesReceiptTxn(object owner, object parent) : base(parent)
		{
			bool flag = owner is KDM;
			if (flag)
			{
				this.cwa = (KDM)owner;
			}
			this.nj();
		}

		public string M()
		{
			string text = this.x.H();
			return text;
		}

		public string N()
		{
			string text = this.dka.J();
			return text;
		}

		public string S()
		{
			string text = this.dka.r();
			return text;
		}

		public string D()
		{
			string text = this.c.c();
			return text;
		}

		public string T()
		{
			string text = this.l.J();
			return text;
		}

		public string e()
		{
			string text = this.l.r();
			return text;
		}

		public bool r()
		{
			bool result = this.Q.U();
			return result;
		}

		public string k()
		{
			string text = this.Y.nI();
			return text;
		}

		public override nXA xA()
		{
			nXA result = this.b.S();
			return result;
		}

		public void P(string value)
		{
			this.dka.L(value);
		}

		public void L(string value)
		{
			this.dka.P(value);
		}

		public void N(string value)
		{
			this.c.G(value);
		}

		public void v(string value)
		{
			this.l.L(value);
		}

		public void X(string value)
		{
			this.l.P(value);
		}

		public void J(bool value)
		{
			this.Q.L(value);
		}

		public void U(string value)
		{
			this.Y.G(value);
		}

		protected internal override string sq(nSO property)
		{
			bool flag = property.L("CreditCardTxnInfo") || property.L("CCAggregate");
			string result;
			if (flag)
			{
				flag = !property.f();
				if (flag)
				{
					this.U(property.G());
					result = "";
				}
				else
				{
					result = this.k();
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
						// The value 41 strips the "CreditCardTxnInfo/CreditCardTxnInputInfo/"
						// prefix; 42 below strips the longer result prefix.
						this.Y.f(nSb.Yp(property.P(), 41), property.G());
						result = "";
					}
					else
					{
						result = this.Y.c(nSb.Yp(property.P(), 41));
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
							this.Y.f(nSb.Yp(property.P(), 42), property.G());
							result = "";
						}
						else
						{
							result = this.Y.c(nSb.Yp(property.P(), 42));
						}
					}
					else
					{
						flag = property.L("LineItems.InventorySiteId");
						if (flag)
						{
							int index = property.Q();
							flag = !property.f();
							if (flag)
							{
								result = ((SalesReceiptLine)this.b.S().r(index)).r();
							}
							else
							{
								((SalesReceiptLine)this.b.S().r(index)).c(property.G());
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
									result = ((SalesReceiptLine)this.b.S().r(index)).k();
								}
								else
								{
									((SalesReceiptLine)this.b.S().r(index)).U(property.G());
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
										result = ((SalesReceiptLine)this.b.S().r(index)).Sh();
									}
									else
									{
										((SalesReceiptLine)this.b.S().r(index)).vh(property.G());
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
											result = ((SalesReceiptLine)this.b.S().r(index)).Si();
										}
										else
										{
											((SalesReceiptLine)this.b.S().r(index)).vl(property.G());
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
												result = ((SalesReceiptLine)this.b.S().r(index)).f();
											}
											else
											{
												((SalesReceiptLine)this.b.S().r(index)).i(property.G());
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
													result = ((SalesReceiptLine)this.b.S().r(index)).v();
												}
												else
												{
													((SalesReceiptLine)this.b.S().r(index)).f(property.G());
													result = "";
												}
											}
											else
											{
												// RateAlteredByUser is handled only when f() is
												// false and nothing is read back. The same boolean
												// T() sets both the M and Y flags of the line.
												flag = (property.L("LineItems.RateAlteredByUser") && !property.f());
												if (flag)
												{
													int index = property.Q();
													((SalesReceiptLine)this.b.S().r(index)).M(property.T());
													((SalesReceiptLine)this.b.S().r(index)).Y(property.T());
													result = "";
												}
												else
												{
													// These reset entries act only on the f() branch,
													// and the index is used without a range check.
													flag = (property.L("LineItems.ResetRate") && property.f());
													if (flag)
													{
														((SalesReceiptLine)this.b.S().r(property.Q())).W();
														result = "";
													}
													else
													{
														flag = (property.L("LineItems.ResetRatePercent") && property.f());
														if (flag)
														{
															((SalesReceiptLine)this.b.S().r(property.Q())).b();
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
																	result = ((SalesReceiptLine)this.b.S().r(index)).J();
																}
																else
																{
																	((SalesReceiptLine)this.b.S().r(index)).nA(property.G());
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
																		result = ((SalesReceiptLine)this.b.S().r(index)).c();
																	}
																	else
																	{
																		((SalesReceiptLine)this.b.S().r(index)).nl(property.G());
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
						}
					}
				}
			}
			return result;
		}

		protected internal override void nq()
		{
			// Only versions 5.0 and up may modify a sales receipt.
			bool flag = ((KYe)this).k("5.0");
			if (!flag)
			{
				throw new QbComponentException(752, "QBXMLVersion must be 5.0 or higher to modify Sales Receipts.");
			}
		}

		internal KOe x;

		internal KbG dka;

		internal Kbh c;

		internal KbG l;

		internal KbY Q;

		internal KbR Y;

		internal SalesReceiptLineList b;
	}
}
