using System;
using System.Security.Cryptography;

namespace rxo240o
{
    /// <summary>
    /// Secret-key packet (tag 5) holding the private key fields, how they are protected with a
    /// passphrase, and the raw protected bytes read from or written to the packet.
    /// </summary>
    internal class PgpSecretKeyPacket : PgpPublicKeyPacket
    {
        //-----------------------------------------------------------------
        //	---- constructors --------------

        public PgpSecretKeyPacket()
        {
            ((hDv)this).F(TagSecretKey);
            // New packets default to usage 254, so a non-empty passphrase gets a SHA-1 check in
            // place of the two-byte checksum.
            this.secVer = S2kUsageSha1;
            this.useV4s2kType = DefaultSymmetricAlgorithm;
            this.dataLen = 0;
            this.secKeyReader = null;
        }

        public int F()
        {
            ((hDv)this).b();

            int retval = this.secVer;
            return retval;
        }

        public void q(int iVal)
        {
            // Only a real change marks the packet as modified, so setting the same value again
            // leaves any cached encoding alone.
            if (this.secVer != iVal)
            {
                this.secVer = iVal;
                base.a();
            }
        }

        public int L()
        {
            ((hDv)this).b();

            int retval = useV4s2kType;
            return retval;
        }

        public hWQ a()
        {
            ((hDv)this).b();

            hWQ retval = v4s2k;
            return retval;
        }

        public byte[] w()
        {
            ((hDv)this).b();

            byte[] retval = secDataD.u();
            return retval;
        }

        public int V()
        {
            ((hDv)this).b();

            int retval = secDataD.d();
            return retval;
        }

        public void w(byte[] bData, int iLen)
        {
            secDataD.H(bData, iLen);
            base.a();
        }

        public byte[] b()
        {
            ((hDv)this).b();

            byte[] retval = secDataP.u();
            return retval;
        }

        public int t()
        {
            ((hDv)this).b();

            int retval = secDataP.d();
            return retval;
        }

        public void m(byte[] bData, int iLen)
        {
            secDataP.H(bData, iLen);
            base.a();
        }

        public byte[] s()
        {
            ((hDv)this).b();

            byte[] retval = secDataQ.u();
            return retval;
        }

        public int o()
        {
            ((hDv)this).b();

            int retval = secDataQ.d();
            return retval;
        }

        public void c(byte[] bData, int iLen)
        {
            secDataQ.H(bData, iLen);
            base.a();
        }

        public byte[] d()
        {
            ((hDv)this).b();

            byte[] retval = secDataU.u();
            return retval;
        }

        public int X()
        {
            ((hDv)this).b();

            int retval = secDataU.d();
            return retval;
        }

        public void r(byte[] bData, int iLen)
        {
            secDataU.H(bData, iLen);
            base.a();
        }

        public override int MNU()
        {
            ((hDv)this).y();
            ((hDv)this).b();

            int dataLen = this.dataLen;
            return dataLen;
        }

        /// <summary>
        /// Checks whether the secret key material is available in plain form
        /// </summary>
        public bool E()
        {
            // Plain material exists when RSA has both d and u, or DSA/ElGamal has x, or an EC key
            // has its secret. An RSA key with only d set still counts as protected.
            bool retval = (this.V() > 0 && this.t() > 0) || o() > 0 || X() > 0;

            return retval;
        }

        /// <summary>
        /// Returns the public parameters filled in with the private fields, decrypting with the
        /// passphrase first if nothing is plain yet. The object from Ps() must match the packet's
        /// algorithm, or the casts below throw.
        /// </summary>
        public object t(string passPhrase)
        {
            object retval = Ps();
            if (!this.E())
            {
                j(passPhrase);
            }
            // Checked after decryption as well, because a key reader may have rebuilt the fields.
            CheckVersion(this.m());

