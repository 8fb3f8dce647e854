/*
 * Defines operation classes that each run a fixed sequence of inherited steps, with a shared
 * helper call placed just before the final step to put a version setting on the connection and
 * write two values to the output. A registry fills a string-to-type map with those operation
 * classes in its static constructor, configures a shared option builder, and builds a layered
 * chain of data-access objects whose depth depends on the requested options. The account component
 * base wraps a TlJ instance: its constructor seeds that instance's properties, its getters and
 * setters forward to it, and setters translate TbH exceptions into ErJ. Event methods forward to
 * an optional sink and do nothing when none was given.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Data.Common;
using EvdeFen.Sql;

namespace bao220o
{
    internal class ReckonOperationHelper : TableOperationBase
    {
        /// <summary>
        /// The one version value feeds both the connection property and the output in Y, so
        /// changing it here changes both together.
        /// </summary>
        private static string QbXmlVersion = "6.0";

        private static string DatabaseName = "reckonadoops";

        /// <summary>
        /// Sets "_temp_qbxmlversion" on the connection, then adds two entries with empty names to
        /// output: first the version, then the database name. Callers pass their inherited p and N
        /// members.
        /// </summary>
        public static void Y(QbConnection connection, NamedValues output)
        {
            connection.SetConnectionProperty("_temp_qbxmlversion", QbXmlVersion);
            output.eV("", QbXmlVersion);
            output.eV("", DatabaseName);
        }

    }
    internal class DesktopAddOperation : DesktopAddOperationBase, IQbOperation
    {
        /// <summary>
        /// Runs W, then Q, then the shared helper, then v. Because the helper comes before v, the
        /// version property is already on the connection when the last step runs.
        /// </summary>
        public void rz(OperationContext context)
        {
            W(context);

            Q(context);
            
            ReckonOperationHelper.Y(p, N);

            v(context);
        }
        /// <summary>
        /// Returns an empty string; every operation class below that defines pu does the same.
        /// </summary>
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopCloseConnectionOperation : DesktopCloseConnectionOperationBase, IQbOperation
    {
        /// <summary>
        /// Only calls t. Unlike the other operations it never calls the shared helper, so no
        /// version property is set on this path.
        /// </summary>
        public void rz(OperationContext context)
        {
            t(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopCreateReportSchemaOperation : DesktopCreateReportSchemaOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            W(context);
         
            // Between W and the helper, calls p.W with the two ln fields joined by a comma, plus a
            // fixed label.
            p.W(ln.bhh + "," + ln.bhd, "CreateReportSchema");

            ReckonOperationHelper.Y(p, N);
            
            o(context);
        }
    }
    internal class DesktopDeleteOperation : DesktopDeleteOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            // Same order as the add operation: W, Q, helper, then j as the final step.
            W(context);

            Q(context);
            
            ReckonOperationHelper.Y(p, N);

            j(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopExecuteReportOperation : DesktopExecuteReportOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            // No Q step here; the helper runs directly after W and before n.
            W(context);
            ReckonOperationHelper.Y(p, N);
            n(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopExecuteStoredProcedureOperation : DesktopExecuteStoredProcedureOperationBase, IQbOperation
    {
        /// <summary>
        /// The cast makes the first call bind to the W(context) seen through TableOperationBase,
        /// which is separate from the unqualified W(context) that runs last after the helper.
        /// </summary>
        public void rz(OperationContext context)
        {
            ((TableOperationBase)this).W(context);

            ReckonOperationHelper.Y(p, N);

            W(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }

    }
    internal class DesktopGetDeletedOperation : DesktopGetDeletedOperationBase, IQbOperation
    {
        /// <summary>
        /// Mirrors the stored-procedure pattern, but runs Q between the base W and the helper
        /// before the final W(context).
        /// </summary>
        public void rz(OperationContext context)
        {
            ((TableOperationBase)this).W(context);
         
            Q(context);
         
            ReckonOperationHelper.Y(p, N);

            W(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopSearchOperation : DesktopSearchOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            // W, Q, helper, then D; D is the only step after the version property is set.
            W(context);
            
            Q(context);
         
            ReckonOperationHelper.Y(p, N);
            
            D(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopTestConnectionOperation : DesktopTestConnectionOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            // No Q step; the helper runs between W and U.
            W(context);
            
            ReckonOperationHelper.Y(p, N);

            U(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }
    internal class DesktopUpdateOperation : DesktopUpdateOperationBase, IQbOperation
    {
        public void rz(OperationContext context)
        {
            // W, Q, helper, then t as the final step.
            W(context);
         
            Q(context);
            
            ReckonOperationHelper.Y(p, N);

            t(context);
        }
        public string pu()
        {
            string result = "";
            return result;
        }
    }

    internal class aZJ : QbRequestBuilder
    {
    }

    internal class DataAccessRegistry
    {
        /// <summary>
        /// Keys are upper-case strings and values are operation types; the static constructor below
        /// fills it. The field initializer runs before the static constructor body, so the map
        /// exists when u.b is first called.
        /// </summary>
        public static TypedMap<String, System.Type> u = new TypedMap<String, System.Type>();
        public static TypedMap<String, System.Type> V = null;
        /// <summary>
        /// Delegates directly to RemoteConnectorSettings.Y with the same arguments.
        /// </summary>
        public static void v(OperationContext context, NamedValues output)
        {
            RemoteConnectorSettings.Y(context, output);
        }

        /// <summary>
        /// Forwards to aZC.l, passing name before context, which is a different order from this
        /// method's parameters.
        /// </summary>
        public static void h(aZS component, OperationContext context, string name)
        {
            aZC.l(component, name, context);
        }

        /// <summary>
        /// Builds a wrapper chain with DesktopOperationAccess innermost (given a null inner access)
        /// and pK always outermost. With EnhancedQuery the result is
        /// pK(aJJ(JMG(DesktopOperationAccess))). Any other value gives
        /// pK(JMG(DesktopOperationAccess)), which leaves out aJJ. Every layer gets the same
        /// connection.
        /// </summary>
        public static EvdeFen.Sql.IDataAccess U(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
        {
            EvdeFen.Sql.IDataAccess baseAccess;
            EvdeFen.Sql.IDataAccess metaAccess;
            EvdeFen.Sql.IDataAccess queryAccess;
            EvdeFen.Sql.IDataAccess outerAccess;
            EvdeFen.Sql.IDataAccess result;
            // This is an equality test, so only a value exactly equal to EnhancedQuery picks the
            // longer chain.
            if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery)
            {
                baseAccess = new DesktopOperationAccess(connection, null);
                metaAccess = new JMG(connection, baseAccess);
                queryAccess = new aJJ(connection, metaAccess);
                outerAccess = new pK(connection, queryAccess);
                result = outerAccess;
            }
            else
            {
                baseAccess = new DesktopOperationAccess(connection, null);
                metaAccess = new JMG(connection, baseAccess);
                outerAccess = new pK(connection, metaAccess);
                result = outerAccess;
            }
            return result;
        }

        /// <summary>
        /// Shared static builder, created by its field initializer before the static constructor
        /// body configures it below.
        /// </summary>
        public static EvdeFen.Sql.DbOptionBuilder H = new EvdeFen.Sql.DbOptionBuilder();
        static DataAccessRegistry()
        {
            // Each Config call pairs one DbOptions key with its values. This one gives the
            // schema-creation type as a single string.
            H.Config( EvdeFen.Sql.DbOptions.CreateSchemaType, "CreateSimpleReportSchema.MIROREL");

            H.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);

            // Two accepted date patterns: a full timestamp with a time-zone offset, and a
            // date-only form.
            H.Config( EvdeFen.Sql.DbOptions.DateFormats, "yyyy-MM-dd'T'HH:mm:sszzz", "yyyy-MM-dd");
            
            // The row-scan-depth option gets five table names.
            H.Config(EvdeFen.Sql.DbOptions.RowScanDepthMap, "DeletedEntities", "DeletedTransactions", "CompanyInfo", "Preferences", "CustomColumns"); 

            H.Config(EvdeFen.Sql.DbOptions.StartIndexMap, "TimeModified");

            H.Config(EvdeFen.Sql.DbOptions.NoPageCount, "COUNT");

            H.Config(EvdeFen.Sql.DbOptions.OAuth4DOptions, "ApplicationName", "CompanyFile", "URL", "User");
            H.Config(EvdeFen.Sql.DbOptions.IsBulkModeSupport, true);
// Ten keys are registered here, one per operation class defined above, so each operation type can
// be looked up by its string key.
u.b("MELMETRO.RECKONADOOPS.DESKTOPADD", typeof (DesktopAddOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPCLOSECONNECTION", typeof (DesktopCloseConnectionOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPCREATEREPORTSCHEMA", typeof (DesktopCreateReportSchemaOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPDELETE", typeof (DesktopDeleteOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPEXECUTEREPORT", typeof (DesktopExecuteReportOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPEXECUTESTOREDPROCEDURE", typeof (DesktopExecuteStoredProcedureOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPGETDELETED", typeof (DesktopGetDeletedOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPSEARCH", typeof (DesktopSearchOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPTESTCONNECTION", typeof (DesktopTestConnectionOperation));
u.b("MELMETRO.RECKONADOOPS.DESKTOPUPDATE", typeof (DesktopUpdateOperation));
}
    }

    /// <summary>
    /// Each public getter reads from the wrapped component. Each setter or action writes to it and
    /// rethrows any TbH as ErJ. The virtual methods at the end forward callbacks to eventSink.
    /// </summary>
    internal class AccountComponentBase : aZE, aZT, G, System.IDisposable
    {
        /// <summary>
        /// Constructor chain: () goes to (null), which goes to (null, null). Every overload ends in
        /// the three-argument constructor.
        /// </summary>
        public AccountComponentBase()
            : this(null)
        {
        }

        public AccountComponentBase(Era events)
            : this(events, null)
        {
        }

        /// <summary>
        /// Stays null when no sink is passed; every event forwarder checks it before use.
        /// </summary>
        private Era eventSink = null;

        TlJ component = null;

        /// <summary>
        /// If owner is null, the component gets this instance as its owner. It is then seeded with
        /// empty strings, two zero integers and one true flag. A TbH thrown anywhere in the block
        /// is swallowed. If the TlJ constructor throws, component stays null; if a later setter
        /// throws, the remaining defaults are not applied.
        /// </summary>
        public AccountComponentBase(Era events, object owner)
        {
            eventSink = events;
            try
            {
                component = new TlJ(this, ((owner == null) ? this : owner));
                component.X("");
                component.U("");
                component.o(0);
                component.E("");
                component.n("");
                component.K(true);
                component.i("");
                component.P("");
                component.Q("");
                component.G("");
                component.Uy("");
                component.i(0);
            }
            catch (TbH)
            {
            }
        }
        /// <summary>
        /// Sets component to null after disposing it, so a second call does nothing. This also
        /// covers the case where construction left it null.
        /// </summary>
        public void Dispose()
        {
            if (component != null)
            {
                component.Dispose();
                component = null;
            }
        }
        /// <summary>
        /// Getters read straight through and do not translate exceptions, unlike the setters.
        /// </summary>
        public string f()
        {
            string result = component.A();
            return result;
        }
        /// <summary>
        /// The public method name and the component method it calls differ (G calls X). Callers
        /// must use this class's names.
        /// </summary>
        public void G(string value)
        {
            try
            {
                component.X(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string Q()
        {
            string result = component.b();
            return result;
        }
        public void E(string value)
        {
            try
            {
                component.U(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public int b()
        {
            // Returns the component's integer Z. Ce, further down, reaches a string-valued Z
            // through a cast.
            int result = component.Z();
            return result;
        }
        public void Y(int value)
        {
            try
            {
                component.o(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string P()
        {
            string result = component.i();
            return result;
        }
        public string X()
        {
            string result = component.j();
            return result;
        }
        public void S(string value)
        {
            try
            {
                component.E(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string t()
        {
            string result = component.f();
            return result;
        }
        public void M(string value)
        {
            try
            {
                component.n(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        /// <summary>
        /// S() reads the boolean that n(bool) writes. Its overload S(string) instead sets a string
        /// through component.E.
        /// </summary>
        public bool S()
        {
            bool result = component.Q();
            return result;
        }
        public void n(bool value)
        {
            try
            {
                component.K(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void D(string value)
        {
            try
            {
                component.i(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void U(string value)
        {
            try
            {
                component.P(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string i()
        {
            string result = component.h();
            return result;
        }
        public void v(string value)
        {
            try
            {
                component.Q(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        /// <summary>
        /// W() reads component.l, while its overload W(string) writes component.G, so the pair does
        /// not read and write the same member.
        /// </summary>
        public string W()
        {
            string result = component.l();
            return result;
        }
        public void W(string value)
        {
            try
            {
                component.G(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void CH(string value)
        {
            try
            {
                component.Uy(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string CN()
        {
            string result = component.K();
            return result;
        }
        /// <summary>
        /// Calls the int overload of component.i, which is separate from the string overload used
        /// by D.
        /// </summary>
        public void Ck(int value)
        {
            try
            {
                component.i(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public string Ce()
        {
            // The cast to TrZ selects that type's Z, which returns a string, rather than the
            // int-returning Z used by b().
            string result = ((TrZ)component).Z();
            return result;
        }

        public void Cr(string value)
        {
            try
            {
                component.gs(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void Cp(string value)
        {
            try
            {
                component.gO(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        public string Y()
        {
            string result = component.Y();
            return result;
        }

        /// <summary>
        /// Parameterless actions such as this one, Z and df run a single component call and
        /// translate TbH the same way.
        /// </summary>
        public void U()
        {
            try
            {
                component.xe();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        /// <summary>
        /// Returns the string produced by TrH.E for the given value. A TbH is rethrown as ErJ, the
        /// same as in the setters.
        /// </summary>
        public string CB(string value)
        {
            try
            {
                return ((TrH)component).E(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void Z()
        {
            try
            {
                component.XX();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void K(string value)
        {
            try
            {
                component.gT(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void o(string value)
        {
            try
            {
                component.gu(value);
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }
        public void df()
        {
            try
            {
                component.xm();
            }
            catch (TbH ex)
            {
                throw new ErJ(ex);
            }
        }

        /// <summary>
        /// All event forwarders are virtual and do nothing when eventSink is null. Subclasses can
        /// override them to handle callbacks themselves.
        /// </summary>
        public virtual void ea(int code, string message)
        {
            if (!(eventSink == null))
            {
                eventSink.wI(code, message);
            }
        }
        /// <summary>
        /// Arrays are passed as references, so any change the sink makes to data or flags is
        /// visible to the caller afterwards.
        /// </summary>
        public virtual void J(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (!(eventSink == null))
            {
                eventSink.Hm(data, first, second, third, flags);
            }
        }
        public virtual void J(string message)
        {
            if (!(eventSink == null))
            {
                eventSink.ug(message);
            }
        }
        public virtual void CJ(string message)
        {
            if (!(eventSink == null))
            {
                eventSink.ux(message);
            }
        }
        public virtual void eu(int code, string message)
        {
            if (!(eventSink == null))
            {
                eventSink.wq(code, message);
            }
        }
    }

    internal class AccountComponent : AccountComponentBase, aZS
    {
        public AccountComponent()
        {
        }

        /// <summary>
        /// base() leaves eventSink null. aZC.XB then receives the context and this instance after
        /// the base constructor has created and seeded component.
        /// </summary>
        public AccountComponent(OperationContext context)
            : base()
        {
            aZC.XB(context, this);
        }
    }
}
