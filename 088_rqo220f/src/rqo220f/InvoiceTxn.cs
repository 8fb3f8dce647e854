namespace rqo220f {

	/// <summary>
	/// Schema type for Invoice
	/// Invoice data.
	/// </summary>
	internal sealed class InvoiceTxn : KRf {

		internal KOe K;

		internal KOe ddz;

		internal KOe dea;

		internal KbM M;

		internal KbY n;

		internal KeK A;

		internal KiX p;

		private KbS financeCharge;

		private KOe balanceInHomeCurrency;

		private Kbl creditAggregate;

/// <summary>
/// Return element name of current type definition.
/// </summary>
internal override string nA() {
	return "Invoice";
}

/// <summary>
/// Retrieve the magic id of this class.
/// </summary>
internal override int nz() {
	return 40;
}

/// <summary>
/// Retrieve the data size of current type.
/// </summary>
internal override int ny() {
	return -1;
}

protected internal override void nj() {
	base.nj();
	// The array holds 50 slots, indexes 0 to 49; each field below is placed at a fixed index, so a
	// new field needs a larger size and a free slot.
	this.R = new FieldBase[50];
	((KYz)this).g = 50;
	K = new KOe(this, "", "AppliedAmount", "AppliedAmount", 2, 2, 0);
	this.ddz = new KOe(this, "", "BalanceRemaining", "BalanceRemaining", 2, 2, 0);
	this.dea = new KOe(this, "", "SuggestedDiscountAmount", "SuggestedDiscountAmount", 2, 2, 0);
	this.M = new KbM(this, "", "SuggestedDiscountDate", "SuggestedDiscountDate", 2, 2, 0);
	((KGM)this).n = new Kbz(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
	this.n = new KbY(this, false, "IsPaid", "IsPaid", 2, 2, 0);
	((KGS)this).f = new KbG(this, "", "Template", "TemplateRef", 1, 1, 2);
	this.A = new KeK(this, "LinkToTxnID", "", "", "", 1, 2, 2);
	daq = new Kbh(this, "", "Other", "Other", 1, 1, 2);
	dap = new KbY(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
	base.A = new KbY(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
	this.p = new KiX(this, "InvoiceLine", "InvoiceLineGroup", "InvoiceLineRet", "InvoiceLineGroupRet", 1, 1, 2);
	// The finance charge is read and written as an int, and its two names differ: "FinanceCharge"
	// and "IsFinanceCharge".
	this.financeCharge = new KbS(this, 0, "FinanceCharge", "IsFinanceCharge", 1, 2, 2);
	cyt = new Kbw(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
	this.balanceInHomeCurrency = new KOe(this, "", "BalanceInHomeCurrency", "BalanceRemainingInHomeCurrency", 2, 2, 0);
	this.creditAggregate = new Kbl(this, "", "", "", 1, 1, 1);
	((KGS)this).f.b("3.0");
	this.A.b("6.0");
	daq.b("6.0");
	dap.b("6.0");
	base.A.b("6.0");
	this.financeCharge.b("8.0");
	cyt.b("8.0");
	((FieldBase)this.balanceInHomeCurrency).b("8.0");
	this.creditAggregate.b("10.0");
	// Slots are filled out of order; any slot left unassigned stays null.
	this.R[0] = base.w;
	this.R[1] = s;
	this.R[2] = x;
	this.R[3] = u;
	this.R[4] = I;
	this.R[5] = dae;
	this.R[7] = base.H;
	this.R[10] = daf;
	this.R[9] = B;
	this.R[20] = dag;
	this.R[17] = ((KRu)this).P;
	this.R[40] = p;
	this.R[12] = j;
	this.R[11] = C;
	this.R[21] = y;
	this.R[22] = dah;
	this.R[23] = dai;
	this.R[25] = ((KRu)this).X;
	this.R[26] = K;
	this.R[27] = ddz;
	this.R[28] = E;
	this.R[29] = daj;
	this.R[30] = dak;
	this.R[18] = dal;
	this.R[13] = base.n;
	this.R[14] = financeCharge;
	this.R[15] = g;
	this.R[16] = base.Y;
	this.R[34] = dea;
	this.R[35] = M;
	this.R[33] = ((KRu)this).n;
	this.R[24] = dam;
	this.R[19] = base.K;
	this.R[6] = d;
	this.R[41] = ((KGM)this).n;
	this.R[42] = this.n;
	this.R[43] = ((KGM)this).k;
	this.R[44] = ((KGM)this).I;
	this.R[45] = ((KGM)this).X;
	this.R[8] = ((KGS)this).f;
	this.R[31] = dap;
	this.R[32] = base.A;
	this.R[36] = daq;
	this.R[38] = A;
	this.R[46] = dan;
	this.R[47] = dao;
	this.R[37] = cyt;
	this.R[48] = ((KRu)this).v;
	this.R[49] = balanceInHomeCurrency;
	this.R[39] = creditAggregate;
}

/// <summary>
/// Initializes a new instance of <see cref="InvoiceTxn" />.
/// </summary>
/// <param name="parent">Parent object that contains current node.</param>
public InvoiceTxn(object parent, object read_only) : base(read_only) {
	if (parent is Kuf) {
		cwa = (Kuf)parent;
	}
	this.nj();
}

protected internal override void nq() {
	// Modifying an invoice is refused below protocol 2.1 with error 752, before any request is
	// built.
	if (!((KYe)this).k("2.1")) {
		throw new QbComponentException(752, "QBXMLVersion must be 2.1 or higher to modify invoices.");
	}
}

public string P() {
	return K.H();
}

public string b() {
	return ddz.H();
}

public int T() {
	return financeCharge.b();
}

public bool Y() {
	return this.n.U();
}

public string X() {
	return ((KGS)this).f.r();
}

public string G() {
	return ((KGS)this).f.J();
}

public string W() {
	return A.c();
}

public nXA U() {
	return ((KGM)this).n.S();
}

public override nXA xA() {
	return p.S();
}

public void D(int value) {
	financeCharge.a(value);
}

public void a(string value) {
	((KGS)this).f.P(value);
}

public void L(string value) {
	((KGS)this).f.L(value);
}

public void H(string value) {
	A.S(value);
}

/// <summary>
/// Each LineItems property picks a line by the index the property carries, then returns its value
/// on read or stores the given value on write. A write falls through and returns an empty string.
/// </summary>
protected internal override string sq(nSO property) {
	int index;
	if (property.L("LineItems.InventorySiteId")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).r();
		}
		((InvoiceLine)p.S().r(index)).c(property.G());
	}
	else if (property.L("LineItems.InventorySiteName")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).k();
		}
		((InvoiceLine)p.S().r(index)).U(property.G());
	}
	else if (property.L("LineItems.InventorySiteLocationId")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).i();
		}
		((InvoiceLine)p.S().r(index)).Q(property.G());
	}
	else if (property.L("LineItems.InventorySiteLocationName")) {
		index = property.Q();
		if (property.f()) {
			return ((KGP)(InvoiceLine)p.S().r(index)).O();
		}
		((InvoiceLine)p.S().r(index)).D(property.G());
	}
	else if (property.L("LineItems.SerialNumber")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).Sh();
		}
		((InvoiceLine)p.S().r(index)).vh(property.G());
	}
	else if (property.L("LineItems.LotNumber")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).Si();
		}
		((InvoiceLine)p.S().r(index)).vl(property.G());
	}
	else if (property.L("LineItems.OverrideUOMSetName")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).f();
		}
		((InvoiceLine)p.S().r(index)).i(property.G());
	}
	else if (property.L("LineItems.OverrideUOMSetId")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).v();
		}
		((InvoiceLine)p.S().r(index)).f(property.G());
	}
	else if (property.L("LineItems.ResetRate") && property.f()) {
		((InvoiceLine)p.S().r(property.Q())).W();
	}
	else if (property.L("LineItems.ResetRatePercent") && property.f()) {
		((InvoiceLine)p.S().r(property.Q())).b();
	}
	else if (property.L("LineItems.Rate")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).J();
		}
		((InvoiceLine)p.S().r(index)).nA(property.G());
	}
	else if (property.L("LineItems.RatePercent")) {
		index = property.Q();
		if (property.f()) {
			return ((InvoiceLine)p.S().r(index)).c();
		}
		((InvoiceLine)p.S().r(index)).nl(property.G());
	}
	else if (property.L("Other")) {
		if (property.f()) {
			return daq.c();
		}
		daq.nE(property.G());
	}
	else if (property.L("LinkToTxnIdCount")) {
		if (property.f()) {
			// Counts and indexes come back as text by concatenating the integer.
			return string.Concat(A.O());
		}
		A.f(property.M());
	}
	else if (property.L("LinkToTxnIdIndex")) {
		if (property.f()) {
			return string.Concat(A.N());
		}
		A.P(property.M());
	}
	else if (property.L("SetCreditAggregate") && !property.f()) {
		creditAggregate.nE(property.G());
	}
	else {
		// Properties not matched here are handled by the base class.
		return base.sq(property);
	}
	return "";
}
	}
}
