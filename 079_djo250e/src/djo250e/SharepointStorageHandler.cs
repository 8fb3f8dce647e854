/*
 * Defines storage sources that turn a connection string into settings (Zj), fill in connection
 * properties before use (Tl) and build a file store (op), along with a static registry of source
 * instances. Each source shown is a sealed class with a private constructor and one public static
 * instance. StorageSourceRegistry passes these instances to Register as its static fields
 * initialize, so e() lists them in field order and t finds them by the key x() returns. SharePoint
 * SOAP fills in and checks site and credential properties and adds SSO settings. HDFS derives a
 * WebHDFS base URL, while the secure HDFS and Wasabi sources hand their work to other sources.
 */
namespace djo250e
{
    using System;
    using EvdeFen.Sql;
    using djo250e;

    internal sealed class SharePointSoapSource : StorageSource
    {
        private SharePointSoapSource() : base("sharepoint soap", "sp://", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return ynF.L(this, connectionString);
        }

        /// <summary>
        /// Connection values are copied in first so the required-field check sees them, and the SSO
        /// settings are then derived from the final StorageBaseURL.
        /// </summary>
        public override void Tl(IDataConnection connection, OperationContext options, NamedValues properties)
        {
            bool usesSso;
            // SharepointUrl is copied into StorageBaseURL only when jY holds for the current
            // property and not for the connection value, so a StorageBaseURL already set is never
            // overwritten.
            bool skip = !TextUtil.jY(properties.po("StorageBaseURL")) || TextUtil.jY(connection.GetConnectionProperty("SharepointUrl"));
            if (!skip)
            {
                properties.sY("StorageBaseURL", connection.GetConnectionProperty("SharepointUrl"));
            }

            // sharepointedition follows the same copy rule.
            skip = !TextUtil.jY(properties.po("sharepointedition")) || TextUtil.jY(connection.GetConnectionProperty("sharepointedition"));
            if (!skip)
            {
                properties.sY("sharepointedition", connection.GetConnectionProperty("sharepointedition"));
            }

            // If jY holds for any of StorageBaseURL, user or password, connecting is refused
            // before any SSO work starts.
            skip = !TextUtil.jY(properties.po("StorageBaseURL")) && !TextUtil.jY(properties.po("user")) && !TextUtil.jY(properties.po("password"));
            if (!skip)
            {
                throw StorageErrors.M("StorageBaseURL, User and Password are required to connect to Sharepoint SOAP service.", new object[0]);
            }

            // The value po returns is compared through au with four identity provider names, and
            // any match turns on the SSO branch.
            usesSso = (TextUtil.au(properties.po(""), "OKTA") || TextUtil.au(properties.po(""), "ADFS")) || TextUtil.au(properties.po(""), "OneLogin") || TextUtil.au(properties.po(""), "PingFederate");
            skip = !usesSso;
            if (!skip)
            {
                // yuC.w merges SSO properties only when jY does not hold for the connection's
                // SSOProperties value; the settings below are applied either way.
                skip = TextUtil.jY(connection.GetConnectionProperty("SSOProperties"));
                if (!skip)
                {
                    yuC.w(connection, properties);
                }

                // SiteURL mirrors StorageBaseURL and Edition is forced to SharepointOnline
                // whatever sharepointedition held; SSODomain comes from aT over SSODomain and
                // Domain.
                properties.sY("SiteURL", properties.po("StorageBaseURL"));
                properties.sY("UseSSO", "true");
                properties.sY("Edition", "SharepointOnline");
                properties.sY("SSODomain", TextUtil.aT(properties.po("SSODomain"), properties.po("Domain")));
                // The connection is cast through object to ID, so a connection of an incompatible
                // type fails here at run time.
                yBy.B(options, properties, (ID)(object)connection);
            }

            // Runs on every call, with or without SSO, and passes a fixed sample SharePoint Online
            // address.
            yMI.L(properties, "https://subdomain.sharepoint.com");
        }

        protected internal override IFileStore op(ynO context, ResponseHandler settings)
        {
            // Wraps context and settings in ynu for SharePointFileStore, the same store type
            // HdfsSource builds over a different wrapper.
            return new SharePointFileStore(new ynu(context, settings), context);
        }

        public static SharePointSoapSource A = new SharePointSoapSource();
    }

    internal class StorageSourceRegistry
    {
        #region Methods

        /// <summary>
        /// Adds the source to the ordered list and to the map keyed by its x() value, then returns
        /// it so each field below can register and store in one expression.
        /// </summary>
        private static StorageSource Register(StorageSource source)
        {
            sources.Add(source);
            sourcesByName.w(source.x(), source);
            return source;
        }

        #endregion

        #region Fields

        /// <summary>
        /// These sit above the registration fields because static initializers run in text order,
        /// so both collections exist before the first Register call; moved below, Register would
        /// use null.
        /// </summary>
        private static jjh<StorageSource> sources = new jjh<StorageSource>();
        private static QxM<string,StorageSource> sourcesByName = new QxM<string,StorageSource>();

        #endregion

        #region Constructors

        public StorageSourceRegistry()
        {
        }

        #endregion

        #region Public Methods

        public static StorageSource[] e()
        {
            return sources.g();
        }

        public static StorageSource t(string name)
        {
            StorageSource source = sourcesByName.N(name);
            return source;
        }

        #endregion

