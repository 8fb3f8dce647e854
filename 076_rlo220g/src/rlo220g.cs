using System;
using EvdeFen.Sql;
using EvdeFen.Sql.Schema;
using EvdeFen.Sql.Expressions;
using System.IO;
using EvdeFen.Sql.Platform;



namespace rlo220g
{
    /// <summary>
    /// Holds English-to-Japanese message pairs and serves them through the IMessageTranslator
    /// interface; callers go through the static T and E helpers, which always pass the shared
    /// instance Y.
    /// </summary>
    internal class MessageTranslator : IMessageTranslator
    {
        /// <summary>
        /// Shared instance built once by the static constructor, so the translation table is filled
        /// a single time for the whole process.
        /// </summary>
        public static MessageTranslator Y;

        static MessageTranslator()
        {
            Y = new MessageTranslator();
        }

        /// <summary>
        /// Keyed by the exact English message text, including punctuation and any {0} placeholder,
        /// so a lookup only hits when the caller's text matches a key character for character.
        /// </summary>
        private PZl<string, string> translations = null;

        protected internal MessageTranslator()
        {
            this.translations = new PZl<string, string>();
            // Each key must be written exactly as the callers' message strings, such as the texts
            // JwtBuilder passes to E, or the lookup in Op finds nothing and the English text is
            // used.
            this.translations.j("Timeout. Please try again.", "タイムアウトしました。再度試してください。");
            this.translations.j("The verifier property must be set before calling this method.", "このメソッドを呼び出す前にVerifierプロパティを設定する必要があります。");
            this.translations.j("Unknown signature method.", "不明な署名方法。");
            this.translations.j("Cryptographic packages not available, unable to compute HMAC.", "暗号パッケージは利用不可能です。HMACを計算できません。。");
            this.translations.j("oauth signature must be specified.", "oauth_signatureを指定する必要があります。");
            this.translations.j("Unable to set the oauth signature.", "oauth_signatureを設定できません。");
            this.translations.j("No access token URL specified.", "アクセストークンURLは指定されていません。");
            this.translations.j("No client Id specified in ClientId property.", "ClientIdプロパティにクライアントIDは指定されていません。");
            this.translations.j("No client secret specified in ClientSecret property.", "ClientSecretプロパティにクライアントコードは指定されていません。");
            this.translations.j("Invalid authorization grant type.", "無効な承認許可タイプ。");
            this.translations.j("RefreshToken is required to refresh the access token.", "アクセストークンを更新するにはRefreshTokenが必要です。");
            this.translations.j("No request token URL specified.", "リクエストトークンURLは指定されていません。");
            this.translations.j("No authorization URL specified.", "承認URLは指定されていません。");
            this.translations.j("No token specified in Token property.", "Tokenプロパティにトークンは指定されていません。");
            this.translations.j("Invalid URL.", "無効なURL。");
            this.translations.j("Invalid CallbackURL '{0}'. Protocol scheme must be specified.", "無効なCallbackURL '{0}'。プロトコルスキームを指定する必要があります。");
            this.translations.j("Unknown JWT signature algorithm.", "不明なJWT署名アルゴリズム。");
            this.translations.j("The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.", "OAuth JWT Issuer、OAuth JWT Scope、OAuth JWT Audienceプロパティを指定する必要があります。");
            this.translations.j("The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.", "OAuth JWT Store Path、OAuth JWT Store Password、OAuth JWT Scopeプロパティを指定する必要があります。");
            this.translations.j("Invalid URL.", "無効なURL。");
            this.translations.j("The RSA-SHA1 oauth signature must be specified.", "RSA-SHA1 oauth_signatureを指定する必要があります。");
            this.translations.j("Unable to set the oauth signature.", "OAuth署名を設定できません。");
            this.translations.j("No AuthorizationCode specified.", "No AuthorizationCode specified.");
            this.translations.j("Unable to launch a browser to complete the OAuth process. Please see documentation for using Headless OAuth.", "The DISPLAY environment is need for OAuth process.");
            this.translations.j("Invalid URL. URL: {0}", "Invalid URL. URL: {0}");
        }

        /// <summary>
        /// Returns either the stored translation or the message unchanged; it never returns null of
        /// its own accord, since result starts as the given message.
        /// </summary>
        public string Op(string language, string message)
        {
            string result = message;
            string translated, output;
            // A translation is looked up only for the language LocalizedMessages.atr. For any other language, or
            // when no translation is found, the English message is returned as given.
            bool skip = !language.Equals(LocalizedMessages.atr);
            if (!skip)
            {
                // The lookup uses the untranslated message as the key, so placeholders such as {0}
                // must be present in both key and value for later formatting to fill them.
                translated = this.translations.S(message);
                // If xa.hw holds for the lookup result, skip stays true and the English message is
                // kept.
                skip = xa.hw(translated);
                if (!skip)
                {
                    result = translated;
                }
            }

            output = result;
            return output;
        }

        /// <summary>
        /// Formats and localizes a message through LocalizedMessages.C with the shared translator;
        /// args fill the {0}-style placeholders.
        /// </summary>
        public static string T(string message, params object[] args)
        {
            return LocalizedMessages.C(MessageTranslator.Y, message, args);
        }

        /// <summary>
        /// Builds, but does not throw, a Tn for the given category; callers write throw
        /// MessageTranslator.E(...), as JwtBuilder and PkceBuilder's callers do.
        /// </summary>
        public static Tn E(string category, string message, params object[] args)
        {
            return LocalizedMessages.W(MessageTranslator.Y, category, message, args);
        }
    }

