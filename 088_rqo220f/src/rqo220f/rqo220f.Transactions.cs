/*
 * Models several transaction kinds as objects that hold lists of fields. A shared line-item base
 * creates the ID, date, memo, tax, currency, item-line and expense-line fields. Vendor,
 * credit-card, bill and check subclasses add their own fields and fill the R array in a fixed
 * order. In the LineItemTxnBase tree, setup always runs through nj: each override runs its base
 * setup, then replaces or adds fields, so later assignments win. Bill, BillPayment and Check
 * constructors store a typed component in cwa before calling nj, and the sq overrides route
 * indexed property names to single lines or aggregates before deferring to the base.
 * BillPaymentTxn stands apart and switches field codes by payment method, and
 * SubscribedServicesField turns a text fragment into a list of service entries.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace rqo220f
{
	/// <summary>
	/// Holds the fields shared by line-item transactions. Its nj never assigns txnDate or amount,
	/// so every concrete subclass must create both in its own nj before GetTxnDate or GetAmount is
	/// called. The constructor does not call nj; the subclasses call it from their own
	/// constructors.
	/// </summary>
	internal abstract class LineItemTxnBase : KGS
	{
		internal Kbh txnId;

		internal Kbt txnNumber;

		internal Kbh timeCreated;

		internal Kbh timeModified;

		internal Kbh editSequence;

		internal KbM txnDate;

		internal Kbh memo;

		internal KOe amount;

		internal Kbh refNumber;

		internal KbY isTaxIncluded;

		internal KbG salesTaxCode;

		/// <summary>
		/// List of item and item-group lines; xA returns its S() list, and both the clear-item
		/// methods and the ItemLine properties in sq index into that same list.
		/// </summary>
		internal Kev itemLines;

		/// <summary>
		/// Set only by SetClearItemLines or ApplyClearItemLines; GetClearItemLinesFlag reports it
		/// only while an item line list exists.
		/// </summary>
		internal KbY clearItemLines;

		internal KbY clearExpenseLines;

		internal KbG currency;

		public LineItemTxnBase(object owner) : base(owner) { }

		protected internal override void nj()
		{
			// Each field gets this object as owner, a first value ("", 0 or false), two names and
			// three integer codes; editSequence, refNumber and memo take one more number after the
			// codes.
			txnId = new Kbh(this, "", "Id", "TxnID", 2, 0, 2);
			timeCreated = new Kbh(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModified = new Kbh(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequence = new Kbh(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
			txnNumber = new Kbt(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
			refNumber = new Kbh(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
			itemLines = new Kev(this, "ItemLine", "ItemGroupLine", "ItemLineRet", "ItemGroupLineRet", 1, 1, 2);
			// Expense lines go into the inherited n, which the subclasses place in R right after
			// clearExpenseLines.
			this.n = new Kie(this, "ExpenseLine", "", "ExpenseLineRet", "", 1, 1, 2);
			memo = new Kbh(this, "", "Memo", "Memo", 1, 1, 2, 4095);
			base.k = new KOe(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
			base.I = new KOe(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
			base.X = new Kbh(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			cyt = new Kbw(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			currency = new KbG(this, "", "Currency", "CurrencyRef", 2, 2, 0);
			((FieldBase)base.k).b("CA2.0");
			((FieldBase)base.I).b("CA2.0");
			base.X.b("CA2.0");
			base.k.L("6.0");
			base.I.L("CA3.0");
			base.X.L("CA3.0");
			cyt.b("8.0");
			currency.b("8.0");
			// Both are created here and given "6.0" and c(); BillTxn.nj later replaces both with
			// new instances that receive neither call.
			isTaxIncluded = new KbY(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			salesTaxCode = new KbG(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			isTaxIncluded.b("6.0");
			salesTaxCode.b("6.0");
			isTaxIncluded.c();
			salesTaxCode.c();
			currency.c();
			// Both clear flags start false and change only through their setters or the Apply
			// methods.
			clearItemLines = new KbY(this, false, "ClearItemLines", "ClearItemLines", 2, 1, 2);
			clearExpenseLines = new KbY(this, false, "ClearExpenseLines", "ClearExpenseLines", 2, 1, 2);
		}
		public string GetTxnId()
		{
			string value = txnId.c();
			return value;
		}
		public string GetTxnDate()
		{
			string value = this.txnDate.c();
			return value;
		}
		public string GetMemo()
		{
			string value = memo.c();
			return value;
		}
		public string GetRefNumber()
		{
			string value = refNumber.c();
			return value;
		}
		/// <summary>
		/// amount is assigned only by subclass setup (BillTxn, CreditCardTxnBase, CheckTxn), so
		/// calling this before that setup has run throws a NullReferenceException.
		/// </summary>
		public string GetAmount()
		{
			string value = amount.H();
			return value;
		}
		/// <summary>
		/// Returns the item line list; the clear and sq methods below rely on this override rather
		/// than on itemLines directly.
		/// </summary>
		public override nXA xA()
		{
			nXA value = itemLines.S();
			return value;
		}
		public bool GetClearItemLines()
		{
			bool value = clearItemLines.U();
			return value;
		}
		public bool GetClearExpenseLines()
		{
			bool value = clearExpenseLines.U();
			return value;
		}
		public void SetTxnDate(string value)
		{
			this.txnDate.G(value);
		}
		public void SetMemo(string value)
		{
			memo.G(value);
		}
		public void SetRefNumber(string value)
		{
			refNumber.G(value);
		}
		public void SetClearItemLines(bool value)
		{
			clearItemLines.P(value);
		}
		public void SetClearExpenseLines(bool value)
		{
			clearExpenseLines.P(value);
		}
		/// <summary>
		/// Returns false whenever there is no item line list, whatever the stored flag holds;
		/// otherwise it returns clearItemLines.
		/// </summary>
		public bool GetClearItemLinesFlag()
		{
			if (xA() == null)
			{
				return false;
			}
			return GetClearItemLines();
		}
		/// <summary>
		/// Acts only on true and only when the list exists, and it sets the flag before emptying
		/// the list. Passing false does nothing, so once the flag is set it stays set until
		/// SetClearItemLines(false).
		/// </summary>
		public void ApplyClearItemLines(bool value)
		{
			if (value && xA() != null)
			{
				this.SetClearItemLines(true);
				xA().Clear();
			}
		}
		/// <summary>
		/// Same rule as the item-line version, but it checks the list returned by base.Q().
		/// </summary>
		public bool GetClearExpenseLinesFlag()
		{
			if (base.Q() == null)
			{
				return false;
			}
			return GetClearExpenseLines();
		}
		/// <summary>
		/// Only true has an effect, and only when base.Q() returns a list; the flag is set before
		/// that list is cleared.
		/// </summary>
		public void ApplyClearExpenseLines(bool value)
		{
			if (value && base.Q() != null)
			{
				SetClearExpenseLines(true);
				base.Q().Clear();
			}
		}
		/// <summary>
		/// Matches property names through property.L in order, and the first match handles the
		/// call. In each branch, when property.f() is true the current value comes back as a
		/// string; otherwise property.G() (or T() for the flags) is applied and an empty string is
		/// returned.
		/// </summary>
		protected internal override string sq(nSO property)
		{
			if (property.L("ClearExpenseLinesFlag"))
			{
				if (property.f())
				{
					return GetClearExpenseLinesFlag() ? "True" : "False";
				}
				// A false T() value leaves both the flag and the list unchanged.
				ApplyClearExpenseLines(property.T());
				return "";
			}
			if (property.L("ClearItemLinesFlag"))
			{
				if (property.f())
				{
					return this.GetClearItemLinesFlag() ? "True" : "False";
				}
				this.ApplyClearItemLines(property.T());
				return "";
			}
			if (property.L("ItemLineLinkToTxnId"))
			{
				// The index is checked against the current item line count. With two lines, for
				// example, index 2 or -1 returns "" without reading or writing, so an out-of-range
				// write is dropped silently.
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				// The cast assumes every entry in the item line list is a KGP; an entry of another
				// type throws InvalidCastException.
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.SA();
				}
				line.vP(property.G());
				return "";
			}
			if (property.L("ItemLineLinkToTxnLineId"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.SO();
				}
				line.vD(property.G());
				return "";
			}
			// Each inventory, serial and lot property accepts two spellings, the ItemLine prefix
			// and the LineItems. prefix, and both reach the same line members.
			if (property.L("ItemLineInventorySiteName") || property.L("LineItems.InventorySiteName"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.Y();
				}
				line.f(property.G());
				return "";
			}
			if (property.L("ItemLineInventorySiteId") || property.L("LineItems.InventorySiteId"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.X();
				}
				line.P(property.G());
				return "";
			}
			if (property.L("ItemLineInventorySiteLocationName") || property.L("LineItems.InventorySiteLocationName"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.O();
				}
				line.D(property.G());
				return "";
			}
			if (property.L("ItemLineInventorySiteLocationId") || property.L("LineItems.InventorySiteLocationId"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.i();
				}
				line.Q(property.G());
				return "";
			}
			if (property.L("ItemLineSerialNumber") || property.L("LineItems.SerialNumber"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.Sh();
				}
				line.vh(property.G());
				return "";
			}
			if (property.L("ItemLineLotNumber") || property.L("LineItems.LotNumber"))
			{
				int index = property.Q();
				if (index < 0 || index >= itemLines.S().Q())
				{
					return "";
				}
				KGP line = (KGP)itemLines.S().r(index);
				if (property.f())
				{
					return line.Si();
				}
				line.vl(property.G());
				return "";
			}
			// Any name not matched above goes to the base class, including indexed names this
			// class does not know.
			return base.sq(property);
		}
	}

	/// <summary>
	/// Adds vendor and AP account references and creates txnDate. nj runs the line-item setup
	/// first, so these assignments follow the shared fields.
	/// </summary>
	internal abstract class VendorTxnBase : LineItemTxnBase
	{
		internal KbG vendor;

		internal KbG apAccount;

		public VendorTxnBase(object owner) : base(owner) { }

		protected internal override void nj()
		{
			base.nj();
			vendor = new KbG(this, "", "Vendor", "VendorRef", 0, 1, 2);
			apAccount = new KbG(this, "", "APAccount", "APAccountRef", 1, 1, 2);
			// txnDate is created here because LineItemTxnBase leaves it unassigned.
			txnDate = new KbM(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
			apAccount.b("2.0");
		}
		/// <summary>
		/// Each reference field is read by Id through J and by name through r, and the setters
		/// below write through L and P in the same way.
		/// </summary>
		public string GetApAccountId()
		{
			string value = apAccount.J();
			return value;
		}
		public string GetApAccountName()
		{
			string value = apAccount.r();
			return value;
		}
		public string GetVendorId()
		{
			string value = vendor.J();
			return value;
		}
		public string GetVendorName()
		{
			string value = vendor.r();
			return value;
		}
		public void SetApAccountId(string value)
		{
			apAccount.L(value);
		}
		public void SetApAccountName(string value)
		{
			apAccount.P(value);
		}
		public void SetVendorId(string value)
		{
			vendor.L(value);
		}
		public void SetVendorName(string value)
		{
			vendor.P(value);
		}
	}

	/// <summary>
	/// Bill transaction that adds due date, terms, paid flag, linked transactions and a LinkToTxnID
	/// field to the vendor fields, and lays out 27 fields in R.
	/// </summary>
	internal sealed class BillTxn : VendorTxnBase
	{
		internal KbM dueDate;

		internal KbG terms;

		internal Kbh linkToTxnId;

		internal KbY isPaid;

		/// <summary>
		/// Type name Bill, with codes 20 and 22 returned by ny and nz.
		/// </summary>
		internal override string nA()
		{
			string value = "Bill";
			return value;
		}

		internal override int ny()
		{
			int value = 20;
			return value;
		}

		internal override int nz()
		{
			int value = 22;
			return value;
		}

		protected internal override void nj()
		{
			base.nj();
			// R is allocated after the base setup, and g is set to 27 to match slots 0 through 26
			// filled below, so adding a field means growing both numbers.
			R = new FieldBase[27];
			g = 27;
			dueDate = new KbM(this, "", "DueDate", "DueDate", 1, 1, 2);
			// amount is created here because LineItemTxnBase leaves it unassigned.
			amount = new KOe(this, "", "Amount", "AmountDue", 2, 2, 0);
			linkToTxnId = new Kbh(this, "", "LinkToTxnID", "LinkToTxnID", 1, 2, 2);
			terms = new KbG(this, "", "Terms", "TermsRef", 1, 1, 2);
			isPaid = new KbY(this, false, "IsPaid", "IsPaid", 2, 2, 0);
			// These replace the instances built in LineItemTxnBase.nj, so the "6.0" string and c()
			// applied there do not carry over to the Bill copies.
			isTaxIncluded = new KbY(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			salesTaxCode = new KbG(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			((KGM)this).n = new Kbz(this, "LinkedTxn", "", "LinkedTxn", "", 2, 2, 0);
			linkToTxnId.b("4.0");
			((FieldBase)linkToTxnId).c();
			// Each of the 27 slots is filled exactly once, in the order the Bill fields are
			// listed.
			R[0] = txnId;
			R[1] = timeCreated;
			R[2] = timeModified;
			R[3] = editSequence;
			R[4] = txnNumber;
			R[5] = vendor;
			R[6] = apAccount;
			R[7] = txnDate;
			R[8] = dueDate;
			R[9] = amount;
			R[10] = currency;
			R[11] = refNumber;
			R[12] = terms;
			R[13] = memo;
			R[14] = isTaxIncluded;
			R[15] = salesTaxCode;
			R[16] = cyt;
			R[17] = isPaid;
			R[18] = linkToTxnId;
			R[19] = clearExpenseLines;
			R[20] = this.n;
			R[21] = clearItemLines;
			R[22] = itemLines;
			R[23] = ((KGM)this).n;
			R[24] = this.k;
			R[25] = this.I;
			R[26] = this.X;
		}
		/// <summary>
		/// The component is kept in cwa only when it is a Kvc; any other object leaves cwa
		/// untouched. nj runs after that assignment.
		/// </summary>
		public BillTxn(object component, object owner) : base(owner)
		{
			if (component is Kvc)
			{
				cwa = (Kvc)component;
			}
			this.nj();
		}

		/// <summary>
		/// Throws error 752 when k("3.0") is false; otherwise it returns without further checks.
		/// </summary>
		protected internal override void nq()
		{
			if (!k("3.0"))
			{
				throw new QbComponentException(752, "QBXMLVersion must be 3.0 or higher to modify invoices.");
			}
		}
		public string GetDueDate()
		{
			string value = dueDate.c();
			return value;
		}
		public string GetTermsName()
		{
			string value = terms.r();
			return value;
		}
		public string GetTermsId()
		{
			string value = terms.J();
			return value;
		}
		public bool GetIsPaid()
		{
			bool value = isPaid.U();
			return value;
		}
		public string GetLinkToTxnId()
		{
			string value = linkToTxnId.c();
			return value;
		}
		/// <summary>
		/// Returns the list held by the n reached through KGM, which nj fills with the LinkedTxn
		/// field.
		/// </summary>
		public nXA GetLinkedTxns()
		{
			nXA value = ((KGM)this).n.S();
			return value;
		}
		public void SetDueDate(string value)
		{
			dueDate.G(value);
		}
		public void SetTermsName(string value)
		{
			terms.P(value);
		}
		public void SetTermsId(string value)
		{
			terms.L(value);
		}
		public void SetLinkToTxnId(string value)
		{
			linkToTxnId.G(value);
		}
	}
	/// <summary>
	/// Bill payment that derives directly from KGM and keeps private copies of all its fields. Its
	/// payment method, 0 or 1, decides the type name, which account field is in use, and how
	/// refNumber and isToBePrinted depend on each other.
	/// </summary>
	internal sealed class BillPaymentTxn : KGM
	{
		private Kbh txnId;

		private Kbh timeCreated;

		private Kbh timeModified;

		private Kbh editSequence;

		private Kbt txnNumber;

		private KbG payeeEntity;

		private KbG apAccount;

		private KbM txnDate;

		private KbG bankAccount;

		private KbG creditCardAccount;

		private KOe amount;

		private KbG currency;

		private KOe amountInHomeCurrency;

		private KbY isToBePrinted;

		private Kbh refNumber;

		private Kbh memo;

		private KeX appliedToTxn;

		private KGh address;

		private KGh addressBlock;

		/// <summary>
		/// Only 0 or 1 are ever stored, because SetPaymentMethod throws on any other value before
		/// assigning.
		/// </summary>
		private int paymentMethod;

		/// <summary>
		/// Slot of isToBePrinted in R, set by nj; it is 14 with the current order, and tp compares
		/// against it.
		/// </summary>
		private int isToBePrintedIndex = -1;

		/// <summary>
		/// The component is stored in cwa only when it is a Kvw, and nj runs afterwards.
		/// </summary>
		public BillPaymentTxn(object component, object owner) : base(owner)
		{
			if (component is Kvw)
			{
				cwa = (Kvw)component;
			}
			this.nj();
		}

		/// <summary>
		/// Method 0 gives BillPaymentCheck and method 1 gives BillPaymentCreditCard.
		/// </summary>
		internal override string nA()
		{
			string value = "BillPayment" +
				(GetPaymentMethod() == 0
				? "Check"
				: "CreditCard");
			return value;
		}

		/// <summary>
		/// Both codes are -1 here, unlike the other transaction types in this file.
		/// </summary>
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
			// g is set to 20 and then reset to 0, so the R[g++] assignments count the slots again.
			// After the 20 entries g ends at 20, which matches the array size.
			R = new FieldBase[20];
			g = 20;
			txnId = new Kbh(this, "", "Id", "TxnID", 2, 0, 0);
			timeCreated = new Kbh(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModified = new Kbh(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequence = new Kbh(this, "", "EditSequence", "EditSequence", 2, 0, 0);
			txnNumber = new Kbt(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
			payeeEntity = new KbG(this, "", "PayeeEntity", "PayeeEntityRef", 0, 2, 2);
			apAccount = new KbG(this, "", "APAccount", "APAccountRef", 1, 2, 2);
			txnDate = new KbM(this, "", "TxnDate", "TxnDate", 1, 1, 2);
			bankAccount = new KbG(this, "", "BankAccount", "BankAccountRef", 0, 1, 0);
			creditCardAccount = new KbG(this, "", "CreditCardAccount", "CreditCardAccountRef", 0, 2, 2);
			amount = new KOe(this, "", "Amount", "Amount", 2, 1, 2);
			currency = new KbG(this, "", "Currency", "CurrencyRef", 2, 2, 0);
			amountInHomeCurrency = new KOe(this, "", "AmountInHomeCurrency", "AmountInHomeCurrency", 1, 1, 0);
			cyt = new Kbw(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			isToBePrinted = new KbY(this, false, "IsToBePrinted", "IsToBePrinted", 1, 3, 2);
			refNumber = new Kbh(this, "", "RefNumber", "RefNumber", 1, 1, 2);
			memo = new Kbh(this, "", "Memo", "Memo", 1, 1, 2);
			address = new KGh(this, "", "Address", "Address", 2, 2, 0);
			addressBlock = new KGh(this, "", "AddressBlock", "AddressBlock", 2, 2, 0);
			appliedToTxn = new KeX(this, "AppliedToTxn", "", "AppliedToTxnRet", "", 0, 1, 2);
			addressBlock.Z(true);
			cyt.b("8.0");
			currency.b("8.0");
			currency.c();
			((FieldBase)amountInHomeCurrency).b("8.0");
			g = 0;
			R[g++] = txnId;
			R[g++] = timeCreated;
			R[g++] = timeModified;
			R[g++] = editSequence;
			R[g++] = txnNumber;
			R[g++] = payeeEntity;
			R[g++] = apAccount;
			R[g++] = txnDate;
			R[g++] = bankAccount;
			R[g++] = creditCardAccount;
			R[g++] = amount;
			R[g++] = currency;
			R[g++] = amountInHomeCurrency;
			R[g++] = cyt;
			R[g++] = isToBePrinted;
			// Taken right after isToBePrinted is stored, so g - 1 is its slot: slots 0 through 14
			// are filled, giving 14.
			isToBePrintedIndex = g - 1;
			R[g++] = refNumber;
			R[g++] = memo;
			R[g++] = appliedToTxn;
			R[g++] = address;
			R[g++] = addressBlock;
			// Every BillPaymentTxn starts in method 0, which also sets the codes for the account,
			// refNumber and isToBePrinted fields.
			SetPaymentMethod(0);
		}

		/// <summary>
		/// Modification needs k("6.0") to pass and method 0; a method 1 payment throws error 421
		/// even at an accepted version.
		/// </summary>
		protected internal override void nq()
		{
			if (!k("6.0"))
			{
				throw new QbComponentException(752, "QBXMLVersion must be 6.0 or higher to modify BillPayments.");
			}
			if (GetPaymentMethod() != 0)
			{
				throw new QbComponentException(421, "Updates are only allowed for the 'Check' PaymentMethod.");
			}
		}

		/// <summary>
		/// Throws error 752 for versions where KYe.M(version, "2.0") is false, before the base sees
		/// the value.
		/// </summary>
		public override void sE(string version)
		{
			if (!KYe.M(version, "2.0"))
			{
				throw new QbComponentException(752, "The BillPayment component requires that QBXMLVersion be 2.0 or higher.");
			}
			base.sE(version);
		}

		/// <summary>
		/// For method 0, throws error 201 unless nR is true for isToBePrinted or refNumber; method
		/// 1 skips the check. The base nw runs only once the check passes.
		/// </summary>
		public override void nw()
		{
			if (GetPaymentMethod() == 0)
			{
				if (!(isToBePrinted.nR() || refNumber.nR()))
				{
					throw new QbComponentException(201, "You must set IsToBePrinted or RefNumber when adding Bill Payment Check transactions.");
				}
			}
			base.nw();
		}
		/// <summary>
		/// Special-cases the isToBePrinted slot. For example, index 14 with mode 1 and
		/// refNumber.nR() true gives 2, while mode 1 with nR false, or any other mode, gives 1.
		/// Every other slot goes to the base.
		/// </summary>
		protected internal override int tp(int index, int mode)
		{
			if (index == isToBePrintedIndex)
			{
				return (mode == 1 && refNumber.nR()) ? 2 : 1;
			}
			return base.tp(index, mode);
		}
		public int GetPaymentMethod()
		{
			int value = paymentMethod;
			return value;
		}
		public string GetTxnId()
		{
			string value = txnId.c();
			return value;
		}
		public string GetApAccountName()
		{
			string value = apAccount.r();
			return value;
		}
		public string GetApAccountId()
		{
			string value = apAccount.J();
			return value;
		}
		public string GetBankAccountName()
		{
			string value = bankAccount.r();
			return value;
		}
		public string GetBankAccountId()
		{
			string value = bankAccount.J();
			return value;
		}
		public string GetCreditCardAccountName()
		{
			string value = creditCardAccount.r();
			return value;
		}
		public string GetCreditCardAccountId()
		{
			string value = creditCardAccount.J();
			return value;
		}
		public bool GetIsToBePrinted()
		{
			bool value = isToBePrinted.U();
			return value;
		}
		public string GetMemo()
		{
			string value = memo.c();
			return value;
		}
		public string GetPayeeEntityName()
		{
			string value = payeeEntity.r();
			return value;
		}
		public string GetPayeeEntityId()
		{
			string value = payeeEntity.J();
			return value;
		}
		public string GetRefNumber()
		{
			string value = refNumber.c();
			return value;
		}
		public string GetTxnDate()
		{
			string value = txnDate.c();
			return value;
		}
		public string GetAmount()
		{
			string value = amount.H();
			return value;
		}
		public string GetAddress()
		{
			string value = address.P();
			return value;
		}
		public string GetAmountInHomeCurrency()
		{
			string value = amountInHomeCurrency.H();
			return value;
		}
		public void SetApAccountName(string value)
		{
			apAccount.P(value);
		}
		public void SetApAccountId(string value)
		{
			apAccount.L(value);
		}
		public void SetBankAccountName(string value)
		{
			bankAccount.P(value);
		}
		public void SetBankAccountId(string value)
		{
			bankAccount.L(value);
		}
		public void SetCreditCardAccountName(string value)
		{
			creditCardAccount.P(value);
		}
		public void SetCreditCardAccountId(string value)
		{
			creditCardAccount.L(value);
		}
		/// <summary>
		/// In method 0 this also calls refNumber.sK with refNumber.N(), giving refNumber its own N
		/// value again; in method 1 only the flag changes.
		/// </summary>
		public void SetIsToBePrinted(bool value)
		{
			isToBePrinted.P(value);
			if (paymentMethod == 0)
			{
				refNumber.sK(refNumber.N());
			}
		}
		/// <summary>
		/// Unlike the LineItemTxnBase setters, memo, refNumber and txnDate here are written through
		/// nE rather than G.
		/// </summary>
		public void SetMemo(string value)
		{
			memo.nE(value);
		}
		public void SetPayeeEntityName(string value)
		{
			payeeEntity.P(value);
		}
		public void SetPayeeEntityId(string value)
		{
			payeeEntity.L(value);
		}
		/// <summary>
		/// In method 0 a new refNumber is followed by isToBePrinted.b(), so the two fields are
		/// updated together; method 1 skips that step.
		/// </summary>
		public void SetRefNumber(string value)
		{
			refNumber.nE(value);
			if (paymentMethod == 0)
			{
				isToBePrinted.b();
			}
		}
		public void SetTxnDate(string value)
		{
			txnDate.nE(value);
		}
		/// <summary>
		/// Method 0 gives bankAccount code 0 and creditCardAccount code 2, and method 1 reverses
		/// them; refNumber and isToBePrinted also get different codes per method. Any other value
		/// throws error 104 before paymentMethod changes, so the old method and codes stay in
		/// place.
		/// </summary>
		public void SetPaymentMethod(int value)
		{
			switch (value)
			{
				case 0:
					bankAccount.e(0);
					creditCardAccount.e(2);
					refNumber.e(1);
					isToBePrinted.e(1);
					break;
				case 1:
					bankAccount.e(2);
					creditCardAccount.e(0);
					refNumber.e(0);
					isToBePrinted.e(2);
					break;
				default:
					throw new QbComponentException(104, "Invalid value for PaymentMethod.");
			}
			paymentMethod = value;
		}
		public nXA GetAppliedToTxns()
		{
			nXA value = appliedToTxn.S();
			return value;
		}
		/// <summary>
		/// appliedToTxn.J receives the response before base.ss runs; the two steps keep this order.
		/// </summary>
		protected internal override void ss(KOf response)
		{
			appliedToTxn.J(response);
			base.ss(response);
		}

		/// <summary>
		/// AppliedToAggregate uses the same range check as the line properties, returning "" for an
		/// out-of-range index, and casts each entry to KGA.
		/// </summary>
		protected internal override string sq(nSO property)
		{
			if (property.L("AppliedToAggregate"))
			{
				int index = property.Q();
				if (index < 0 || index >= appliedToTxn.S().Q())
				{
					return "";
				}
				KGA applied = (KGA)appliedToTxn.S().r(index);
				if (property.f())
				{
					return applied.nI();
				}
				applied.O(property.G());
				return "";
			}
			// Only reads of AmountInHomeCurrency are answered here; a write falls through to
			// base.sq.
			if (property.L("AmountInHomeCurrency") && property.f())
			{
				return GetAmountInHomeCurrency();
			}
			return base.sq(property);
		}
	}

	/// <summary>
	/// Shared base for credit card charges and credits. It adds payee and account, creates txnDate
	/// and amount, and fills 22 R slots. Its constructor calls nj, so the two sealed subclasses
	/// only supply their type names.
	/// </summary>
	internal abstract class CreditCardTxnBase : LineItemTxnBase
	{
		internal KbG payee;

		internal KbG account;

		internal override int ny()
		{
			int value = 16;
			return value;
		}

		internal override int nz()
		{
			int value = 18;
			return value;
		}

		protected internal override void nj()
		{
			// R and g are set before base.nj here, unlike in BillTxn and CheckTxn;
			// LineItemTxnBase.nj never touches R, so the order has the same effect.
			R = new FieldBase[22];
			g = 22;
			base.nj();
			payee = new KbG(this, "", "Payee", "PayeeEntityRef", 1, 1, 2);
			account = new KbG(this, "", "Account", "AccountRef", 0, 1, 2);
			txnDate = new KbM(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
			amount = new KOe(this, "", "Amount", "Amount", 2, 2, 0);
			R[0] = txnId;
			R[1] = timeCreated;
			R[2] = timeModified;
			R[3] = editSequence;
			R[4] = txnNumber;
			R[5] = account;
			R[6] = payee;
			R[7] = txnDate;
			R[8] = amount;
			R[9] = currency;
			R[10] = refNumber;
			R[11] = memo;
			R[12] = isTaxIncluded;
			R[13] = salesTaxCode;
			R[14] = cyt;
			R[15] = clearExpenseLines;
			R[16] = this.n;
			R[17] = clearItemLines;
			R[18] = itemLines;
			R[19] = this.k;
			R[20] = this.I;
			R[21] = this.X;
		}
		/// <summary>
		/// Unlike BillTxn and CheckTxn, this constructor takes no component and never sets cwa.
		/// </summary>
		public CreditCardTxnBase(object owner) : base(owner) { nj(); }

		protected internal override void nq()
		{
			if (!k("6.0"))
			{
				throw new QbComponentException(752, "QBXMLVersion must be 6.0 or higher to modify Credit Card transactions.");
			}
		}

		public string GetPayeeId()
		{
			string value = payee.J();
			return value;
		}
		public string GetPayeeName()
		{
			string value = payee.r();
			return value;
		}
		public string GetAccountId()
		{
			string value = account.J();
			return value;
		}
		public string GetAccountName()
		{
			string value = account.r();
			return value;
		}
		public void SetPayeeId(string value)
		{
			payee.L(value);
		}
		public void SetPayeeName(string value)
		{
			payee.P(value);
		}
		public void SetAccountId(string value)
		{
			account.L(value);
		}
		public void SetAccountName(string value)
		{
			account.P(value);
		}
	}
	internal sealed class CreditCardChargeTxn : CreditCardTxnBase
	{
		internal override string nA()
		{
			string value = "CreditCardCharge";
			return value;
		}

		public CreditCardChargeTxn(object component, object owner) : base(owner) { }
	}
	internal sealed class CreditCardCreditTxn : CreditCardTxnBase
	{
		internal override string nA()
		{
			string value = "CreditCardCredit";
			return value;
		}

		public CreditCardCreditTxn(object component, object owner) : base(owner) { }
	}
	/// <summary>
	/// Aggregate that pairs a TxnID with an Amount. The constructor lists both fields in P and
	/// passes "7.0" to b, and the four tag methods give the opening and closing elements for the
	/// add form and the modify form.
	/// </summary>
	internal sealed class ApplyCheckToTxnAggregate : AggregateBase
	{
		internal KOe amount;

		internal Kbh txnId;

		public ApplyCheckToTxnAggregate(object owner, string name, string elementName, int requirement, int addMode, int modMode) : base(owner, name, elementName, requirement, addMode, modMode)
		{
			txnId = new Kbh(this, "", "TxnID", "TxnID", 0, 0, 2);
			amount = new KOe(this, "", "Amount", "Amount", 1, 1, 2);
			// P holds exactly two entries, written through the inherited counter a in the order
			// TxnID, then Amount.
			P = new FieldBase[2];
			P[a++] = txnId;
			P[a++] = amount;
			b("7.0");
			this.c();
		}

		public override string nd()
		{
			string tag = "<ApplyCheckToTxnAdd>";
			return tag;
		}

		public override string nm()
		{
			string tag = "</ApplyCheckToTxnAdd>";
			return tag;
		}

		public override string ng()
		{
			string tag = "<ApplyCheckToTxnMod>";
			return tag;
		}

		public override string nB()
		{
			string tag = "</ApplyCheckToTxnMod>";
			return tag;
		}
	}

	/// <summary>
	/// Check transaction built on the line-item base. It adds payee, account, address, a print flag
	/// and an ApplyCheckToTxn aggregate, and uses 25 R slots.
	/// </summary>
	internal sealed class CheckTxn : LineItemTxnBase
	{
		internal KbG payee;

		internal KbG account;

		internal KGh address;

		internal KbY isToBePrinted;

		/// <summary>
		/// Kept separate from the inherited isTaxIncluded; R holds this one at slot 14, and the
		/// base instance is created but never listed in R.
		/// </summary>
		internal KbY checkIsTaxIncluded;

		internal KbG checkSalesTaxCode;

		internal ApplyCheckToTxnAggregate applyCheckToTxn;

		internal override string nA()
		{
			string value = "Check";
			return value;
		}

		internal override int ny()
		{
			int value = 19;
			return value;
		}

		internal override int nz()
		{
			int value = 21;
			return value;
		}

		protected internal override void nj()
		{
			base.nj();
			// R is allocated after base.nj and filled in slots 0 through 24, which matches g.
			R = new FieldBase[25];
			g = 25;
			payee = new KbG(this, "", "Payee", "PayeeEntityRef", 1, 1, 2);
			account = new KbG(this, "", "Account", "AccountRef", 0, 1, 2);
			amount = new KOe(this, "", "Amount", "Amount", 2, 2, 0);
			address = new KGh(this, "", "Address", "Address", 1, 1, 2);
			isToBePrinted = new KbY(this, false, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
			txnDate = new KbM(this, "", "TransactionDate", "TxnDate", 0, 1, 2);
			checkSalesTaxCode = new KbG(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			checkIsTaxIncluded = new KbY(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			// The aggregate passes "7.0" to b inside its own constructor and is given it again
			// here.
			applyCheckToTxn = new ApplyCheckToTxnAggregate(this, "ApplyCheckToTxn", "ApplyCheckToTxn", 1, 1, 2);
			checkIsTaxIncluded.b("6.0");
			checkSalesTaxCode.b("6.0");
			applyCheckToTxn.b("7.0");
			((FieldBase)address).c();
			checkSalesTaxCode.c();
			checkIsTaxIncluded.c();
			applyCheckToTxn.c();
			R[0] = txnId;
			R[1] = timeCreated;
			R[2] = timeModified;
			R[3] = editSequence;
			R[4] = txnNumber;
			R[5] = account;
			R[6] = payee;
			R[7] = refNumber;
			R[8] = txnDate;
			R[9] = amount;
			R[10] = currency;
			R[11] = memo;
			R[12] = address;
			R[13] = isToBePrinted;
			R[14] = checkIsTaxIncluded;
			R[15] = checkSalesTaxCode;
			R[16] = cyt;
			R[17] = applyCheckToTxn;
			R[18] = clearExpenseLines;
			R[19] = this.n;
			R[20] = clearItemLines;
			R[21] = itemLines;
			R[22] = this.k;
			R[23] = this.I;
			R[24] = this.X;
		}
		protected internal override void nq()
		{
			if (!k("6.0"))
			{
				throw new QbComponentException(752, "QBXMLVersion must be 6.0 or higher to modify Checks.");
			}
		}

		public CheckTxn(object component, object owner) : base(owner)
		{
			// cwa is set only when the component is a Kvb, and nj runs afterwards.
			if (component is Kvb)
			{
				cwa = (Kvb)component;
			}
			this.nj();
		}

		public string GetPayeeId()
		{
			string value = payee.J();
			return value;
		}

		public string GetPayeeName()
		{
			string value = payee.r();
			return value;
		}

		public string GetAccountId()
		{
			string value = account.J();
			return value;
		}

		public string GetAccountName()
		{
			string value = account.r();
			return value;
		}

		public string GetAddress()
		{
			string value = address.P();
			return value;
		}

		public bool GetIsToBePrinted()
		{
			bool value = this.isToBePrinted.U();
			return value;
		}

		public void SetPayeeId(string value)
		{
			payee.L(value);
		}

		public void SetPayeeName(string value)
		{
			payee.P(value);
		}

		public void SetAccountId(string value)
		{
			account.L(value);
		}

		public void SetAccountName(string value)
		{
			account.P(value);
		}

		public void SetAddress(string value)
		{
			address.oS(value);
		}

		public void SetIsToBePrinted(bool value)
		{
			this.isToBePrinted.P(value);
		}

		/// <summary>
		/// ApplyCheckToTxnId and ApplyCheckToTxnAmount read or write one child of the aggregate by
		/// its field name, TxnID or Amount. Every other name goes to LineItemTxnBase.sq, which
		/// handles item lines and the clear flags.
		/// </summary>
		protected internal override string sq(nSO property)
		{
			string result;
			if (property.L("ApplyCheckToTxnId"))
			{
				if (property.f())
				{
					result = applyCheckToTxn.c("TxnID");
				}
				else
				{
					applyCheckToTxn.f("TxnID", property.G());
					result = "";
				}
			}
			else
			{
				if (property.L("ApplyCheckToTxnAmount"))
				{
					if (property.f())
					{
						result = applyCheckToTxn.c("Amount");
					}
					else
					{
						applyCheckToTxn.f("Amount", property.G());
						result = "";
					}
				}
				else
				{
					result = base.sq(property);
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Field that never reports a value of its own: ns and nI return "" and nR returns false. Its
	/// content exists only as the list of service entries built by sK.
	/// </summary>
	internal sealed class SubscribedServicesField : FieldBase
	{
		private nXA services = new nXA();

		internal SubscribedServicesField(object owner, string name, string elementName, int requirement, int addMode, int modMode) : base(owner, name, elementName, requirement, addMode, modMode)
		{
		}

		internal override string ns()
		{
			string value = "";
			return value;
		}

		internal override bool nR()
		{
			bool value = false;
			return value;
		}

		internal override string nI()
		{
			string value = "";
			return value;
		}

		internal override void sK(string value)
		{
			// The list is replaced first, so every call starts from empty, even when parsing fails
			// later.
			services = new nXA();
			// A ComponentException raised inside is swallowed, leaving whatever entries were added
			// before it.
			try
			{
				KOf parser = new KOf();
				parser.JG(true);
				// The value is wrapped in a SubscribedServices element, so several sibling service
				// elements form a single document for the parser.
				parser.JQ("<SubscribedServices>" + value + "</SubscribedServices>");
				parser.Jv("/SubscribedServices");
				nXA serviceNodes = parser.SQ();
				for (int serviceIndex = 0; serviceIndex < serviceNodes.Q(); serviceIndex++)
				{
					nXA children = ((nPD)serviceNodes.r(serviceIndex)).U();
					// Children other than Name, Domain and ServiceStatus are ignored, a missing
					// child leaves its string empty, and a repeated child keeps its last value.
					// For example, a service with Name and ServiceStatus but no Domain yields an
					// entry with an empty domain.
					string name = "";
					string domain = "";
					string status = "";
					for (int childIndex = 0; childIndex < children.Q(); childIndex++)
					{
						nPD child = (nPD)children.r(childIndex);
						if (child.M().Equals("Name"))
						{
							name = child.S();
						}
						else if (child.M().Equals("Domain"))
						{
							domain = child.S();
						}
						else if (child.M().Equals("ServiceStatus"))
						{
							status = child.S();
						}
					}
					// One entry is added per service node, even when none of the three children
					// was found.
					services.Add(new KRX(name, domain, status));
				}
			}
			catch (ComponentException)
			{
			}
		}
		/// <summary>
		/// Returns the current list object; a later sK call makes a new list, so a list obtained
		/// earlier does not change.
		/// </summary>
		public nXA GetServices()
		{
			nXA value = services;
			return value;
		}
	}
}