            switch (base.w())
            {
                case AlgRsa:
                case AlgRsaEncryptOnly:
                case AlgRsaSignOnly:
                    {
                        RSAParameters ret = (RSAParameters)retval;

                        // P and Q come from the public side of the class (base.X() and Cm()), not
                        // from the secret fields.
                        ret.D = w();
                        ret.P = base.X();
                        ret.Q = Cm();
                        retval = ret;
                        break;
                    }
                case AlgDsa:
                    {
                        DSAParameters ret = (DSAParameters)retval;

                        ret.X = s();

                        retval = ret;
                        break;
                    }
                case AlgElGamal:
                    {
                        if (ComponentBase.eha)
                        {
                            throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
                        }

                        NBB ret = (NBB)retval;

                        ret.p = s();
                        retval = ret;
                        break;
                    }
                case AlgEcdh:
                    {
                        NBJ ret = (NBJ)retval;

                        // The ECDH secret is stored in the opposite byte order from what the curve
                        // object expects, so it is reversed here and again when it is stored.
                        if (ret.E())
                        {
                            ret.fio = hBA.s(d());
                            hBA.Ry(ret.fio);
                        }
                        else
                        {
                            ret.fim = d();
                        }

                        retval = ret;
                        break;

                    }

                case AlgEcdsa:
                    {
                        NBJ ret = (NBJ)retval;
                        ret.fim = d();

                        retval = ret;
                        break;
                    }

                case AlgEdDsa:
                    {
                        NBJ ret = (NBJ)retval;

                        ret.fio = d();

                        retval = ret;
                        break;
                    }

                default:
                    {
                        TextBuffer sb = new TextBuffer();
                        sb.p("Unsupport public-key algorithms: ");
                        sb.y(hvx.jA(base.w()));
                        throw new ComponentException(109, sb.m());
                    }
            };

            return retval;
        }

        /// <summary>
        /// Takes the platform or library key parameters, stores the private parts and sets the
        /// algorithm to match the parameter type.
        /// </summary>
        public override void Mhx(object k)
        {
            base.Mhx(k);
            if (k is RSAParameters)
            {
                RSAParameters parameters = (RSAParameters)k;
                TextBuffer inputBuf = new TextBuffer();

                w(parameters.D, parameters.D.Length);
                q(parameters.P, parameters.P.Length);
                j(parameters.Q, parameters.Q.Length);
                // u is taken as the inverse of p modulo q, built from the p and q that were just
                // stored.
                ComputeInverse(jrw, jrx, inputBuf);
                m(inputBuf.u(), inputBuf.d());

                F(AlgRsa);
            }
            else if (k is DSAParameters)
            {
                DSAParameters parameters = (DSAParameters)k;

                c(parameters.X, parameters.X.Length);
                F(AlgDsa);
            }
            else if (k is NBB)
            {
                if (ComponentBase.eha)
                {
                    throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
                }

                NBB parameters = (NBB)k;

                c(parameters.p, parameters.p.Length);
                F(AlgElGamal);
            }
            else if (k is NBJ)
            {
                NBJ parameters = (NBJ)k;
                // This check must come before the ECDH one, since EdDSA keys keep their secret in
                // the same field as ECDH keys.
                if (parameters.z())
                {
                    r(parameters.fio, parameters.fio.Length);
                    F(AlgEdDsa);
                }
                else if (parameters.E())
                {
                    // The reversed copy is stored, so the caller's array keeps its byte order.
                    byte[] longNums = hBA.s(parameters.fio);
                    hBA.Ry(longNums);
                    r(longNums, longNums.Length);
                    F(AlgEcdh);
                }
                else
                {
                    r(parameters.fim, parameters.fim.Length);
                    F(AlgEcdsa);
                }
            }
            else
            {
                TextBuffer sb = new TextBuffer();
                sb.p("Unsupport public-key algorithms: ");
                sb.y(hvx.jA(base.w()));
                throw new ComponentException(109, sb.m());
            }
        }

