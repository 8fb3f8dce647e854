using EvdeFen.Sql;

namespace djo250e {
    internal class AwsCognitoSignIn {
        private readonly NamedValues properties;
        private readonly EvdeFen.Sql.IConnectionProperties connectionProperties;
        private string accessToken;
        private string expiresIn;
        private string idToken;
        private string refreshToken;
        private string awsAccessKeyId;
        private string awsSecretKey;
        private string awsSessionToken;
        private string awsExpiration;

        private static yAz SrpModulus = new yAz("FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AAAC42DAD33170D04507A33A85521ABDF1CBA64ECFB850458DBEF0A8AEA71575D060C7DB3970F85A6E1E4C7ABF5AE8CDB0933D71E8C94E04A25619DCEE3D2261AD2EE6BF12FFA06D98A0864D87602733EC86A64521F2B18177B200CBBE117577A615D6C770988C0BAD946E208E24FA074E5AB3143DB5BFCE0FD108E4B82D120A93AD2CAFFFFFFFFFFFFFFFF", 16);
        private static yAz SrpGenerator = yAz.e(2L);

        public AwsCognitoSignIn(ID connection) : this((EvdeFen.Sql.IConnectionProperties)new DataConnectionProperties(connection))
        {}

        public AwsCognitoSignIn(EvdeFen.Sql.IConnectionProperties connectionProperties) {
            this.connectionProperties = connectionProperties;
            properties = jVQ.H();
            rQ.M(properties, connectionProperties.Connection());
            string region = ywz.c(connectionProperties.GetConnectionProperty("AwsCognitoRegion"));
            properties.sY("AwsUserPoolId", connectionProperties.GetConnectionProperty("AwsUserPoolId"));
            properties.sY("AwsUserPoolClientAppId", connectionProperties.GetConnectionProperty("AwsUserPoolClientAppId"));
            properties.sY("AwsUserPoolClientAppSecret", connectionProperties.GetConnectionProperty("AwsUserPoolClientAppSecret"));
            properties.sY("AwsIdentityPoolId", connectionProperties.GetConnectionProperty("AwsIdentityPoolId"));
            properties.sY("user", connectionProperties.GetConnectionProperty("user"));
            properties.sY("password", connectionProperties.GetConnectionProperty("password"));
            properties.sY("CognitoResolvedRegion", region);
            properties.sY("authscheme", connectionProperties.GetConnectionProperty("authscheme"));
            string userPoolId = properties.po("AwsUserPoolId");
            string[] userPoolIdParts = TextUtil.Ea(userPoolId, true, "_");

            if (userPoolIdParts.Length < 2) {
                throw yw.N(new ErrorRecord.Builder()
                    .WithMessage("User Pool Id must match the following format region_id, for example us-east-1_00000000")
                    .WithCode(327683)
                    .BuildDefaults());
            }
            properties.sY("UserPoolIdWithoutRegion", userPoolIdParts[1]);
            properties.sY("FormattedUserPoolId", TextUtil.bq("cognito-idp.{0}/{1}", new string[]{
                ywz.R(region), userPoolId
            }));
            string clientSecret = properties.po("AwsUserPoolClientAppSecret");

            if (!TextUtil.jY(clientSecret)) {
                properties.sY("SecretHashBase64Encoded", TextUtil.hp(rQ.Kq("HmacSHA256", TextUtil.bO(clientSecret, "utf-8"), TextUtil.bO(properties.po("user") + properties.po("AwsUserPoolClientAppId"), "utf-8"))));
            }
        }

        public void i() {
            string password = properties.po("password");
            string response = TextUtil.au(properties.po("authscheme"), "AwsCognitoSrp") ? this.AuthenticateWithSrp() : this.InitiateAuth("USER_PASSWORD_AUTH", password);
            ParseAuthenticationResult(null, response);
        }

