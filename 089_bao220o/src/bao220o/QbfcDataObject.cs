using System;
using bao220o;
namespace bao220o
{
	/// <summary>
	/// Provides reading and writing of QBFC data.
	/// </summary>
	/// <include file="include.xml" path='docs/class[@name="CRQBFC"]/remarks/remark[@target="doc"]/*' />
	internal class QbfcDataObject : TaD,aZT, G, System.IDisposable 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CRQBFC"/> class.
		/// </summary>
		public QbfcDataObject() : this(null){}

		/// <summary>
		/// Initializes a new instance of the <see cref="CRQBFC"/> class.
		/// </summary> 
		public QbfcDataObject(Erp trans) : this(trans, null){}

		private TFI qbfcImpl = null; 
		private Erp trans = null; 

		/// <summary>
		/// Initializes a new instance of the <see cref="CRQBFC"/> class.
		/// </summary> 
		public QbfcDataObject(Erp trans, object containerRef)
		{
			// Stored for the callback methods at the end of the class. With the parameterless
			// constructors it stays null, and those callbacks then do nothing.
			this.trans = trans; 
			try 
			{
				// When no container is given, this instance acts as its own container, so TFI
				// always gets a non-null second argument.
				qbfcImpl = new TFI(this, (containerRef == null) ? this : containerRef); 
				// Every setting is seeded so that the getters start from known values. Most
				// settings start as empty strings. The exceptions are qbxml "0", multipleOR true
				// and iterator 0.
				qbfcImpl.Jb(""); 
				qbfcImpl.c(""); 
				qbfcImpl.Jt(""); 
				qbfcImpl.G(""); 
				qbfcImpl.A(""); 
				qbfcImpl.b(""); 
				qbfcImpl.JR("0"); 
				qbfcImpl.t(""); 
				qbfcImpl.Jv(""); 
				qbfcImpl.Jc(""); 
				qbfcImpl.Jm(""); 
				qbfcImpl.JJ(""); 
				// multipleOR defaults to true. Only YY(false) turns it off.
				qbfcImpl.X(true); 
				qbfcImpl.JS(""); 
				qbfcImpl.i(""); 
				qbfcImpl.K(""); 
				qbfcImpl.l(""); 
				qbfcImpl.Uy(""); 
				// This is the int overload of i, which sets the iterator. It is not the columns
				// setter that takes a string.
				qbfcImpl.i(0); 
				qbfcImpl.JW(""); 
				qbfcImpl.JO(""); 
				qbfcImpl.JE(""); 
				qbfcImpl.Q(""); 
				qbfcImpl.JK(""); 
				qbfcImpl.JX(""); 
				qbfcImpl.JA(""); 
				qbfcImpl.Ji(""); 
				qbfcImpl.Jp(""); 
				qbfcImpl.Jf(""); 
			}
			catch(TbH) 
			{
			}
		}

		/// <summary>
		/// Disposes the underlying TFI once and then clears the field. A second Dispose call finds
		/// null and does nothing.
		/// </summary>
		public void Dispose()
		{
			if (qbfcImpl != null)
			{
				qbfcImpl.Dispose();
				qbfcImpl = null;
			}
		}