    /// <summary>
    /// Builds a signed JWT in the standard compact form header.payload.signature from one
    /// JwtSettings; the private constructor means callers use the static x, which makes a fresh
    /// builder per token.
    /// </summary>
    internal class JwtBuilder
    {
        private JwtBuilder(JwtSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Single entry point: wraps the settings and returns the finished token, or lets the Tn
        /// from CreateToken or BuildPayload propagate when settings are incomplete.
        /// </summary>
        public static string x(JwtSettings settings)
        {
            JwtBuilder builder = new JwtBuilder(settings);
            string token = builder.CreateToken();
            return token;
        }

        /// <summary>
        /// Signs the already encoded header.payload text with the certificate described by type,
        /// path, password and subject; the settings are passed through to TSa.A and the data,
        /// converted by xa.rF, to TSa.P, and the byte array from TSa.N is returned as the
        /// signature.
        /// </summary>
        private byte[] Sign(string data, int certType, string certPath, string certPassword, string certSubject)
        {
            byte[] signature = null;
            TSa signer = new TSa((TSF)null, new object());
            // The argument 2 is passed as given; its meaning lies with TSa.
            signer.x(2);
            signer.A(certType, certPath, certPassword, certSubject);
            signer.P(xa.rF(data));
            signer.S();
            signature = signer.N();
            byte[] result = signature;
            return result;
        }

        /// <summary>
        /// Writes typ and alg first, then every extra header entry from settings.jZ() in the order
        /// its KeyWalker yields keys; AddClaim drops entries whose value is null.
        /// </summary>
        private string BuildHeader()
        {
            TextBuilder json = new TextBuilder();
            this.OpenObject(json);
            this.AddClaim(json, "typ", (object)"JWT");
            this.AddClaim(json, "alg", (object)this.settings.tS());
            ObjectMap extraHeaders = this.settings.jZ();
            KeyWalker keys = extraHeaders.o();
            while (keys.tV())
            {
                string key = keys.tt().ToString();
                this.AddClaim(json, key, extraHeaders.E(key));
            }

            string result;
            this.CloseObject(json);
            result = json.ToString();
            return result;
        }

        /// <summary>
        /// Builds the claim set: scope and aud only when present, then iss, iat, exp, sub, then any
        /// extra claims from settings.jA().
        /// </summary>
        private string BuildPayload()
        {
            TextBuilder json = new TextBuilder();
            this.OpenObject(json);
            // Token lifetime in seconds, added to the current time to get the exp claim.
            int lifetime = this.settings.to();
            System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            System.DateTime now = System.DateTime.Now.ToUniversalTime();
            // Whole seconds since the Unix epoch in UTC; the cast truncates fractions, so
            // 1700000000.9 becomes 1700000000.
            long seconds = (long)now.Subtract(epoch).TotalSeconds;
            long issuedAt, expiration;
            ObjectMap extraClaims;
            KeyWalker keys;
            string key, result;
            // Only the issuer is tested here even though the message names three properties; scope
            // and aud are simply left out when xa.hw holds for them.
            bool condition = !xa.hw(this.settings.jG());
            if (!condition)
            {
                throw MessageTranslator.E("OAuthException", "The OAuth JWT Issuer, OAuth JWT Scope, OAuth JWT Audience properties must be specified.");
            }

            condition = xa.hw(this.settings.tm());
            if (!condition)
            {
                this.AddClaim(json, "scope", (object)this.settings.tm());
            }

            condition = xa.hw(this.settings.tj());
            if (!condition)
            {
                this.AddClaim(json, "aud", (object)this.settings.tj());
            }

            issuedAt = seconds;
            // With seconds 1700000000 and lifetime 3600, exp defaults to 1700003600.
            expiration = seconds + (long)lifetime;
            condition = this.settings.Kr() == null;
            // When settings.Kr() is present, its OAuthJWTIssuedAt and OAuthJWTExpiration entries
            // are read through xa.wB with the computed times as fallbacks.
            if (!condition)
            {
                issuedAt = xa.wB(this.settings.Kr().ya("OAuthJWTIssuedAt"), issuedAt);
                expiration = xa.wB(this.settings.Kr().ya("OAuthJWTExpiration"), expiration);
            }

            this.AddClaim(json, "iss", (object)this.settings.jG());
            this.AddClaim(json, "iat", (object)issuedAt);
            this.AddClaim(json, "exp", (object)expiration);
            this.AddClaim(json, "sub", (object)this.settings.jD());
            // Extra claims are written after the standard ones, so an extra claim with the name of
            // a standard claim produces a second member with that name rather than replacing it.
            extraClaims = this.settings.jA();
            keys = extraClaims.o();
            while (keys.tV())
            {
                key = keys.tt().ToString();
                this.AddClaim(json, key, extraClaims.E(key));
            }

            this.CloseObject(json);
            result = json.ToString();
            return result;
        }

        /// <summary>
        /// Starts a JSON object; CloseObject relies on AddClaim having left a trailing comma after
        /// each member.
        /// </summary>
        private void OpenObject(TextBuilder json)
        {
            json.tV("{");
        }

        /// <summary>
        /// Appends one "name":value member followed by a comma; null values and strings for which
        /// xa.hw holds are skipped entirely, so an absent optional claim leaves no member behind.
        /// </summary>
        private void AddClaim(TextBuilder json, string name, object value)
        {
            // The value is written when it is non-null and is either not a string or a string for
            // which xa.hw does not hold.
            bool condition = value != null && (!(value is string) || !xa.hw(value.ToString()));
            if (!condition)
            {
                return;
            }

            json.tV("\"" + name + "\":");
            // Only string values get surrounding quotes; numbers such as iat stay bare, giving
            // "iat":1700000000,.
            condition = !(value is string);
            if (!condition)
            {
                json.tV("\"");
            }

            // Bools are lowercased because .NET prints True and False, while JSON needs true and
            // false.
            condition = !(value is bool);
            if (!condition)
            {
                // The name is written as given without escaping, while the value text goes through
                // xa.hJ with false before it is appended.
                json.tV(xa.hJ(value.ToString().ToLower(), false));
            }
            else
            {
                json.tV(xa.hJ(value.ToString(), false));
            }

            condition = !(value is string);
            if (!condition)
            {
                json.tV("\"");
            }

            json.tV(",");
        }

        /// <summary>
        /// Finishes the object: the trailing comma from the last AddClaim is removed, then a
        /// closing brace is added unless the last character is already one, so an object with no
        /// members ends up as {}.
        /// </summary>
        private string CloseObject(TextBuilder json)
        {
            string result;
            // Compares what TextHelper.l gives for the last position with a comma; only then is
            // the range from json.W() - 1 to json.W() passed to json.A.
            bool condition = !TextHelper.l(json, json.W() - 1).Equals(",");
            if (!condition)
            {
                json.A(json.W() - 1, json.W());
            }

            condition = TextHelper.l(json, json.W() - 1).Equals("}");
            if (!condition)
            {
                json.tV("}");
            }

            result = json.ToString();
            return result;
        }

        /// <summary>
        /// Validates certificate settings, builds and encodes header and payload, and signs their
        /// dot-joined text; header is built before payload, so header content is fixed before
        /// payload checks can throw.
        /// </summary>
        private string CreateToken()
        {
            int certType = this.settings.tY();
            string certPath = this.settings.tB();
            string certPassword = this.settings.tF();
            string certSubject = this.settings.tA();
            string algorithm = this.settings.tS();
            string header, payload, signature, token;
            // Path, subject and a positive certificate type are required; the password is not part
            // of this check and may be empty.
            bool condition = !xa.hw(certPath) && !xa.hw(certSubject) && certType > 0;
            if (!condition)
            {
                throw MessageTranslator.E("OAuthException", "The OAuth JWT Store Path, OAuth JWT Store Password, OAuth JWT Scope properties must be specified.");
            }

            header = xa.hy(this.BuildHeader());
            payload = xa.hy(this.BuildPayload());
            // Only the exact, case-sensitive text RS256 is accepted; any other algorithm,
            // including an empty one, throws before any signing happens.
            condition = xa.hw(algorithm) || !algorithm.Equals("RS256");
            if (!condition)
            {
                // The signing input is the encoded header and payload joined by a dot, the same
                // text that forms the first two parts of the token.
                signature = xa.hl(this.Sign(header + "." + payload, certType, certPath, certPassword, certSubject));
            }
            else
            {
                throw MessageTranslator.E("OAuthException", "Unknown JWT signature algorithm.");
            }

            token = header + "." + payload + "." + signature;
            return token;
        }

        private JwtSettings settings;
    }

