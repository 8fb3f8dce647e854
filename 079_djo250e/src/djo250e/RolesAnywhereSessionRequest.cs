using EvdeFen.Sql;

namespace djo250e {
    internal class RolesAnywhereSessionRequest {
        private readonly string endpoint;
        private readonly string body;
        private readonly QzL headers;
        private readonly string method = "POST";

        public RolesAnywhereSessionRequest(string region, string pemBlock, Ln dateTime, int durationSeconds, string trustAnchorArn, string profileArn, string roleArn) {
            wV.w(pemBlock, "pemBlock");
            wV.H(dateTime, "datetime");
            wV.w(trustAnchorArn, "trustAnchorArn");
            wV.w(profileArn, "profileArn");
            wV.w(roleArn, "roleArn");
            this.endpoint = TextUtil.bX("https://rolesanywhere.{0}.amazonaws.com/sessions", region);
            body =
                "{\"durationSeconds\": " + durationSeconds +
                ", \"profileArn\": \"" + profileArn +
                "\", \"roleArn\": \"" + roleArn +
                "\", \"trustAnchorArn\": \"" + trustAnchorArn + "\"}";
            headers = new QzL();
            headers.e("content-type", "application/json");
            headers.e("x-amz-date", dateTime.nA(""));
            headers.e("x-amz-x509", pemBlock);
        }

        public string x() {
            return method;
        }

        public string S() {
            return this.endpoint;
        }

        public string e() {
            return this.body;
        }

        public QzL P() {
            return headers;
        }

        public string q() {
            return ywz.g(method, this.endpoint, this.body, headers);
        }
    }
}
