/*
 * Computes a plain or keyed digest over input that comes from a caller-set stream, a path string
 * or a byte buffer, and reports progress to an optional EUG. Construction resets everything to
 * algorithm 2 through h and M, and G, n and some property writes rebuild the digest object with M.
 * R opens the input, feeds it in 256 KiB chunks through v and closes it, while v can also be
 * called directly with final set on the last block. hashState is 0 or 4 for a plain digest that is
 * ready or finished, 1 or 3 for a keyed one before its key or finished, and 2 for a keyed one
 * after its key. X returns the stored result, converted according to encodeHash.
 */
namespace bao220o {
    using System;
    using System.Security.Cryptography;

    using KeyedHashAlgorithm = System.Security.Cryptography.KeyedHashAlgorithm;


    internal sealed class EIb : TrH
    {

        private int algorithm;
        protected internal HashAlgorithm r;
        private KeyedHashAlgorithm keyedHash;
        private int hashState;
        /// <summary>
        /// Byte total used for progress; it is -1 when OpenInput could not obtain it, which turns
        /// percentages off in W.
        /// </summary>
        private long totalBytes;
        private long processedBytes;
        private bool encodeHash;
        /// <summary>
        /// Decides whether a stream set with S is closed after a run; it defaults to true and can
        /// be set as CloseInputStreamAfterProcessing.
        /// </summary>
        private bool closeInputStream;
        /// <summary>
        /// Passed to TWp.gJ on state-0 calls to v for algorithms 17 to 20; it defaults to 1.
        /// </summary>
        private int sha3Version;
        protected internal EUG fco = null;
        protected internal Ear Y = null;
        protected internal EMW u = new EMW();
        protected internal EoT p = new EoT();
        private EMW hashValue = new EMW();
        private EMW hashKey = new EMW();
        private bool usePlatformHash = false;
        /// <summary>
        /// Set on each run by OpenInput: true for streams it creates itself, otherwise copied from
        /// closeInputStream.
        /// </summary>
        private bool closeStream = false;

        /// <summary>
        /// Progress callbacks go to key only when it is an EUG; any other key leaves fco null, and
        /// progress is then dropped. Q runs before the two defaults below are assigned.
        /// </summary>
        public EIb(Object key, Object Owner) : base(Owner)
        {
            if (key is EUG)
            {
                this.fco = (EUG) key;
            }
            Q();
            this.closeInputStream = true;
            this.sha3Version = 1;
        }

        public void t(byte[] data) {
            this.p.j (data);
        }

        public void v(string data) {
            this.u.b (data);
        }

        /// <summary>
        /// isValidHashLen compares hashValue.h() with P()/8, so with a P() of 256 it needs 32. The
        /// copy is taken before hashValue is reset because the helpers read from the copy.
        /// encodeHash with a matching size rebuilds the value through EIH.A. No encodeHash with a
        /// mismatched size rebuilds it from hex through EIH.wC. The other two combinations return
        /// the stored bytes unchanged.
        /// </summary>
        public byte[] X() {
            bool isValidHashLen = ((((hashValue).h() ) == (P() / 8)));
            EMW tempStrDArray;
            byte[] res;
            if (this.encodeHash || !isValidHashLen) {
                tempStrDArray = new EMW ();
                tempStrDArray.R ((this.hashValue).Q(), (this.hashValue).h());
                if (this.encodeHash && isValidHashLen) {
                    (this.hashValue).l();
                    EIH.A (tempStrDArray.Q(), tempStrDArray.h(), (this.hashValue));
                } else if (!this.encodeHash && !isValidHashLen) {// if hash is stored as hex string
                    (this.hashValue).l();
                    EIH.wC (tempStrDArray.Y(), (this.hashValue));
                }
            }
            res = (this.hashValue).Q();
            return res;
        }

        /// <summary>
        /// Rebuilds the digest through M, so data fed since the last final call is discarded and
        /// hashState restarts at 0 or 1.
        /// </summary>
        public void G(int i) {
            this.algorithm = i;
            this.M ();
        }