    /// <summary>
    /// Name and value pair with an enabled flag; the parameterless constructor gives empty name and
    /// value and enabled true, and only the value can change after construction, through N.
    /// </summary>
    internal class YPx
    {
        private string name;
        private string value;
        private bool enabled;
        public YPx() : this("", "", true)
        {
        }

        public YPx(string name, string value) : this(name, value, true)
        {
        }

        public YPx(string name, string value, bool enabled)
        {
            this.name = name;
            this.value = value;
            this.enabled = enabled;
        }

        public string E()
        {
            return this.name;
        }

        public string I()
        {
            return this.value;
        }

        public bool R()
        {
            return this.enabled;
        }

        public void N(string value)
        {
            this.value = value;
        }
    }

    /// <summary>
    /// PKCE helpers: x() makes a code verifier, while v(settings) and x(settings) give the
    /// challenge method and challenge; v and x(settings) both test settings.jw() == 1, so the
    /// method name always matches how the challenge was derived.
    /// </summary>
    internal class PkceBuilder
    {
        /// <summary>
        /// Concatenates the results of five xa.S() calls; a call that throws Tn is skipped, so
        /// fewer successes give a shorter verifier and five failures give an empty string.
        /// </summary>
        public static string x()
        {
            TextBuilder builder = new TextBuilder();
            for (int count = 0; count < 5; count++)
            {
                try
                {
                    builder.tV(xa.S());
                }
                catch (Tn)
                {
                }
            }

            string result;
            result = builder.ToString();
            return result;
        }

        /// <summary>
        /// Returns S256 only when settings.jw() is exactly 1; any other value, such as 0 or 2,
        /// gives plain.
        /// </summary>
        public static string v(JwtSettings settings)
        {
            string method;
            bool plain = !(settings.jw() == 1);
            if (!plain)
            {
                method = "S256";
            }
            else
            {
                method = "plain";
            }

            return method;
        }

        /// <summary>
        /// For S256 the challenge is the SHA-256 hash of the verifier's bytes from xa.rF, passed
        /// through xa.hl; for plain it is the verifier itself, unchanged.
        /// </summary>
        public static string x(JwtSettings settings)
        {
            string verifier = settings.jo();
            string challenge;
            byte[] bytes, hash;
            string result;
            bool plain = !(settings.jw() == 1);
            if (!plain)
            {
                bytes = xa.rF(verifier);
                hash = IT.I("SHA-256", bytes);
                challenge = xa.hl(hash);
            }
            else
            {
                challenge = verifier;
            }

            result = challenge;
            return result;
        }
    }

    /// <summary>
    /// Read-only, seek-capable adapter over a .NET Stream: reads and moves keep the position
    /// counter C in step with the stream, while write calls are accepted and ignored.
    /// </summary>
    internal class YPS : YPl, Or
    {
        protected internal System.IO.Stream q;
        /// <summary>
        /// Position as this adapter tracks it, starting at 0; ch, cD and ct compute from it, so it
        /// must match q.Position after every read or move.
        /// </summary>
        protected internal long C;
        /// <summary>
        /// Reports seeking as possible only when the underlying stream can seek.
        /// </summary>
        public bool cn()
        {
            bool result = q.CanSeek;
            return result;
        }

        public bool cq()
        {
            bool result = true;
            return result;
        }

        public bool ce()
        {
            bool result = false;
            return result;
        }

        public bool ca()
        {
            bool result = true;
            return result;
        }

        public bool ci()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Maps YPc.H, E and P to Current, Begin and End; any other origin value moves nothing, but
        /// C is still reloaded from q.Position.
        /// </summary>
        public void eh(long offset, YPc origin)
        {
            bool notSeekable = !this.cn();
            if (!notSeekable)
            {
                YPc seekOrigin = origin;
                switch (seekOrigin)
                {
                    case YPc.H:
                        q.Seek(offset, System.IO.SeekOrigin.Current);
                        break;

                    case YPc.E:
                        q.Seek(offset, System.IO.SeekOrigin.Begin);
                        break;

                    case YPc.P:
                        q.Seek(offset, System.IO.SeekOrigin.End);
                        break;
                }
                C = q.Position;
            }
            else
            {
                // Thrown when the wrapped stream cannot seek, before any position change, so C
                // stays as it was.
                throw new System.IO.IOException("Seek/reset is not supported.");
            }
        }

        public int cO(byte[] buffer)
        {
            // Reads up to the whole buffer and adds the byte count to C; at end of stream
            // Stream.Read returns 0, so C is unchanged.
            int read = q.Read(buffer, 0, buffer.Length);
            C += (read == -1 ? 0 : read);
            int result = read;
            return result;
        }

        public int pM(byte[] buffer, int offset, int count)
        {
            int read = q.Read(buffer, offset, count);
            C += (read == -1 ? 0 : read);
            int result = read;
            return result;
        }

        /// <summary>
        /// Writes to this read-only adapter are silently dropped.
        /// </summary>
        public void cw(byte[] buffer)
        {
        }

        public void pJ(byte[] buffer, int offset, int count)
        {
        }

        /// <summary>
        /// Moves forward relative to C by setting q.Position directly; unlike eh this does not
        /// check cn, and the .NET Position setter throws NotSupportedException on a non-seekable
        /// stream.
        /// </summary>
        public void cp(long count)
        {
            C += count;
            q.Position = C;
        }

        public void cf(long count)
        {
            C -= count;
            q.Position = C;
        }

        /// <summary>
        /// Turns an absolute position into a relative move: with C at 10, ch(4) calls cf(6) and
        /// ch(15) calls cp(5), both ending with C equal to the target.
        /// </summary>
        public void ch(int position)
        {
            bool backward = position <= C;
            if (!backward)
            {
                this.cp(position - C);
            }
            else
            {
                this.cf(C - position);
            }
        }