        public void M() {
            i();
            QL call = CreateRequest("AWSCognitoIdentityService.GetCredentialsForIdentity");
            call.M("{\"IdentityId\": \"" + GetIdentityId() + "\",\"Logins\":{\"" + properties.po("FormattedUserPoolId") + "\":\"" + idToken + "\"}}");
            string response = new QE().c(call);

            try {
                jy json = ParseJson(response);
                json.Eb("/json/Credentials/AccessKeyId");
                awsAccessKeyId = json.T();
                json.Eb("/json/Credentials/SecretKey");
                awsSecretKey = json.T();
                json.Eb("/json/Credentials/SessionToken");
                awsSessionToken = json.T();
                json.Eb("/json/Credentials/Expiration");
                awsExpiration = json.T();
            } catch (Lny ex) {
                throw yw.N(ex, ErrorSource.DATA_SOURCE);
            }
        }

        public void k() {
            string storedRefreshToken = GetPersistedRefreshToken();
            KG request = new KG();
            request.d("/json/AuthFlow", "REFRESH_TOKEN_AUTH", Gh.c);
            request.d("/json/AuthParameters/REFRESH_TOKEN", storedRefreshToken, Gh.c);

            if (!TextUtil.jY(properties.po("AwsUserPoolClientAppSecret"))) {
                request.d("/json/AuthParameters/SECRET_HASH", properties.po("SecretHashBase64Encoded"), Gh.c);
            }
            request.d("/json/ClientId", properties.po("AwsUserPoolClientAppId"), Gh.c);
            QL call = CreateRequest("AWSCognitoIdentityProviderService.InitiateAuth");
            call.M(request.ToString());
            ParseAuthenticationResult(storedRefreshToken, new QE().c(call));
        }

        private void ParseAuthenticationResult(string previousRefreshToken, string response) {
            try {
                jy json = ParseJson(response);
                json.Eb("/json/AuthenticationResult/AccessToken");
                accessToken = json.T();
                json.Eb("/json/AuthenticationResult/ExpiresIn");
                expiresIn = json.T();
                json.Eb("/json/AuthenticationResult/IdToken");
                idToken = json.T();

                if (json.Ep("/json/AuthenticationResult/RefreshToken")) {
                    json.Eb("/json/AuthenticationResult/RefreshToken");
                    refreshToken = json.T();
                } else if (!TextUtil.jY(previousRefreshToken)) {
                    refreshToken = previousRefreshToken;
                }
            } catch (Lny ex) {
                throw yw.N(ex, ErrorSource.DATA_SOURCE);
            }
        }

        private string InitiateAuth(string authFlow, string credential) {
            KG request = new KG();
            request.d("/json/AuthFlow", authFlow, Gh.c);
            request.d("/json/AuthParameters/USERNAME", properties.po("user"), Gh.c);

            if (TextUtil.au(authFlow, "USER_PASSWORD_AUTH")) {
                request.d("/json/AuthParameters/PASSWORD", credential, Gh.c);
            } else if (TextUtil.au(authFlow, "USER_SRP_AUTH")) {
                request.d("/json/AuthParameters/SRP_A", credential, Gh.c);
            }

            if (!TextUtil.jY(properties.po("AwsUserPoolClientAppSecret"))) {
                request.d("/json/AuthParameters/SECRET_HASH", properties.po("SecretHashBase64Encoded"), Gh.c);
            }
            request.d("/json/ClientId", properties.po("AwsUserPoolClientAppId"), Gh.c);
            QL call = CreateRequest("AWSCognitoIdentityProviderService.InitiateAuth");
            call.M(request.ToString());
            return new QE().c(call);
        }