		/// <summary>
		/// Gets <c>corp_id</c>
		/// </summary>
		public string U()
		{
				// The getters pass TbH through unchanged. Only the setters and the query steps
				// rewrap TbH as ErJ.
				string retVal = qbfcImpl.Ur();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to corp_id
		/// </summary>
		public void Y(string inVal)
		{
			// Each setter turns a TbH from the implementation into an ErJ, keeping the original as
			// its inner cause. The same wrapping is used throughout the class.
			try 
			{
				qbfcImpl.Jb(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>state</c>
		/// </summary>
		public string i()
		{
				string retVal = qbfcImpl.S();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to state
		/// </summary>
		public void j(string inVal)
		{
			try 
			{
				qbfcImpl.c(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>ip_address</c>
		/// </summary>
		public string j()
		{
				string retVal = qbfcImpl.Uj();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to ip_address
		/// </summary>
		public void D(string inVal)
		{
			try 
			{
				qbfcImpl.Jt(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>port</c>
		/// </summary>
		public string P()
		{
				string retVal = qbfcImpl.Ul();
				return retVal;
		}
	  
		/// <summary>
		/// Gets <c>db_name</c>
		/// </summary>
		public string Q()
		{
				string retVal = qbfcImpl.UF();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to db_name
		/// </summary>
		public void l(string inVal)
		{
			try 
			{
				qbfcImpl.G(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>password</c>
		/// </summary>
		public string c()
		{
				string retVal = qbfcImpl.A();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to password
		/// </summary>
		public void K(string inVal)
		{
			try 
			{
				qbfcImpl.A(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>connect_info</c>
		/// </summary>
		public string A()
		{
				string retVal = qbfcImpl.X();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to connect_info
		/// </summary>
		public void S(string inVal)
		{
			try 
			{
				qbfcImpl.b(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>company</c>
		/// </summary>
		public string l()
		{
				// The company, year, schema, beginMonth, beginDay and fieldVar settings are kept
				// on the object returned by qbfcImpl.U(), not on qbfcImpl itself.
				string retVal = qbfcImpl.U().n();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to company
		/// </summary>
		public void E(string inVal)
		{
			try 
			{
				qbfcImpl.U().W(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>year</c>
		/// </summary>
		public int v()
		{
				// The year and schema settings are ints. The get and set methods share the same
				// name, and the overload decides which one runs.
				int retVal = qbfcImpl.U().U();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to year
		/// </summary>
		public void v(int inVal)
		{
			try 
			{
				qbfcImpl.U().l(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>schema</c>
		/// </summary>
		public int X()
		{
				int retVal = qbfcImpl.U().Q();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to schema
		/// </summary>
		public void X(int inVal)
		{
			try 
			{
				qbfcImpl.U().U(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>beginMonth</c>
		/// </summary>
		public string S()
		{
				string retVal = qbfcImpl.U().v();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to beginMonth
		/// </summary>
		public void M(string inVal)
		{
			try 
			{
				qbfcImpl.U().t(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>beginDay</c>
		/// </summary>
		public string UF()
		{
				string retVal = qbfcImpl.U().P();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to beginDay
		/// </summary>
		public void i(string inVal)
		{
			try 
			{
				qbfcImpl.U().M(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>fieldVar</c>
		/// </summary>
		public string UU()
		{
				string retVal = qbfcImpl.U().b();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to fieldVar
		/// </summary>
		public void A(string inVal)
		{
			try 
			{
				qbfcImpl.U().D(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>qbxml</c>
		/// </summary>
		public string Ui()
		{
				string retVal = qbfcImpl.Ug();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to qbxml
		/// </summary>
		public void n(string inVal)
		{
			try 
			{
				qbfcImpl.JR(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>WhereCondition</c>
		/// </summary>
		public string Uj()
		{
				// The WhereCondition getter, cOperator and cValue together with multipleOR make up
				// the filter used by the query setup in Uz.
				string retVal = qbfcImpl.j();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to WhereCondition
		/// </summary>
		public void Q(string inVal)
		{
			try 
			{
				qbfcImpl.t(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>txnId</c>
		/// </summary>
		public string UP()
		{
				// UP reads a different implementation member than the one the txnId setter f
				// writes. Go by the calls shown here, not by the summary names.
				string retVal = qbfcImpl.Uy();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to txnId
		/// </summary>
		public void f(string inVal)
		{
			try 
			{
				qbfcImpl.Jv(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>timeModified</c>
		/// </summary>
		public string Uw()
		{
				string retVal = qbfcImpl.UN();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to timeModified
		/// </summary>
		public void t(string inVal)
		{
			try 
			{
				qbfcImpl.Jc(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>txnLine</c>
		/// </summary>
		public string UO()
		{
				string retVal = qbfcImpl.Uw();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to txnLine
		/// </summary>
		public void Z(string inVal)
		{
			try 
			{
				qbfcImpl.Jm(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>memo</c>
		/// </summary>
		public string UQ()
		{
				string retVal = qbfcImpl.UP();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to memo
		/// </summary>
		public void Yu(string inVal)
		{
			try 
			{
				qbfcImpl.JJ(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>multipleOR</c>
		/// </summary>
		public bool UT()
		{
				bool retVal = qbfcImpl.P();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to multipleOR
		/// </summary>
		public void YY(bool inVal)
		{
			try 
			{
				qbfcImpl.X(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>cOperator</c>
		/// </summary>
		public string Uc()
		{
				string retVal = qbfcImpl.UH();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to cOperator
		/// </summary>
		public void Yj(string inVal)
		{
			try 
			{
				qbfcImpl.JS(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>columns</c>
		/// </summary>
		public string UA()
		{
				string retVal = qbfcImpl.c();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to columns
		/// </summary>
		public void YD(string inVal)
		{
			try 
			{
				qbfcImpl.i(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>cValue</c>
		/// </summary>
		public string Ud()
		{
				string retVal = qbfcImpl.Q();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to cValue
		/// </summary>
		public void Yl(string inVal)
		{
			try 
			{
				qbfcImpl.K(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>txnID</c>
		/// </summary>
		public string Ul()
		{
				string retVal = qbfcImpl.Ui();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to txnID
		/// </summary>
		public void Yg(string inVal)
		{
			try 
			{
				qbfcImpl.l(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Sets a value to id
		/// </summary>
		public void CH(string inVal)
		{
			try 
			{
				// Setting the id writes through Uy, the same implementation member that the
				// constructor seeds with an empty string.
				qbfcImpl.Uy(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>iterator</c>
		/// </summary>
		public string CN()
		{
				string retVal = qbfcImpl.K();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to iterator
		/// </summary>
		public void Ck(int inVal)
		{
			try 
			{
				// The iterator is set as an int but read back as a string through CN.
				qbfcImpl.i(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>iteratorID</c>
		/// </summary>
		public string Ce()
		{
				string retVal = qbfcImpl.Z();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to iteratorID
		/// </summary>
		public void Cr(string inVal)
		{
			try 
			{
				qbfcImpl.gs(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Gets <c>node</c>
		/// </summary>
		public string Ug()
		{
				// Reading the node relies on the TFI instance also being a TrX. The cast throws
				// InvalidCastException if it is not.
				string retVal = ((TrX)qbfcImpl).D();
				return retVal;
		}
	  
		/// <summary>
		/// Sets a value to node
		/// </summary>
		public void Cp(string inVal)
		{
			try 
			{
				qbfcImpl.gO(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Ur through Ue below have no summaries. Each one returns a value straight from qbfcImpl
		/// without rewrapping exceptions.
		/// </summary>
		public string Ur()
		{
			string retVal = qbfcImpl.i();
			return retVal;
		}

		public string UN()
		{
			string retVal = qbfcImpl.Ud();
			return retVal;
		}

		/// <summary>
		/// Sets a value to DateMacro
		/// </summary>
		public void YK(string inVal)
		{
			try 
			{
				qbfcImpl.JW(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string Uy()
		{
			string retVal = qbfcImpl.UX();
			return retVal;
		}

		/// <summary>
		/// Sets a value to DateTo
		/// </summary>
		public void YS(string inVal)
		{
			try 
			{
				qbfcImpl.JO(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string Uv()
		{
			string retVal = qbfcImpl.UB();
			return retVal;
		}

		/// <summary>
		/// Sets a value to DateFrom
		/// </summary>
		public void YE(string inVal)
		{
			try 
			{
				qbfcImpl.JE(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string Uk()
		{
			string retVal = qbfcImpl.UU();
			return retVal;
		}

		/// <summary>
		/// Sets a value to ObjectID
		/// </summary>
		public void Yw(string inVal)
		{
			try 
			{
				qbfcImpl.Q(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string UB()
		{
			string retVal = qbfcImpl.UT();
			return retVal;
		}

		/// <summary>
		/// Sets a value to ObjectClassName
		/// </summary>
		public void YC(string inVal)
		{
			try 
			{
				qbfcImpl.JK(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string UX()
		{
			string retVal = qbfcImpl.UQ();
			return retVal;
		}

		/// <summary>
		/// Sets a value to OnlyModified
		/// </summary>
		public void YO(string inVal)
		{
			try 
			{
				qbfcImpl.JX(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string UH()
		{
			string retVal = qbfcImpl.UA();
			return retVal;
		}

		/// <summary>
		/// Sets a value to OrgIndCols
		/// </summary>
		public void Yv(string inVal)
		{
			try 
			{
				qbfcImpl.JA(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string Um()
		{
			string retVal = qbfcImpl.Uc();
			return retVal;
		}

		/// <summary>
		/// Sets a value to MacroType
		/// </summary>
		public void YX(string inVal)
		{
			try 
			{
				qbfcImpl.Ji(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string US()
		{
			string retVal = qbfcImpl.Uk();
			return retVal;
		}

		/// <summary>
		/// Sets a value to Macros
		/// </summary>
		public void YM(string inVal)
		{
			try 
			{
				qbfcImpl.Jp(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		public string Ue()
		{
			string retVal = qbfcImpl.Uv();
			return retVal;
		}

		/// <summary>
		/// Sets a value to FilterPath
		/// </summary>
		public void YB(string inVal)
		{
			try 
			{
				qbfcImpl.Jf(inVal); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}
		/// <summary>
		/// Setups for query.
		/// </summary>
		public void Uz()
		{
			try
			{
				// Prepares the query from the settings above. Call it after the settings are
				// assigned and before iU runs the query.
				qbfcImpl.xe(); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Formats Date.
		/// </summary>
		/// <param name="fieldNameIn">date field to format</param>
		public string CB(string fieldNameIn)
		{
			try
			{
				return qbfcImpl.E(fieldNameIn);
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Handles starting inter-request states.
		/// </summary>
		public void iF()
		{
			try
			{
				qbfcImpl.XX(); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Used internally to prepare the QBFC resources.
		/// </summary>
		/// <param name="resFieldName">The folder name, e.g. CustomerQuery</param>
		public void Yi(string resFieldName)
		{
			try
			{
				// Prepares the resources for one named folder, for example CustomerQuery. Pair it
				// with YA on the same name.
				qbfcImpl.gT(resFieldName); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Used internally to cleanup the QBFC resources.
		/// </summary>
		/// <param name="eleFieldName">The folder name, e.g. CustomerQuery</param>
		public void YA(string eleFieldName)
		{
			try
			{
				qbfcImpl.gu(eleFieldName); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Setups up a QBFC query (IDsOnly). 
		/// </summary>
		/// <param name="OwnerID">QBFC OwnerID, e.g. "0"</param>
		/// <param name="createdFieldsOut">Comma-separated list of field names which are created.</param>
		public void Y(string OwnerID, string createdFieldsOut)
		{
			try
			{
				// Passes the OwnerID and the comma-separated list of created fields to the
				// implementation, which sets up an IDsOnly query.
				qbfcImpl.Q(OwnerID, createdFieldsOut); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}

		/// <summary>
		/// Does the QBFC query and resets the result iterator.
		/// </summary>
		public void iU()
		{
			try
			{
				// Runs the query and resets the result iterator, so the results are read from the
				// start again.
				qbfcImpl.xm(); 
			}
			catch(TbH e) 
			{
				throw new ErJ(e);
			}
		}


        /// <summary>
        /// The callbacks below forward to the Erp passed at construction. When none was given, they
        /// are ignored silently.
        /// </summary>
        public virtual void ea(int code, string text)
        {
            if (trans != null)
            {
                trans.Vx(code, text); 
            }
        }
        public virtual void J(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (trans != null)
            {
                trans.HF(data, first, second, third, flags); 
            }
        }
        public virtual void J(string text)
        {
            if (trans != null)
            {
                trans.ae(text); 
            }
        }
        public virtual void CJ(string text)
        {
            if (trans != null)
            {
                trans.am(text); 
            }
        }
        public virtual void eu(int code, string text)
        {
            if (trans != null)
            {
                trans.VF(code, text); 
            }
        }
	}
}