        /// <summary>
        /// Rewinds to the start through ch, so C returns to 0.
        /// </summary>
        public void cD()
        {
            this.ch(0);
        }

        public void fe()
        {
            q.Close();
        }

        public void cy()
        {
        }

        /// <summary>
        /// Bytes left from C to the end; q.Length throws NotSupportedException on streams that
        /// cannot seek.
        /// </summary>
        public long ct()
        {
            long remaining = q.Length - C;
            return remaining;
        }
    }

    /// <summary>
    /// Write-only adapter that forwards writes to a .NET Stream; every read returns -1, ct reports
    /// -1, and seek and move calls do nothing.
    /// </summary>
    internal class YPg : YPl, Or
    {
        private System.IO.Stream stream;
        public bool cn()
        {
            bool result = false;
            return result;
        }

        public bool cq()
        {
            bool result = false;
            return result;
        }

        public bool ce()
        {
            bool result = true;
            return result;
        }

        public bool ca()
        {
            bool result = false;
            return result;
        }

        public bool ci()
        {
            bool result = false;
            return result;
        }

        public void eh(long offset, YPc origin)
        {
        }

        public int cO(byte[] buffer)
        {
            int result = -1;
            return result;
        }

        public int pM(byte[] buffer, int offset, int count)
        {
            int result = -1;
            return result;
        }

        /// <summary>
        /// Forwards the whole buffer to pJ, so both write paths end in one Stream.Write.
        /// </summary>
        public void cw(byte[] buffer)
        {
            this.pJ(buffer, 0, buffer.Length);
        }

        public void pJ(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        public void cp(long count)
        {
        }

        public void cf(long count)
        {
        }

        public void ch(int position)
        {
        }

        public void cD()
        {
        }

        /// <summary>
        /// Closes the wrapped stream; cy flushes it without closing.
        /// </summary>
        public void fe()
        {
            stream.Close();
        }

        public void cy()
        {
            stream.Flush();
        }

        public long ct()
        {
            long result = -1L;
            return result;
        }
    }

    internal class YPE
    {
        public YPE()
        {
        }
    }

    /// <summary>
    /// Write-only adapter that gathers written bytes in an in-memory Wb, exposed through ToString;
    /// reads return -1 and moves do nothing.
    /// </summary>
    internal class YPV : YPl, Or
    {
        public bool cn()
        {
            bool result = false;
            return result;
        }

        public bool cq()
        {
            bool result = false;
            return result;
        }

        public bool ce()
        {
            bool result = true;
            return result;
        }

        public bool ca()
        {
            bool result = false;
            return result;
        }

        public bool ci()
        {
            bool result = false;
            return result;
        }

        public void eh(long offset, YPc origin)
        {
        }

        public int cO(byte[] buffer)
        {
            int result = -1;
            return result;
        }

        public int pM(byte[] buffer, int offset, int count)
        {
            int result = -1;
            return result;
        }

        /// <summary>
        /// A Tn thrown by the Wb write is swallowed, so a failed write leaves no trace for the
        /// caller.
        /// </summary>
        public void cw(byte[] buffer)
        {
            try
            {
                output.I(buffer);
            }
            catch (Tn)
            {
            }
        }

        public void pJ(byte[] buffer, int offset, int count)
        {
            try
            {
                output.B(buffer, offset, count);
            }
            catch (Tn)
            {
            }
        }

        public void cp(long count)
        {
        }

        public void cf(long count)
        {
        }

        public void ch(int position)
        {
        }

        /// <summary>
        /// cD, the rewind call on the other adapters, is passed to output.j() here rather than
        /// moving a position.
        /// </summary>
        public void cD()
        {
            output.j();
        }

        public void fe()
        {
        }

        public void cy()
        {
        }

        public long ct()
        {
            long result = -1L;
            return result;
        }

        /// <summary>
        /// Returns what the buffer has gathered so far, as given by output.Q().
        /// </summary>
        public override string ToString()
        {
            string result = output.Q();
            return result;
        }

        private Wb output = new Wb();
    }

    /// <summary>
    /// Connection setup: picks the client credential values by an app-flag property, registers the
    /// driver's properties, converts enum options to API constants and validates the auth scheme.
    /// </summary>
    internal class YPO : jDP
    {
        /// <summary>
        /// base.pb runs first so the inherited setup is complete before e, b, cuf and u are
        /// overwritten here.
        /// </summary>
        public override void pb(jlb context, EvdeFen.Sql.IDataConnection connection, jcx properties)
        {
            base.pb(context, connection, properties);
            // The flag is read through xa.wF with false as default, so a missing or unreadable
            // value selects the second pair of constants.
            bool notOwnApp = !xa.wF(properties.yG("IsEvdeFenApp"), false);
            if (!notOwnApp)
            {
                e = "YOUR_ENCRYPTED_APP_CLIENT_ID";
                b = "YOUR_ENCRYPTED_APP_CLIENT_SECRET";
                cuf = true;
            }
            else
            {
                e = "YOUR_ENCRYPTED_DEFAULT_CLIENT_ID";
                b = "YOUR_ENCRYPTED_DEFAULT_CLIENT_SECRET";
            }

            // u is cleared whichever branch ran.
            u = null;
        }

