using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace rxo240o
{
    /// <summary>
    /// Instances keep state between calls: a() clears the parse state before each new input, and
    /// keyType tells callers which of the four getters holds the parsed material.
    /// </summary>
    internal sealed class hlD : NxT
    {
        /// <summary>
        /// Filled entry by entry by SetKeyValue and DecryptOpenPgpNative while keyType is 1, and
        /// reset to default when ParseKey meets "rsa" at level 2.
        /// </summary>
        private RSAParameters rsaKey;
        /// <summary>
        /// Filled while keyType is 2, and reset to default when ParseKey meets "dsa" at level 2.
        /// </summary>
        private DSAParameters dsaKey;
        /// <summary>
        /// Replaced by a new NBB when ParseKey meets "elg" at level 2, and filled while keyType is
        /// 4.
        /// </summary>
        private NBB elGamalKey;
        /// <summary>
        /// Replaced by a new NBJ on "ecc". Its x receives the curve id from the "curve" entry, and
        /// the xa()/xH() tests then choose between the fin/fio fields and the B/g/fim fields.
        /// </summary>
        private NBJ eccKey;
        /// <summary>
        /// 0 means no key was recognised, 1 RSA, 2 DSA, 3 ECC and 4 ElGamal, as assigned in
        /// ParseKey. Construction and a() set it to 0.
        /// </summary>
        private int keyType;
        /// <summary>
        /// Every token inside the level-3 "protected" list, in order of appearance with the nesting
        /// flattened. w and DecryptOpenPgpNative address these tokens by position, so the order in
        /// which ParseKey appends them is part of the contract.
        /// </summary>
        private List<byte[]> protectionParams = new List<byte[]>();
        /// <summary>
        /// Runs parallel to extraValues: index i of both lists forms one unrecognised entry, which
        /// BuildKey writes back in insertion order.
        /// </summary>
        private TextList extraNames = new TextList();
        private TextList extraValues = new TextList();
        /// <summary>
        /// The curve text as read, saved before value.d() is applied. BuildKey writes it back
        /// unchanged, and the unsupported-curve message quotes it.
        /// </summary>
        private TextBuffer curveName = new TextBuffer();
        /// <summary>
        /// Text of a "flags" entry. SetKeyValue checks it for "djb-tweak" when d is stored, and
        /// BuildKey emits it only for keys where xa() or xH() holds.
        /// </summary>
        private TextBuffer eccFlags = new TextBuffer();
        private TextBuffer keyFile = new TextBuffer();
        /// <summary>
        /// Kept apart from the other extras so that BuildKey can emit it directly after the key
        /// parameters and before them.
        /// </summary>
        private TextBuffer protectedAt = new TextBuffer();
        public hlD()
        {
            this.keyType = 0;
        }
        /// <summary>
        /// Callers use the returned type to decide which of F, k, c or m holds data.
        /// </summary>
        public int d()
        {
            int result = this.keyType;
            return result;
        }
        /// <summary>
        /// Passes each of the six RSA fields through hBA.s into the caller's structure. The result
        /// is meaningful only when d() returns 1.
        /// </summary>
        public void F(ref RSAParameters parameters)
        {
            hlD.CopyRsa(this.rsaKey, ref parameters);
        }
        /// <summary>
        /// Passes the five DSA fields through hBA.s. The result is meaningful only when d() returns
        /// 2.
        /// </summary>
        public void k(ref DSAParameters parameters)
        {
            hlD.CopyDsa(this.dsaKey, ref parameters);
        }
        /// <summary>
        /// Delegates to CopyEcc, which chooses its fields by the curve id. The result is meaningful
        /// only when d() returns 3.
        /// </summary>
        public void c(ref NBJ parameters)
        {
            hlD.CopyEcc(this.eccKey, ref parameters);
        }
        /// <summary>
        /// Passes the four ElGamal fields through hBA.s. The result is meaningful only when d()
        /// returns 4.
        /// </summary>
        public void m(ref NBB parameters)
        {
            hlD.CopyElGamal(this.elGamalKey, ref parameters);
        }
        /// <summary>
        /// Clears the protection tokens, extras, protected-at, curve name and flags, and sets
        /// keyType to 0. keyFile and the four key structures stay as they are; ParseKey replaces a
        /// structure only when it meets that algorithm's name.
        /// </summary>
        public void a()
        {
            this.protectionParams.Clear();
            this.extraNames.o();
            this.protectedAt.G();
            this.extraValues.o();
            this.curveName.G();
            this.eccFlags.G();
            this.keyType = 0;
        }
        /// <summary>
        /// Remembers fileName so that later error messages can name it, loads the file through
        /// hvx.z, and parses the buffer with y using the buffer's length d().
        /// </summary>
        public void I(string fileName)
        {
            TextBuffer content = new TextBuffer();
            this.keyFile.p(fileName);
            hvx.z(fileName, content);
            this.y(content.u(), content.d());
        }
        /// <summary>
        /// Finds where the S-expression starts and hands the rest to ParseKey. a() runs first, so
        /// nothing from an earlier key mixes into this one.
        /// </summary>
        public void y(byte[] data, int length)
        {
            this.a();
            int i;
            // Skips leading spaces only; tabs and line breaks count as content.
            for (i = 0; data[i] == 32; i++)
            {
            }
            // If the first non-space byte is not '(', the input is read as header lines. Scanning
            // continues until a colon whose current line matches "key" under Ro, and parsing
            // starts just past that colon. For "x: 1\nkey: (3:..." the buffer holds "key" at the
            // second colon, and i ends on the space after it, which ParseKey then skips.
            if (data[i] != 40)
            {
                TextBuffer line = new TextBuffer();
                for (; i < length; i++)
                {
                    byte current = data[i];
                    // A colon preceded by a backslash goes into the line like any other byte. A
                    // colon whose line does not match is dropped, and the scan continues.
                    if (current == 58 && i > 0 && data[i - 1] != 92)
                    {
                        if (line.Ro("key"))
                        {
                            i++;
                            break;
                        }
                    }
                    else
                    {
                        // A line feed starts a new header line, so only text on the current line
                        // is matched against "key".
                        if (current == 10)
                        {
                            line.G();
                        }
                        else
                        {
                            line.z(current);
                        }
                    }
                }
            }
            // In the '(' case i still points at the opening parenthesis. In both cases length - i
            // is the number of bytes remaining from there.
            this.ParseKey(data, i, length - i);
        }
        public void w(string passphrase)
        {
            TextBuffer message = new TextBuffer();
            int count = this.protectionParams.Count;
            // With no protection tokens the key is stored in clear. The call succeeds only if
            // hvx.jf accepts the passphrase; otherwise it throws error 148.
            if (count == 0)
            {
                if (!hvx.jf(passphrase))
                {
                    throw new ComponentException(148, "The key is not protected with passphrase.");
                }
            }
            else
            {
                // The non-native modes read positions 0 to 5 directly, so fewer than six tokens
                // are rejected. The message includes the count, the first token and the file name.
                if (count < 6)
                {
                    message.p("Unsupported key protection parameters. Parameter count: ");
                    message.o(count);
                    message.y(". Encryption mode: ");
                    message.q(this.protectionParams[0]);
                    message.y(". Private key file: ");
                    message.y(this.keyFile.m());
                    throw new ComponentException(148, message.m());
                }
                // Position 0 is the mode and position 1 the hash token. The openpgp-native layout
                // is handled separately, before the hash is examined.
                string mode = hBA.dO(this.protectionParams[0]);
                string hash = hBA.dO(this.protectionParams[1]);
                if (mode.Equals("openpgp-native"))
                {
                    this.DecryptOpenPgpNative(passphrase);
                }
                else
                {
                    int iterations;
                    // Only sha1 is accepted. Its value 2 is passed to s2k.a in the same argument
                    // slot that DecryptOpenPgpNative fills from hvx.jP.
                    if (hash.Equals("sha1"))
                    {
                        iterations = 2;
                    }
                    else
                    {
                        message.p("Unsupported key protection hash algorithm: ");
                        message.y(hash);
                        message.y(". Encryption mode: ");
                        message.y(mode);
                        message.y(". Private key file: ");
                        message.y(this.keyFile.m());
                        throw new ComponentException(148, message.m());
                    }
                    hZQ salt = new hZQ();
                    hZQ iv = new hZQ();
                    hZQ encrypted = new hZQ();
                    // Fixed positions: 2 is the salt, 3 the iteration count as decimal text, 4 the
                    // IV and 5 the ciphertext. Each goes through DecodeValue, so '#'-delimited
                    // values are converted first. int.Parse sits outside the try below, so a
                    // non-numeric count surfaces as its own FormatException.
                    byte[] value = this.protectionParams[2];
                    this.AppendValue(value, value.Length, salt);
                    int iterationCount = int.Parse(hBA.dO(this.protectionParams[3]));
                    value = this.protectionParams[4];
                    this.AppendValue(value, value.Length, iv);
                    value = this.protectionParams[5];
                    this.AppendValue(value, value.Length, encrypted);
                    hZQ key = new hZQ();
                    hWQ s2k = new hWQ();
                    // Configures the string-to-key object with 3, the hash selector and the salt.
                    // The key length is chosen per mode when s2k.I is called.
                    s2k.a(3, iterations, iterationCount, salt.u(), salt.c());
                    TextBuffer decrypted = new TextBuffer();
                    // Any exception from key derivation or decryption is rethrown as error 148
                    // with the file name when one is known. This includes the "Unsupported key
                    // protection mode" error thrown inside the block.
                    try
                    {
                        // OCB and the plain aes-cbc mode derive a 128-bit key. The aes256-cbc mode
                        // derives 256 bits and passes 9 instead of 7 as DecryptCbc's algorithm
                        // argument.
                        if (mode.Equals("openpgp-s2k3-ocb-aes"))
                        {
                            s2k.I(key, passphrase, 128);
                            this.DecryptOcb(key, iv, encrypted, decrypted);
                        }
                        else
                        {
                            if (mode.Equals("openpgp-s2k3-sha1-aes-cbc"))
                            {
                                s2k.I(key, passphrase, 128);
                                this.DecryptCbc(7, key, iv, encrypted, decrypted);
                            }
                            else
                            {
                                if (!mode.Equals("openpgp-s2k3-sha1-aes256-cbc"))
                                {
                                    throw new ComponentException(148, "Unsupported key protection mode.");
                                }
                                s2k.I(key, passphrase, 256);
                                this.DecryptCbc(9, key, iv, encrypted, decrypted);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        message.p("Cannot decrypt private key");
                        if (this.keyFile.d() > 0)
                        {
                            message.y(" file ");
                            message.y(this.keyFile.m());
                        }
                        message.y(": ");
                        message.y(ComponentException.F(ex));
                        throw new ComponentException(148, message.m());
                    }
                    // The plaintext must be at least 12 bytes and begin with three '(' characters;
                    // anything else is reported as error 122 with the text from hvx.jS(122).
                    if (decrypted.d() < 12 || decrypted.qT(0) != '(' || decrypted.qT(1) != '(' || decrypted.qT(2) != '(')
                    {
                        throw new ComponentException(122, hvx.jS(122));
                    }
                    // The three leading parentheses put the first name token at level 3, so the
                    // format and algorithm checks at levels 1 and 2 do not run. Trace: '(' gives
                    // depth 1, the next '(' depth 2, the next depth 3, so "1:n" becomes a level-3
                    // name. keyType and the structure chosen by the outer parse therefore stay in
                    // place, and SetKeyValue fills the private values into them.
                    this.ParseKey(decrypted.u(), 0, decrypted.d());
                }
            }
        }
        /// <summary>
        /// Tokenises the S-expression and tracks nesting and a small state. Names at levels 1 to 3
        /// select the format, the algorithm and the protected list; level-3 values go to
        /// SetKeyValue, and tokens inside the protected list go to protectionParams. Names after
        /// the first are only recorded in name. a() is not called here, so the decrypted re-parse
        /// adds to the outer parse's results.
        /// </summary>
        private void ParseKey(byte[] data, int offset, int length)
        {
            int i;
            // The first significant byte must be '(' or the call throws error 148.
            for (i = offset; data[i] == 32; i++)
            {
            }
            if (data[i] != 40)
            {
                throw new ComponentException(148, "Cannot decode private key.");
            }
            byte current = 0;
            hZQ token = new hZQ();
            TextBuffer message = new TextBuffer();
            TextBuffer name = new TextBuffer();
            // depth is the current nesting. level is the depth at the most recent parenthesis:
            // after '(' it is the new depth, and after ')' it is the depth before closing. A token
            // flushed by ')' is therefore attributed to the list that ')' closes.
            int depth = 0;
            int level = 0;
            // None means the next atom will be a list name, Name means a name token is being
            // flushed, Value means tokens are values for the last name, and Protected means every
            // token is collected as a protection parameter.
            int stateNone = 0;
            int stateName = 1;
            int stateValue = 2;
            int stateProtected = 3;
            int state = stateNone;
            // The loop is bounded by offset + length but also stops when depth returns to 0. Bytes
            // after the first complete list, such as unstripped CBC padding, are never read.
            while (i < offset + length)
            {
                byte previous = current;
                current = data[i];
                i++;
                // A quoted string adds the bytes up to the next quote byte to the token, with
                // backslash sequences decoded by AppendEscaped. It then falls through to the flush
                // below.
                if (current == 34)
                {
                    bool escaped = false;
                    while (i < offset + length)
                    {
                        current = data[i];
                        i++;
                        if (current == 34)
                        {
                            break;
                        }
                        if (escaped)
                        {
                            this.AppendEscaped(current, token);
                            escaped = false;
                        }
                        else
                        {
                            if (current == 92)
                            {
                                escaped = true;
                            }
                            else
                            {
                                token.t(current);
                            }
                        }
                    }
                }
                else
                {
                    // The digits collected so far are turned into a byte count by token.L(). That
                    // many raw bytes are loaded into the token and skipped, so parentheses, spaces
                    // or quotes inside binary data are not interpreted. For "3:rsa" the count is 3
                    // and the token becomes "rsa".
                    if (current == 58)
                    {
                        int valueLength = token.L();
                        token.L(data, i, valueLength);
                        i += valueLength;
                        if (state == stateNone)
                        {
                            state = stateName;
                        }
                    }
                    else
                    {
                        // An opening parenthesis returns the state to None, so the next atom is
                        // taken as the list's name. Inside the protected list the state stays
                        // Protected, so nested atoms still go to protectionParams. continue skips
                        // the flush.
                        if (current == 40)
                        {
                            depth++;
                            level = depth;
                            if (state != stateProtected)
                            {
                                state = stateNone;
                            }
                            continue;
                        }
                        if (current == 41)
                        {
                            level = depth;
                            depth--;
                        }
                        else
                        {
                            // A space directly after a line feed is treated as line indentation
                            // and skipped. Any other space separates tokens and, like a colon,
                            // promotes None to Name.
                            if (current == 32)
                            {
                                if (previous == 10)
                                {
                                    continue;
                                }
                                if (state == stateNone)
                                {
                                    state = stateName;
                                }
                            }
                            else
                            {
                                // Carriage returns and line feeds are dropped without ending the
                                // token, so "ab\n  cd" yields the single token "abcd". Every other
                                // byte is accumulated.
                                if (current != 13 && current != 10)
                                {
                                    token.t(current);
                                }
                                continue;
                            }
                        }
                    }
                }
                // Runs after a colon atom, a quoted string, a closing parenthesis or a separating
                // space. Empty tokens are ignored.
                if (token.c() > 0)
                {
                    if (state == stateName)
                    {
                        // token.d() is applied before the comparisons below, and its result is
                        // what gets stored in name.
                        token.d();
                        // Only these two outer formats are accepted. Anything else at level 1
                        // throws error 148 naming the token.
                        if (level == 1)
                        {
                            if (!token.o("private-key") && !token.o("protected-private-key"))
                            {
                                message.p("Private key format ");
                                message.y(token.a());
                                message.y("is not supported.");
                                throw new ComponentException(148, message.m());
                            }
                        }
                        else
                        {
                            // The algorithm name sits at level 2 and resets the matching
                            // structure. An unknown name at this level leaves keyType unchanged
                            // without an error.
                            if (level == 2)
                            {
                                if (token.o("rsa"))
                                {
                                    this.keyType = 1;
                                    this.rsaKey = default(RSAParameters);
                                }
                                else
                                {
                                    if (token.o("dsa"))
                                    {
                                        this.keyType = 2;
                                        this.dsaKey = default(DSAParameters);
                                    }
                                    else
                                    {
                                        if (token.o("ecc"))
                                        {
                                            this.keyType = 3;
                                            this.eccKey = new NBJ();
                                        }
                                        else
                                        {
                                            if (token.o("elg"))
                                            {
                                                // ComponentBase.eha appears to be a FIPS switch, judging by
                                                // the messages. ElGamal keys are refused when it is
                                                // set.
                                                if (ComponentBase.eha)
                                                {
                                                    throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
                                                }
                                                this.keyType = 4;
                                                this.elGamalKey = new NBB();
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The "protected" name at level 3 switches collection on. The
                                // check at the end of this branch then leaves the state as
                                // Protected rather than Value.
                                if (level == 3 && token.o("protected"))
                                {
                                    state = stateProtected;
                                }
                            }
                        }
                        // The name is kept for the value tokens that follow it.
                        name.H(token.u(), token.c());
                        if (state == stateName)
                        {
                            state = stateValue;
                        }
                    }
                    else
                    {
                        // Values are used only at level 3; values at other levels are dropped. If
                        // a name has several value tokens, each one calls SetKeyValue, so the last
                        // one wins for the key fields.
                        if (state == stateValue)
                        {
                            if (level == 3)
                            {
                                this.SetKeyValue(name, token, message);
                            }
                        }
                        else
                        {
                            // Each token is collected. For
                            // "(9:protected25:openpgp-s2k3-sha1-aes-cbc((4:sha18:<salt>...:<count>)16:<iv>)...:<data>)",
                            // the tokens come out as mode, sha1, salt, count, IV and data,
                            // matching positions 0 to 5 in w. Only the ')' that closes the level-3
                            // list ends collection, and its own token is still added.
                            if (state == stateProtected)
                            {
                                if (current == 41 && level == 3)
                                {
                                    state = stateNone;
                                }
                                this.protectionParams.Add(token.u());
                            }
                        }
                    }
                    // Clears the token so that the next atom starts empty.
                    token.k();
                }
                if (depth == 0)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Stores one level-3 entry by keyType and name, comparing names with Rq. Names not known
        /// for the current type go to AddExtraValue as text. With keyType 0 nothing is stored.
        /// </summary>
        private void SetKeyValue(TextBuffer name, hZQ value, TextBuffer message)
        {
            if (this.keyType == 1)
            {
                if (name.Rq("n"))
                {
                    // DecodeValue converts '#'-delimited text and otherwise returns the raw atom
                    // bytes as they are.
                    this.rsaKey.Modulus = this.DecodeValue(value.u(), value.c());
                    return;
                }
                if (name.Rq("e"))
                {
                    this.rsaKey.Exponent = this.DecodeValue(value.u(), value.c());
                    return;
                }
                if (name.Rq("d"))
                {
                    this.rsaKey.D = this.DecodeValue(value.u(), value.c());
                    return;
                }
                if (name.Rq("p"))
                {
                    this.rsaKey.P = this.DecodeValue(value.u(), value.c());
                    return;
                }
                if (name.Rq("q"))
                {
                    this.rsaKey.Q = this.DecodeValue(value.u(), value.c());
                    return;
                }
                // The entry named "u" supplies InverseQ.
                if (name.Rq("u"))
                {
                    this.rsaKey.InverseQ = this.DecodeValue(value.u(), value.c());
                    return;
                }
                this.AddExtraValue(name, value.a());
                return;
            }
            else
            {
                if (this.keyType == 2)
                {
                    if (name.Rq("p"))
                    {
                        this.dsaKey.P = this.DecodeValue(value.u(), value.c());
                        return;
                    }
                    if (name.Rq("q"))
                    {
                        this.dsaKey.Q = this.DecodeValue(value.u(), value.c());
                        return;
                    }
                    if (name.Rq("g"))
                    {
                        this.dsaKey.G = this.DecodeValue(value.u(), value.c());
                        return;
                    }
                    if (name.Rq("y"))
                    {
                        this.dsaKey.Y = this.DecodeValue(value.u(), value.c());
                        return;
                    }
                    if (name.Rq("x"))
                    {
                        this.dsaKey.X = this.DecodeValue(value.u(), value.c());
                        return;
                    }
                    this.AddExtraValue(name, value.a());
                    return;
                }
                else
                {
                    if (this.keyType == 3)
                    {
                        // The raw text is saved before value.d() changes the value for comparison.
                        // An unlisted curve throws error 148 quoting the saved text.
                        if (name.Rq("curve"))
                        {
                            this.curveName.p(value.a());
                            value.d();
                            if (value.o("nist p-256"))
                            {
                                this.eccKey.x = 0;
                            }
                            else
                            {
                                if (value.o("nist p-384"))
                                {
                                    this.eccKey.x = 1;
                                }
                                else
                                {
                                    if (value.o("nist p-521"))
                                    {
                                        this.eccKey.x = 2;
                                    }
                                    else
                                    {
                                        if (value.o("ed448"))
                                        {
                                            this.eccKey.x = 4;
                                        }
                                        else
                                        {
                                            if (value.o("ed25519"))
                                            {
                                                this.eccKey.x = 3;
                                            }
                                            else
                                            {
                                                if (value.o("curve25519"))
                                                {
                                                    this.eccKey.x = 5;
                                                }
                                                else
                                                {
                                                    if (value.o("curve448"))
                                                    {
                                                        this.eccKey.x = 6;
                                                    }
                                                    else
                                                    {
                                                        if (value.o("secp256k1"))
                                                        {
                                                            this.eccKey.x = 10;
                                                        }
                                                        else
                                                        {
                                                            if (value.o("secp224k1"))
                                                            {
                                                                this.eccKey.x = 9;
                                                            }
                                                            else
                                                            {
                                                                if (value.o("secp192k1"))
                                                                {
                                                                    this.eccKey.x = 8;
                                                                }
                                                                else
                                                                {
                                                                    if (value.o("secp160k1"))
                                                                    {
                                                                        this.eccKey.x = 7;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (value.o("brainpoolp256r1"))
                                                                        {
                                                                            this.eccKey.x = 14;
                                                                        }
                                                                        else
                                                                        {
                                                                            if (value.o("brainpoolp384r1"))
                                                                            {
                                                                                this.eccKey.x = 16;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (value.o("brainpoolp512r1"))
                                                                                {
                                                                                    this.eccKey.x = 17;
                                                                                }
                                                                                else
                                                                                {
                                                                                    message.p("Unsupported ECC curve ");
                                                                                    message.y(this.curveName.m());
                                                                                    throw new ComponentException(148, message.m());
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
                            return;
                        }
                        // The point is decoded and handed to t. t reads the curve id set so far,
                        // so the "curve" entry must come before "q".
                        if (name.Rq("q"))
                        {
                            hZQ point = new hZQ();
                            this.AppendValue(value.u(), value.c(), point);
                            this.SetEccPublicKey(point);
                            return;
                        }
                        // The branch tests the curve id already set, so "curve" must precede "d".
                        // The djb-tweak adjustment through hBA.Ry is applied only if the "flags"
                        // entry appeared before "d".
                        if (name.Rq("d"))
                        {
                            if (this.eccKey.xa() || this.eccKey.xH())
                            {
                                this.eccKey.fio = this.DecodeValue(value.u(), value.c());
                                if (this.eccFlags.qy("djb-tweak"))
                                {
                                    hBA.Ry(this.eccKey.fio);
                                }
                            }
                            else
                            {
                                this.eccKey.fim = this.DecodeValue(value.u(), value.c());
                            }
                            return;
                        }
                        // Stored as text. It affects the "d" handling that follows it and what
                        // BuildKey emits.
                        if (name.Rq("flags"))
                        {
                            this.eccFlags.p(value.a());
                            return;
                        }
                        this.AddExtraValue(name, value.a());
                        return;
                    }
                    else
                    {
                        if (this.keyType == 4)
                        {
                            // ElGamal p goes to K, g to w, x to p and y to o. BuildKey writes them
                            // back under the same names.
                            if (name.Rq("p"))
                            {
                                this.elGamalKey.K = this.DecodeValue(value.u(), value.c());
                                return;
                            }
                            if (name.Rq("g"))
                            {
                                this.elGamalKey.w = this.DecodeValue(value.u(), value.c());
                                return;
                            }
                            if (name.Rq("x"))
                            {
                                this.elGamalKey.p = this.DecodeValue(value.u(), value.c());
                                return;
                            }
                            if (name.Rq("y"))
                            {
                                this.elGamalKey.o = this.DecodeValue(value.u(), value.c());
                                return;
                            }
                            this.AddExtraValue(name, value.a());
                            return;
                        }
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Refused when ComponentBase.eha or hvx.y() is set. The associated data is the public-only
        /// BuildKey output, so it depends on the outer parse's public values, protected-at and
        /// extras; any change to BuildKey's output makes the tag check fail.
        /// </summary>
        private void DecryptOcb(hZQ key, hZQ iv, hZQ data, TextBuffer output)
        {
            if (ComponentBase.eha || hvx.y())
            {
                throw new ComponentException(125, "AES OCB mode is not a FIPS compliant algorithm.");
            }
            byte[] associatedData = this.BuildKey(true);
            byte[] tag = new byte[16];
            // The last 16 bytes of the data are the tag, and the rest is ciphertext. For 96 input
            // bytes, 80 are decrypted and bytes 80 to 95 form the tag.
            hZC.I(data.u(), data.c() - tag.Length, tag, 0, tag.Length);
            // Looks up the "aes-ocb" transform through NTW.o, sets it to 128, and builds the
            // decryptor from key, IV, associated data and tag.
            NOl cipher = (NOl)NTW.o("aes-ocb");
            cipher.a(128);
            NOW transform = cipher.iW(key.u(), iv.u(), associatedData, tag);
            byte[] plain = transform.TransformFinalBlock(data.u(), 0, data.c() - tag.Length);
            output.H(plain, plain.Length);
        }
        /// <summary>
        /// Decrypts with padding turned off, so any padding bytes remain in the output. ParseKey
        /// tolerates them because it stops at the closing parenthesis of the first list.
        /// </summary>
        private void DecryptCbc(int algorithm, hZQ key, hZQ iv, hZQ data, TextBuffer output)
        {
            SQS cipher = hvx.H(algorithm, key.u(), iv.u(), true, CipherMode.CBC, PaddingMode.None);
            byte[] plain = cipher.u(data.u(), 0, data.c(), true);
            output.H(plain, plain.Length);
        }
        /// <summary>
        /// Handles the openpgp-native layout of protectionParams. Position 3 is a version byte, 5
        /// the asymmetric algorithm, 6 the format, and from position 7 on there are
        /// marker-introduced items. Values stored in clear are assigned during the scan; encrypted
        /// ones are collected, decrypted through c, and read back with hDv.
        /// </summary>
        private void DecryptOpenPgpNative(string passphrase)
        {
            hWQ s2k = new hWQ();
            TextBuffer message = new TextBuffer();
            byte[] version = this.protectionParams[3];
            // The version must be exactly one byte, the character '4'.
            if (version.Length != 1 || version[0] != 52)
            {
                message.p("Unsupported openpgp-native version ");
                message.o(version[0]);
                message.y(". Private key file: ");
                message.y(this.keyFile.m());
                throw new ComponentException(148, message.m());
            }
            int count = this.protectionParams.Count;
            string algorithm = hBA.dO(this.protectionParams[5]);
            string format = hBA.dO(this.protectionParams[6]);
            // The format must equal "skey" and the algorithm must be RSA, DSA or ELG; both
            // comparisons are case-sensitive. ECC keys are not accepted in this layout.
            if (!this.IsEqual("skey", format))
            {
                throw new ComponentException(148, "Invalid openpgp-native skey format.");
            }
            if (!this.IsEqual("RSA", algorithm) && !this.IsEqual("DSA", algorithm) && !this.IsEqual("ELG", algorithm))
            {
                message.p("Unsupported openpgp-native asymmetric algorithm ");
                message.y(algorithm);
                message.y(". Private key file: ");
                message.y(this.keyFile.m());
                throw new ComponentException(148, message.m());
            }
            int cipherAlgorithm = 0;
            int index = 7;
            int valueIndex = 0;
            bool unprotected = false;
            hZQ cipherData = new hZQ();
            TextBuffer encryptedPart = new TextBuffer();
            while (index < count)
            {
                byte[] item = this.protectionParams[index];
                int itemLength = item.Length;
                // A "_" marker means the next item is a value in clear. valueIndex counts every
                // such value, including those that are not stored. For RSA, positions 2 to 5 fill
                // D, P, Q and InverseQ; for DSA, position 4 fills X; for ElGamal, position 3 fills
                // p. The extra index++ combines with the loop's one to step over the value.
                if (itemLength == 1 && item[0] == 95)
                {
                    index++;
                    item = this.protectionParams[index];
                    itemLength = item.Length;
                    if (this.keyType == 1)
                    {
                        if (valueIndex == 2)
                        {
                            byte[] decoded = this.DecodeValue(item, itemLength);
                            this.rsaKey.D = hBA.s(decoded);
                        }
                        else
                        {
                            if (valueIndex == 3)
                            {
                                byte[] decoded = this.DecodeValue(item, itemLength);
                                this.rsaKey.P = hBA.s(decoded);
                            }
                            else
                            {
                                if (valueIndex == 4)
                                {
                                    byte[] decoded = this.DecodeValue(item, itemLength);
                                    this.rsaKey.Q = hBA.s(decoded);
                                }
                                else
                                {
                                    if (valueIndex == 5)
                                    {
                                        byte[] decoded = this.DecodeValue(item, itemLength);
                                        this.rsaKey.InverseQ = hBA.s(decoded);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (this.keyType == 2 && valueIndex == 4)
                        {
                            byte[] decoded = this.DecodeValue(item, itemLength);
                            this.dsaKey.X = hBA.s(decoded);
                        }
                        else
                        {
                            if (this.keyType == 4 && valueIndex == 3)
                            {
                                byte[] decoded = this.DecodeValue(item, itemLength);
                                this.elGamalKey.p = hBA.s(decoded);
                            }
                        }
                    }
                    valueIndex++;
                }
                else
                {
                    // An "e" marker means the next item is encrypted data. Successive items are
                    // decoded and appended to encryptedPart in order, without advancing
                    // valueIndex.
                    if (itemLength == 1 && item[0] == 101)
                    {
                        index++;
                        item = this.protectionParams[index];
                        byte[] decoded = this.DecodeValue(item, item.Length);
                        encryptedPart.H(decoded, decoded.Length);
                    }
                    else
                    {
                        // This four-byte marker ends the scan, and later items are ignored.
                        if (itemLength == 4 && item[0] == 99 && item[1] == 115 && item[2] == 117 && item[3] == 109)
                        {
                            break;
                        }
                        // Only a ten-byte item equal to "protection" starts the protection
                        // description. Other unmarked items are skipped one at a time.
                        if (itemLength == 10)
                        {
                            string itemName = hBA.dO(item);
                            if (this.IsEqual("protection", itemName))
                            {
                                // Position +1 is the protection kind: "sum" is refused, and "none"
                                // means only the values in clear are used. Otherwise +2 is the
                                // cipher name, +3 bytes that are placed before the ciphertext, +4
                                // a digit, +5 the hash name, +6 the salt and +7 the count. index
                                // += 7 plus the loop's increment steps past all of them.
                                string protection = hBA.dO(this.protectionParams[index + 1]);
                                if (this.IsEqual("sum", protection))
                                {
                                    message.p("Unsupported openpgp-native checksum algorithm sum. Private key file: ");
                                    message.y(this.keyFile.m());
                                    throw new ComponentException(148, message.m());
                                }
                                if (this.IsEqual("none", protection))
                                {
                                    unprotected = true;
                                }
                                else
                                {
                                    string cipherName = hBA.dO(this.protectionParams[index + 2]);
                                    cipherAlgorithm = hvx.jV(cipherName);
                                    item = this.protectionParams[index + 3];
                                    byte[] decoded = this.DecodeValue(item, item.Length);
                                    cipherData.H(decoded, decoded.Length);
                                    item = this.protectionParams[index + 4];
                                    // Only the first byte is used, so '3' gives 3, which becomes
                                    // the first argument of s2k.a.
                                    int iterations = (int)(item[0] - 48);
                                    string hashName = hBA.dO(this.protectionParams[index + 5]);
                                    int hashAlgorithm = hvx.jP(hashName);
                                    item = this.protectionParams[index + 6];
                                    byte[] salt = this.DecodeValue(item, item.Length);
                                    item = this.protectionParams[index + 7];
                                    int iterationCount = hBA.dT(hBA.dO(item));
                                    index += 7;
                                    s2k.a(iterations, hashAlgorithm, iterationCount, salt, salt.Length);
                                }
                            }
                        }
                    }
                }
                index++;
            }
            // For an unprotected key the passphrase is not used, and the fields set from "_" items
            // are the result.
            if (unprotected)
            {
                return;
            }
            // 254 tells c to derive the key through s2k and to expect a 20-byte trailing checksum.
            int protectionMode = 254;
            TextBuffer decrypted = new TextBuffer();
            // The +3 bytes come first and the "e" data follows. c takes its first cipher block as
            // the IV.
            cipherData.a(encryptedPart.u(), encryptedPart.d());
            TextBuffer value = new TextBuffer();
            hDv reader = new hDv();
            try
            {
                // hDv reads successive values from the plaintext: four for RSA in the order D, P,
                // Q, InverseQ, one for DSA (X) and one for ElGamal (p). Any failure, including c's
                // error 122, is rethrown as error 123 with the cause attached.
                hlD.c(cipherAlgorithm, protectionMode, passphrase, s2k, cipherData.u(), cipherData.c(), decrypted);
                reader.Uf(decrypted.u(), decrypted.d());
                if (this.keyType == 1)
                {
                    reader.V(value);
                    this.rsaKey.D = hBA.s(value.u());
                    value.G();
                    reader.V(value);
                    this.rsaKey.P = hBA.s(value.u());
                    value.G();
                    reader.V(value);
                    this.rsaKey.Q = hBA.s(value.u());
                    value.G();
                    reader.V(value);
                    this.rsaKey.InverseQ = hBA.s(value.u());
                    value.G();
                }
                else
                {
                    if (this.keyType == 2)
                    {
                        reader.V(value);
                        this.dsaKey.X = hBA.s(value.u());
                    }
                    else
                    {
                        if (this.keyType == 4)
                        {
                            reader.V(value);
                            this.elGamalKey.p = hBA.s(value.u());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ComponentException(ex, 123, hvx.ly(123, ComponentException.F(ex)));
            }
        }
        /// <summary>
        /// Uses ordinal, case-sensitive string equality. expected is the receiver, so a null actual
        /// gives false.
        /// </summary>
        private bool IsEqual(string expected, string actual)
        {
            bool result = expected.Equals(actual);
            return result;
        }
        /// <summary>
        /// Writes the key as a canonical S-expression in which every atom is its length, a colon
        /// and its bytes. A 256-byte modulus becomes "(1:n256:" followed by the bytes and ")". With
        /// publicOnly the private parts are left out, but protected-at and the extras are still
        /// written.
        /// </summary>
        private byte[] BuildKey(bool publicOnly)
        {
            hZQ sexp = new hZQ();
            sexp.b('(');
            if (this.keyType == 1)
            {
                sexp.F("3:rsa(1:n");
                sexp.a(this.rsaKey.Modulus.Length);
                sexp.b(':');
                sexp.a(this.rsaKey.Modulus, this.rsaKey.Modulus.Length);
                sexp.F(")(1:e");
                sexp.a(this.rsaKey.Exponent.Length);
                sexp.b(':');
                sexp.a(this.rsaKey.Exponent, this.rsaKey.Exponent.Length);
                sexp.b(')');
                if (!publicOnly)
                {
                    sexp.F("(1:d");
                    sexp.a(this.rsaKey.D.Length);
                    sexp.b(':');
                    sexp.a(this.rsaKey.D, this.rsaKey.D.Length);
                    sexp.F(")(1:p");
                    sexp.a(this.rsaKey.P.Length);
                    sexp.b(':');
                    sexp.a(this.rsaKey.P, this.rsaKey.P.Length);
                    sexp.F(")(1:q");
                    sexp.a(this.rsaKey.Q.Length);
                    sexp.b(':');
                    sexp.a(this.rsaKey.Q, this.rsaKey.Q.Length);
                    sexp.F(")(1:u");
                    sexp.a(this.rsaKey.InverseQ.Length);
                    sexp.b(':');
                    sexp.a(this.rsaKey.InverseQ, this.rsaKey.InverseQ.Length);
                    sexp.b(')');
                }
            }
            else
            {
                if (this.keyType == 2)
                {
                    sexp.F("3:dsa(1:p");
                    sexp.a(this.dsaKey.P.Length);
                    sexp.b(':');
                    sexp.a(this.dsaKey.P, this.dsaKey.P.Length);
                    sexp.F(")(1:q");
                    sexp.a(this.dsaKey.Q.Length);
                    sexp.b(':');
                    sexp.a(this.dsaKey.Q, this.dsaKey.Q.Length);
                    sexp.F(")(1:g");
                    sexp.a(this.dsaKey.G.Length);
                    sexp.b(':');
                    sexp.a(this.dsaKey.G, this.dsaKey.G.Length);
                    sexp.F(")(1:y");
                    sexp.a(this.dsaKey.Y.Length);
                    sexp.b(':');
                    sexp.a(this.dsaKey.Y, this.dsaKey.Y.Length);
                    sexp.b(')');
                    if (!publicOnly)
                    {
                        sexp.F("(1:x");
                        sexp.a(this.dsaKey.X.Length);
                        sexp.b(':');
                        sexp.a(this.dsaKey.X, this.dsaKey.X.Length);
                        sexp.b(')');
                    }
                }
                else
                {
                    if (this.keyType == 3)
                    {
                        sexp.F("3:ecc(5:curve");
                        sexp.a(this.curveName.d());
                        sexp.b(':');
                        sexp.F(this.curveName.m());
                        sexp.b(')');
                        // Keys where xa() or xH() holds get a flags entry when one exists, a point
                        // made of byte 64 ('@') followed by fin, and a private value from fio. The
                        // '@' prefix matches what t strips when reading.
                        bool edwards = this.eccKey.xa() || this.eccKey.xH();
                        if (edwards && this.eccFlags.d() > 0)
                        {
                            sexp.F("(5:flags");
                            sexp.a(this.eccFlags.d());
                            sexp.b(':');
                            sexp.F(this.eccFlags.m());
                            sexp.b(')');
                        }
                        sexp.F("(1:q");
                        TextBuffer point = new TextBuffer();
                        if (edwards)
                        {
                            point.z(64);
                            point.E(this.eccKey.fin, this.eccKey.fin.Length);
                        }
                        else
                        {
                            // Other curves write the point encoded by eccKey.y(false) and the
                            // private value from fim.
                            byte[] encoded = this.eccKey.y(false);
                            point.q(encoded);
                        }
                        sexp.a(point.d());
                        sexp.b(':');
                        sexp.a(point.u(), point.d());
                        sexp.b(')');
                        if (!publicOnly)
                        {
                            sexp.F("(1:d");
                            if (edwards)
                            {
                                sexp.a(this.eccKey.fio.Length);
                                sexp.b(':');
                                sexp.a(this.eccKey.fio, this.eccKey.fio.Length);
                            }
                            else
                            {
                                sexp.a(this.eccKey.fim.Length);
                                sexp.b(':');
                                sexp.a(this.eccKey.fim, this.eccKey.fim.Length);
                            }
                            sexp.b(')');
                        }
                    }
                    else
                    {
                        if (this.keyType == 4)
                        {
                            sexp.F("3:elg(1:p");
                            sexp.a(this.elGamalKey.K.Length);
                            sexp.b(':');
                            sexp.a(this.elGamalKey.K, this.elGamalKey.K.Length);
                            sexp.F(")(1:g");
                            sexp.a(this.elGamalKey.w.Length);
                            sexp.b(':');
                            sexp.a(this.elGamalKey.w, this.elGamalKey.w.Length);
                            sexp.F(")(1:y");
                            sexp.a(this.elGamalKey.o.Length);
                            sexp.b(':');
                            sexp.a(this.elGamalKey.o, this.elGamalKey.o.Length);
                            sexp.b(')');
                            if (!publicOnly)
                            {
                                sexp.F("(1:x");
                                sexp.a(this.elGamalKey.p.Length);
                                sexp.b(':');
                                sexp.a(this.elGamalKey.p, this.elGamalKey.p.Length);
                                sexp.b(')');
                            }
                        }
                    }
                }
            }
            // Appended after the key parameters and before the extras. This order is part of the
            // OCB associated data.
            if (this.protectedAt.d() > 0)
            {
                sexp.F("(12:protected-at");
                sexp.a(this.protectedAt.d());
                sexp.b(':');
                sexp.d(this.protectedAt.m(), this.protectedAt.d());
                sexp.b(')');
            }
            int extraCount = this.extraNames.w();
            if (extraCount > 0)
            {
                for (int i = 0; i < extraCount; i++)
                {
                    sexp.b('(');
                    string extraName = this.extraNames.w(i);
                    // Each extra is written as a two-atom list. The lengths come from b(i) on each
                    // list, and the text is written through d.
                    sexp.a(this.extraNames.b(i));
                    sexp.b(':');
                    sexp.d(extraName, this.extraNames.b(i));
                    sexp.a(this.extraValues.b(i));
                    sexp.b(':');
                    sexp.d(this.extraValues.w(i), this.extraValues.b(i));
                    sexp.b(')');
                }
            }
            // Closes the outer list opened by the first '(' written in this method.
            sexp.b(')');
            byte[] result = sexp.u();
            return result;
        }
        private void SetEccPublicKey(hZQ point)
        {
            hlD.t(this.eccKey, point);
        }
        /// <summary>
        /// A value that starts and ends with '#' has the text between the delimiters converted
        /// through hBA.lS and hBA.dF; for "#0a0b#" with length 6 those are the 4 characters "0a0b".
        /// Any other value is returned as the same array, whole, even when length is shorter than
        /// the array.
        /// </summary>
        private byte[] DecodeValue(byte[] value, int length)
        {
            if (value[0] == 35 && value[length - 1] == 35)
            {
                string hex = hBA.lS(value, 1, length - 2);
                byte[] result = hBA.dF(hex);
                return result;
            }
            return value;
        }
        /// <summary>
        /// Appends the decoded bytes to target, so '#'-delimited values are converted before use.
        /// </summary>
        private void AppendValue(byte[] value, int length, hZQ target)
        {
            target.V(this.DecodeValue(value, length));
        }
        /// <summary>
        /// Decodes the character after a backslash in a quoted string. Quote, slash and backslash
        /// stand for themselves, b, f, n, r and t become control characters, and any other
        /// character keeps the backslash, so "\q" stays as two bytes.
        /// </summary>
        private void AppendEscaped(byte value, hZQ target)
        {
            switch ((char)value)
            {
                case '"':
                case '/':
                case '\\':
                    target.t(value);
                    break;
                case 'b':
                    target.b('\b');
                    break;
                case 'f':
                    target.b('\f');
                    break;
                case 'n':
                    target.b('\n');
                    break;
                case 'r':
                    target.b('\r');
                    break;
                case 't':
                    target.b('\t');
                    break;
                default:
                    target.b('\\');
                    target.t(value);
                    break;
            }
        }
        /// <summary>
        /// A protected-at entry goes to its own field; all other unknown entries are appended to
        /// the parallel lists in arrival order. Duplicate names are kept as separate entries.
        /// </summary>
        private void AddExtraValue(TextBuffer name, string value)
        {
            if (name.Rq("protected-at"))
            {
                this.protectedAt.p(value);
                return;
            }
            this.extraNames.p(name.m());
            this.extraValues.p(value);
        }
        /// <summary>
        /// Passes each RSA field of source through hBA.s into target.
        /// </summary>
        private static void CopyRsa(RSAParameters source, ref RSAParameters target)
        {
            target.Modulus = hBA.s(source.Modulus);
            target.Exponent = hBA.s(source.Exponent);
            target.D = hBA.s(source.D);
            target.P = hBA.s(source.P);
            target.Q = hBA.s(source.Q);
            target.InverseQ = hBA.s(source.InverseQ);
        }
        /// <summary>
        /// Passes each DSA field of source through hBA.s into target.
        /// </summary>
        private static void CopyDsa(DSAParameters source, ref DSAParameters target)
        {
            target.P = hBA.s(source.P);
            target.Q = hBA.s(source.Q);
            target.G = hBA.s(source.G);
            target.Y = hBA.s(source.Y);
            target.X = hBA.s(source.X);
        }
        /// <summary>
        /// Passes each ElGamal field of source through hBA.s into target.
        /// </summary>
        private static void CopyElGamal(NBB source, ref NBB target)
        {
            target.K = hBA.s(source.K);
            target.w = hBA.s(source.w);
            target.p = hBA.s(source.p);
            target.o = hBA.s(source.o);
        }
        /// <summary>
        /// x is taken from source first, and the branch then tests target. Keys where xH() or xa()
        /// holds carry fin and fio only; others carry B, g and fim.
        /// </summary>
        private static void CopyEcc(NBJ source, ref NBJ target)
        {
            target.x = source.x;
            if (target.xH() || target.xa())
            {
                target.fin = hBA.s(source.fin);
                target.fio = hBA.s(source.fio);
                return;
            }
            target.B = hBA.s(source.B);
            target.g = hBA.s(source.g);
            target.fim = hBA.s(source.fim);
        }
        /// <summary>
        /// Stores a decoded public point into key, choosing the field layout by the key's current
        /// curve test.
        /// </summary>
        public static void t(NBJ key, hZQ point)
        {
            if (key.xH() || key.xa())
            {
                // A leading '@' is removed only when the point is exactly one byte longer than
                // key.k(). If k() returns 32, a 33-byte point starting with '@' yields 32 bytes;
                // any other point is taken whole.
                if (point.y(0) == '@' && point.c() == key.k() + 1)
                {
                    key.fin = hBA.j(point.u(), 1, point.c() - 1);
                    return;
                }
                key.fin = hBA.j(point.u(), 0, point.c());
                return;
            }
            else
            {
                // Other curves hand the full point bytes to key.X.
                key.X(point.u());
            }
        }
        /// <summary>
        /// Recovers and verifies plaintext key material. Protection 0 means the data is in clear.
        /// Otherwise a key is derived from the passphrase, the first cipher block is taken as the
        /// IV, the rest is decrypted in CFB mode, and a trailing checksum is split off and checked.
        /// output receives the plaintext without its checksum.
        /// </summary>
        public static void c(int cipherAlgorithm, int protection, string passphrase, hWQ s2k, byte[] data, int length, TextBuffer output)
        {
            hZQ checksum = new hZQ();
            try
            {
                if (protection == 0)
                {
                    // In the clear case the last 2 bytes are the checksum and everything before
                    // them is the plaintext.
                    output.H(data, length - 2);
                    checksum.L(data, length - 2, 2);
                }
                else
                {
                    hZQ key = new hZQ();
                    // 254 and 255 derive the key through s2k, sized by hvx.jQ for the cipher.
                    // Other values hash the passphrase bytes with hvx.X(1) and use that digest as
                    // the key.
                    if (protection == 254 || protection == 255)
                    {
                        s2k.I(key, passphrase, hvx.jQ(cipherAlgorithm));
                    }
                    else
                    {
                        TextBuffer passphraseBytes = new TextBuffer();
                        hvx.lw(passphraseBytes, passphrase);
                        SQS digest = hvx.X(1);
                        hvx.r(digest, passphraseBytes.u(), passphraseBytes.d());
                        hvx.G(digest, key);
                    }
                    // blockSize is hvx.n in bytes; 128 gives 16. With 100 input bytes, the first
                    // 16 become the IV and 84 are decrypted.
                    int blockSize = hvx.n(cipherAlgorithm) / 8;
                    SQS cipher = hvx.H(cipherAlgorithm, key.u(), hBA.j(data, 0, blockSize), true, CipherMode.CFB, PaddingMode.None);
                    output.X(cipher.u(data, blockSize, length - blockSize, true));
                    // For 254 the last 20 decrypted bytes are the checksum, otherwise the last 2.
                    // They are copied out and then cut from output, so 84 decrypted bytes leave 64
                    // of plaintext under 254.
                    checksum.H(output.qd(output.d() - ((protection == 254) ? 20 : 2)), (protection == 254) ? 20 : 2);
                    output.qJ(output.d() - checksum.c());
                }
                // A 2-byte checksum is compared with the value computed by hvx.I over the
                // plaintext. A 20-byte one is compared with the hvx.X(2) hash of the plaintext.
                if (checksum.c() == 2)
                {
                    TextBuffer computed = new TextBuffer();
                    hvx.I(output.u(), output.d(), computed);
                    if (!checksum.X(computed.u(), computed.d()))
                    {
                        throw new ComponentException(122, hvx.jS(122));
                    }
                }
                else
                {
                    SQS hash = hvx.X(2);
                    hvx.r(hash, output.u(), output.d());
                    hZQ computedHash = new hZQ();
                    hvx.G(hash, computedHash);
                    if (!computedHash.X(checksum.u(), checksum.c()))
                    {
                        throw new ComponentException(122, hvx.jS(122));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as error 122 with the cause attached, including the
                // mismatch errors thrown just above.
                throw new ComponentException(ex, 122, hvx.jS(122));
            }
        }
        /// <summary>
        /// Makes this instance take over other's key type, key structure, curve, flags, file name,
        /// protected-at and protection tokens. Only the structure matching the key type is rebuilt.
        /// </summary>
        public void r(hlD other)
        {
            this.keyType = other.keyType;
            if (this.keyType == 1)
            {
                this.rsaKey = default(RSAParameters);
                hlD.CopyRsa(other.rsaKey, ref this.rsaKey);
            }
            else
            {
                if (this.keyType == 2)
                {
                    this.dsaKey = default(DSAParameters);
                    hlD.CopyDsa(other.dsaKey, ref this.dsaKey);
                }
                else
                {
                    if (this.keyType == 4)
                    {
                        // The ElGamal restriction under ComponentBase.eha applies to copying just
                        // as it does to parsing.
                        if (ComponentBase.eha)
                        {
                            throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
                        }
                        this.elGamalKey = new NBB();
                        hlD.CopyElGamal(other.elGamalKey, ref this.elGamalKey);
                    }
                    else
                    {
                        if (this.keyType == 3)
                        {
                            this.eccKey = new NBJ();
                            hlD.CopyEcc(other.eccKey, ref this.eccKey);
                        }
                    }
                }
            }
            this.curveName.Rz(other.curveName);
            this.eccFlags.Rz(other.eccFlags);
            this.keyFile.Rz(other.keyFile);
            this.protectedAt.Rz(other.protectedAt);
            // The protection tokens are replaced one by one, each passed through hBA.s, so w can
            // run on this instance afterwards.
            this.protectionParams.Clear();
            for (int i = 0; i < other.protectionParams.Count; i++)
            {
                byte[] item = other.protectionParams[i];
                this.protectionParams.Add(hBA.s(item));
            }
        }
    }
}