        /// <summary>
        /// v reads the key only in state 1, which holds after M builds a keyed digest or after a
        /// keyed digest finishes, so a key set in the middle of a run is not used until then.
        /// </summary>
        public void i(byte[] b) {
            this.hashKey.G (b);
        }

        public void X(bool b)
        {
            this.encodeHash = b;
        }

        /// <summary>
        /// States 0 and 4 use the plain digest object and all other states use the keyed one.
        /// </summary>
        public int P() {
            int size;
            if ((this.hashState == 0 || this.hashState == 4)) {
                size = TID.i(this.r);
            } else {
                size = TID.i(this.keyedHash);
            }
            return size;
        }

        /// <summary>
        /// M runs only when the flag actually changes, so writing the same value again keeps any
        /// partial data.
        /// </summary>
        public void n(bool b) {
            if (b != this.usePlatformHash) {
                this.usePlatformHash = b;
                this.M ();
            }
        }

        /// <summary>
        /// Input is read in 262144-byte chunks. Each positive read is hashed as a non-final block
        /// and counted by W, and the loop stops when Fx returns 0 or less. A last call with TrH.B
        /// and final set finishes the digest. CloseInput in finally sets Y to null, so a stream
        /// given through S serves only one run.
        /// </summary>
        public void R() {
            byte[] chData = new byte[262144];
            this.hashValue.l ();
            this.OpenInput ();
            try
            {
                int fiBytes;
                do
                {
                    fiBytes = this.Y.Fx(chData);
                    if (fiBytes > 0)
                    {
                        this.v(EKp.h(chData, 0, fiBytes), false);
                    }
                    this.W(fiBytes);
                } while (fiBytes > 0);
                this.v(TrH.B, true);
            }
            catch(System.IO.IOException e)
            {
                throw new TbH(104, "An I/O exception has occurred: " + TbH.A(e));
            }
            finally
            {
                this.CloseInput();
            }
        }

        /// <summary>
        /// A call after a finished digest first re-initialises it, moving state 4 back to 0 and 3
        /// back to 1, so the object can hash again without calling G. In state 1 the key from i is
        /// applied and the state moves to 2.
        /// </summary>
        public byte[] v(byte[] data, bool final) {
            int dataLength = data.Length;
            (this.hashValue).l();
            try
            {
                if (this.hashState == 4)
                {
                    this.r.Initialize();
                    this.hashState = 0;
                } else if (this.hashState == 3)
                {
                    this.keyedHash.Initialize();
                    this.hashState = 1;
                }
            }
            catch (CryptographicException e)
            {
                throw new TbH(e);
            }
            if (this.hashState == 1)
            {
                try
                {
                    TID.o(this.keyedHash, (this.hashKey).Q());
                }
                catch (CryptographicException e)
                {
                    throw new TbH(e);
                }
                this.hashState = 2;
            }
            else if (this.hashState == 0)
            {
                // Algorithms 17 to 20 are the sha3 cases in M. A plain digest stays in state 0
                // between blocks, so gJ is called before every block, not just the first.
                if (this.algorithm <= 20 && this.algorithm >= 17) {
                    ((TWp)(object)this.r).gJ (this.sha3Version);
                }
            }
            // A final call stores the digest into hashValue and moves to state 3 or 4. Non-final
            // calls pass null as the output buffer, so hashValue is not set after the l() at the
            // start of this call.
            if (final)
            {
                try
                {
                    if (this.hashState == 2)
                    {
                        this.keyedHash.TransformFinalBlock(data, 0, dataLength);
                        (this.hashValue).G(TID.t(this.keyedHash));
                        this.hashState = 3;
                    }
                    else
                    {
                        this.r.TransformFinalBlock(data, 0, dataLength);
                        (this.hashValue).G(TID.t(this.r));
                        this.hashState = 4;
                    }
                }
                catch(Exception e)
                {
                    // Any failure in the final transform becomes TbH with code 0 and the text from
                    // TbH.A.
                    throw new TbH(0, TbH.A(e));
                }
            } else
            {
                try
                {
                    if (this.hashState == 2)
                    {
                        this.keyedHash.TransformBlock(data, 0, dataLength, null, 0);
                    } else
                    {
                        this.r.TransformBlock(data, 0, dataLength, null, 0);
                    }
                }
                catch(Exception e)
                {
                    throw new TbH(0, TbH.A(e));
                }
            }
            byte[] res = (this.hashValue).Q();
            return res;
        }