        public override void Vi()
        {
            this.I("UseSimpleNames");
            this.I("Header");
            this.I("ShowTrashedFiles");
            this.I("DefineTables");
            this.I("Spreadsheet");
            this.I("SpreadsheetId");
            this.I("TeamDriveSupport");
            this.I("ShowEmptyRows");
            this.I("RowScanDepth");
            this.I("TypeDetectionScheme");
            this.I("Culture");
            this.I("APIKey");
            this.I("DomainSharedFilesOnly");
            this.I("RecordToFile");
            this.I("DateTimeStringFormat");
            this.I("PageSize");
            this.I("PrimaryKeyIdentifier");
            this.I("PercentageToDecimal");
            this.I("AutoAdjustRange");
            this.I("DateStringFormat");
            this.I("IncludeValuesInResponse");
            this.I("ForceDateFormat");
            this.I("SkipChildren");
            this.I("OAuthJWTIssuedAt");
            this.I("OAuthJWTExpiration");
            // The second argument lists the allowed values, separated by commas;
            // ConvertEnumOptions later maps these same names.
            this.E("Orientation", "Horizontal,Vertical");
            this.E("DateTimeRenderOption", "FormattedString,SerialNumber");
            this.E("ValueRenderOption", "UnformattedValue,Formula,FormattedValue");
            this.E("InsertDataOption", "InsertRows,Overwrite");
            this.E("ValueInputOption", "UserEntered,Raw");
            this.E("NullValueMode", "ReadAsNull,ReadAsEmpty");
            this.ConvertEnumOptions();
            this.I("MaximumRequestRetries");
            this.I("RetryWaitTime");
            string sensitiveParams, authScheme;
            // When F.yM("token") is positive, the token property is copied to authtoken.
            bool condition = this.F.yM("token") <= 0;
            if (!condition)
            {
                this.F.qK("authtoken", this.F.yG("token"));
            }

            sensitiveParams = xa.wO(this.F.yG("sensitiveurlparams"), "");
            // key is always appended, so an existing "sig" becomes "sig,key" and an empty value
            // becomes ",key".
            sensitiveParams = sensitiveParams + ",key";
            this.F.qK("sensitiveurlparams", sensitiveParams);
            // Missing authscheme defaults to auto and is lowercased, so OAuthJWT and oauthjwt are
            // treated alike.
            authScheme = xa.wO(this.C.GetConnectionProperty("authscheme"), "auto").ToLower();
            // Throws only for the oauthjwt scheme when xa.hw holds for the oauthjwtcert property;
            // other schemes pass without a certificate.
            condition = !authScheme.Equals("oauthjwt") || !xa.hw(this.C.GetConnectionProperty("oauthjwtcert"));
            if (!condition)
            {
                throw new Tn("GoogleBigQuery", "An OAuthJWTCert must be provided in the OAuthJWT AuthScheme");
            }
        }

        /// <summary>
        /// Each option maps its first listed value to one constant and every other value to the
        /// other, so Orientation Horizontal gives COLUMNS and anything else ROWS; ValueRenderOption
        /// has three outcomes, FORMULA for Formula and FORMATTED_VALUE otherwise.
        /// </summary>
        private void ConvertEnumOptions()
        {
            this.F.qK("Orientation", xa.wp(this.F.yG("Orientation"), "Horizontal") ? "COLUMNS" : "ROWS");
            this.F.qK("DateTimeRenderOption", xa.wp(this.F.yG("DateTimeRenderOption"), "FormattedString") ? "FORMATTED_STRING" : "SERIAL_NUMBER");
            this.F.qK("InsertDataOption", xa.wp(this.F.yG("InsertDataOption"), "InsertRows") ? "INSERT_ROWS" : "OVERWRITE");
            this.F.qK("ValueInputOption", xa.wp(this.F.yG("ValueInputOption"), "UserEntered") ? "USER_ENTERED" : "RAW");
            this.F.qK("ValueRenderOption", xa.wp(this.F.yG("ValueRenderOption"), "UnformattedValue") ? "UNFORMATTED_VALUE" : (xa.wp(this.F.yG("ValueRenderOption"), "Formula") ? "FORMULA" : "FORMATTED_VALUE"));
        }
    }

    /// <summary>
    /// Deletes sheet rows by id, either one id from the WHERE clause through VV or many ids from
    /// batch rows through Vy and C, and expresses them as deleteDimension ranges in one batchUpdate
    /// request.
    /// </summary>
    internal class DeleteRowsOperation : DeleteOperationBase, IOperation
    {
        /// <summary>
        /// Single-row delete: the id comes from the WHERE criteria, the request is built, and one
        /// result row carrying that id is added to q.
        /// </summary>
        public override void VV()
        {
            PIQ<int> ids = new PIQ<int>();
            ids.Add(this.ReadIdFromCriteria());
            this.BuildDeleteRequest(ids);
            jcx row = new jcx();
            row.qK("id", ids.nV(0) + "");
            this.q.Add(row);
        }

        /// <summary>
        /// Batch delete: source rows are mapped into ObjectMap rows through RowHelpers.g with a
        /// SourceRowMapper, then handled by C.
        /// </summary>
        public override void Vy(SourceTableRows records)
        {
            this.C(RowHelpers.g(records, new SourceRowMapper(records, ((OperationBase)this).m, ((OperationBase)this).k, (EvdeFen.Sql.IDataConnection)((OperationBase)this).g)));
        }

        /// <summary>
        /// Every row must carry the id column named by cup; a missing or empty id aborts the whole
        /// batch with error 500 before the request is built.
        /// </summary>
        public void C(ObjectMap[] rows)
        {
            PIQ<int> ids = new PIQ<int>();
            PZl<int, bool> seen = new PZl<int, bool>();
            for (int index = 0; index < rows.Length; index++)
            {
                ObjectMap row = rows[index];
                string idValue = row.ContainsKey(this.cup) ? (string)row.E(this.cup) : null;
                int id;
                jcx result;
                bool condition = !xa.hw(idValue);
                if (!condition)
                {
                    string code = "500";
                    string message = "Columns {0} are required for a {1} operation on table {2}.";
                    string[] args = new string[3];
                    args[0] = "id";
                    args[1] = ((object)((OperationBase)this).m.GetStatementType()) + "";
                    args[2] = this.t;
                    throw RowErrors.C(code, message, args);
                }

                id = xa.wp(idValue);
                // With cum false every id of 0 or more is queued; with cum true only ids above cuo
                // are queued. Each row still gets a Success True result, queued or not.
                condition = (this.cum || id < 0) && (!this.cum || !(id > this.cuo));
                if (!condition)
                {
                    ids.Add(id);
                }

                result = new jcx();
                result.qK("id", id + "");
                result.qK("Success", "True");
                base.C.Add(result);
                seen.j(id, true);
            }

            // RowHelpers.d is applied to the id list with true before the ranges are built.
            RowHelpers.d<int>(ids, true);
            this.BuildDeleteRequest(ids);
        }

