namespace djo250e
{
    using System;
    using EvdeFen.Sql;
    using djo250e;

    internal sealed class yMu : yEC
    {
        private yMu() : base("sharepoint soap", "sp://", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return ynF.L(this, connectionString);
        }

        public override void Tl(IDataConnection connection, QOP options, QnF properties)
        {
            bool usesSso;
            bool skip = !wI.jY(properties.po("StorageBaseURL")) || wI.jY(connection.GetConnectionProperty("SharepointUrl"));
            if (!skip)
            {
                properties.sY("StorageBaseURL", connection.GetConnectionProperty("SharepointUrl"));
            }

            skip = !wI.jY(properties.po("sharepointedition")) || wI.jY(connection.GetConnectionProperty("sharepointedition"));
            if (!skip)
            {
                properties.sY("sharepointedition", connection.GetConnectionProperty("sharepointedition"));
            }

            skip = !wI.jY(properties.po("StorageBaseURL")) && !wI.jY(properties.po("user")) && !wI.jY(properties.po("password"));
            if (!skip)
            {
                throw ynV.M("StorageBaseURL, User and Password are required to connect to Sharepoint SOAP service.", new object[0]);
            }

            usesSso = (wI.au(properties.po(""), "OKTA") || wI.au(properties.po(""), "ADFS")) || wI.au(properties.po(""), "OneLogin") || wI.au(properties.po(""), "PingFederate");
            skip = !usesSso;
            if (!skip)
            {
                skip = wI.jY(connection.GetConnectionProperty("SSOProperties"));
                if (!skip)
                {
                    yuC.w(connection, properties);
                }

                properties.sY("SiteURL", properties.po("StorageBaseURL"));
                properties.sY("UseSSO", "true");
                properties.sY("Edition", "SharepointOnline");
                properties.sY("SSODomain", wI.aT(properties.po("SSODomain"), properties.po("Domain")));
                yBy.B(options, properties, (ID)(object)connection);
            }

            yMI.L(properties, "https://subdomain.sharepoint.com");
        }

        protected internal override yVh op(ynO context, ynr settings)
        {
            return new yFw(new ynu(context, settings), context);
        }

        public static yMu A = new yMu();
    }

    internal class yMC
    {
        #region Methods

        private static yEC Register(yEC source)
        {
            sources.Add(source);
            sourcesByName.w(source.x(), source);
            var registered = source;
            return registered;
        }

        #endregion

        #region Fields

        private static jjh<yEC> sources = new jjh<yEC>();
        private static QxM<string,yEC> sourcesByName = new QxM<string,yEC>();

        #endregion

        #region Constructors

        public yMC()
        {
        }

        #endregion

        #region Public Methods

        public static yEC[] e()
        {
            return sources.g();
        }

        public static yEC t(string name)
        {
            yEC source = sourcesByName.N(name);
            return source;
        }

        #endregion

        public static yEC k = yMB.F;
        public static yEC o = Register(yMG.n);
        public static yEC d = Register(yEF.P);
        public static yEC Y = Register(yMQ.m);
        public static yEC P = Register(yMj.o);
        public static yEC c = Register(yEM.r);
        public static yEC v = Register(yEE.N);
        public static yEC q = Register(yMw.M);
        public static yEC L = Register(yEV.B);
        public static yEC S = Register(yEn.A);
        public static yEC i = Register(yMA.j);
        public static yEC E = Register(yMK.x);
        public static yEC f = Register(yMu.A);
        public static yEC U = Register(yMP.H);
        public static yEC n = Register(yMT.H);
        public static yEC T = Register(yEO.P);
        public static yEC b = Register(yMh.g);
        public static yEC x = Register(yMx.e);
        public static yEC R = Register(yEz.v);
        public static yEC m = Register(yMy.F);
        public static yEC G = Register(yEI.P);
        public static yEC drw = Register(yEr.t);
        public static yEC A = Register(yML.i);
        public static yEC J = Register(yES.w);
        public static yEC W = Register(yEh.w);
        public static yEC z = Register(yMD.k);
        public static yEC ok = Register(yMS.d);
    }

    internal sealed class yMB : yEC, yEB
    {
        private yMB() : base("", "", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return new QxM<string,string>();
        }

        public override void Tl(IDataConnection connection, QOP options, QnF properties)
        {
        }

        protected internal override yVh op(ynO context, ynr settings)
        {
            throw ynV.J("The selected storage source is not supported!", new object[0]);
        }

        public yED om(IDataConnection connection, QnF properties)
        {
            return new yMr.Ys();
        }

        public static yMB F = new yMB();
    }

    internal sealed class yMh : yEC
    {
        private yMh() : base("wasabi", "wasabi://", false, false, true, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return yMT.k(connectionString, S());
        }

        public override void Tl(IDataConnection connection, QOP options, QnF properties)
        {
            yMI.x(properties, connection, ywz.dfb.a());
        }

        protected internal override yVh op(ynO context, ynr settings)
        {
            return yMT.P(context, settings);
        }

        public static yMh g = new yMh();
    }

    internal sealed class yMS : yEC
    {
        private yMS() : base("hdfs secure", "webhdfss://", false, false, false, false)
        {
        }

        public override QxM<string,string> Zj(string connectionString)
        {
            return yMD.k.Zj(connectionString);
        }

        public override void Tl(IDataConnection connection, QOP options, QnF properties)
        {
        }

        protected internal override yVh op(ynO context, ynr settings)
        {
            return yMD.k.op(context, settings);
        }

        public static yMS d = new yMS();
    }

    internal sealed class yMD : yEC
    {
        private yMD() : base("hdfs", "webhdfs://", false, false, false, false)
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
                port = wI.jv(uri.S());
                authority = port.Equals("-1")
                ? host
                : (host + ":") + port;
                baseUrl = wI.bq("http{0}://{1}/webhdfs/v1", new object[]
                {
(
secure
)
? "s"
: "",
authority
});
                settings.w("baseUrl", baseUrl);
                ynF.v(settings, uri.t());
                result = settings;
            }
            catch (System.Exception)
            {
                throw ynV.M("The '{0}' connection string is invalid. Possible formats are: webhdfs://server:port/path or webhdfss://server:port/path", new object[]
                {
connectionString
});
            }

            return result;
        }

        public override void Tl(IDataConnection connection, QOP options, QnF properties)
        {
        }

        protected internal override yVh op(ynO context, ynr settings)
        {
            return new yFw(new yVS(context, settings), context);
        }

        public static yMD k = new yMD();
    }
}
