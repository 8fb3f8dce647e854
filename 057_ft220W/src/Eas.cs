/*
 * Prepares an operation from an ENQ context. dT resolves the table name, runs the Sw and A hooks,
 * defaults OperationSettings, lets the optional U write auth settings, checks the statement type
 * and loads table info through ST, then registers error paths and the logger. Tp serialises column
 * values, and E and x publish OperationSettings before a sub-operation.
 */
using EvdeFen.Sql;

namespace ft220W
{
	internal abstract class Eas : EzI
	{
		/// <summary>
		/// Message and code paths passed to oCm.H in dT; being static, they are shared by all
		/// subclasses.
		/// </summary>
		protected internal static string[] O = new string[1] { "/json/error/message" };

		protected internal static string[] D = new string[1] { "/json/error/code" };

		protected internal static string[] cnn = null;

		protected internal static string[] q = null;

		protected internal static string X = null;

		protected internal static string[] W = null;

		protected internal static string[] c = null;

		protected internal static string F = null;

		public osa T = new osa();

		public string p = "";

		public ENQ M;

		public oXN i;

		public SqlParser g;

		public ENI P;

		public OperationSettings a;

		public string cno;

		public TableInfo b;

		protected internal dQC<ENI> I = new dQC<ENI>();

		public string C;

		public string cnp;

		public string t;

		public QueryParserBase Y;

		public EaX U;

		public HttpOperation cnq;

		public ILogger k;

		protected Eas()
		{
		}

		public virtual void dT(ENQ context)
		{
			M = context;
			i = (oXN)context.aK("connection");
			g = (SqlParser)context.aK("query");
			P = context.dS();
			oCm.Rl(context.dh(), P, false);
			// Uses the parsed statement's table when one exists, else the tablename setting.
			cno = ((g == null || g.GetStatement() == null) ? P.hr("tablename") : g.GetStatement().GetTableName());
			Sw();
			// A runs after Sw, so Sw can still set cnq.
			A();
			if (a == null)
			{
				a = new OperationSettings();
			}
			U?.cN(M, i, P);
			// Skipped without a parser, for stored procedures, or when oYo.Eo holds; other
			// unsupported types throw a Generic Core error.
			if (g != null && !g.IsStoredProcedure() && !oYo.Eo(M))
			{
				if (A(g.GetStatementType()))
				{
					ST();
				}
				else
				{
					string value = "Generic Core";
					string message = "The SQL statement '{0}' is not supported.";
					object[] args = new string[1] { oYo.Ed(g.GetStatementType()) };
					throw ErrorFactory.A(value, message, args);
				}
			}
			P.Tf("_op", M.dd().hr("_op"));
			oCm.H(P, O, D, cnn, q, X, W, c, F);
			// Assigned last, so k is unset while the hooks, U.cN and ST run unless set earlier.
			this.k = i.GetLogger();
		}

		public virtual void ST()
		{
			// Replaces the default osa with oYo.D's table info for cno.
			this.T = oYo.D(i, cno);
			if (Y != null)
			{
				Y.t(g.GetStatement());
				Y.j(this.T);
				Y.D(g.GetStatement().GetTableName());
				Y.z(g.GetStatementType());
			}
		}

		public virtual string Tp(object values, string format)
		{
			ovp xmlBuilder = new ovp();
			ovF jsonBuilder = new ovF();
			bool isXml = oCm.VU("xml", format);
			// values must be a dQB<string, ColumnValue> or the cast throws; any format but xml
			// yields JSON.
			dQw keys = ((dQB<string, ColumnValue>)values).B();
			while (keys.VI())
			{
				ColumnValue item = ((dQB<string, ColumnValue>)values).A((string)keys.eZ());
				if (isXml)
				{
					xmlBuilder.B(item.n(), item.y());
				}
				else if (!oCm.Ah(item.k().GetExtraInfo("other:aggregate")))
				{
					jsonBuilder.k(item.n(), item.y(), ovQ<oBz>.p);
				}
				else
				{
					jsonBuilder.k(item.n(), item.y(), oYo.kq(item.k().GetDataType(), ovQ<oBz>.cvu));
				}
			}
			if (!isXml)
			{
				return jsonBuilder.ToString();
			}
			return xmlBuilder.ToString();
		}

		public virtual bool A(StatementType type)
		{
			return type switch
			{
				StatementType.SELECT => true,
				StatementType.INSERT => true,
				StatementType.UPDATE => true,
				StatementType.DELETE => true,
				_ => false,
			};
		}

		public void E(ENJ operation, ENI settings, Esa handler, OperationSettings opSettings)
		{
			// A null handler runs the operation through TN instead of bS.
			M.Tr("OpSettings", opSettings);
			if (handler != null)
			{
				M.bS(operation, settings, handler);
			}
			else
			{
				M.TN(operation, settings);
			}
		}

		public ENI[] x(ENJ operation, ENI settings, OperationSettings opSettings)
		{
			M.Tr("OpSettings", opSettings);
			return M.Tc(operation, settings);
		}

		protected internal virtual void A()
		{
			if (cnq != null)
			{
				cnq.R(typeof(Emk), EmJ.BA.bB);
				cnq.R(typeof(EmT), EmJ.BA.bB);
			}
		}

		public virtual void Sw()
		{
		}
	}
}