        public void Q() {
            this.h ();
        }

        public void S(Ear Input) {
            this.Y = Input;
        }

        /// <summary>
        /// When EnumObj.R() is true the current value is returned as text; otherwise the value is
        /// stored and "" is returned. A HashSize write matches none of the branches and goes to
        /// base.gN.
        /// </summary>
        protected internal override String gN(EKH EnumObj) {
            if (EnumObj.W ("HashSize") && EnumObj.R ()) {
                return (this.P ()).ToString();
            } else if (EnumObj.W ("SHA3Version"))
            {
                if (EnumObj.R()) { return (this.sha3Version).ToString(); }
                this.sha3Version = EnumObj.n ();
            } else if (EnumObj.W ("CloseInputStreamAfterProcessing"))
            {
                if (EnumObj.R()) { return (this.closeInputStream).ToString(); }
                this.closeInputStream = EnumObj.M ();
            } else if (EnumObj.W ("UseFIPSCompliantAPI"))
            {
                if (EnumObj.R()) { return base.gN (EnumObj); }
                // Only a real change is passed to base and followed by M, because M discards any
                // partial digest.
                if (TrH.dbi != EnumObj.M()) {
                    base.gN (EnumObj);
                    this.M ();
                }
            } else if (EnumObj.W ("UsePlatformHash"))
            {
                if (EnumObj.R()) { return ((this.usePlatformHash) ? "True" : "False"); }
                this.n (EnumObj.M ());
            } else
                return base.gN (EnumObj);
            return "";
        }

        /// <summary>
        /// Resets to algorithm 2, which M builds as sha256. It clears the key, both inputs and the
        /// result, closes any open input, and sets encodeHash back to true.
        /// </summary>
        protected internal void h() {
            this.algorithm = 2;
            this.M ();
            this.hashKey.l ();
            this.p.A ();
            this.u.l ();
            this.hashValue.l ();
            this.CloseInput ();
            this.totalBytes = 0L;
            this.processedBytes = 0L;
            this.hashState = 0;
            this.encodeHash = true;
        }

