using EvdeFen.Sql;

namespace djo250e {
    internal class RolesAnywhereSignIn {

        private RolesAnywhereSignIn() { }

        public static yPK g(ID connection, yPL args) {
            wV.H(connection, "connection");
            wV.H(args, "args");
            RolesAnywhereSessionRequest session = k(args);
            Qz request = rQ.jw(connection);
            request.Rj(session.S());
            QzQ headers = TextUtil.ro(session.P());

            while (headers.Uh()) {
                string name = (string) headers.UG();
                string value = (string) session.P().x(name);

                if (TextUtil.au(name, "Content-Type")) {
                    request.Vs(value);
                } else {
                    request.B(name, value);
                }
            }
            QL call = new QL(request);
            call.M(session.e());
            string response = new QE().P(call, session.x());
            return yPK.i(response);
        }

        public static RolesAnywhereSessionRequest k(yPL args) {
            wV.H(args, "args");
            LEA certificate = new LEA();
            certificate.sK(99, args.P(), args.k(), "*");
            string certificateText = TextUtil.rN(certificate.Nr());
            string serialNumber = TextUtil.hf(certificate.Nx());
            string pemBody = ExtractPemBody(certificateText, "CERTIFICATE");
            RolesAnywhereSessionRequest session = new RolesAnywhereSessionRequest(args.g(), pemBody, args.w(), args.e(), args.t(), args.L(), args.a());
            string requestHash = session.q();
            string date = args.w().nA("yyyyMMdd");
            string credentialScope = date + "/" + TextUtil.Hp("{0}/rolesanywhere/aws4_request", false, new object[] { args.g() });
            certificate.sK(99, args.F(), args.M(), "*");
            string keyAlgorithm = certificate.NU();
            string algorithm;

            if (TextUtil.Es(keyAlgorithm, "RSA", true)) {
                algorithm = "RSA";
            } else if (TextUtil.Es(keyAlgorithm, "ECDSA", true)) {
                algorithm = "ECDSA";
            } else {
                throw yw.N(new ErrorRecord(ErrorSource.CORE, 0, "Unsupported signature algorithm: " + keyAlgorithm));
            }
            string signingAlgorithm = TextUtil.Hp("AWS4-X509-{0}-SHA256", false, new object[] { algorithm });
            string stringToSign = TextUtil.Hp("{0}\n{1}\n{2}\n{3}", false, new object[] {
                signingAlgorithm, args.w().nA(""), credentialScope, requestHash
            });
            string signature = Sign(algorithm, certificate.O(), stringToSign);
            string authorization = TextUtil.Hp("{0} Credential={1}/{2}, SignedHeaders={3}, Signature={4}", false, new object[] {
                signingAlgorithm, serialNumber, credentialScope, "content-type;host;x-amz-date;x-amz-x509", signature
            });
            session.P().e("Authorization", authorization);
            return session;
        }

        private static string ExtractPemBody(string pem, string label) {
            string beginMarker = "-----BEGIN " + label + "-----";
            string endMarker = "-----END " + label + "-----";
            string[] lines = System.Text.RegularExpressions.Regex.Split(pem, "\r?\n");

            for (int index = 0; index < lines.Length; index++) {
                lines[index] = lines[index].Trim();
            }
            TextBuilder body = new TextBuilder();
            int beginIndex = -1;
            int endIndex = -1;

            for (int index = 0; index < lines.Length; index++) {
                if (TextUtil.aM(lines[index], beginMarker)) {
                    beginIndex = index;
                    lines[index] = lines[index].Substring(beginMarker.Length);
                }

                if (TextUtil.ai(lines[index], endMarker)) {
                    endIndex = index;
                    lines[index] = lines[index].Substring(0, lines[index].Length - endMarker.Length);
                    break;
                }
            }

            if (beginIndex == -1) {
                throw yw.N(new ErrorRecord(ErrorSource.CORE, 327685, "PEM data does not start with expected begin marker: " + beginMarker));
            }

            if (endIndex == -1) {
                throw yw.N(new ErrorRecord(ErrorSource.CORE, 327685, "PEM data does not end with expected end marker: " + endMarker));
            }

            for (int index = beginIndex; index <= endIndex; index++) {
                body.mE(lines[index]);
            }
            return body.ToString();
        }

        private static string Sign(string algorithm, string privateKey, string data) {
            string signature;

            if (algorithm.Equals("ECDSA")) {
                LEB ecdsa = new LEB();
                ecdsa.SD(privateKey);
                ecdsa.Sv("ECDSASignatureFormat=1");
                ecdsa.u(data);
                ecdsa.Sh(true);
                ecdsa.lZW(2);
                ecdsa.Ue();
                signature = TextUtil.rN(ecdsa.iZ()).ToLower();
            } else {
                xAy rsa = new xAy();
                rsa.F(privateKey);
                rsa.O(data);
                rsa.jF(true);
                rsa.EGf(2);
                rsa.cR();
                signature = TextUtil.rN(rsa.HB()).ToLower();
            }
            return signature;
        }
    }
}