        private string AuthenticateWithSrp() {
            int secretLength = 128;
            yAz clientSecret = new yAz(1, rQ.jN(secretLength)).d(SrpModulus);
            yAz clientPublic = SrpGenerator.v(clientSecret, SrpModulus);

            if (clientPublic.d(SrpModulus).Equals(yAz.deh)) {
                throw yw.N(new ErrorRecord.Builder().WithMessage("A % N cannot be zero").BuildDefaults());
            }
            string challenge = this.InitiateAuth("USER_SRP_AUTH", clientPublic.uI(16));
            this.ParseSrpChallenge(challenge);
            string timestamp = Ln.d().nA("ddd MMM d HH:mm:ss UTC yyyy");
            string secretBlock = properties.po("SecretBlock");
            byte[] authenticationKey = ComputePasswordAuthenticationKey(clientSecret, clientPublic);
            byte[] signature = rQ.Kq("HmacSHA256", authenticationKey, TextUtil.fN(new byte[][]{
                TextUtil.bO(properties.po("UserPoolIdWithoutRegion"), "utf-8"),
                TextUtil.bO(properties.po("UserIdForSrp"), "utf-8"),
                TextUtil.hm(secretBlock),
                TextUtil.bO(timestamp, "utf-8")
            }));
            KG response = new KG();
            response.d("/json/ClientId", properties.po("AwsUserPoolClientAppId"), Gh.c);
            response.d("/json/ChallengeName", "PASSWORD_VERIFIER", Gh.c);
            response.d("/json/ChallengeResponses/PASSWORD_CLAIM_SECRET_BLOCK", secretBlock, Gh.c);
            response.d("/json/ChallengeResponses/PASSWORD_CLAIM_SIGNATURE", TextUtil.hp(signature), Gh.c);
            response.d("/json/ChallengeResponses/TIMESTAMP", timestamp, Gh.c);
            response.d("/json/ChallengeResponses/USERNAME", properties.po("Username"), Gh.c);

            if (!TextUtil.jY(properties.po("SecretHashBase64Encoded"))) {
                response.d("/json/ChallengeResponses/SECRET_HASH", properties.po("SecretHashBase64Encoded"), Gh.c);
            }
            QL call = CreateRequest("AWSCognitoIdentityProviderService.RespondToAuthChallenge");
            call.M(response.ToString());
            return new QE().c(call);
        }

        private void ParseSrpChallenge(string challenge) {
            try {
                jy json = ParseJson(challenge);
                json.Eb("/json/ChallengeParameters/SALT");
                properties.sY("SaltHex", json.T());
                json.Eb("/json/ChallengeParameters/SECRET_BLOCK");
                properties.sY("SecretBlock", json.T());
                json.Eb("/json/ChallengeParameters/SRP_B");
                properties.sY("SRP_B", json.T());
                yAz serverPublic = new yAz(properties.po("SRP_B"), 16);

                if (serverPublic.d(SrpModulus).Equals(yAz.deh)) {
                    throw yw.N(new ErrorRecord.Builder().WithMessage("SRP error, B % N cannot be zero").BuildDefaults());
                }
                json.Eb("/json/ChallengeParameters/USER_ID_FOR_SRP");
                properties.sY("UserIdForSrp", json.T());
                json.Eb("/json/ChallengeParameters/USERNAME");
                properties.sY("Username", json.T());
            } catch (Lny ex) {
                throw yw.N(ex, ErrorSource.DATA_SOURCE);
            }
        }

        private string GetIdentityId() {
            try {
                QL call = CreateRequest("AWSCognitoIdentityService.GetId");
                call.M("{\"IdentityPoolId\": \"" + properties.po("AwsIdentityPoolId") + "\",\"Logins\":{\"" + properties.po("FormattedUserPoolId") + "\":\"" + idToken + "\"}}");
                string response = new QE().c(call);
                jy json = ParseJson(response);
                json.Eb("/json/IdentityId");
                return json.T();
            } catch (System.Exception ex) {
                throw yw.N(ex, ErrorSource.DATA_SOURCE);
            }
        }