        /// <summary>
        /// Groups the ids into runs of consecutive row numbers and writes one deleteDimension
        /// request per run, all posted to the spreadsheet's batchUpdate endpoint whose path segment
        /// comes from F().
        /// </summary>
        private void BuildDeleteRequest(PIQ<int> ids)
        {
            string sheetId = this.V.GetExtraInfo("other:SheetId");
            // The dimension is the Orientation property, which YPO.ConvertEnumOptions turns into
            // ROWS or COLUMNS.
            string dimension = ((OperationBase)this).N.yG("Orientation");
            JsonBody request = new JsonBody();
            this.cuh = "https://sheets.googleapis.com/v4/spreadsheets/" + this.F() + ":batchUpdate";
            // The run test below expects descending order: a run continues while the next entry is
            // exactly one less.
            PIQ<int> sorted = RowHelpers.C<int>(ids);
            int start = 0;
            int requestIndex = 0;
            while (start < sorted.qK())
            {
                int end = start;
                // With ids 7, 6, 5, 2, the first run covers 7 down to 5 and the second holds only
                // 2.
                while (end < sorted.qK() - 1 && sorted.nV(end + 1) == sorted.nV(end) - 1)
                {
                    end++;
                }

                request.F("/json/requests[" + requestIndex + "]/deleteDimension/range/sheetId", sheetId, jQ<JsonValueKind>.T);
                request.F("/json/requests[" + requestIndex + "]/deleteDimension/range/dimension", dimension, jQ<JsonValueKind>.ajv);
                // Sheets ranges are zero-based with an exclusive end, so the run 7 to 5 becomes
                // startIndex 4 and endIndex 7, removing 1-based rows 5 to 7; the lone 2 becomes 1
                // to 2.
                request.F("/json/requests[" + requestIndex + "]/deleteDimension/range/startIndex", (sorted.nV(end) - 1) + "", jQ<JsonValueKind>.T);
                request.F("/json/requests[" + requestIndex + "]/deleteDimension/range/endIndex", sorted.nV(start) + "", jQ<JsonValueKind>.T);
                // Runs are emitted highest first, and batchUpdate applies requests in order, so
                // deleting higher rows first keeps the lower row numbers valid for later requests.
                start = end;
                start++;
                requestIndex++;
            }

            ((OperationBase)this).N.qK("postdata", request.ToString());
            // An empty id list still sets postdata and POST, with no requests entries in the body.
            this.cui = "POST";
        }

        public override void fs(jcx row)
        {
        }

        /// <summary>
        /// Reads the id from the criteria map under the lowercased cup name, the same lowercased
        /// key SheetStatementProcessor uses when it stores criteria.
        /// </summary>
        private int ReadIdFromCriteria()
        {
            PZl<string, ColumnCriterion> criteria = this.c.g();
            int id;
            bool missing = !criteria.ContainsKey(this.cup.ToLower());
            if (!missing)
            {
                id = xa.wp(criteria.S(this.cup.ToLower()).m());
            }
            else
            {
                // Raised when the WHERE clause has no usable comparison on the id column, for
                // example when it was not pushed down as a criterion.
                throw ErrorBuilder.k("500", "[{0}] column is required in the WHERE clause in order to perform this operation", this.cup);
            }

            return id;
        }
    }

    /// <summary>
    /// Runs a row delete and recovers when the service refuses to remove every row of a sheet: it
    /// inserts one empty row, then retries the delete.
    /// </summary>
    internal class DeleteOperation : IOperation
    {
        public void fp(jlb context)
        {
            try
            {
                context.yy(new DeleteRowsOperation());
            }
            catch (Tn ex)
            {
                string message = ex.H();
                // Rethrows unless xa.qP matches INVALID_ARGUMENT and at least one of the two
                // delete-all texts, since && binds tighter than ||.
                bool rethrow = !xa.qP(message, "INVALID_ARGUMENT", true) || !xa.qP(message, "[400] Invalid requests[0].deleteDimension: You can't delete all the rows on the sheet", true) && !xa.qP(message, "[400] Invalid requests[0].deleteDimension: Sorry, it is not possible to delete all non-frozen rows.", true);
                if (!rethrow)
                {
                    EvdeFen.Sql.SqlParser originalQuery = (EvdeFen.Sql.SqlParser)context.yc("QUERY");
                    jcx properties = context.yK();
                    // Properties are copied into the set used for the insert, which is then marked
                    // insertEmptyToDeleteAll.
                    xa.qs(context.yL(), properties, false);
                    properties.qK("insertEmptyToDeleteAll", "true");
                    string table = originalQuery.GetStatement().GetTableName();
                    StatementColumns tableInfo = StatementHelper.m(context, table);
                    string column = "A";
                    // With at most one column, or when no column passes the key and read-only
                    // test, the insert targets column A.
                    bool singleColumn = tableInfo.H() <= 1;
                    if (!singleColumn)
                    {
                        foreach (EvdeFen.Sql.ColumnInfo info in tableInfo.N())
                        {
                            bool skip = info.GetIsKey() || info.GetIsReadonly();
                            if (!skip)
                            {
                                column = info.GetColumnName();
                                break;
                            }
                        }
                    }

                    EvdeFen.Sql.SqlParser insertQuery;
                    // Both names are bracket-quoted by QuoteIdentifier; inserting an empty string
                    // leaves one row behind so the retried delete no longer empties the sheet.
                    insertQuery = EvdeFen.Sql.SqlParser.Parse("INSERT INTO [" + DeleteOperation.QuoteIdentifier(table) + "] ([" + DeleteOperation.QuoteIdentifier(column) + "]) VALUES('')");
                    context.qO("QUERY", insertQuery);
                    context.nJ(new AppendRowsOperation(), properties);
                    // The original query is restored before the retry, because DeleteRowsOperation
                    // reads its statement and criteria from QUERY; a failure in the retry is not
                    // caught here.
                    context.qO("QUERY", originalQuery);
                    context.yy(new DeleteRowsOperation());
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Doubles each closing bracket so the name stays valid inside [ ]: a]b becomes a]]b; null
        /// is returned as null.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return name == null ? name : name.Replace("]", "]]");
        }

        public string fz()
        {
            return null;
        }
    }