        /// <summary>
        /// The fallback source is kept in k but never registered, so e() omits it and t cannot
        /// return it.
        /// </summary>
        public static StorageSource k = yMB.F;
        /// <summary>
        /// The order of these registrations is the order e() returns.
        /// </summary>
        public static StorageSource o = Register(yMG.n);
        public static StorageSource d = Register(yEF.P);
        public static StorageSource Y = Register(yMQ.m);
        public static StorageSource P = Register(yMj.o);
        public static StorageSource c = Register(yEM.r);
        public static StorageSource v = Register(yEE.N);
        public static StorageSource q = Register(yMw.M);
        public static StorageSource L = Register(yEV.B);
        public static StorageSource S = Register(yEn.A);
        public static StorageSource i = Register(yMA.j);
        public static StorageSource E = Register(yMK.x);
        public static StorageSource f = Register(SharePointSoapSource.A);
        public static StorageSource U = Register(yMP.H);
        public static StorageSource n = Register(yMT.H);
        public static StorageSource T = Register(yEO.P);
        public static StorageSource b = Register(WasabiSource.g);
        public static StorageSource x = Register(yMx.e);
        public static StorageSource R = Register(yEz.v);
        public static StorageSource m = Register(yMy.F);
        public static StorageSource G = Register(yEI.P);
        public static StorageSource drw = Register(yEr.t);
        public static StorageSource A = Register(yML.i);
        public static StorageSource J = Register(yES.w);
        public static StorageSource W = Register(yEh.w);
        public static StorageSource z = Register(HdfsSource.k);
        public static StorageSource ok = Register(SecureHdfsSource.d);
    }

    internal sealed class yMB : StorageSource, yEB
    {
        /// <summary>
        /// Empty name and prefix, and every operation is a stub: Zj yields an empty map, Tl does
        /// nothing and op throws.
        /// </summary>
        private yMB() : base("", "", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return new QxM<string,string>();
        }

        public override void Tl(IDataConnection connection, OperationContext options, NamedValues properties)
        {
        }

        protected internal override IFileStore op(ynO context, ResponseHandler settings)
        {
            throw StorageErrors.J("The selected storage source is not supported!", new object[0]);
        }

        /// <summary>
        /// Satisfies yEB by returning a new CloudOAuthOperation.Ys whatever the arguments.
        /// </summary>
        public yED om(IDataConnection connection, NamedValues properties)
        {
            return new CloudOAuthOperation.Ys();
        }

        public static yMB F = new yMB();
    }

    internal sealed class WasabiSource : StorageSource
    {
        /// <summary>
        /// Unlike the other sources shown, it passes true as the third base flag.
        /// </summary>
        private WasabiSource() : base("wasabi", "wasabi://", false, false, true, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            // Parsing and store creation come from yMT, with this source's own S() value handed to
            // the parser; Tl passes yMI.x the value from ywz.dfb.a().
            return yMT.k(connectionString, S());
        }

        public override void Tl(IDataConnection connection, OperationContext options, NamedValues properties)
        {
            yMI.x(properties, connection, ywz.dfb.a());
        }

        protected internal override IFileStore op(ynO context, ResponseHandler settings)
        {
            return yMT.P(context, settings);
        }

        public static WasabiSource g = new WasabiSource();
    }

    internal sealed class SecureHdfsSource : StorageSource
    {
        private SecureHdfsSource() : base("hdfs secure", "webhdfss://", false, false, false, false)
        {
        }

        /// <summary>
        /// Both parsing and store creation go to HdfsSource.k, whose Zj selects https from a
        /// webhdfss scheme, so the two sources share one path, and Tl does nothing.
        /// </summary>
        public override QxM<string,string> Zj(string connectionString)
        {
            return HdfsSource.k.Zj(connectionString);
        }

        public override void Tl(IDataConnection connection, OperationContext options, NamedValues properties)
        {
        }

        protected internal override IFileStore op(ynO context, ResponseHandler settings)
        {
            return HdfsSource.k.op(context, settings);
        }

        public static SecureHdfsSource d = new SecureHdfsSource();
    }

    internal sealed class HdfsSource : StorageSource
    {
        private HdfsSource() : base("hdfs", "webhdfs://", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            QxM<string,string> settings = new QxM<string,string>();
            wS uri;
            bool secure;
            string host;
            string port;
            string authority;
            string baseUrl;
            QxM<string,string> result;
            try
            {
                uri = new wS(ynF.P(connectionString));
                secure = uri.H().ToLower().StartsWith("webhdfss");
                host = uri.B();
                port = TextUtil.jv(uri.S());
                authority = port.Equals("-1")
                ? host
                : (host + ":") + port;
                baseUrl = TextUtil.bq("http{0}://{1}/webhdfs/v1", new object[]
                {
(
secure
)
? "s"
: "",
authority
});
                settings.w("baseUrl", baseUrl);
                // ynF.v adds further settings, taken from uri.t(), into the same map.
                ynF.v(settings, uri.t());
                result = settings;
            }
            catch (System.Exception)
            {
                throw StorageErrors.M("The '{0}' connection string is invalid. Possible formats are: webhdfs://server:port/path or webhdfss://server:port/path", new object[]
                {
connectionString
});
            }

            return result;
        }

        public override void Tl(IDataConnection connection, OperationContext options, NamedValues properties)
        {
        }

        protected internal override IFileStore op(ynO context, ResponseHandler settings)
        {
            // Builds a SharePointFileStore over a yVS wrapper of context and settings.
            return new SharePointFileStore(new yVS(context, settings), context);
        }

        public static HdfsSource k = new HdfsSource();
    }
}
