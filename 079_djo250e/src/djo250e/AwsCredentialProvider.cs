using EvdeFen.Sql;

namespace djo250e {
    internal abstract class AwsCredentialProvider {
        private string stsAction;
        protected internal string t;
        protected internal string dfd;
        protected internal string I;
        protected internal string g;
        protected internal Qz dfe;
        protected internal string c;
        protected internal Ln dff;

        public abstract void sW(ID connection, NamedValues properties);

        public void H(ID connection, NamedValues properties) {
            NamedValues defaults = jVQ.H();
            TextUtil.EO(defaults, ywO.P, ywO.m);
            dfe = new Qz(properties, connection.GetLogger());
            dfe.Vn("application/xml");
            dfe.Vs("application/x-www-form-urlencoded; charset=utf-8");
            dfe.Vf(defaults);
            x(dfe);
            c = TextUtil.aT(e(properties), "");
            dfe.Rj(w(properties, c));
            dff = Ln.d();
            dfe.B("x-amz-date", dff.nA(""));
        }

        public void x(Qz request) {
            request.VU(true);
            request.Vm(true);
            request.jk().Add("AccessKeyId");
            request.jk().Add("SecretAccessKey");
            request.jk().Add("SessionToken");
        }

        public string x(Qz request, string method, string body, jjh<string> parameters, bool parseCredentials) {
            QL call = null;
            string response;

            try {
                call = new QL(request);

                if (!TextUtil.jY(body)) {
                    call.M(body);
                }

                if (parameters != null) {
                    for (int index = 0; index < parameters.Yn(); index += 2) {
                        string name = parameters.oV(index);
                        string value = parameters.oV(index + 1);

                        if (!TextUtil.jY(value)) {
                            call.w(name, value);
                        }
                    }
                }
                response = new QE().P(call, TextUtil.aT(method, "POST"));

                if (parseCredentials) {
                    ParseCredentials(response);
                }
            } finally {
                if (call != null) {
                    call.g();
                }
            }
            return response;
        }

        private void ParseCredentials(string response) {
            string path;

            if (TextUtil.jY(stsAction)) {
                jy json = new jy();
                json.R(true);
                json.i(response);
                json.e();
                path = "/json/";

                if (json.Ep(path + "Code") && json.Ep(path + "Message")) {
                    string code = ReadValue(json, path + "Code", null);
                    string message = ReadValue(json, path + "Message", null);
                    throw yw.N(new ErrorRecord.Builder().WithMessage(message).WithProperty("exception.code", code).BuildDefaults());
                }
                t = ReadValue(json, path + "AccessKeyId", "Unable to retrieve the AccessKeyID.");
                dfd = ReadValue(json, path + "SecretAccessKey", "Unable to retrieve the SecretAccessKey.");
                g = ReadValue(json, path + "Expiration", "Unable to retrieve the Expiration time.");
                this.I = TextUtil.aT(ReadValue(json, path + "SessionToken", null), ReadValue(json, path + "Token", null));

                if (TextUtil.jY(this.I)) {
                    throw ywn.sW("Unable to retrieve the SessionToken.", new object[0]);
                }
            } else {
                xQT xml = new xQT();
                xml.P(true);
                xml.jO(response);
                path = "/" + stsAction + "Response/" + stsAction + "Result/Credentials/";
                t = ReadValue(xml, path + "AccessKeyId", "Unable to retrieve the AccessKeyID.");
                dfd = ReadValue(xml, path + "SecretAccessKey", "Unable to retrieve the SecretAccessKey.");
                this.I = ReadValue(xml, path + "SessionToken", "Unable to retrieve the SessionToken.");
                g = ReadValue(xml, path + "Expiration", "Unable to retrieve the Expiration time.");
            }
        }

        private static string ReadValue(object document, string path, string errorMessage) {
            if (document is xQT) {
                xQT xml = (xQT) document;

                if (xml.jN(path)) {
                    xml.jH(path);
                    return TextUtil.JO(xml.WF(), true);
                }
            } else if (document is jy) {
                jy json = (jy) document;

                if (json.Ep(path)) {
                    json.Eb(path);
                    return TextUtil.JO(json.T(), true);
                }
            }

            if (!TextUtil.jY(errorMessage)) {
                throw yw.N(new ErrorRecord.Builder().WithMessage(errorMessage).BuildDefaults());
            }
            return "";
        }

        public static string e(NamedValues properties) {
            string region = properties.po("Region");

            if (TextUtil.jY(ywz.B(region))) {
                region = ywz.c(region);
            }
            return region;
        }

        public static string w(NamedValues properties, string region) {
            return TextUtil.aT(properties.po("STSEndpointOverride"), "https://sts." + ywz.R(region) + "/");
        }

        public static string P(NamedValues properties) {
            return TextUtil.aT(properties.po("_role_session_name"), "EvdeFen_" + TextUtil.q());
        }

        public void q(string action) {
            stsAction = action;
        }

        public string y() {
            return t;
        }

        public string L() {
            return dfd;
        }

        public string x() {
            return this.I;
        }

        public string w() {
            return g;
        }
    }
}
