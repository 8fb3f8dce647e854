/*
 * Reads a private key written as an S-expression, optionally preceded by header lines, into
 * per-algorithm fields for RSA, DSA, ECC or ElGamal, and can rebuild a canonical S-expression from
 * those fields. x and Y do the parsing: Y resets state with b, skips header lines up to the one
 * whose gathered text passes the "key" test, and hands the rest to ParseSexp, which routes values
 * to SetKeyParameter and gathers the tokens inside a "protected" element into m_dataList. For a
 * protected key, u must run after parsing: it reads m_dataList by position, derives a key from the
 * passphrase through XKD, and decrypts with OCB or CBC, or takes the openpgp-native layout in
 * UnprotectNativeKey. The decrypted values go back through ParseSexp or straight into the private
 * fields. m_keyType is set when the algorithm name is read and decides which fields the later
 * steps touch; f, t, n, d and e expose the parsed key, and C copies another instance.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace sr240k
{
    internal sealed class XPP:VGF
    {
        // Constructor
        public XPP()
        {
            // A key type of 0 means no algorithm element has been read yet; ParseSexp sets 1 for
            // rsa, 2 for dsa, 3 for ecc and 4 for elg.
            m_keyType       = 0;
        }

        // Query key type
        public int f()
        {
            // The value is 0 before any parse or after b, otherwise the code of the algorithm
            // element seen at paren level 2 of the last parsed S-expression.
            int ret         = m_keyType;
            return ret;
        }

        // Copy RSA key parameters
        public void t(ref RSAParameters encodedKey)
        {
            // Fills the caller's structure field by field from m_rsa through the static Copy
            // overload; the result reflects whatever ParseSexp and u stored, so it holds parsed
            // data only when m_keyType is 1.
            Copy(m_rsa, ref encodedKey);
        }

        // Copy DSA key parameters
        public void n(ref DSAParameters encodedKey)
        {
            // Same pattern as t, for m_dsa, which ParseSexp sets when m_keyType becomes 2.
            Copy(m_dsa, ref encodedKey);
        }

        // Copy ECC key parameters
        public void d(ref VIO encodedKey)
        {
            // Same pattern as t, for m_ecc; the ECC Copy overload chooses which members to carry
            // over from the curve code held in b.
            Copy(m_ecc, ref encodedKey);
        }

        // Copy ELG key parameters
        public void e(ref VII encodedKey)
        {
            // Same pattern as t, for m_elgamal, which ParseSexp sets only when ElGamal is allowed
            // by VMV.dpc.
            Copy(m_elgamal, ref encodedKey);
        }

        // Reset data
        public void b()
        {
            // Protection tokens from an earlier key would otherwise stay in m_dataList, and u
            // would read them by position.
            m_dataList.Clear();
            m_metaKeys.Y();
            m_metaValues.Y();

            // Curve name, flags and protected-at text are emptied so that GeneratePrivateKey does
            // not write stale elements. m_fileContent and the parameter structures are not touched
            // here; ParseSexp replaces a structure only when it reads that algorithm's name.
            m_curve.S();
            m_flags.S();
            m_protectedAt.S();

            m_keyType       = 0;
        }

        // Parse S-exp private key file
        public void x(string fileContent)
        {
            // m_fileContent is kept only so that later error messages can name the source text.
            ALA buf         = new ALA();

            m_fileContent.d(fileContent);
            XtE.G(fileContent, buf);

            // XtE.G turns the string into bytes held in buf, and Y then parses them together with
            // the length reported by buf.f().
            Y(buf.K(), buf.f());
        }

        // Parse S-exp private key
        public void Y(byte[] fileContent, int fileLength)
        {
            // Cleanup private data
            b();

            // Skip whitespace
            int ii             = 0;
            // Only plain spaces are skipped before checking for '('. Any other first byte is
            // treated as the start of header lines that come before the S-expression.
            while(fileContent[ii] == ' ')
                ii++;

            // Skip leading file keys up to the 'key' entry, if it is not begin of S-exp
            if(fileContent[ii] != '(')
            {
                // fileKeys gathers the bytes of the current header line. When a colon is met, the
                // gathered text decides whether this is the line that introduces the key.
                ALA fileKeys        = new ALA();

                // When the key line is found, the loop breaks with ii just past its colon, so
                // ParseSexp starts at the value of that line and receives fileLength - ii bytes.
                while(ii < fileLength)
                {
                    Byte cc     = fileContent[ii];

                    // Check for colon
                    if(cc == ':' && ii > 0 && fileContent[ii-1] != '\\')
                    {
                        // A colon right after a backslash counts as escaped and is neither a
                        // separator nor stored. Colons on lines other than the key line are also
                        // dropped, and scanning goes on.
                        if(fileKeys.OK("key"))
                        {
                            ii++;
                            break;
                        }
                    }
                    else if(cc == '\n')
                    {
                        // A newline throws away what was gathered, so the "key" test only sees
                        // text since the last newline.
                        fileKeys.S();
                    }
                    else
                    {
                        // Every other byte, spaces included, becomes part of the name being
                        // gathered.
                        fileKeys.z(cc);
                    }

                    ii++;
                }
            }

            // Parse S-exp
            ParseSexp(fileContent, ii, fileLength - ii);
        }

        // Parse and decode key protection data
        public void u(string passphrase)
        {
            ALA buf             = new ALA();
            // m_dataList holds the tokens ParseSexp found inside the "protected" element. With
            // none, the key counts as unprotected.
            int metaKeyCnt      = m_dataList.Count;

            if(metaKeyCnt == 0)
            {
                // An unprotected key is accepted only when XtE.Ae(passphrase) holds; otherwise a
                // passphrase was given for a key that has no protection, and code 148 is raised.
                if( XtE.Ae(passphrase) )
                {
                    return;
                }
                else
                {
                    throw new AnX(148, "The key is not protected with passphrase.");
                }            
            }

            // The non-native modes read six positions: 0 mode, 1 hash, 2 salt, 3 iteration count,
            // 4 IV, 5 encrypted data. Fewer tokens cannot be decoded, and the message quotes the
            // count and the first token.
            if(metaKeyCnt < 6)
            {
                buf.d("Unsupported key protection parameters. Parameter count: ");
                buf.P( metaKeyCnt );
                buf.O(". Encryption mode: ");
                buf.K(m_dataList[0]);
                buf.O(". Private key file: ");
                buf.O( m_fileContent.H() );

                throw new AnX(148, buf.H() );
            }

            // Both names go through XII.cu before they are compared with exact, case-sensitive
            // string literals.
            string protectionMode       = XII.cu( m_dataList[0] );
            string hashAlgorithm        = XII.cu( m_dataList[1] );

            // Handle openpgp-native skey data
            if(protectionMode.Equals("openpgp-native"))
            {
                // openpgp-native keys use a different layout of m_dataList and a different flow,
                // so they leave here before the hash check that only the other modes need.
                UnprotectNativeKey(passphrase);
                return;
            }

            int hashAlgo;

            // "sha1" is the only accepted hash name and is mapped to code 2 for XKD; any other
            // name raises 148, and the message names the hash, the mode and the source.
            if(hashAlgorithm.Equals("sha1"))
            {
                hashAlgo                = 2;
            }
            else
            {
                buf.d("Unsupported key protection hash algorithm: ");
                buf.O(hashAlgorithm);
                buf.O(". Encryption mode: ");
                buf.O(protectionMode);
                buf.O(". Private key file: ");
                buf.O( m_fileContent.H() );

                throw new AnX(148, buf.H() );
            }

            // Salt, IV and encrypted data may be written as '#'-delimited values;
            // decodeIntegerMarkup converts those and passes other bytes through unchanged.
            XnV salt                    = new XnV();
            XnV iv                      = new XnV();
            XnV encData                 = new XnV();

            byte[] data                 = m_dataList[2];
            decodeIntegerMarkup(data, data.Length, salt);

            // int.Parse runs outside the try below, so a count that is not a plain decimal number
            // escapes as the library's FormatException, not as AnX.
            int iterationCount          = int.Parse( XII.cu(m_dataList[3]) );

            data                        = m_dataList[4];
            decodeIntegerMarkup(data, data.Length, iv);

            data                        = m_dataList[5];
            decodeIntegerMarkup(data, data.Length, encData);

            XnV key                     = new XnV();
            XKD protection              = new XKD();
            // The key derivation is set up once, with 3 as first argument, the hash code, the
            // iteration count and the salt. Each mode below then asks it for a key of 128 or 256
            // bits.
            protection.C(3, hashAlgo, iterationCount, salt.d(), salt.x());

            ALA decrypted               = new ALA();

            try
            {
                // The mode name decides both the key size and the cipher routine: OCB with a
                // 128-bit key, CBC with 128 bits (algorithm code 7), or CBC with 256 bits (code
                // 9). Unknown modes throw inside the try and are rewrapped by the catch.
                if(protectionMode.Equals("openpgp-s2k3-ocb-aes"))
                {
                    protection.O(key, passphrase, 128);
                    DecryptOcb(key, iv, encData, decrypted);
                }
                else if(protectionMode.Equals("openpgp-s2k3-sha1-aes-cbc"))
                {
                    protection.O(key, passphrase, 128);
                    DecryptCbc(7, key, iv, encData, decrypted);
                }
                else if(protectionMode.Equals("openpgp-s2k3-sha1-aes256-cbc"))
                {
                    protection.O(key, passphrase, 256);
                    DecryptCbc(9, key, iv, encData, decrypted);
                }
                else
                {
                    throw new AnX(148, "Unsupported key protection mode.");
                }
            }
            catch ( Exception err )
            {
                // Every failure inside the try, wrong passphrase included, is turned into code 148
                // with the source named when m_fileContent is not empty, plus the text from
                // AnX.Y(err).
                buf.d("Cannot decrypt private key");

                if(m_fileContent.f() > 0)
                {
                    buf.O(" file ");
                    buf.O( m_fileContent.H() );
                }

                buf.O(": ");
                buf.O( AnX.Y(err) );

                throw new AnX(148, buf.H() );
            }

            // Decrypted data must start with a nested S-exp
            if(!(decrypted.f() >= 12 && decrypted.OM(0) == '(' && decrypted.OM(1) == '(' && decrypted.OM(2) == '('))
            {
                // Plaintext under 12 bytes or not starting with three '(' is rejected with code
                // 122. CBC uses no padding, so this check is the first sign that the passphrase or
                // the data was wrong.
                throw new AnX(122, XtE.AP(122));
            }

            // ParseSexp does not call b, so the public values from the first parse stay and the
            // decrypted private values are added on top of them.
            ParseSexp(decrypted.K(), 0, decrypted.f());
        }

        // Parse and decode openpgp-native key protection data
        private void UnprotectNativeKey(string passphrase)
        {
            XKD protection              = new XKD();
            ALA buf                     = new ALA();

            // Check openpgp-native skey version
            byte[] fileKeyValue         = m_dataList[ 3 ];

            // Position 3 must be exactly the single byte '4'; any other value, or a longer entry,
            // raises 148. Positions 5 and 6 are read below as the algorithm name and the "skey"
            // marker.
            if((fileKeyValue.Length != 1) || fileKeyValue[0] != '4')
            {
                buf.d("Unsupported openpgp-native version ");
                buf.P( (int)fileKeyValue[0] );
                buf.O(". Private key file: ");
                buf.O( m_fileContent.H() );

                throw new AnX(148, buf.H() );
            }

            int metaKeyCnt              = m_dataList.Count;
            // Both names are compared with KeyEquals, which is case-sensitive, so "rsa" in lower
            // case would fail the algorithm check that follows.
            string keyAlgoName          = XII.cu( m_dataList[5] );
            string keyMark              = XII.cu( m_dataList[6] );

            // Check key type
            if(!KeyEquals("skey", keyMark))
            {
                // Raised with code 148 when position 6 is not exactly "skey".
                throw new AnX(148, "Invalid openpgp-native skey format.");
            }

            // Check key algorithm
            if((KeyEquals("RSA", keyAlgoName) || KeyEquals("DSA", keyAlgoName) || KeyEquals("ELG", keyAlgoName)) != true)
            {
                // Only RSA, DSA and ELG are accepted in this layout; ECC keys stored this way are
                // refused with the name quoted.
                buf.d("Unsupported openpgp-native asymmetric algorithm ");
                buf.O( keyAlgoName );
                buf.O(". Private key file: ");
                buf.O( m_fileContent.H() );

                throw new AnX(148, buf.H() );
            }

            // Entries from position 7 on are scanned as markers followed by values. argIndex
            // counts plain '_' values so that each can be matched to its place in the key.
            // isuseProtection becomes true only when the protection checksum is "none".
            int cipherAlgo              = 0;
            int mdHeaderLength          = 7;
            int argIndex                = 0;
            bool isuseProtection        = false;

            XnV encData                 = new XnV();
            ALA keyData                 = new ALA();

            // Scan for arguments
            for(int ii = mdHeaderLength; ii < metaKeyCnt; ++ii)
            {
                // ii is moved forward inside the body whenever a marker consumes the entry after
                // it, so each marker and its value are read together.
                Byte[] dataName         = m_dataList[ii];
                int dataNameLength      = dataName.Length;

                // Plain key parameter
                if(dataNameLength == 1 && dataName[0] == '_')
                {
                    // The value after '_' is a plain parameter, and its place among all '_' values
                    // decides where it goes. For RSA, places 2 to 5 are D, P, Q and InverseQ; for
                    // DSA place 4 is X; for ElGamal place 3 is d. Earlier places are counted but
                    // not stored.
                    ii                  = ii + 1;
                    dataName            = m_dataList[ii];
                    dataNameLength      = dataName.Length;

                    if(m_keyType == 1)
                    {
                        if(argIndex == 2)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_rsa.D         = XII.M(data);
                        }
                        else if(argIndex == 3)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_rsa.P         = XII.M(data);
                        }
                        else if(argIndex == 4)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_rsa.Q         = XII.M(data);
                        }
                        else if(argIndex == 5)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_rsa.InverseQ  = XII.M(data);
                        }
                    }
                    else if(m_keyType == 2)
                    {
                        if(argIndex == 4)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_dsa.X         = XII.M(data);
                        }
                    }
                    else if(m_keyType == 4)
                    {
                        if(argIndex == 3)
                        {
                            byte[] data     = decodeIntegerMarkup(dataName, dataNameLength);
                            m_elgamal.d     = XII.M(data);
                        }
                    }

                    // argIndex also rises for places that are not stored, so the count matches the
                    // order of the parameters.
                    argIndex++;
                }
                // Encrypted key data
                else if(dataNameLength == 1 && dataName[0] == 'e')
                {
                    // The value after 'e' is encrypted key material. It is decoded and gathered in
                    // keyData, to be decrypted after the scan.
                    ii               = ii + 1;
                    dataName         = m_dataList[ii];
                    byte[] data      = decodeIntegerMarkup(dataName, dataName.Length);
                    keyData.f(data, data.Length);
                }
                // Checksum marker
                else if(dataNameLength == 4 && dataName[0] == 'c' && dataName[1] == 's' && dataName[2] == 'u' && dataName[3] == 'm' )
                {
                    // The "csum" marker carries nothing this code uses, so it is passed over, and
                    // its value is then read as an ordinary entry on the next pass.
                    continue;
                }
                // Protection parameters
                else if(dataNameLength == 10)
                {
                    // Only a 10-byte entry equal to "protection" starts the protection parameters;
                    // other 10-byte entries are ignored.
                    string protectionTag    = XII.cu(dataName);

                    if(KeyEquals("protection", protectionTag))
                    {
                        // The entry after "protection" names the checksum algorithm: "sum" is
                        // refused, "none" means the values are already plain, and any other name
                        // means the next six entries hold the cipher settings.
                        string  checksumAlgorithm   = XII.cu( m_dataList[ii + 1] );

                        if(KeyEquals("sum", checksumAlgorithm))
                        {
                            buf.d("Unsupported openpgp-native checksum algorithm sum. Private key file: ");
                            buf.O( m_fileContent.H() );

                            throw new AnX(148, buf.H() );
                        }
                        else if(KeyEquals("none", checksumAlgorithm))
                        {
                            // This only sets the flag; the '_' values gathered in the loop are
                            // then the whole private key, and the method returns after the scan
                            // without decrypting.
                            isuseProtection     = true;
                        }
                        else
                        {
                            // Layout after "protection": checksum name, cipher name, IV, S2K mode
                            // digit, hash name, salt, iteration count, which are positions ii+1 to
                            // ii+7.
                            string cipherName                   = XII.cu( m_dataList[ii + 2] );
                            cipherAlgo                          = XtE.xe( cipherName );

                            byte[] ivData                       = m_dataList[ii + 3];
                            byte[] iv                           = decodeIntegerMarkup(ivData, ivData.Length);
                            encData.S(iv, iv.Length);

                            byte[] modeData                     = m_dataList[ii + 4];
                            // The mode is a single ASCII digit turned into its number: '3' becomes
                            // 3. Only the first byte of the entry is read.
                            int s2kMode                         = modeData[0] - '0';

                            string hashName                     = XII.cu( m_dataList[ii + 5] );
                            int hashAlgo                        = XtE.xA( hashName );

                            byte[] saltData                     = m_dataList[ii + 6];
                            byte[] salt                         = decodeIntegerMarkup(saltData, saltData.Length);
                            int iterationCount                  = XII.FQ( XII.cu(m_dataList[ii + 7]) );

                            // Hazard: Adjust loop index variable
                            ii                  += 7;

                            // The loop index has already moved seven places forward, so the next
                            // pass starts after the iteration count instead of reading the
                            // protection values as markers.
                            protection.C(s2kMode, hashAlgo, iterationCount, salt, salt.Length);
                        }
                    }
                }
            }

            // Skip key protection mask
            if(isuseProtection)
            {
                // With no protection, the plain values found in the scan already hold the private
                // key, and keyData is not decrypted.
                return;
            }

            // 254 is passed to c as its protection mode. In c it selects passphrase key derivation
            // through protection and a 20-byte trailing checksum checked with digest algorithm 2.
            int maxLen                  = 254;

            ALA decKey                  = new ALA();

            // encData received the IV first, and keyData is now added after it; c reads the IV
            // back from the start of the buffer it is given.
            encData.Y( keyData.K(), keyData.f() );
            ALA buf2                    = new ALA();

            XbK obj                     = new XbK();

            // Decrypt openpgp-protection
            try
            {
                // After decryption and a passed checksum, XbK is loaded with the plaintext, and
                // each call to obj.a yields the next value into buf2.
                c(cipherAlgo, maxLen, passphrase, protection, encData.d(), encData.x(), decKey);
                obj.J(decKey.K(), decKey.f());

                // Decode RSA private key
                if(m_keyType == 1)
                {
                    // RSA values come out in the fixed order D, P, Q, InverseQ, and buf2 is
                    // cleared between reads so that each value stands alone.
                    obj.a(buf2);
                    m_rsa.D         = XII.M( buf2.K() );
                    buf2.S();

                    obj.a(buf2);
                    m_rsa.P         = XII.M( buf2.K() );
                    buf2.S();

                    obj.a(buf2);
                    m_rsa.Q         = XII.M( buf2.K() );
                    buf2.S();

                    obj.a(buf2);
                    m_rsa.InverseQ  = XII.M( buf2.K() );
                    buf2.S();
                }
                else if(m_keyType == 2)
                {
                    obj.a(buf2);
                    m_dsa.X         = XII.M( buf2.K() );
                }
                else if(m_keyType == 4)
                {
                    obj.a(buf2);
                    m_elgamal.d     = XII.M( buf2.K() );
                }
            }
            catch ( Exception err )
            {
                // Any failure here, including a checksum mismatch raised as 122 inside c, is
                // wrapped again under code 123 with the inner message.
                throw new AnX(err, 123, XtE.ql(123, AnX.Y(err) ));
            }
        }

        // Tells, whether key equals string
        private bool KeyEquals(string left, string right)
        {
            // string.Equals is ordinal and case-sensitive, so "RSA" and "rsa" differ; a null right
            // side yields false.
            bool res        = left.Equals(right);

            return res;
        }

        // Generate private key S-exp
        // Set flag for public only
        private byte[] GeneratePrivateKey(bool isPublicKey)
        {
            // Each element is written in the length-prefixed form shown in the literals, for
            // example 12:protected-at, where 12 is the length of "protected-at". The result is
            // used as bound data for OCB decryption, so its bytes must match what the key was
            // protected with.
            XnV buf         = new XnV();
            buf.d('(');

            if(m_keyType == 1)
            {
                // '3:rsa(1:n' + mod + ')(1:e' + exp + ')'
                buf.x("3:rsa(1:n");
                // The RSA public part is n then e, always written. The private values are added
                // only when isPublicKey is false, because DecryptOcb asks for the public form
                // before those values exist.
                buf.e( m_rsa.Modulus.Length );
                buf.d(':');
                buf.Y(m_rsa.Modulus, m_rsa.Modulus.Length);
                buf.x(")(1:e");
                buf.e( m_rsa.Exponent.Length );
                buf.d(':');
                buf.Y(m_rsa.Exponent, m_rsa.Exponent.Length);
                buf.d(')');

                if(!isPublicKey)
                {
                    // '(1:d' + D + ')(1:p' + P + ')(1:q' + Q + ')(1:u' + U + ')'
                    buf.x("(1:d");
                    buf.e( m_rsa.D.Length );
                    buf.d(':');
                    buf.Y(m_rsa.D, m_rsa.D.Length);
                    buf.x(")(1:p");
                    buf.e( m_rsa.P.Length );
                    buf.d(':');
                    buf.Y(m_rsa.P, m_rsa.P.Length);
                    buf.x(")(1:q");
                    buf.e( m_rsa.Q.Length );
                    buf.d(':');
                    buf.Y(m_rsa.Q, m_rsa.Q.Length);
                    buf.x(")(1:u");
                    buf.e( m_rsa.InverseQ.Length );
                    buf.d(':');
                    buf.Y(m_rsa.InverseQ, m_rsa.InverseQ.Length);
                    buf.d(')');
                }
            }
            else if(m_keyType == 2)
            {
                // '3:dsa(1:p' + P + ')(1:q' + Q + ')(1:g' + G + ')(1:y' + Y + ')'
                buf.x("3:dsa(1:p");
                buf.e( m_dsa.P.Length );
                buf.d(':');
                buf.Y(m_dsa.P, m_dsa.P.Length);
                buf.x(")(1:q");
                buf.e( m_dsa.Q.Length );
                buf.d(':');
                buf.Y(m_dsa.Q, m_dsa.Q.Length);
                buf.x(")(1:g");
                buf.e( m_dsa.G.Length );
                buf.d(':');
                buf.Y(m_dsa.G, m_dsa.G.Length);
                buf.x(")(1:y");
                buf.e( m_dsa.Y.Length );
                buf.d(':');
                buf.Y(m_dsa.Y, m_dsa.Y.Length);
                buf.d(')');

                if(!isPublicKey)
                {
                    // '(1:x' + X + ')'
                    buf.x("(1:x");
                    buf.e( m_dsa.X.Length );
                    buf.d(':');
                    buf.Y(m_dsa.X, m_dsa.X.Length);
                    buf.d(')');
                }
            }
            else if(m_keyType == 3)
            {
                // Format key type
                buf.x("3:ecc(5:curve");
                // The curve is written with the name exactly as read, since m_curve keeps its
                // original case.
                buf.e( m_curve.f() );
                buf.d(':');
                buf.x( m_curve.H() );
                buf.d(')');

                // Append flags
                bool isEcDsa    = m_ecc.M() || m_ecc.Q();

                // Flags are written only for curves where m_ecc.M() or m_ecc.Q() holds, and only
                // when a flags element was read.
                if((isEcDsa && m_flags.f() > 0))
                {
                    buf.x("(5:flags");
                    buf.e( m_flags.f() );
                    buf.d(':');
                    buf.x( m_flags.H() );
                    buf.d(')');
                }

                // Append public port
                buf.x("(1:q");

                // Normalize public key
                ALA pubKey      = new ALA();
                // For those curves q is written as '@' followed by m_ecc.T. The static u strips
                // the same '@' when it reads a value one byte longer than m_ecc.P(), so the form
                // survives a round trip. Other curves take the bytes from m_ecc.H(false).
                if(isEcDsa)
                {
                    pubKey.z((byte)'@');
                    pubKey.G(m_ecc.T, m_ecc.T.Length);
                }
                else
                {
                    byte[] hexQ     = m_ecc.H(false);
                    pubKey.K( hexQ );
                }

                buf.e( pubKey.f() );
                buf.d(':');
                buf.Y( pubKey.K() , pubKey.f() );
                buf.d(')');

                // Append private port
                if(!isPublicKey)
                {
                    // '(1:d' + X + ')'
                    buf.x("(1:d");

                    // The private value sits in eot or eor depending on the same curve test that
                    // SetKeyParameter used when it stored d.
                    if(isEcDsa)
                    {
                        buf.e( m_ecc.eot.Length );
                        buf.d(':');
                        buf.Y( m_ecc.eot, m_ecc.eot.Length );
                    }
                    else
                    {
                        buf.e( m_ecc.eor.Length );
                        buf.d(':');
                        buf.Y( m_ecc.eor, m_ecc.eor.Length );
                    }

                    buf.d(')');
                }
            }
            else if(m_keyType == 4)
            {
                // '3:elg(1:p' + P + ')(1:g' + G + ')(1:y' + Y + ')'
                buf.x("3:elg(1:p");
                buf.e( m_elgamal.A.Length );
                buf.d(':');
                buf.Y(m_elgamal.A, m_elgamal.A.Length);
                buf.x(")(1:g");
                buf.e( m_elgamal.r.Length );
                buf.d(':');
                buf.Y(m_elgamal.r, m_elgamal.r.Length);
                buf.x(")(1:y");
                buf.e( m_elgamal.p.Length );
                buf.d(':');
                buf.Y(m_elgamal.p, m_elgamal.p.Length);
                buf.d(')');

                if(!isPublicKey)
                {
                    // '(1:x' + X + ')'
                    buf.x("(1:x");
                    buf.e( m_elgamal.d.Length );
                    buf.d(':');
                    buf.Y(m_elgamal.d, m_elgamal.d.Length);
                    buf.d(')');
                }
            }

            // '(12:protected-at' + P + ')'
            if(m_protectedAt.f() > 0)
            {
                // protected-at text is kept apart from the other meta pairs by addMetaDataPair and
                // is written before them.
                buf.x("(12:protected-at");
                buf.e( m_protectedAt.f() );
                buf.d(':');
                buf.O(m_protectedAt.H(), m_protectedAt.f());
                buf.d(')');
            }

            // Append meta data pairs
            int metaKeyLength           = m_metaKeys.S();
            // Meta keys and values are read by the same index from two lists, so pair ii is key ii
            // with value ii, in the order addMetaDataPair stored them.
            if(metaKeyLength > 0)
            {
                for(int ii = 0; ii < metaKeyLength; ++ii)
                {
                    buf.d('(');

                    string metaKeyName      = m_metaKeys.H(ii);

                    buf.e( m_metaKeys.K(ii) );
                    buf.d(':');
                    buf.O(metaKeyName, m_metaKeys.K(ii));

                    buf.e( m_metaValues.K(ii) );
                    buf.d(':');
                    buf.O(m_metaValues.H(ii), m_metaValues.K(ii));

                    buf.d(')');
                }
            }

            // Append tail
            buf.d(')');

            // The closing paren written just before this balances the '(' written at the start of
            // the method.
            byte[] ret      = buf.d();

            return ret;
        }

        // Set ecc public key
        private void setEccPublicKey(XnV content)
        {
            u(m_ecc, content);
        }

        // Decode integer markup
        private byte[] decodeIntegerMarkup(byte[] data, int length)
        {
            byte[] ret;

            // Skip markup
            if(data[0] == '#' && data[length-1] == '#')
            {
                // A value wrapped in '#' delimiters is written in S-expression hex notation. The
                // bytes between the delimiters, length - 2 of them from index 1, go through XII.dV
                // and XII.cY; for #0102# that is the four characters 0102.
                string tmp          = XII.dV( data, 1, length - 2 );
                ret                 = XII.cY(tmp);
            }
            else
            {
                // Values without delimiters are returned as the same array that was passed in, not
                // a new one.
                ret                 = data;
            }

            return ret;
        }

        // Decode integer markup
        private void decodeIntegerMarkup(byte[] data, int length, XnV result)
        {
            // Wrapper that stores the decoded bytes in an XnV for callers that work with that
            // buffer type.
            result.R(  decodeIntegerMarkup(data, length) );
        }

        // Decode escaped character
        private void decodeCharEscape(byte data, XnV result)
        {
            // Handles the byte after a backslash inside a quoted string. b, f, n, r and t become
            // the matching control characters, and a quote, backslash or slash stands for itself.
            switch(data)
            {
            case (byte)'b':
                result.d('\b');
                break;
            case (byte)'f':
                result.d('\f');
                break;
            case (byte)'n':
                result.d('\n');
                break;
            case (byte)'r':
                result.d('\r');
                break;
            case (byte)'t':
                result.d('\t');
                break;
            case (byte)'"':
            case (byte)'\\':
            case (byte)'/':
                result.v(data);
                break;
            // An unknown escape keeps both bytes, so \q is stored as the two characters backslash
            // and q.
            default:
                result.d('\\');
                result.v(data);
                break;
            }
        }

        // Parse S-exp
        private void ParseSexp(byte[] data, int offset, int length)
        {
            // offset and length mark a window inside data; parsing never reads past offset +
            // length, and it stops earlier at the paren that closes the first one.
            int ii          = offset;

            // Skip whitespace
            while(data[ii] == ' ')
                ii ++;

            // Check begin of S-exp
            if(data[ii] != '(')
            {
                // Only spaces may come before the opening paren; any other byte means the input is
                // not an S-expression, and 148 is raised.
                throw new AnX(148, "Cannot decode private key.");
            }

            Byte dataValue                  = 0;
            XnV dataName                    = new XnV();
            ALA message                     = new ALA();
            ALA metaKey                     = new ALA();

            // cnt counts parens that are still open. level is the depth the current token belongs
            // to: it is set when a paren opens, and when one closes it is set to the depth being
            // closed. hit holds the role of the next finished token: none, meta key, meta value,
            // or a part of a protected element.
            int cnt                         = 0;        // Count of open parens
            int level                       = 0;        // Paren level of current token
            int noneHit                     = 0;
            int metaKeyHit                  = 1;
            int metaValueHit                = 2;
            int protectedHit                = 3;

            int hit                         = noneHit;

            // Parse S-exp
            while(ii < offset + length)
            {
                // prevValue lets a space that directly follows a newline be skipped, so lines
                // broken and indented with spaces are read as if joined.
                Byte prevValue     = dataValue;
                dataValue          = data[ii];
                ii                 ++;

                // Read quoted string
                if(dataValue == '\"')
                {
                    // Quoted text is added byte by byte to dataName, with escapes decoded, up to
                    // the closing quote. The quote does not end the token; the next space, colon
                    // or paren does.
                    bool isEscape           = false;

                    while(ii < offset + length)
                    {
                        dataValue               = data[ii];
                        ii                      ++;

                        // Break at end of quoted string
                        if(dataValue == '\"')
                            break;

                        if(isEscape)
                        {
                            decodeCharEscape(dataValue, dataName);
                            isEscape            = false;
                            continue;
                        }

                        if(dataValue == '\\')
                        {
                            isEscape            = true;
                            continue;
                        }

                        dataName.v(dataValue);
                    }
                }
                // Read data of canonical length prefix
                else if(dataValue == ':')
                {
                    // The digits gathered so far, read through dataName.b(), give the byte count
                    // of the value after the colon. That many raw bytes are taken as the token,
                    // and ii jumps past them, so parens or quotes inside binary data are never
                    // scanned.
                    int dataNameLength      = dataName.b();
                    dataName.H(data, ii, dataNameLength);

                    ii                  = ii + dataNameLength;

                    // A length-prefixed value that starts a list becomes its meta key; in 3:rsa
                    // the token rsa takes that role.
                    if(hit == noneHit)
                        hit                 = metaKeyHit;
                }
                // Read begin of parens
                else if(dataValue == '(')
                {
                    // An opening paren only raises the depth; no token is finished here, because
                    // the token before it was already finished by a space, colon or paren.
                    cnt             = cnt + 1;
                    level           = cnt;

                    // Inside a protected element the role is kept across nested parens, so every
                    // token in it goes to m_dataList and not to SetKeyParameter.
                    if(hit != protectedHit)
                        hit             = noneHit;

                    continue;
                }
                // Read end of parens
                else if(dataValue == ')')
                {
                    // level takes the depth being closed before cnt drops, so a token ended by
                    // this paren is handled at its own depth; the protected branch uses this to
                    // see the paren that closes level 3.
                    level           = cnt;
                    cnt             = cnt - 1;
                }
                // Skip whitespace
                else if(dataValue == ' ')
                {
                    // A space right after a newline is indentation from a broken line and neither
                    // ends a token nor changes its role.
                    if(prevValue == '\n')
                        continue;

                    if(hit == noneHit)
                        hit             = metaKeyHit;
                }
                // Skip whitespace
                else if(dataValue == '\r' || dataValue == '\n')
                {
                    // Line breaks are ignored entirely; only spaces, colons and parens end a
                    // token.
                    continue;
                }
                else
                {
                    // Ordinary bytes, digits of a length prefix included, are added to the token
                    // being built.
                    dataName.v(dataValue);
                    continue;
                }

                // Organize a pair of <meta-key> and <meta-value>
                if(dataName.x() > 0)
                {
                    // The first token of a list is its meta key. Its meaning depends on depth: the
                    // kind of key at level 1, the algorithm at level 2, and parameter names or
                    // "protected" at level 3.
                    if(hit == metaKeyHit)
                    {
                        dataName.i();

                        // Level 1 must be private-key or protected-private-key; anything else
                        // raises 148 with the name read.
                        if(level == 1)
                        {
                            if(!dataName.G("private-key") && !dataName.G("protected-private-key"))
                            {
                                message.d("Private key format ");
                                message.O( dataName.f() );
                                message.O("is not supported.");

                                throw new AnX(148, message.H() );
                            }
                        }
                        else if(level == 2)
                        {
                            // Reading the algorithm name sets m_keyType and gives that algorithm a
                            // new, empty parameter structure. SetKeyParameter and
                            // GeneratePrivateKey then only touch that structure.
                            if(dataName.G("rsa"))
                            {
                                m_keyType       = 1;

                                // Initialize
                                m_rsa           = new RSAParameters();
                            }
                            else if(dataName.G("dsa"))
                            {
                                m_keyType       = 2;

                                // Initialize
                                m_dsa           = new DSAParameters();
                            }
                            else if(dataName.G("ecc"))
                            {
                                m_keyType       = 3;

                                // Initialize
                                m_ecc           = new VIO();
                            }
                            else if(dataName.G("elg"))
                            {
                                // ElGamal is refused with code 109 when VMV.dpc is set, before
                                // m_keyType changes.
                                if(VMV.dpc)
                                {
                                    throw new AnX(109, "ElGamal is not a FIPS compliant algorithm.");
                                }

                                m_keyType       = 4;

                                // Initialize
                                m_elgamal       = new VII();
                            }
                        }
                        else if(level == 3)
                        {
                            // "protected" at level 3 switches to protectedHit, so all following
                            // tokens up to the paren that closes this level are stored for u.
                            if(dataName.G("protected"))
                                hit             = protectedHit;
                        }

                        // The name is kept in metaKey so that the next token, the value, can be
                        // matched with it in SetKeyParameter.
                        metaKey.f(dataName.d(), dataName.x());

                        // The role moves on to meta value only when the key was ordinary; the
                        // protected role set just above is kept.
                        if(hit == metaKeyHit)
                            hit         = metaValueHit;
                    }
                    else if(hit == metaValueHit)
                    {
                        // Values are stored only at level 3, where a parameter list sits under the
                        // algorithm. A level-1 or level-2 value, such as a second token after rsa,
                        // is dropped.
                        if(level == 3)
                            SetKeyParameter(metaKey, dataName, message);
                    }
                    else if(hit == protectedHit)
                    {
                        // The paren that closes level 3 ends the protected element; the token it
                        // finished is still stored just below.
                        if(dataValue == ')' && level == 3)
                            hit         = noneHit;

                        // Store key protection parameter
                        m_dataList.Add( dataName.d() );
                    }

                    // The token buffer is emptied after every finished token, so the next one
                    // starts fresh.
                    dataName.Y();
                }

                // Break, if end parens pair
                if(cnt == 0)
                    break;
            }
        }

        // Store asymmetric algorithm parameter
        private void SetKeyParameter(ALA metaKey, XnV metaValue, ALA buf)
        {
            // Values go to the structure for m_keyType. RSA takes n, e, d, p, q and u as Modulus,
            // Exponent, D, P, Q and InverseQ; names that match none of them become meta data
            // pairs.
            if(m_keyType == 1)
            {
                if(metaKey.OO("n"))
                {
                    m_rsa.Modulus   = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("e"))
                {
                    m_rsa.Exponent  = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("d"))
                {
                    m_rsa.D         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("p"))
                {
                    m_rsa.P        = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("q"))
                {
                    m_rsa.Q        = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("u"))
                {
                    m_rsa.InverseQ = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else
                {
                    addMetaDataPair(metaKey, metaValue.f());
                }
            }
            else if(m_keyType == 2)
            {
                // DSA takes p, q, g, y and x; other names, protected-at included, are passed to
                // addMetaDataPair.
                if(metaKey.OO("p"))
                {
                    m_dsa.P         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("q"))
                {
                    m_dsa.Q         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("g"))
                {
                    m_dsa.G         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("y"))
                {
                    m_dsa.Y         =  decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("x"))
                {
                    m_dsa.X         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else
                {
                    addMetaDataPair(metaKey, metaValue.f());
                }
            }
            else if(m_keyType == 3)
            {
                // The curve name is stored as given for writing back, and is then matched with its
                // case unchanged after metaValue.i(). Each known name sets its own code in
                // m_ecc.b, and an unknown name raises 148 quoting the original text.
                if(metaKey.OO("curve"))
                {
                    // Keep curve name as given, compare in lower case
                    m_curve.d(metaValue.f());
                    metaValue.i();

                    if(metaValue.G("nist p-256"))
                    {
                        m_ecc.b     = 0;
                    }
                    else if(metaValue.G("nist p-384"))
                    {
                        m_ecc.b     = 1;
                    }
                    else if(metaValue.G("nist p-521"))
                    {
                        m_ecc.b     = 2;
                    }
                    else if(metaValue.G("ed448"))
                    {
                        m_ecc.b     = 4;
                    }
                    else if(metaValue.G("ed25519"))
                    {
                        m_ecc.b     = 3;
                    }
                    else if(metaValue.G("curve25519"))
                    {
                        m_ecc.b     = 5;
                    }
                    else if(metaValue.G("curve448"))
                    {
                        m_ecc.b     = 6;
                    }
                    else if(metaValue.G("secp256k1"))
                    {
                        m_ecc.b     = 10;
                    }
                    else if(metaValue.G("secp224k1"))
                    {
                        m_ecc.b     = 9;
                    }
                    else if(metaValue.G("secp192k1"))
                    {
                        m_ecc.b     = 8;
                    }
                    else if(metaValue.G("secp160k1"))
                    {
                        m_ecc.b     = 7;
                    }
                    else if(metaValue.G("brainpoolp256r1"))
                    {
                        m_ecc.b     = 14;
                    }
                    else if(metaValue.G("brainpoolp384r1"))
                    {
                        m_ecc.b     = 16;
                    }
                    else if(metaValue.G("brainpoolp512r1"))
                    {
                        m_ecc.b     = 17;
                    }
                    else
                    {
                        buf.d("Unsupported ECC curve ");
                        buf.O( m_curve.H() );

                        throw new AnX(148, buf.H() );
                    }
                }
                else if(metaKey.OO("q"))
                {
                    // The public point may be in '#' notation; after decoding, the static u
                    // decides whether to strip a leading '@' based on the curve already set in
                    // m_ecc.
                    XnV tmp         = new XnV();
                    decodeIntegerMarkup(metaValue.d(), metaValue.x(), tmp);
                    setEccPublicKey(tmp);
                }
                else if(metaKey.OO("d"))
                {
                    // Whether the private value goes to eot or eor depends on m_ecc as it stands
                    // when d is read, so a curve element that comes later is not taken into
                    // account.
                    if(m_ecc.M() || m_ecc.Q())
                    {
                        m_ecc.eot           = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                        // The "djb-tweak" flag is checked at the time d is read, so it has an
                        // effect only when the flags element comes before d.
                        if(m_flags.Or("djb-tweak"))
                        {
                            XII.sJ( m_ecc.eot );
                        }
                    }
                    else
                    {
                        m_ecc.eor           = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                    }
                }
                else if(metaKey.OO("flags"))
                {
                    // Flags are kept as raw text; GeneratePrivateKey writes them back and the d
                    // branch searches them for "djb-tweak".
                    m_flags.d(metaValue.f());
                }
                else
                {
                    addMetaDataPair(metaKey, metaValue.f());
                }
            }
            else if(m_keyType == 4)
            {
                // ElGamal stores p, g, x and y in the fields A, r, d and p, the same fields its
                // Copy and GeneratePrivateKey use.
                if(metaKey.OO("p"))
                {
                    m_elgamal.A         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("g"))
                {
                    m_elgamal.r         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("x"))
                {
                    m_elgamal.d         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else if(metaKey.OO("y"))
                {
                    m_elgamal.p         = decodeIntegerMarkup(metaValue.d(), metaValue.x());
                }
                else
                {
                    addMetaDataPair(metaKey, metaValue.f());
                }
            }
        }

        // Decrypt AES OCB protected key data
        private void DecryptOcb(XnV key, XnV nonce, XnV encData, ALA decrypted)
        {
            // OCB is refused with code 125 when XtE.H() or VMV.dpc holds. The message in u wraps
            // this refusal as a decryption failure with code 148.
            if(XtE.H() || VMV.dpc)
            {
                throw new AnX(125, "AES OCB mode is not a FIPS compliant algorithm.");
            }

            // The public-only S-expression is built from values read by the first parse, so u must
            // run after Y or x has filled the public part.
            byte[] publicKey        = GeneratePrivateKey(true);
            byte[] tag              = new byte[16];
            // The last 16 bytes of the encrypted data are taken as the tag, and only the bytes
            // before them are decrypted; input shorter than 16 bytes cannot be split this way.
            XnU.O(encData.d(), encData.x() - tag.Length, tag, 0, tag.Length);

            // The cipher comes from VFK.M by name and is cast to VEP. f(128) is called on it
            // before the transform is made.
            VEP cipher              = (VEP)VFK.M("aes-ocb");
            cipher.f(128);

            // The public S-expression is passed to the transform together with key, nonce and tag,
            // so a change in how GeneratePrivateKey writes bytes changes the result of decryption.
            VEK transform           = cipher.mV(key.d(), nonce.d(), publicKey, tag);
            byte[] data             = transform.TransformFinalBlock(encData.d(), 0, encData.x() - tag.Length);
            decrypted.f(data, data.Length);
        }

        // Decrypt CBC protected key data
        private void DecryptCbc(int cipherAlgorithm, XnV key, XnV iv, XnV encData, ALA decrypted)
        {
            // CBC runs with no padding, so the output has the same length as the input; the check
            // in u on the leading "(((" catches a wrong key.
            VZA cipher              = XtE.f(cipherAlgorithm, key.d(), iv.d(), true, CipherMode.CBC, PaddingMode.None);
            byte[] data             = cipher.Q(encData.d(), 0, encData.x(), true);
            decrypted.f(data, data.Length);
        }

        // Add meta key value pair
        // Check for timestamp, if protection is defined
        private void addMetaDataPair(ALA metaKey, string metaValue)
        {
            // protected-at goes to its own field, which GeneratePrivateKey writes under its own
            // label; a later protected-at value replaces the earlier one as m_protectedAt.d
            // decides.
            if(metaKey.OO("protected-at"))
            {
                m_protectedAt.d(metaValue);
                return;
            }

            // Key and value are added together so that the two lists stay at the same index for
            // GeneratePrivateKey.
            m_metaKeys.f(metaKey.H());
            m_metaValues.f(metaValue);
        }

        // Copy <RSA> data structure
        private static void Copy(RSAParameters src, ref RSAParameters dst)
        {
            // Each destination field gets XII.M applied to the matching source field.
            dst.Modulus     = XII.M( src.Modulus );
            dst.Exponent    = XII.M( src.Exponent );
            dst.D           = XII.M( src.D );
            dst.P           = XII.M( src.P );
            dst.Q           = XII.M( src.Q );
            dst.InverseQ    = XII.M( src.InverseQ );
        }

        // Copy <DSA> data structure
        private static void Copy(DSAParameters src, ref DSAParameters dst)
        {
            // Same pattern as the RSA overload, for the five DSA fields P, Q, G, Y and X.
            dst.P           = XII.M( src.P );
            dst.Q           = XII.M( src.Q );
            dst.G           = XII.M( src.G );
            dst.Y           = XII.M( src.Y );
            dst.X           = XII.M( src.X );
        }

        // Copy <ELGAMAL> data structure
        private static void Copy(VII src, ref VII dst)
        {
            // Same pattern, for the four ElGamal fields.
            dst.A      = XII.M( src.A );
            dst.r      = XII.M( src.r );
            dst.d      = XII.M( src.d );
            dst.p      = XII.M( src.p );
        }

        // Copy <ECC> data structure
        private static void Copy(VIO src, ref VIO dst)
        {
            // b is assigned first, so the test below runs on dst carrying the source's b. For the
            // M()/Q() case only T and eot are carried; otherwise eos, U and eor.
            dst.b       = src.b;

            if(dst.Q() || dst.M())
            {
                dst.T      = XII.M( src.T );
                dst.eot    = XII.M( src.eot );
            }
            else
            {
                dst.eos    = XII.M( src.eos );
                dst.U      = XII.M( src.U );
                dst.eor    = XII.M( src.eor );
            }
        }

        // Set public <ECC> key
        public static void u(VIO ecc, XnV content)
        {
            // For curves where Q() or M() holds, the point goes into T. A leading '@' is dropped
            // only when the value is exactly one byte longer than ecc.P(): with P() of 32, a
            // 33-byte value starting with '@' keeps its last 32 bytes.
            if(ecc.Q() || ecc.M())
            {
                // Remove leading marker byte
                if(content.qP(0) == '@' && content.x() == ecc.P() + 1)
                {
                    ecc.T    = XII.d(content.d(), 1, content.x() - 1);
                }
                else
                {
                    ecc.T    = XII.d(content.d(), 0, content.x());
                }
            }
            else
            {
                // Other curves hand the whole decoded value to ecc.K.
                ecc.K(content.d());
            }
        }

        // Decrypt key data and verify its checksum
        public static void c(int cipherAlgorithm, int protectionMode, string keyPhrase, XKD protection, Byte[] encData, int encDataLength, ALA decrypted)
        {
            // Any failure below, a checksum mismatch included, leaves through the catch as code
            // 122 with the first exception inside.
            XnV checksumBytes            = new XnV();

            try
            {
                VZA codecContext;

                // Data is stored in plain text
                if(protectionMode == 0)
                {
                    // Mode 0 means the data is plain: everything except the last 2 bytes is key
                    // material, and those 2 bytes are the stored checksum.
                    decrypted.f(encData, encDataLength - 2);
                    checksumBytes.H(encData, encDataLength - 2, 2);
                }
                else
                {
                    XnV key                     = new XnV();

                    // Modes 254 and 255 derive the key through protection at the length given by
                    // XtE.AR for the cipher. Other non-zero modes use a digest from XtE.d(1) over
                    // the passphrase bytes.
                    if(protectionMode == 254 || protectionMode == 255)
                    {
                        protection.O(key, keyPhrase, XtE.AR(cipherAlgorithm));
                    }
                    else
                    {
                        ALA keyPhraseBytes  = new ALA();
                        XtE.qq(keyPhraseBytes, keyPhrase);

                        VZA digest          = XtE.d(1);
                        XtE.J(digest, keyPhraseBytes.K(), keyPhraseBytes.f());
                        XtE.R(digest, key);
                    }

                    // The IV is taken from the front of encData, and its length is
                    // XtE.t(cipherAlgorithm) / 8; when that returns 128, the first 16 bytes are
                    // the IV and the rest is decrypted in CFB mode.
                    int encIvLength             = XtE.t(cipherAlgorithm) / 8;

                    // The cipher is built without padding, so the output is as long as the
                    // encrypted part and the trailing checksum can be located by length.
                    codecContext                = XtE.f(cipherAlgorithm, key.d(), XII.d(encData, 0, encIvLength), true, CipherMode.CFB, PaddingMode.None);
                    decrypted.M( codecContext.Q(encData, encIvLength, encDataLength - encIvLength, true) );

                    // Strip checksum
                    int checksumLength          = (protectionMode == 254) ? 20 : 2;
                    // Mode 254 keeps a 20-byte checksum and every other mode keeps 2. For 100
                    // decrypted bytes under 254, the checksum starts at byte 80 and 80 bytes of
                    // key material remain.
                    checksumBytes.S(decrypted.Od(decrypted.f() - checksumLength), checksumLength);
                    decrypted.Oh( decrypted.f() - checksumBytes.x() );
                }

                // Verify checksum
                if(checksumBytes.x() == 2)
                {
                    // checksumBytes.x() equal to 2 selects a comparison with the result of XtE.P
                    // over the decrypted bytes; any other value selects a digest from XtE.d(2),
                    // compared with checksumBytes below.
                    ALA checksum                = new ALA();
                    XtE.P(decrypted.K(), decrypted.f(), checksum);

                    if( ! checksumBytes.b( checksum.K(), checksum.f() ) )
                    {
                        throw new AnX(122, XtE.AP(122));
                    }
                }
                else
                {
                    // The 20-byte trailer is checked against a digest from XtE.d(2) over the
                    // remaining plaintext; a mismatch raises 122.
                    VZA digest                  = XtE.d(2);
                    XtE.J(digest, decrypted.K(), decrypted.f());

                    XnV checksum                = new XnV();
                    XtE.R(digest, checksum);

                    if( ! checksum.b( checksumBytes.d(), checksumBytes.x() ) )
                    {
                        throw new AnX(122, XtE.AP(122));
                    }
                }
            }
            catch ( Exception err )
            {
                // Any exception, including the 122 raised inside the try, is wrapped again under
                // code 122, so callers see a single code for a wrong passphrase, bad data or a
                // failed checksum.
                throw new AnX(err, 122, XtE.AP(122));
            }
        }

        // Copy key
        public void C(XPP key)
        {
            // The key type is copied first, and only the structure that matches it is rebuilt;
            // structures for other algorithms keep what this instance held before.
            m_keyType       = key.m_keyType;

            if(m_keyType == 1)
            {
                this.m_rsa          = new RSAParameters();
                Copy(key.m_rsa, ref this.m_rsa);
            }
            else if(m_keyType == 2)
            {
                this.m_dsa          = new DSAParameters();
                Copy(key.m_dsa, ref this.m_dsa);
            }
            else if(m_keyType == 4)
            {
                // Copying an ElGamal key is refused with code 109 when VMV.dpc is set, as it is
                // when parsing one, but m_keyType has already been changed by then.
                if(VMV.dpc)
                {
                    throw new AnX(109, "ElGamal is not a FIPS compliant algorithm.");
                }

                this.m_elgamal          = new VII();
                Copy(key.m_elgamal, ref this.m_elgamal);
            }
            else if(m_keyType == 3)
            {
                this.m_ecc          = new VIO();
                Copy(key.m_ecc, ref this.m_ecc);
            }

            // Text fields are copied through Ot so that curve, flags, source text and protected-at
            // follow the source instance.
            this.m_curve.Ot( key.m_curve );
            this.m_flags.Ot( key.m_flags );
            this.m_fileContent.Ot( key.m_fileContent );
            this.m_protectedAt.Ot( key.m_protectedAt );

            // Protection tokens are rebuilt one by one with XII.M after clearing, so u on this
            // copy reads the same positions as on the source.
            this.m_dataList.Clear();

            for(int ii = 0; ii < key.m_dataList.Count; ++ ii)
            {
                Byte[] data     = key.m_dataList[ii];
                m_dataList.Add( XII.M(data) );
            }
        }


        // Key type
        private int m_keyType;
        /// <summary>
        /// Tokens of the protected element in the order ParseSexp met them; u and
        /// UnprotectNativeKey read them by fixed positions.
        /// </summary>
        private List<byte[]> m_dataList                 = new List<byte[]>();

        /// <summary>
        /// Parallel lists of meta keys and values, with pairs kept at the same index by
        /// addMetaDataPair and read back in that order.
        /// </summary>
        private XnX m_metaKeys                          = new XnX();
        private XnX m_metaValues                        = new XnX();

        /// <summary>
        /// Curve name exactly as it appeared in the key, written back by GeneratePrivateKey and
        /// quoted in the unknown-curve error.
        /// </summary>
        private ALA m_curve                             = new ALA();

        // Rsa, dsa encoded key
        private RSAParameters m_rsa;
        /// <summary>
        /// Replaced with a new structure each time ParseSexp reads "dsa", as m_rsa is with "rsa".
        /// </summary>
        private DSAParameters m_dsa;

        // ECC encoded key
        private VIO m_ecc;

        // ElGamal encoded key
        private VII m_elgamal;

        // Keys and values
        private ALA m_flags                             = new ALA();
        /// <summary>
        /// Text passed to x, quoted in error messages; b leaves it in place, so it still names the
        /// last x input.
        /// </summary>
        private ALA m_fileContent                       = new ALA();
        /// <summary>
        /// Value of the protected-at element, filled by addMetaDataPair and written back only when
        /// not empty.
        /// </summary>
        private ALA m_protectedAt                       = new ALA();

    }
}