        private byte[] ComputePasswordAuthenticationKey(yAz clientSecret, yAz clientPublic) {
            yAz serverPublic = new yAz(properties.po("SRP_B"), 16);
            byte[] scrambleHash = rQ.Mr("SHA256", TextUtil.fN(new byte[][]{
                clientPublic.t(),
                serverPublic.t()
            }));
            yAz scramble = new yAz(1, scrambleHash);

            if (scramble.Equals(yAz.deh)) {
                throw yw.N(new ErrorRecord.Builder().WithMessage("Hash of A and B cannot be zero").BuildDefaults());
            }
            byte[] userHash = rQ.Mr("SHA256", TextUtil.bO(properties.po("UserPoolIdWithoutRegion") + properties.po("UserIdForSrp") + ":" + properties.po("password"), "utf-8"));
            yAz salt = new yAz(properties.po("SaltHex"), 16);
            byte[] passwordHash = rQ.Mr("SHA256", TextUtil.fN(new byte[][]{
                salt.t(),
                userHash
            }));
            yAz passwordValue = new yAz(1, passwordHash);
            byte[] multiplierHash = rQ.Mr("SHA256", TextUtil.fN(new byte[][]{
                SrpModulus.t(),
                SrpGenerator.t()
            }));
            yAz multiplier = new yAz(1, multiplierHash);
            yAz sessionSecret = serverPublic.S(multiplier.t(SrpGenerator.v(passwordValue, SrpModulus))).v(clientSecret.u(scramble.t(passwordValue)), SrpModulus).d(SrpModulus);
            return DeriveKey(scramble.t(), sessionSecret.t());
        }

        private byte[] DeriveKey(byte[] salt, byte[] keyMaterial) {
            int keyLength = 16;
            byte[] pseudoRandomKey = rQ.Kq("HmacSHA256", salt, keyMaterial);
            byte[] key = new byte[keyLength];
            byte[] block = new byte[0];
            int written = 0;
            byte counter = 1;

            while (written < keyLength) {
                block = rQ.Kq("HmacSHA256", pseudoRandomKey, TextUtil.fN(new byte[][]{
                    block,
                    TextUtil.bO("Caldera Derived Key", "utf-8"),
                    new byte[]{
                        counter
                    }
                }));

                for (int index = 0; index < block.Length && written < keyLength; index++) {
                    key[written] = block[index];
                    written++;
                }
                counter++;
            }
            return key;
        }

        private jy ParseJson(string text) {
            jy json = new jy();
            json.R(true);
            json.PQ("StringProcessingOptions=3");
            json.i(text);
            json.e();
            return json;
        }

        private string GetPersistedRefreshToken() {
            string persisted = connectionProperties.GetConnectionProperty("_persist_credentialstoken");

            if (persisted.Length > 0) {
                foreach (string entry in TextUtil.Ef(persisted, true, ';')) {
                    string name = QzS.v(entry, 0, entry.IndexOf('='));
                    string value = QzS.i(entry, entry.IndexOf('=') + 1);

                    if (TextUtil.au(name, "_refreshToken")) {
                        return value;
                    }
                }
            }
            return "";
        }

        private QL CreateRequest(string target) {
            Qz request = new Qz(properties, connectionProperties.Connection().GetLogger());
            request.Vs("application/x-amz-json-1.1");
            string region = properties.po("CognitoResolvedRegion");

            if (TextUtil.au(target, "AWSCognitoIdentityService.GetId") || TextUtil.au(target, "AWSCognitoIdentityService.GetCredentialsForIdentity")) {
                request.VR(null);
                request.Rj(TextUtil.bq("https://cognito-identity.{0}/", new string[]{
                    ywz.R(region)
                }));
            } else {
                request.Rj(TextUtil.bq("https://cognito-idp.{0}/", new string[]{
                    ywz.R(region)
                }));
            }

            if (!TextUtil.jY(target)) {
                request.B("x-amz-target", target);
            }
            return new QL(request);
        }

        public string v() {
            return awsAccessKeyId;
        }

        public string e() {
            return awsSecretKey;
        }

        public string N() {
            return awsSessionToken;
        }

        public string q() {
            return awsExpiration;
        }

        public string a() {
            return accessToken;
        }

        public string ij() {
            return expiresIn;
        }

        public string ii() {
            return idToken;
        }

        public string iM() {
            return refreshToken;
        }
    }
}