    /// <summary>
    /// Dispatches a stored-procedure style Operation name to its handler, prepares that handler's
    /// properties, and keeps calling it while returned rows carry a next page token.
    /// </summary>
    internal class ExecuteOperationBase : SheetRequestBase, IOperation, IRowHandler
    {
        /// <summary>
        /// Operation name read from the properties, empty when absent; it selects the handler in
        /// fp.
        /// </summary>
        public string czp;
        /// <summary>
        /// Set from each row seen by fs; fp's paging loop runs while it is non-null.
        /// </summary>
        private string nextPageToken;
        public void fp(jlb context)
        {
            this.Vi(context);
            IOperation handler = null;
            this.czp = xa.wO(((OperationBase)this).N.yG("Operation"), "");
            GoogleSheetsConnection connection = (GoogleSheetsConnection)context.yc("connection");
            // The connection's k is called with the constraint type and operation name before any
            // handler is chosen.
            connection.k(context.ya("constraintType"), this.czp);
            string query, name, userQuery;
            DriveQueryBuilder folderQuery;
            // Names are tested with TextHelper.T in a fixed order and the first match picks the
            // handler.
            bool condition = !TextHelper.T(this.czp, "googleSheetAddSheet");
            if (!condition)
            {
                handler = new AddSheetOperation();
            }
            else
            {
                condition = !TextHelper.T(this.czp, "googleSheetDeleteSheet");
                if (!condition)
                {
                    handler = new DeleteSheetOperation();
                }
                else
                {
                    condition = !TextHelper.T(this.czp, "googleSheetUpdateSheet");
                    if (!condition)
                    {
                        handler = new UpdateSheetOperation();
                    }
                    else
                    {
                        condition = !TextHelper.T(this.czp, "googleSheetFormatRange");
                        if (!condition)
                        {
                            handler = new FormatRangeOperation();
                        }
                        else
                        {
                            condition = !TextHelper.T(this.czp, "googleSheetCopySheet");
                            if (!condition)
                            {
                                handler = new CopySheetOperation();
                            }
                            else
                            {
                                condition = !TextHelper.T(this.czp, "googleauthGetOAuthAccessToken");
                                if (!condition)
                                {
                                    handler = new OAuthAccessTokenOperation();
                                }
                                else
                                {
                                    condition = !TextHelper.T(this.czp, "googleauthGetOAuthAuthorizationURL");
                                    if (!condition)
                                    {
                                        handler = new OAuthAuthorizationUrlOperation();
                                    }
                                    else
                                    {
                                        condition = !TextHelper.T(this.czp, "googledriveCreateSpreadsheet");
                                        if (!condition)
                                        {
                                            handler = new CreateSpreadsheetOperation();
                                        }
                                        else
                                        {
                                            condition = !TextHelper.T(this.czp, "googledriveDeleteSpreadsheet");
                                            if (!condition)
                                            {
                                                ((OperationBase)this).N.qK("Id", ((OperationBase)this).N.yG("spreadsheetid"));
                                                handler = new DeleteSpreadsheetOperation();
                                            }
                                            else
                                            {
                                                condition = !TextHelper.T(this.czp, "googledriveDownloadFile");
                                                if (!condition)
                                                {
                                                    // The extra CheckFileAccess call happens only when a
                                                    // LocalFile value is given; without one the handler
                                                    // runs with no such call.
                                                    condition = xa.hw(((OperationBase)this).N.yG("LocalFile"));
                                                    if (!condition)
                                                    {
                                                        ExecuteOperationBase.CheckFileAccess(connection, this.czp);
                                                    }

                                                    handler = new DownloadDocumentOperation();
                                                }
                                                else
                                                {
                                                    condition = !TextHelper.T(this.czp, "googledriveUploadFile");
                                                    if (!condition)
                                                    {
                                                        condition = xa.hw(((OperationBase)this).N.yG("LocalFile"));
                                                        if (!condition)
                                                        {
                                                            ExecuteOperationBase.CheckFileAccess(connection, this.czp);
                                                        }

                                                        handler = new UploadDocumentOperation();
                                                    }
                                                    else
                                                    {
                                                        condition = !TextHelper.T(this.czp, "googledriveUpdateResource");
                                                        if (!condition)
                                                        {
                                                            handler = new UpdateDocumentOperation();
                                                        }
                                                        else
                                                        {
                                                            condition = !TextHelper.T(this.czp, "googledriveListSpreadsheets");
                                                            if (!condition)
                                                            {
                                                                // Trashed files are filtered out unless
                                                                // ShowTrashedFiles is set, for example giving
                                                                // trashed=false and
                                                                // mimeType='application/vnd.google-apps.spreadsheet'.
                                                                query = xa.wF(((OperationBase)this).N.yG("ShowTrashedFiles"), false) ? "mimeType='application/vnd.google-apps.spreadsheet'" : "trashed=false and mimeType='application/vnd.google-apps.spreadsheet'";
                                                                // A name criterion stored by SheetStatementProcessor
                                                                // under the key name is added to the query through
                                                                // SheetRanges.d when it is not empty.
                                                                condition = this.c.g().S("name") == null;
                                                                if (!condition)
                                                                {
                                                                    name = this.c.g().S("name").m();
                                                                    condition = xa.hw(name);
                                                                    if (!condition)
                                                                    {
                                                                        query = SheetRanges.d(query, name);
                                                                    }
                                                                }

                                                                ((OperationBase)this).N.qK("query", query);
                                                                ((OperationBase)this).N.qK("columnFilters", this.H());
                                                                handler = new DriveSearchOperation();
                                                            }
                                                            else
                                                            {
                                                                condition = !TextHelper.T(this.czp, "googledriveListFolders");
                                                                if (!condition)
                                                                {
                                                                    userQuery = StatementHelper.dk(((OperationBase)this).m.GetSelect().GetCriteria(), "Query");
                                                                    folderQuery = new DriveQueryBuilder();
                                                                    folderQuery.F(((OperationBase)this).k);
                                                                    folderQuery.m(((OperationBase)this).m.GetStatement());
                                                                    folderQuery.o("application/vnd.google-apps.folder");
                                                                    ((OperationBase)this).N.qK("columnFilters", this.H());
                                                                    query = xa.wF(((OperationBase)this).N.yG("ShowTrashedFiles"), false) ? folderQuery.U() : "(trashed=false) and " + folderQuery.U();
                                                                    // The drive is read only for an equality that every row must meet (TeamDriveId = 'd1'
                                                                    // under ANDs); <>, a range or an OR leaves it to the rows.
                                                                    condition = !folderQuery.j() || StatementHelper.dk(((OperationBase)this).m.GetSelect().GetCriteria(), "TeamDriveId") != folderQuery.m();
                                                                    if (!condition)
                                                                    {
                                                                        ((OperationBase)this).N.qK("TeamDriveId", folderQuery.m());
                                                                    }

                                                                    ((OperationBase)this).N.qK("query", xa.hw(userQuery) ? query : userQuery);
                                                                    handler = new DriveSearchOperation();
                                                                }
                                                                else
                                                                {
                                                                    // An empty Operation name is not an error, and
                                                                    // handler stays null when it reaches pi; any other
                                                                    // unmatched name throws.
                                                                    condition = this.czp.Equals("");
                                                                    if (!condition)
                                                                    {
                                                                        string category = "GoogleSheets Exception";
                                                                        string message = "The operation [{0}] has not been mapped.";
                                                                        object[] args = new object[1];
                                                                        args[0] = this.czp;
                                                                        throw OperationErrors.Y(category, message, args);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // cq runs just before the first call so subclasses can adjust the properties.
            this.cq(((OperationBase)this).N);
            ((OperationBase)this).F.pi(handler, ((OperationBase)this).N, this);
            // Each call to pi feeds rows to fs, which refreshes nextPageToken from the latest row;
            // the loop ends once a row arrives for which yG gives null for NextPageToken.
            while (this.nextPageToken != null)
            {
                ((OperationBase)this).N.qK("NextPageToken", this.nextPageToken);
                ((OperationBase)this).F.pi(handler, ((OperationBase)this).N, this);
            }
        }

        /// <summary>
        /// Builds the comma-separated field list sent as columnFilters.
        /// </summary>
        public string H()
        {
            TextBuilder fields = new TextBuilder();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = ((OperationBase)this).m.GetStatement().GetColumns();
            EvdeFen.Sql.ColumnInfo info;
            string result;
            // A lone wildcard asks for every field with "*". Otherwise the list holds column field
            // names, using fieldname, then internalname, then the column name, and leaves out
            // columns marked excludefilter.
            // A WHERE or ORDER BY is applied to the rows, so they then hold every field too.
            EvdeFen.Sql.SqlQueryStatement select = ((OperationBase)this).m.GetSelect();
            bool condition = (columns.Size() != 1 || !((object)columns.Get(0) is EvdeFen.Sql.SqlWildcardColumn)) && select.GetCriteria() == null && (select.GetOrderBy() == null || select.GetOrderBy().Count == 0);
            if (!condition)
            {
                result = "*";
            }
            else
            {
                for (int index = 0; index < columns.Size(); index++)
                {
                    // A formula column, or a column with no ColumnInfo from k.d, gives "*" at
                    // once, since no field name can be found for it.
                    info = columns.Get(index) is EvdeFen.Sql.SqlFormulaColumn ? null : ((OperationBase)this).k.d(columns.Get(index).GetColumnName());
                    if (info == null)
                    {
                        return "*";
                    }

                    condition = xa.wF(info.GetExtraInfo("other:excludefilter"), false);
                    if (!condition)
                    {
                        condition = fields.W() <= 0;
                        if (!condition)
                        {
                            fields.tV(",");
                        }

                        // For columns A with fieldname title, B with only internalname bid, and C
                        // marked excludefilter, the result is title,bid.
                        fields.tV(xa.wO(info.GetExtraInfo("other:fieldname"), xa.wO(info.GetExtraInfo("other:internalname"), info.GetColumnName())));
                    }
                }

                result = fields.ToString();
            }

            return result;
        }

        /// <summary>
        /// Calls the connection's k with OperationKinds.f for the operation, before a file download
        /// or upload handler is chosen.
        /// </summary>
        private static void CheckFileAccess(GoogleSheetsConnection connection, string operation)
        {
            connection.k(OperationKinds.f, operation);
        }

        /// <summary>
        /// cn gets the row before the token is read, so subclasses can inspect it; the token is
        /// then recorded and F.yr() is called.
        /// </summary>
        public void fs(jcx row)
        {
            this.cn(row);
            this.nextPageToken = row.yG("NextPageToken");
            ((OperationBase)this).F.yr();
        }

        /// <summary>
        /// Hook for subclasses to handle each returned row; the base does nothing.
        /// </summary>
        protected internal virtual void cn(jcx row)
        {
        }

        /// <summary>
        /// Hook for subclasses to edit the properties before the first handler call; the base does
        /// nothing.
        /// </summary>
        protected internal virtual void cq(jcx properties)
        {
        }

        public string fz()
        {
            return "";
        }
    }

    /// <summary>
    /// Decides which WHERE comparisons are kept as criteria in L, keyed by lowercased column name,
    /// for the operations to read back; returning false leaves the comparison to be checked against
    /// the rows.
    /// </summary>
    internal class SheetStatementProcessor : StatementProcessor
    {
        /// <summary>
        /// Set through C before Oz runs, so that equality on the table's key column is stored as a
        /// criterion.
        /// </summary>
        private string keyColumn;
        public override bool Oz(EvdeFen.Sql.ComparisonType comparison, ConditionOperand column, ConditionOperand value, bool flag)
        {
            bool handled;
            // Equality on Spreadsheets.name is pushed down only when the value passes SheetRanges.S or
            // SheetRanges.g. Otherwise it returns false and the filter stays in the query.
            bool condition = !xa.wp(column.q.GetColumnName(), "name") || !xa.wp(column.q.GetTableName(), "Spreadsheets");
            // Only an equality (or, on the name, an IN) that is not under a NOT is taken; any other
            // comparison (LIKE, a range) is left to the rows.
            if (flag || comparison != EvdeFen.Sql.ComparisonType.EQUAL && (comparison != EvdeFen.Sql.ComparisonType.IN || condition))
            {
                return false;
            }
            if (!condition)
            {
                // A non-empty value.c is tested with SheetRanges.S; otherwise value.T is tested
                // with SheetRanges.g and converted by xa.rM before it is stored.
                condition = xa.hw(value.c);
                if (!condition)
                {
                    condition = !SheetRanges.S(value.c);
                    if (!condition)
                    {
                        handled = false;
                    }
                    else
                    {
                        // IN on the name column is stored as EQUAL with the single value taken
                        // from the operand.
                        this.L.j(column.q.GetColumnName().ToLower(), new ColumnCriterion(column.c, value.c, EvdeFen.Sql.ComparisonType.EQUAL, column.q));
                        handled = true;
                    }
                }
                else
                {
                    condition = !SheetRanges.g(value.T);
                    if (!condition)
                    {
                        handled = false;
                    }
                    else
                    {
                        this.L.j(column.q.GetColumnName().ToLower(), new ColumnCriterion(column.c, xa.rM(value.T), EvdeFen.Sql.ComparisonType.EQUAL, column.q));
                        handled = true;
                    }
                }
            }
            else
            {
                // Outside Spreadsheets.name only the key column, spreadsheetid and spreadsheetname
                // are kept, with their comparison as given; every other column returns false.
                condition = !xa.wp(column.q.GetColumnName(), this.keyColumn) && !xa.wp(column.q.GetColumnName(), "spreadsheetid") && !xa.wp(column.q.GetColumnName(), "spreadsheetname");
                if (!condition)
                {
                    this.L.j(column.q.GetColumnName().ToLower(), new ColumnCriterion(column.c, value.c, comparison, column.q));
                    handled = true;
                }
                else
                {
                    handled = false;
                }
            }

            return handled;
        }

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        public override string Vc()
        {
            return "";
        }

        /// <summary>
        /// Sets the key column name that Oz compares against.
        /// </summary>
        public void C(string keyColumn)
        {
            this.keyColumn = keyColumn;
        }
    }

    /// <summary>
    /// Row step that sets F from the size of the row's collection.
    /// </summary>
    internal class SheetEmptyRowStep : EmptyRowStep
    {
        public override void VG(jcx row)
        {
            // F becomes true exactly when row.tw() holds two entries; any other count sets it
            // false.
            this.F = row.tw().Count == 2;
        }
    }
}