        //-----------------------------------------------------------------
        //	---- encode/decode packets --------------
        private void Encode(string passPhrase) // encode
        {
            // Version-3 packets use their own per-field encryption, and an empty passphrase is
            // rejected there unless usage is already 0.
            if (this.m() == KeyVersion3)
            {
                if (hvx.jf(passPhrase) && F() != 0)
                {
                    throw new ComponentException(122, hvx.jS(122));
                }
                EncryptV3(passPhrase);
            }
            else
            {
                // An empty passphrase means the key is stored in the clear (usage 0). A passphrase
                // on a clear key turns protection on with SHA-1 checking.
                if (hvx.jf(passPhrase))
                {
                    q(0);
                }
                else if (F() == 0)
                {
                    q(S2kUsageSha1);
                }

                TextBuffer encryptData = new TextBuffer();
                try
                {
                    switch (base.w())
                    {
                        case AlgRsa:
                        case AlgRsaEncryptOnly:
                        case AlgRsaSignOnly:
                            {
                                hDv.k(encryptData, w(), V());
                                // The stored u must be p⁻¹ mod q with p < q. If p is larger, p and
                                // q are written in swapped order and u is recomputed, so readers
                                // get consistent values.
                                if (IsPLessThanQ())
                                {
                                    hDv.k(encryptData, base.X(), base.V());
                                    hDv.k(encryptData, Cm(), Cs());
                                    hDv.k(encryptData, b(), this.t());
                                }
                                else
                                {
                                    TextBuffer c = new TextBuffer();
                                    hDv.k(encryptData, Cm(), Cs());
                                    hDv.k(encryptData, base.X(), base.V());
                                    ComputeInverse(jrx, jrw, c);
                                    hDv.k(encryptData, c.u(), c.d());
                                }
                                break;
                            }

                        case AlgElGamal:
                        case AlgDsa:
                            {
                                hDv.k(encryptData, s(), o());
                                break;
                            }

                        case AlgEcdh:
                        case AlgEcdsa:
                        case AlgEdDsa:
                            {
                                hDv.k(encryptData, d(), X());
                                break;
                            }

                        default:
                            {
                                TextBuffer sb = new TextBuffer();
                                sb.p("Unsupport public-key algorithms: ");
                                sb.y(hvx.jA(base.w()));
                                throw new ComponentException(109, sb.m());
                            }
                    }

                    // Usage 254 appends a SHA-1 digest of the plain fields. Any other usage
                    // appends the two-byte sum check.
                    if (F() == S2kUsageSha1)
                    {
                        SQS bArray = hvx.X(2);
                        hvx.r(bArray, encryptData.u(), encryptData.d());
                        hvx.k(bArray, encryptData);
                    }
                    else
                    {
                        hvx.I(encryptData.u(), encryptData.d(), encryptData);
                    }

                    if (F() != 0)
                    {
                        hZQ symKey = new hZQ();
                        // Only usages 254/255 carry an S2K specifier. Any other nonzero usage is
                        // itself the cipher id, and its key comes from a plain hash of the
                        // passphrase.
                        if (F() == S2kUsageSha1 || F() == S2kUsageChecksum)
                        {
                            a().I(symKey, passPhrase, hvx.jQ(L()));
                        }
                        else
                        {
                            TextBuffer sb = new TextBuffer();
                            hvx.lw(sb, passPhrase);
                            SQS inputData = hvx.X(1);
                            hvx.r(inputData, sb.u(), sb.d());
                            hvx.G(inputData, symKey);
                        }

                        TextBuffer iv = new TextBuffer();
                        // The IV is one cipher block, so its size is the block size in bits
                        // divided by 8, for example 128 / 8 = 16 bytes.
                        hvx.V(iv, hvx.n(L()) / 8);

                        var cfb = hvx.H(L(), symKey.u(), iv.u(), false, CipherMode.CFB, PaddingMode.None);

                        TextBuffer sb2 = new TextBuffer();
                        sb2.X(cfb.E(encryptData.u(), 0, encryptData.d(), true));
                        encryptData.G();
                        // prefix block
                        encryptData.E(iv.u(), iv.d());
                        encryptData.E(sb2.u(), sb2.d());
                    }

                    secData.H(encryptData.u(), encryptData.d());
                    base.a();
                }
                catch (Exception ex)
                {
                    throw (new ComponentException(ex, 123, hvx.ly(123, ComponentException.F(ex))));
                }

            }
        }