        protected internal void M()
        {
            this.r = null;
            this.keyedHash = null;
            // The selector passed to TID.YI is 2 when TrH.dbi is true, else 3 when usePlatformHash
            // is set, else 1, so dbi wins when both flags are set. The keyed cases 10 to 16 call
            // TID.Ug without it.
            int cpnlib = 1;
            if (TrH.dbi == true)
            {
                cpnlib = 2;
            } else if (this.usePlatformHash == true)
            {
                cpnlib = 3;
            }
            try
            {
                switch(this.algorithm)
                {
                    case 0:
                        this.r = TID.YI ("sha1", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 1:
                        this.r = TID.YI("sha224", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 2:
                        this.r = TID.YI("sha256", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 3:
                        this.r = TID.YI("sha384", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 4:
                        this.r = TID.YI("sha512", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 21:
                        this.r = TID.YI("SHA512/224", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 22:
                        this.r = TID.YI("SHA512/256", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 5:
                        this.r = TID.YI("md2", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 6:
                        this.r = TID.YI("md4", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 7:
                        this.r = TID.YI("md5", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 8:
                        this.r = TID.YI("ripemd160", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 9:
                        this.r = TID.YI("md5sha1", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 10:
                        this.keyedHash = TID.Ug ("hmacmd5");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 16:
                        this.keyedHash = TID.Ug ("hmacripemd160");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 11:
                        this.keyedHash = TID.Ug ("hmacsha1");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 13:
                        this.keyedHash = TID.Ug ("hmacsha256");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 14:
                        this.keyedHash = TID.Ug ("hmacsha384");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 15:
                        this.keyedHash = TID.Ug ("hmacsha512");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 12:
                        this.keyedHash = TID.Ug ("hmacsha224");
                        this.keyedHash.Initialize();
                        this.hashState = 1;
                        break;
                    case 17:
                        this.r = TID.YI("sha3_224", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 18:
                        this.r = TID.YI("sha3_256", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 19:
                        this.r = TID.YI("sha3_384", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    case 20:
                        this.r = TID.YI("sha3_512", cpnlib);
                        this.r.Initialize();
                        this.hashState = 0;
                        break;
                    // r and keyedHash were cleared at the top of M, so after this throw neither
                    // digest object exists.
                    default:
                        this.hashState = 0;
                        throw new TbH(101, "Unsupported algorithm");
                }
            }
            catch (CryptographicException)
            {
                if (!(null == this.r && null == this.keyedHash))
                {
                    throw new TbH(101, "Initialization error");
                }
                throw new TbH(101, "Unsupported algorithm");
            }
        }

        /// <summary>
        /// Without a stream from S, a non-empty u is opened as a path through EoZ, otherwise the p
        /// bytes are read through EoX, and streams created here are always closed. A supplied
        /// stream is closed only when closeInputStream is set.
        /// </summary>
        void OpenInput()
        {
            this.totalBytes = ((long) (this.processedBytes = 0L));
            this.closeStream = false;
            bool isTextInput = false;
            if (null == this.Y)
            {
                closeStream = true;
                if (this.u.h() > 0)
                {
                    isTextInput = true;
                    try
                    {
                        this.Y = new EoZ (this.u.Y());
                    }
                    catch (System.IO.FileNotFoundException e)
                    {
                        throw new TbH(305, "An I/O exception has occurred: " + TbH.A(e));
                    }
                } else
                {
                    this.Y = new EoX (this.p.c ());
                }
            } else
            {
                this.closeStream = this.closeInputStream;
            }
            // A path input takes its total from EIH.E and any other input from sV(). Any failure
            // sets -1 instead of failing the run.
            try
            {
                if (isTextInput)
                {
                    this.totalBytes = EIH.E(this.u.Y());
                }
                else
                {
                    this.totalBytes = this.Y.sV();
                }
            }
            catch(Exception)
            {
                this.totalBytes = -1L;
            }
        }
        /// <summary>
        /// An IOException while closing becomes TbH 304. Y is cleared either way, so the next run
        /// opens its input again.
        /// </summary>
        void CloseInput () {
            try
            {
                if (this.closeStream && null != this.Y)
                {
                    this.Y.sd();
                }
            }
            catch(System.IO.IOException)
            {
                throw new TbH(304, "Error writing data.");
            } finally
            {
                this.Y = null;
            }
        }

        /// <summary>
        /// Counts of zero or less are ignored. The percentage is processed*100/total, capped at
        /// 100; for example 524288 of 1048576 gives 50. With an unknown or zero total, -1 is
        /// reported instead.
        /// </summary>
        public void W(long b) {
            if (b <= 0L) { return; }
            this.processedBytes += b;
            int pb = -1;
            if (this.totalBytes > 0L) {
                pb = (int) (this.processedBytes * 100 / this.totalBytes);
                if (pb > 100)
                    pb = 100;
            }
            this.E (processedBytes, pb);
        }


        /// <summary>
        /// Both notifiers do nothing unless the constructor received an EUG.
        /// </summary>
        public override void ea(int stage, String desc)
        {
            if (fco != null)
                fco.wx (stage, desc);
        }

        public void E(long loaded, int pb)
        {
            if (fco != null)
                fco.wF (loaded, pb);
        }
    }
}