        /// <summary>
        /// Decrypts secData into the private fields. It returns early when a key reader is present
        /// or the S2K says there is nothing to decode.
        /// </summary>
        public void j(string passPhrase)
        {
            CheckVersion(this.m());

            if (HasKeyReader())
            {
                ReadFromKeyReader(passPhrase, false);
                return;
            }

            int secEncType = F();
            hWQ s2k = a();

            // This early return leaves the private fields untouched, so E() may still be false
            // afterwards.
            if ((secEncType == S2kUsageChecksum || secEncType == S2kUsageSha1) && s2k.F())
            {
                return;
            }
            else
            {
                if (secData.d() <= 0)
                {
                    throw (new ComponentException(508, "No secret key data."));
                }
                if (hvx.jf(passPhrase) && secEncType != 0)
                {
                    throw (new ComponentException(122, hvx.jS(122)));
                }

                if (this.m() == KeyVersion3)
                {
                    DecryptV3(passPhrase);
                    return;
                }

                TextBuffer plainData = new TextBuffer();
                try
                {
                    hlD.c(L(), secEncType, passPhrase, s2k, secData.u(), secData.d(), plainData);

                    hDv secInput = new hDv();
                    secInput.Uf(plainData.u(), plainData.d());

                    switch (base.w())
                    {
                        case AlgRsa:
                        case AlgRsaEncryptOnly:
                        case AlgRsaSignOnly:
                            {
                                // The RSA fields are cleared first so a failed read does not leave
                                // a mix of old and new values. Field order is d, p, q, u, the same
                                // as Encode writes.
                                secDataD.G();
                                jrw.G();
                                jrx.G();
                                secDataP.G();
                                secInput.V(secDataD);
                                secInput.V(jrw);
                                secInput.V(jrx);
                                secInput.V(secDataP);
                                break;
                            }

                        case AlgElGamal:
                        case AlgDsa:
                            {
                                secDataQ.G();
                                secInput.V(secDataQ);
                                break;
                            }

                        case AlgEcdh:
                        case AlgEcdsa:
                        case AlgEdDsa:
                            {
                                secDataU.G();
                                secInput.V(secDataU);
                                break;
                            }

                        default:
                            {
                                TextBuffer sb = new TextBuffer();
                                sb.p("Unsupport public-key algorithms: ");
                                sb.y(hvx.jA(base.w()));
                                throw new ComponentException(109, sb.m());
                            }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a wrong passphrase, is reported as error 122, with
                    // the original exception wrapped inside.
                    throw (new ComponentException(ex, 122, hvx.jS(122)));
                }
            }
        }

        public void s(string passPhrase)
        {
            // Replacing the reader and resetting state makes the next decrypt or serialisation
            // import from the reader instead of secData.
            secKeyReader = new hlD();

            secKeyReader.I(passPhrase);
            base.L();
        }

        private void DecryptV3(string passPhrase)
        {
            if (base.w() != AlgRsa)
            {
                throw (new ComponentException(109, "Version 3 key packet only support RSA public-key algorithm."));
            }

            TextBuffer plainData = new TextBuffer();
            TextBuffer phrase = new TextBuffer();
            TextBuffer hash = new TextBuffer();
            TextBuffer keyD = new TextBuffer();
            TextBuffer keyP = new TextBuffer();
            TextBuffer keyQ = new TextBuffer();
            TextBuffer keyU = new TextBuffer();
            TextBuffer plain = new TextBuffer();
            hDv plainInput = new hDv();

            byte[] raw = secData.u();
            try
            {
                // Version-3 layout: IV, then encrypted MPIs, then a 2-byte checksum. The plain
                // part is the total length minus the IV minus 2.
                phrase.H(raw, hvx.n(L()) / 8);
                plainData.H(secData.qd(phrase.d()), secData.d() - phrase.d() - 2);
                hash.H(secData.qd(phrase.d() + plainData.d()), 2);

                // get raw secret key data
                plainInput.Uf(plainData.u(), plainData.d());

                // In version 3 only the MPI bodies are encrypted, so the bit-length headers can be
                // read before decryption.
                plainInput.Ue(keyD, false);
                plainInput.Ue(keyP, false);
                plainInput.Ue(keyQ, false);
                plainInput.Ue(keyU, false);

                hZQ symKey = new hZQ();
                TextBuffer upkPwd = new TextBuffer();
                hvx.lw(upkPwd, passPhrase);
                SQS inputData = hvx.X(1);
                hvx.r(inputData, upkPwd.u(), upkPwd.d());
                hvx.G(inputData, symKey);

                var cfb = hvx.H(L(), symKey.u(), phrase.u(), true, CipherMode.CFB, PaddingMode.None);
                plain.G();
                plain.X(cfb.u(keyD.u(), 0, keyD.d(), true));
                // Each MPI starts a new CFB run. Its IV is the last block of the previous
                // ciphertext, so this has to be taken before keyD is overwritten.
                phrase.H(keyD.qd(keyD.d() - phrase.d()), phrase.d()); // updating the feedback
                keyD.Rz(plain);

                cfb = hvx.H(L(), symKey.u(), phrase.u(), true, CipherMode.CFB, PaddingMode.None);
                plain.G();
                plain.X(cfb.u(keyP.u(), 0, keyP.d(), true));
                phrase.H(keyP.qd(keyP.d() - phrase.d()), phrase.d()); // updating the feedback
                keyP.Rz(plain);

                cfb = hvx.H(L(), symKey.u(), phrase.u(), true, CipherMode.CFB, PaddingMode.None);
                plain.G();
                plain.X(cfb.u(keyQ.u(), 0, keyQ.d(), true));
                phrase.H(keyQ.qd(keyQ.d() - phrase.d()), phrase.d()); // updating the feedback
                keyQ.Rz(plain);

                cfb = hvx.H(L(), symKey.u(), phrase.u(), true, CipherMode.CFB, PaddingMode.None);
                plain.G();
                plain.X(cfb.u(keyU.u(), 0, keyU.d(), true));
                keyU.Rz(plain);

                plainData.G();
                hDv.k(plainData, keyD.u(), keyD.d());
                hDv.k(plainData, keyP.u(), keyP.d());
                hDv.k(plainData, keyQ.u(), keyQ.d());
                hDv.k(plainData, keyU.u(), keyU.d());

                TextBuffer bArray = new TextBuffer();
                hvx.I(plainData.u(), plainData.d(), bArray);

                // If the checksum fails but d is plausible (its length is not a multiple of 8 and
                // it round-trips a test message with the public key), d is kept and p, q and u are
                // dropped.
                if (!hash.r(bArray.u(), bArray.d()))
                {
                    if (
                        (keyD.d() % 8) != 0 &&
                        CheckRsaPrivateExponent(keyD.u())
                       )
                    {
                        keyP.G();
                        keyQ.G();
                        keyU.G();
                    }
                    else
                    {
                        throw (new ComponentException(122, hvx.jS(122)));
                    }
                }

                jrw.Rz(keyP);
                jrx.Rz(keyQ);
                secDataP.Rz(keyU);
                secDataD.Rz(keyD);
            }
            catch (Exception ex)
            {
                throw (new ComponentException(ex, 122, hvx.jS(122)));
            }
        }

        /// <summary>
        /// Imports the key from the external reader through Mhx. With encode set, the key is then
        /// written back into secData.
        /// </summary>
        private void ReadFromKeyReader(string passPhrase, bool encode)
        {
            secKeyReader.w(passPhrase);
            int algType = secKeyReader.d();

            if (algType == ReaderRsa)
            {
                RSAParameters k = new RSAParameters();

                secKeyReader.F(ref k);
                NTW.Jb(ref k);
                Mhx(k);
            }
            else if (algType == ReaderDsa)
            {
                DSAParameters k = new DSAParameters();

                secKeyReader.k(ref k);
                NTW.JV(ref k);
                Mhx(k);
            }
            else if (algType == ReaderEc)
            {
                // Mhx picks ECDSA for any non-Ed curve that is not ECDH. The original ECDH or
                // ECDSA id is put back so the algorithm does not change silently.
                byte backV4 = base.w();

                NBJ k = new NBJ();
                secKeyReader.c(ref k);
                Mhx(k);
                if (backV4 == AlgEcdh || backV4 == AlgEcdsa)
                {
                    F(backV4);
                }
            }
            else if (algType == ReaderElGamal)
            {
                if (ComponentBase.eha)
                {
                    throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
                }

                NBB k = new NBB();
                secKeyReader.m(ref k);
                Mhx(k);
            };

            if (encode)
            {
                Encode(passPhrase);
            }
        }

        /// <summary>
        /// Tests d by encrypting a fixed text under the public exponent and modulus. Any
        /// cryptographic failure counts as no match.
        /// </summary>
        private bool CheckRsaPrivateExponent(byte[] iem)
        {
            try
            {
                SQS sec2 = new SQS();
                RSAParameters key;

                key = new RSAParameters();
                key.D = iem;
                key.Exponent = base.t();
                key.Modulus = base.b();
                sec2.y(key);
                TextBuffer bal = new TextBuffer();
                bal.p("Hello Kitty");
                byte[] encryptedData = sec2.G(bal.u());
                byte[] decryptedData = sec2.n(encryptedData);
                return bal.Rk(decryptedData);
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        private void EncryptV3(string passPhrase)
        {
            if (base.w() != AlgRsa)
            {
                throw (new ComponentException(109, "Version 3 key packet only support RSA public-key algorithm."));
            }
            // In version 3 the usage byte is set to the cipher id itself.
            q(L());

            try
            {
                hZQ symKey = new hZQ();
                TextBuffer upkPwd = new TextBuffer();
                hvx.lw(upkPwd, passPhrase);
                SQS inputData = hvx.X(1);
                hvx.r(inputData, upkPwd.u(), upkPwd.d());
                hvx.G(inputData, symKey);

                TextBuffer iv = new TextBuffer();

                TextBuffer plain = new TextBuffer();
                hvx.V(iv, hvx.n(L()) / 8);

                var cfb = hvx.H(L(), symKey.u(), iv.u(), false, CipherMode.CFB, PaddingMode.None);
                TextBuffer encrypt = new TextBuffer();
                encrypt.X(cfb.E(w(), 0, V(), true));
                // The last IV-sized block of each ciphertext becomes the IV for the next field,
                // matching DecryptV3.
                plain.H(encrypt.qd(encrypt.d() - iv.d()), iv.d());

                TextBuffer encrypt2 = new TextBuffer();
                cfb = hvx.H(L(), symKey.u(), plain.u(), false, CipherMode.CFB, PaddingMode.None);
                encrypt2.X(cfb.E(base.X(), 0, base.V(), true));
                plain.H(encrypt2.qd(encrypt2.d() - iv.d()), iv.d());

                TextBuffer encrypt3 = new TextBuffer();
                cfb = hvx.H(L(), symKey.u(), plain.u(), false, CipherMode.CFB, PaddingMode.None);
                encrypt3.X(cfb.E(Cm(), 0, Cs(), true));
                plain.H(encrypt3.qd(encrypt3.d() - iv.d()), iv.d());

                TextBuffer encrypt4 = new TextBuffer();
                cfb = hvx.H(L(), symKey.u(), plain.u(), false, CipherMode.CFB, PaddingMode.None);
                encrypt4.X(cfb.E(b(), 0, this.t(), true));

                secData.G();
                secData.E(iv.u(), iv.d());

                // Only the bit-length header is written in the clear, followed by that field's
                // ciphertext.
                hDv.E(secData, w(), V());

                secData.E(encrypt.u(), encrypt.d());

                hDv.E(secData, base.X(), base.V());

                secData.E(encrypt2.u(), encrypt2.d());

                hDv.E(secData, Cm(), Cs());

                secData.E(encrypt3.u(), encrypt3.d());

                hDv.E(secData, b(), this.t());

                secData.E(encrypt4.u(), encrypt4.d());

                TextBuffer plainText = new TextBuffer();

                // for checksum
                hDv.k(plainText, w(), V());
                hDv.k(plainText, base.X(), base.V());
                hDv.k(plainText, Cm(), Cs());
                hDv.k(plainText, b(), this.t());
                hvx.I(plainText.u(), plainText.d(), secData);

                base.a();
            }
            catch (Exception ex)
            {
                throw (new ComponentException(ex, 123, hvx.jS(123)));
            }
        }

        /// <summary>
        /// Only key versions 3 and 4 are accepted. Anything else throws error 108.
        /// </summary>
        private void CheckVersion(int iiK) // 3, 4
        {
            if (iiK != KeyVersion3 && iiK != KeyVersion4)
            {
                TextBuffer sb = new TextBuffer();
                sb.p("Do not support version ");
                sb.o(iiK);
                sb.y(" secret key or secret-subkey packet");
                throw (new ComponentException(108, sb.m()));
            }
        }

        /// <summary>
        /// The values are compared as positive big integers (sign 1), so a leading high bit is not
        /// read as negative.
        /// </summary>
        private bool IsPLessThanQ()
        {
            Sii p = new Sii(1, jrw.u());
            Sii q = new Sii(1, jrx.u());
            bool retval = (p.jy(q) < 0);
            return retval;
        }

        private void ComputeInverse(TextBuffer p, TextBuffer q, TextBuffer u)
        {
            Sii ip = new Sii(1, p.u());
            Sii iq = new Sii(1, q.u());
            byte[] datau = ip.lw(iq);
            u.X(hvx.z(datau));
        }

        protected internal override void MhA(TextBuffer mem)
        {
            base.MhA(mem);

            // The recorded length is the size of the public part, taken before the secret fields
            // are appended.
            dataLen = mem.d();

            if (this.secVer == 0)
            {
                hDv.a(mem, secVer, 1);
            }
            else if (secVer == S2kUsageSha1 || secVer == S2kUsageChecksum)
            {
                hDv.a(mem, secVer, 1);
                hDv.a(mem, this.useV4s2kType, 1);
                hDv.UW(mem, v4s2k);
            }
            else
            {
                // Any usage other than 0, 254 or 255 is written as the cipher id. On read the same
                // byte is both usage and cipher.
                hDv.a(mem, useV4s2kType, 1);
            }
            // Serialising needs encoded secret data unless a key reader can supply it.
            if (secData.d() <= 0 && !HasKeyReader())
            {
                throw (new ComponentException(113, hvx.jS(113)));
            }
            mem.E(secData.u(), secData.d());

            // secData is encoded by encode()
        }

        protected internal override void MNl()
        {
            base.MNl();
            dataLen = ((hDv)this).m();
            this.secVer = a(1);
            if (this.secVer == 0)
            {
                this.useV4s2kType = 0;
            }
            else if (this.secVer == S2kUsageSha1 || this.secVer == S2kUsageChecksum)
            {
                this.useV4s2kType = a(1);
                t(this.v4s2k);
            }
            else
            {
                this.useV4s2kType = this.secVer;
            }
            secData.G();
            // -1 reads everything left in the packet as the protected secret data.
            UD(secData, -1);
        }

        private bool HasKeyReader()
        {
            bool retval = (secKeyReader != null);
            return retval;
        }

        public override string ToString()
        {
            base.ToString();
            U.y("\r\n\tS2K Usage: ");
            U.o(F());
            U.y("\r\n\tSecret-Key Encryption: ");
            if (F() == 0)
            {
                U.y("Unencrypted");
            }
            else if (F() == S2kUsageSha1 || F() == S2kUsageChecksum)
            {
                U.y("\r\n\t\tSymmetric Alg: ");
                U.y(hvx.jz(L()));
                U.y("\r\n\t\tS2K: ");
                U.y(v4s2k.ToString());
            }
            else
            {
                U.y("\r\n\t\tSymmetric Alg: ");
                U.y(hvx.jz(L()));
            }

            // Private fields are printed only when plain values exist. Otherwise only the length
            // of the protected blob is shown.
            if (V() > 0 || o() > 0)
            {
                switch (base.w())
                {
                    case AlgRsa:
                    case AlgRsaEncryptOnly:
                    case AlgRsaSignOnly:
                        {
                            U.y("\r\n\td: ");
                            hvx.o(w(), V(), U);
                            U.y("\r\n\tp: ");
                            hvx.o(base.X(), base.V(), U);
                            U.y("\r\n\tq: ");
                            hvx.o(Cm(), Cs(), U);
                            U.y("\r\n\tu: ");
                            hvx.o(b(), this.t(), U);
                            break;
                        }

                    case AlgElGamal:
                    case AlgDsa:
                        {
                            U.y("\r\n\tx: ");
                            hvx.o(s(), o(), U);
                            break;
                        }

                    case AlgEcdh:
                    case AlgEcdsa:
                    case AlgEdDsa:
                        {
                            U.y("\r\n\tsk: ");
                            hvx.o(d(), X(), U);
                            break;
                        }

                    default:
                        U.y("\r\n\tUnsupported public-key algorithm");
                        break;
                }
            }
            else
            {
                U.y("\r\n\t[Encrypted Data] len: ");
                U.o(secData.d());
            }

            string retval = U.m();
            return retval;
        }

        public override void Og(PgpPublicKeyPacket en)
        {
            base.Og(en);

            // Secret fields are copied only from another secret key or subkey packet. The reader
            // is cloned so the two packets do not share it.
            if (en.I() == TagSecretSubkey ||
                 en.I() == TagSecretKey
                )
            {
                PgpSecretKeyPacket p = (PgpSecretKeyPacket)en;

                this.secVer = p.secVer;
                this.useV4s2kType = p.useV4s2kType;
                this.v4s2k.t(p.v4s2k);
                this.secData.Rz(p.secData);
                secDataD.Rz(p.secDataD);
                secDataP.Rz(p.secDataP);
                secDataQ.Rz(p.secDataQ);
                secDataU.Rz(p.secDataU);
                this.dataLen = p.dataLen;
                if (p.secKeyReader != null)
                {
                    this.secKeyReader = new hlD();
                    this.secKeyReader.r(p.secKeyReader);
                }
                else
                {
                    this.secKeyReader = null;
                }
            }
        }

        protected const int TagSecretKey = 5;
        protected const int TagSecretSubkey = 7;

        private const int S2kUsageSha1 = 254;
        private const int S2kUsageChecksum = 255;
        private const int DefaultSymmetricAlgorithm = 3;

        private const int KeyVersion3 = 3;
        private const int KeyVersion4 = 4;

        private const byte AlgRsa = 1;
        private const byte AlgRsaEncryptOnly = 2;
        private const byte AlgRsaSignOnly = 3;
        private const byte AlgElGamal = 16;
        private const byte AlgDsa = 17;
        private const byte AlgEcdh = 18;
        private const byte AlgEcdsa = 19;
        private const byte AlgEdDsa = 22;

        private const int ReaderRsa = 1;
        private const int ReaderDsa = 2;
        private const int ReaderEc = 3;
        private const int ReaderElGamal = 4;

        private int secVer;
        private int useV4s2kType;
        private int dataLen;
        private hlD secKeyReader;
        private hWQ v4s2k = new hWQ();
        private TextBuffer secData = new TextBuffer();
        private TextBuffer secDataD = new TextBuffer();
        private TextBuffer secDataP = new TextBuffer();
        private TextBuffer secDataQ = new TextBuffer();
        private TextBuffer secDataU = new TextBuffer();
    }
}
