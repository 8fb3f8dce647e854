/*
 * Three separate pieces of crypto support live here. NEX sieves odd offsets so that Q runs the
 * costly f test only on candidates value + 2j + 1 that survive the small-prime marking. NEW, NET
 * and NEb wrap Windows CNG (bcrypt.dll) to run AES in an authenticated chaining mode. NET opens
 * the AES provider, imports each key passed to nD as a key-data blob, and creates Encryptor and
 * Decryptor objects that send stream blocks and the final block to an AuthenticatedTransform; that
 * transform owns an unmanaged NEW.QS, sets the chain-calls flag and clears it before the final
 * call. NEz and NVR form a separate cipher path that passes every block to an NVk engine.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace fm220u;

/// <summary>
/// Bit set over odd numbers: bit j stands for 2j+1 in the small-prime table, or for offset 2j+1
/// from a base value in a candidate table, and a set bit means that entry is excluded.
/// </summary>
internal sealed class NEX
{
    /// <summary>
    /// Built once by the private constructor: 9600 bits covering the odd numbers 1 through 19199,
    /// where clear bits above bit 0 are odd primes; the public constructor walks it to get sieving
    /// primes.
    /// </summary>
    private static NEX smallPrimes = new NEX();

    /// <summary>
    /// 64 flags per long; BitMask picks the bit inside the word that WordIndex selects.
    /// </summary>
    private long[] bits;
    private int limit;

    private NEX()
    {
        limit = 9600;
        bits = new long[WordIndex(limit - 1) + 1];
        // Bit 0 stands for 1, which is not prime, so it is set before sieving starts.
        Set(0);
        int num = 1;
        int num2 = 3;
        bool flag;
        do
        {
            // For the prime num2 = 2*num+1, index num+num2 is the number 2(num+num2)+1 = 3*num2,
            // and a step of num2 in index is a step of 2*num2 in value, so only odd multiples are
            // marked; e.g. num 1, num2 3 sets indices 4, 7, 10, that is 9, 15, 21.
            MarkMultiples(limit, num + num2, num2);
            num = NextClear(limit, num + 1);
            num2 = 2 * num + 1;
            // Sieving stops when NextClear finds no further clear index or when the next prime
            // reaches the table size.
            flag = num > 0 && num2 < limit;
        }
        while (flag);
    }

    /// <summary>
    /// For each small odd prime num3, the first index to mark comes from the value read out of work
    /// after l(num3, scratch), and every num3-th index after it is marked; Q later probes only the
    /// clear bits.
    /// </summary>
    internal NEX(NEf value, int n)
    {
        bits = new long[WordIndex(n - 1) + 1];
        limit = n;
        int num = 0;
        // Bit 0 is set in smallPrimes, so the first index returned is 1 and the first prime used
        // is 3.
        int num2 = smallPrimes.NextClear(smallPrimes.limit, num);
        int num3 = num2 * 2 + 1;
        NiE work = new NiE();
        NiE scratch = new NiE();
        bool flag;
        do
        {
            // work is reloaded from value.e on every pass because l is applied to it with a
            // different prime each time.
            work.E(value.e);
            work.l(num3, scratch);
            num = work.K[work.F];
            // num3 minus the read value, made odd below by adding num3 once, is the odd offset
            // where marking starts; a read of 0 gives num3 itself.
            num = num3 - num;
            flag = num % 2 != 0;
            if (!flag)
            {
                num += num3;
            }

            // Worked case: a read of 1 with num3 3 gives 2, which is even, so 5 and index (5-1)/2
            // = 2; indices 2, 5, 8 are then set, which are offsets 5, 11, 17.
            MarkMultiples(n, (num - 1) / 2, num3);
            num2 = smallPrimes.NextClear(smallPrimes.limit, num2 + 1);
            num3 = num2 * 2 + 1;
            // The loop ends once smallPrimes has no further clear index and NextClear returns -1.
            flag = num2 > 0;
        }
        while (flag);
    }

    private static int WordIndex(int index)
    {
        int result = NSU.m(index, 6);
        return result;
    }

    private static long BitMask(int index)
    {
        // index & 0x3F keeps the shift within 0 to 63; e.g. index 70 maps to bit 6 of its word.
        long result = 1L << (index & 0x3F);
        return result;
    }

    private bool IsSet(int index)
    {
        int num = WordIndex(index);
        bool result = (bits[num] & BitMask(index)) != 0;
        return result;
    }

    private void Set(int index)
    {
        int num = WordIndex(index);
        bits[num] |= BitMask(index);
    }

    /// <summary>
    /// Returns the first clear index at or after start, or -1 when start is not below count or no
    /// clear index is found; the do loop stops once num reaches count - 1.
    /// </summary>
    private int NextClear(int count, int start)
    {
        int result = -1;
        if (start < count)
        {
            int num = start;
            do
            {
                if (!IsSet(num))
                {
                    return num;
                }

                num++;
            }
            while (num < count - 1);
        }

        return result;
    }

    /// <summary>
    /// Sets start, start+step and so on while below count; a start that is already at or past count
    /// marks nothing.
    /// </summary>
    private void MarkMultiples(int count, int start, int step)
    {
        while (start < count)
        {
            Set(start);
            start += step;
        }
    }

    /// <summary>
    /// Walks the words in order, with candidate tracking the odd offset 2j+1 of bit j; for each
    /// clear bit it builds value.d(NEf.G(candidate)) and returns the first probe whose f(rounds,
    /// random) is true, or null when none passes.
    /// </summary>
    internal NEf Q(NEf value, int rounds, Random random)
    {
        long candidate = 1;
        for (int word = 0; word < bits.Length; word++)
        {
            // Inverted so that a 1 means not excluded by the sieve; the low bit is tested, then
            // NSU.o moves clear on to the next bit while candidate grows by 2.
            long clear = ~bits[word];
            for (int bit = 0; bit < 64; bit++)
            {
                if ((clear & 1L) == 1L)
                {
                    NEf probe = value.d(NEf.G(candidate));
                    if (probe.f(rounds, random))
                    {
                        return probe;
                    }
                }

                clear = NSU.o(clear, 1);
                candidate += 2;
            }
        }

        return null;
    }
}

/// <summary>
/// P/Invoke declarations for bcrypt.dll (Windows CNG), the CNG property and mode names used with
/// them, and wrappers that turn a nonzero status into NbE.
/// </summary>
internal sealed class NEW
{
    /// <summary>
    /// Matches CNG's BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO field by field (size, version, nonce,
    /// associated data, tag, MAC context, AAD count, data count, flags) and holds unmanaged copies
    /// of its buffers; because it is a struct, copies share the same pointers, so only one copy
    /// should be disposed.
    /// </summary>
    public struct QS : IDisposable
    {
        public int Y;

        public int d;

        public nint e;

        public int X;

        public nint k;

        public int p;

        public nint i;

        public int O;

        public nint B;

        public int r;

        public int A;

        public long S;

        /// <summary>
        /// dwFlags of the CNG structure; NET.k (1) is OR'd in here to request chained calls.
        /// </summary>
        public int q;

        /// <summary>
        /// All fields are zeroed first, so a null argument leaves its pointer and length at zero.
        /// The first array fills the nonce slot (e/X), the second the associated-data slot (k/p)
        /// and the third the tag slot (i/O), and a MAC-context buffer B of tagLength bytes is
        /// allocated only when the third is given.
        /// </summary>
        public QS(byte[] key, byte[] iv, byte[] offset, int tagLength)
        {
            this = default(QS);
            d = daa;
            Y = Marshal.SizeOf(typeof(QS));
            if (key != null)
            {
                X = key.Length;
                e = Marshal.AllocHGlobal(X);
                Marshal.Copy(key, 0, e, X);
            }

            if (iv != null)
            {
                p = iv.Length;
                k = Marshal.AllocHGlobal(p);
                Marshal.Copy(iv, 0, k, p);
            }

            if (offset != null)
            {
                O = offset.Length;
                i = Marshal.AllocHGlobal(O);
                Marshal.Copy(offset, 0, i, O);
                r = tagLength;
                B = Marshal.AllocHGlobal(r);
            }
        }

        /// <summary>
        /// Frees the current tag copy and, when iv is non-null, copies iv in as the new tag buffer
        /// with its length.
        /// </summary>
        public void Q(byte[] iv)
        {
            if (i != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(i);
                i = IntPtr.Zero;
            }

            if (iv != null)
            {
                O = iv.Length;
                i = Marshal.AllocHGlobal(O);
                Marshal.Copy(iv, 0, i, O);
            }
        }

        /// <summary>
        /// Each buffer is freed and its pointer zeroed, so a second Dispose frees nothing.
        /// </summary>
        public void Dispose()
        {
            if (e != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(e);
                e = IntPtr.Zero;
            }

            if (i != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(i);
                i = IntPtr.Zero;
            }

            if (k != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(k);
                k = IntPtr.Zero;
            }

            if (B != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(B);
                B = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Version value written into QS.d by the QS constructor.
    /// </summary>
    public static int daa = 1;

    public static string C = "ChainingModeCBC";

    public static string dab = "ChainingModeCCM";

    public static string Y = "ChainingModeCFB";

    public static string dac = "ChainingModeECB";

    public static string K = "ChainingModeGCM";

    public static string E = "AuthTagLength";

    public static string h = "BlockLength";

    public static string V = "ChainingMode";

    public static string b = "IV";

    public static string P = "KeyLength";

    public static string dad = "ObjectLength";

    public static string T = "MessageBlockLength";

    public static byte[] f = new byte[4] { 82, 83, 65, 49 };

    public static byte[] R = new byte[4] { 82, 83, 65, 50 };

    /// <summary>
    /// Four-byte magic that NET.ImportKey writes at the start of a key-data blob.
    /// </summary>
    public static byte[] dae = new byte[4] { 75, 68, 66, 77 };

    public static byte[] N = new byte[4] { 68, 72, 80, 77 };

    public static byte[] daf = new byte[4] { 68, 72, 80, 66 };

    public static byte[] A = new byte[4] { 68, 72, 80, 86 };

    public static byte[] dag = new byte[4];

    public static int dah = 0;

    public static int dai = 1;

    public static int daj = 2;

    public static string dak = "KeyDataBlob";

    public static string n = "RSAFULLPRIVATEBLOB";

    public static string a = "RSAPRIVATEBLOB";

    public static string q = "RSAPUBLICBLOB";

    public static string dal = "DH";

    public static string dam = "DHParameters";

    public static string S = "DHPRIVATEBLOB";

    public static string F = "DHPUBLICBLOB";

    public static string X = "TRUNCATE";

    public static string I = "HASH";

    public static string dan = "HMAC";

    public static string dao = "TLS_PRF";

    public static string dap = "SHA1";

    public static string Z = "SHA256";

    public static string oC = "SHA384";

    public static string oo = "SHA512";

    public static string oY = "HashDigestLength";

    public static int daq = 8;

    public static int dar = 32;

    /// <summary>
    /// Opens an algorithm provider; the returned handle is later closed with B.
    /// </summary>
    [DllImport("bcrypt.dll", EntryPoint = "BCryptOpenAlgorithmProvider", CharSet = CharSet.Unicode)]
    public static extern int r(out nint hAlgorithm, string pszAlgId, string pszImplementation, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptSetProperty")]
    public static extern int o(nint hObject, [MarshalAs(UnmanagedType.LPWStr)] string pszProp, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptGenerateSymmetricKey")]
    public static extern int G(nint hAlgorithm, out nint phKey, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbKeyObject, int cbKeyObject, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbSecret, int cbSecret, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptEncrypt")]
    public static extern int c(nint hKey, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, ref QS pPaddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] pbIV, int cbIV, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptDecrypt")]
    public static extern int k(nint hKey, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, ref QS pPaddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] pbIV, int cbIV, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

    /// <summary>
    /// Same entry points as c and k, but the padding info is a raw pointer, so IntPtr.Zero can be
    /// passed when no authenticated-mode structure is needed.
    /// </summary>
    [DllImport("bcrypt.dll", EntryPoint = "BCryptEncrypt")]
    public static extern int d(nint hKey, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, nint pPaddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] pbIV, int cbIV, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptDecrypt")]
    public static extern int J(nint hKey, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, nint pPaddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] pbIV, int cbIV, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptCloseAlgorithmProvider")]
    public static extern int B(nint hAlgorithm, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptDestroyKey")]
    public static extern int Q(nint hKey);

    /// <summary>
    /// pbKeyObject is memory owned by the caller that CNG uses for the key, so it must stay
    /// allocated until the key handle is destroyed.
    /// </summary>
    [DllImport("bcrypt.dll", EntryPoint = "BCryptImportKey")]
    public static extern uint D(nint hAlgorithm, nint hImportKey, [MarshalAs(UnmanagedType.LPWStr)] string pszBlobType, out nint phKey, nint pbKeyObject, int cbKeyObject, byte[] pbInput, int cbInput, uint dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptCreateHash", CharSet = CharSet.Unicode)]
    public static extern int L(nint hAlgrotihm, out nint phHash, nint pbHashObject, int cbHashObject, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] pbSecret, int cbSecret, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptHashData")]
    public static extern int u(nint hHash, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput, int cbInput, int dwFlags);

    /// <summary>
    /// This d overload calls BCryptFinishHash; it differs from the encrypt d only in its
    /// parameters.
    /// </summary>
    [DllImport("bcrypt.dll", EntryPoint = "BCryptFinishHash")]
    internal static extern int d(nint hHash, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput, int cbOutput, int dwFlags);

    [DllImport("bcrypt.dll", EntryPoint = "BCryptDestroyHash")]
    public static extern int W(nint hHash);

    /// <summary>
    /// Called with a null buffer and zero length, it reports the needed size in pcbResult; i relies
    /// on this.
    /// </summary>
    [DllImport("bcrypt.dll", EntryPoint = "BCryptGetProperty")]
    public static extern uint M(nint hObject, [MarshalAs(UnmanagedType.LPWStr)] string pszProperty, byte[] pbOutput, int cbOutput, ref int pcbResult, uint dwFlags);

    /// <summary>
    /// Encrypts with the authenticated info. The output is sized to the input, which fits a mode
    /// that produces as many bytes as it consumes, and is trimmed to pcbResult when CNG writes
    /// fewer; e.g. 32 bytes in and 16 written gives a 16-byte result. Null input counts as length
    /// 0.
    /// </summary>
    internal static byte[] J(nint hKey, byte[] input, byte[] iv, ref QS info)
    {
        byte[] array = new byte[(input != null) ? input.Length : 0];
        int pcbResult = 0;

        int num2 = c(hKey, input, (input != null) ? input.Length : 0, ref info, iv, (iv != null) ? iv.Length : 0, array, array.Length, out pcbResult, 0);
        if (num2 != 0)
        {
            throw new NbE(1005, "Encrypt error:" + num2);
        }

        if (pcbResult != array.Length)
        {
            byte[] array2 = new byte[pcbResult];
            Buffer.BlockCopy(array, 0, array2, 0, array2.Length);
            array = array2;
        }

        return array;
    }

    /// <summary>
    /// Decrypting counterpart of J; a failed tag check reaches the caller here as NbE 2001 with the
    /// CNG status.
    /// </summary>
    internal static byte[] t(nint hKey, byte[] input, byte[] iv, ref QS info)
    {
        byte[] array = new byte[(input != null) ? input.Length : 0];
        int pcbResult = 0;

        int num2 = k(hKey, input, (input != null) ? input.Length : 0, ref info, iv, (iv != null) ? iv.Length : 0, array, array.Length, out pcbResult, 0);
        if (num2 != 0)
        {
            throw new NbE(2001, "Cannot decrypt. error code:" + num2);
        }

        if (pcbResult != array.Length)
        {
            byte[] array2 = new byte[pcbResult];
            Buffer.BlockCopy(array, 0, array2, 0, array2.Length);
            array = array2;
        }

        return array;
    }

    /// <summary>
    /// Two-call pattern: the first M call only fills value with the size, then a buffer of that
    /// size is filled by the second call.
    /// </summary>
    public static byte[] i(nint handle, string property)
    {
        int value = 0;
        uint num = M(handle, property, null, 0, ref value, 0u);
        if (num != 0)
        {
            throw new NbE(1005, $"Cannot get size, ret_code code:{num}");
        }

        byte[] array = new byte[value];
        num = M(handle, property, array, array.Length, ref value, 0u);
        if (num != 0)
        {
            throw new NbE(1005, $"Cannot get property:{property}, ret_code code:{num}");
        }

        return array;
    }

    /// <summary>
    /// value.Length is read before CNG is called, so a null value throws NullReferenceException
    /// rather than returning a status.
    /// </summary>
    public static int k(nint handle, string property, byte[] value, int flags)
    {
        int result = o(handle, property, value, value.Length, flags);
        return result;
    }

    /// <summary>
    /// Throws NbE 1005 naming the property when CNG reports any nonzero status.
    /// </summary>
    public static void W(nint handle, string property, byte[] value)
    {
        int num = k(handle, property, value, 0);
        if (num != 0)
        {
            throw new NbE(1005, "Cannot set property:" + property);
        }
    }
}

/// <summary>
/// AES through CNG in an authenticated chaining mode: the provider handle das is opened once per
/// instance, the key is imported again on every nD, and a new transform is built for each encryptor
/// or decryptor request.
/// </summary>
internal abstract class NET : NYS
{
    /// <summary>
    /// Protected so that NEb can set the chaining-mode property on the provider right after
    /// construction.
    /// </summary>
    protected nint das = IntPtr.Zero;

    private nint keyHandle = IntPtr.Zero;

    private nint keyObject = IntPtr.Zero;

    /// <summary>
    /// Read by P() and by the tag-length check during decryption; it starts as the GCM mode name.
    /// </summary>
    private string chainingMode = NEW.K;

    private bool singleShot = false;

    internal static int R = 0;

    /// <summary>
    /// Flag value OR'd into QS.q while chained calls are in progress and cleared before the final
    /// call.
    /// </summary>
    internal static int k = 1;

    internal static int U = 2;

    public static string Q = "Microsoft Primitive Provider";

    /// <summary>
    /// Each transform copies this flag when it is created; when it is set, Process does not prepend
    /// held bytes, and a zero-length call returns NiG.dbg without calling CNG.
    /// </summary>
    public bool V()
    {
        bool result = singleShot;
        return result;
    }

    public void V(bool value)
    {
        singleShot = value;
    }

    /// <summary>
    /// Sets block size 128, key sizes 128 to 256 in steps of 64, and cte to 96 to 128 in steps of
    /// 8. A CryptographicException from i(128) is swallowed so construction goes on to open the AES
    /// provider; failure there throws NbE 1003.
    /// </summary>
    public NET()
    {
        KeySizes[] array;
        LegalBlockSizesValue = new KeySizes[1]
        {
            new KeySizes(128, 128, 0)
        };
        LegalKeySizesValue = new KeySizes[1]
        {
            new KeySizes(128, 256, 64)
        };
        array = new KeySizes[1]
        {
            new KeySizes(96, 128, 8)
        };
        cte = array;
        BlockSizeValue = 128;
        KeySizeValue = 128;
        FeedbackSizeValue = 128;
        try
        {
            i(128);
        }
        catch (CryptographicException)
        {
        }

        int num = NEW.r(out das, "AES", Q, 0);
        if (num != 0)
        {
            throw new NbE(1003, "Cannot open AES algorithm provider.");
        }
    }

    /// <summary>
    /// True unless chainingMode equals NEW.dab; only when true do transforms chain their calls and
    /// split input into whole blocks.
    /// </summary>
    public bool P()
    {
        bool result = chainingMode != NEW.dab;
        return result;
    }

    /// <summary>
    /// The Encryptor reads IV, x() and the tag bits from this instance when it is constructed.
    /// </summary>
    public override NYD Lz(byte[] key, byte[] nonce, byte[] authData)
    {
        NYD result = new Encryptor(this);
        return result;
    }

    public override NYD Uw(byte[] key, byte[] nonce, byte[] authData, byte[] tag)
    {
        NYD result = new Decryptor(this);
        return result;
    }

    /// <summary>
    /// NSU.i is called with the key length in bytes (16 for the default 128 bits), and the result
    /// is imported through nD.
    /// </summary>
    public override void GenerateKey()
    {
        nD(NSU.i(KeySizeValue / 8));
    }

    /// <summary>
    /// The base stores the key first because ImportKey reads it back through Key.
    /// </summary>
    public override void nD(byte[] key)
    {
        base.nD(key);
        ImportKey();
    }

    /// <summary>
    /// The key handle is destroyed before its object memory is freed, since CNG uses that memory
    /// for as long as the key exists.
    /// </summary>
    private void ReleaseKey()
    {
        if (keyHandle != IntPtr.Zero)
        {
            NEW.Q(keyHandle);
            keyHandle = IntPtr.Zero;
        }

        if (keyObject != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(keyObject);
            keyObject = IntPtr.Zero;
        }
    }

    ~NET()
    {
        Dispose(false);
    }

    /// <summary>
    /// Also reached from the finalizer; both handles are zeroed, so repeated calls do nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        ReleaseKey();
        if (das != IntPtr.Zero)
        {
            NEW.B(das, 0);
            das = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Builds a CNG key-data blob: the four-byte dae magic, a four-byte version field whose low
    /// byte is 1, the key length as four bytes, then the key; e.g. a 16-byte key gives a 28-byte
    /// blob with the key at offset 12.
    /// </summary>
    private void ImportKey()
    {
        // ObjectLength gives the size of the buffer CNG needs to hold the imported key.
        byte[] objectLength = NEW.i(das, NEW.dad);
        int size = BitConverter.ToInt32(objectLength, 0);
        // Any earlier key is released only after the size is read, so a re-import does not leak
        // the old handle or buffer.
        ReleaseKey();
        keyObject = Marshal.AllocHGlobal(size);
        int versionLength = 4;
        int sizeLength = 4;
        byte[] blob = new byte[NEW.dae.Length + versionLength + sizeLength + Key.Length];
        int offset = 0;
        YNP.E(NEW.dae, 0, blob, offset, NEW.dae.Length);
        offset += NEW.dae.Length;
        blob[offset] = 1;
        offset += versionLength;
        byte[] keyLength = BitConverter.GetBytes(Key.Length);
        YNP.E(keyLength, 0, blob, offset, sizeLength);
        offset += sizeLength;
        YNP.E(Key, 0, blob, offset, Key.Length);
        // IntPtr.Zero means no wrapping key. On failure NbE 1004 is thrown and keyObject stays
        // allocated until ReleaseKey runs.
        uint status = NEW.D(das, IntPtr.Zero, NEW.dak, out keyHandle, keyObject, size, blob, blob.Length, 0u);
        if (status != 0)
        {
            throw new NbE(1004, string.Format("Cannot import key, status code:{0}", status));
        }
    }

    /// <summary>
    /// Runs one encrypt or decrypt operation on owner.keyHandle. It holds the CNG info, chainBuffer
    /// (passed as pbIV to carry chaining state) and pending bytes left over between calls.
    /// </summary>
    private sealed class AuthenticatedTransform : NYD, ICryptoTransform, IDisposable
    {
        private NEW.QS info;

        private byte[] chainBuffer;

        public void V(bool value)
        {
            singleShot = value;
        }

        private NET owner = null;

        private bool encrypting = false;

        private bool finalized = false;

        /// <summary>
        /// Tail of a chained call that did not fill a whole block; Process puts it in front of the
        /// next input.
        /// </summary>
        private byte[] pending = null;

        private bool singleShot = false;

        /// <summary>
        /// The cast to NYS selects the base class's int-returning V() (tag bits) and not NET's bool
        /// V(). Encryption passes NiG.dbg as the tag and decryption passes algorithm.N().
        /// singleShot is still false here, so Initialize sets the chain flag whenever P() is true.
        /// </summary>
        public AuthenticatedTransform(NET algorithm, bool encrypt)
        {
            owner = algorithm;
            encrypting = encrypt;
            if (encrypt)
            {
                Initialize(algorithm.IV, algorithm.x(), NiG.dbg, ((NYS)algorithm).V());
            }
            else
            {
                Initialize(algorithm.IV, algorithm.x(), algorithm.N(), ((NYS)algorithm).V());
            }
        }

        private void Initialize(byte[] nonce, byte[] authData, byte[] tag, int tagBits)
        {
            try
            {
                // Bytes 4 to 7 of AuthTagLength are the maximum-length field of CNG's tag-length
                // structure; that value sizes chainBuffer and the MAC context (16 for AES).
                byte[] value = NEW.i(owner.das, NEW.E);
                int num = 0;
                byte[] array = new byte[4]
                {
                    value[4],
                    value[5],
                    value[6],
                    value[7]
                };
                num = BitConverter.ToInt32(array, 0);
                chainBuffer = new byte[num];
                // With no tag supplied, a zeroed buffer of tagBits/8 bytes is used, e.g. 128 bits
                // gives 16; the encrypt call writes the tag into it.
                if (tag == null || tag.Length == 0)
                {
                    tag = new byte[tagBits / 8];
                }

                // Frees the buffers of any previous info before it is replaced; on the first call
                // all fields are zero, so nothing is freed.
                info.Dispose();
                info = new NEW.QS(nonce, authData, tag, num);
                if (owner.P() && !singleShot)
                {
                    info.q |= NET.k;
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Copies O bytes from the tag buffer; after the final encrypt call this is the computed
        /// tag.
        /// </summary>
        public byte[] nn()
        {
            byte[] array = new byte[info.O];
            Marshal.Copy(info.i, array, 0, info.O);
            byte[] result = array;
            return result;
        }

        public void nF(byte[] tag)
        {
            info.Q(tag);
        }

        public bool CanReuseTransform
        {
            get
            {
                bool result = false;
                return result;
            }
        }

        public bool CanTransformMultipleBlocks
        {
            get
            {
                bool result = true;
                return result;
            }
        }

        public int InputBlockSize
        {
            get
            {
                int blockSize = owner.BlockSize;
                return blockSize;
            }
        }

        public int OutputBlockSize
        {
            get
            {
                int blockSize = owner.BlockSize;
                return blockSize;
            }
        }

        /// <summary>
        /// Returns 0 and writes nothing when P() is false. Otherwise the output can be shorter than
        /// inputCount, because a partial block is kept in pending; e.g. 40 bytes in gives 32 out.
        /// </summary>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int result;
            if (owner.P())
            {
                byte[] array = Process(inputBuffer, inputOffset, inputCount);
                Array.Copy(array, 0, outputBuffer, outputOffset, array.Length);
                result = array.Length;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Only the first call does any work; later calls return NiG.dbg. For GCM decryption, a tag
        /// whose length is not tag bits / 8 throws NbE 2001 before CNG is called. Clearing the
        /// chain flag makes this the last CNG call, where the tag is produced or checked.
        /// </summary>
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            byte[] result;
            if (finalized)
            {
                result = NiG.dbg;
            }
            else
            {
                finalized = true;
                if (!encrypting)
                {
                    if (owner.chainingMode == NEW.K)
                    {
                        string text = "Failed to decrypt: invalid cipher/tag.";
                        if (((NYS)owner).V() / 8 != nn().Length)
                        {
                            throw new NbE(2001, text);
                        }
                    }
                }

                ref NEW.QS state = ref info;
                state.q &= ~NET.k;
                result = Process(inputBuffer, inputOffset, inputCount);
            }

            return result;
        }

        /// <summary>
        /// Puts pending bytes in front of the input, keeps back a partial block while chaining,
        /// copies any sub-range into its own array, and runs J or t.
        /// </summary>
        private byte[] Process(byte[] input, int offset, int count)
        {
            if (!singleShot)
            {
                if (pending != null && pending.Length > 0)
                {
                    byte[] array = new byte[pending.Length + count];
                    YNP.E(pending, 0, array, 0, pending.Length);
                    YNP.E(input, offset, array, pending.Length, count);
                    pending = null;
                    input = array;
                    offset = 0;
                    count = input.Length;
                }
            }

            byte[] array2 = null;
            try
            {
                array2 = input;
                byte[] result;
                if ((info.q & NET.k) == NET.k)
                {
                    // Block size in bytes is 128/8 = 16; with count 40, num is 8, so 32 bytes are
                    // processed and the last 8 are held back.
                    int num = count % (owner.BlockSize / 8);
                    if (num > 0)
                    {
                        count -= num;
                        pending = YNL.V(array2, offset + count, num);
                    }
                }

                // CNG takes whole arrays, so a sub-range is copied out first; that copy is cleared
                // in the finally block.
                if (offset > 0 || count != input.Length)
                {
                    array2 = new byte[count];
                    Array.Copy(input, offset, array2, 0, array2.Length);
                }

                // In single-shot mode an empty input skips CNG and returns NiG.dbg.
                if (!singleShot || count != 0)
                {
                    result = ((!encrypting) ? NEW.t(owner.keyHandle, array2, chainBuffer, ref info) : NEW.J(owner.keyHandle, array2, chainBuffer, ref info));
                }
                else
                {
                    result = NiG.dbg;
                }

                return result;
            }
            finally
            {
                if (array2 != input)
                {
                    Array.Clear(array2, 0, array2.Length);
                }
            }
        }

        ~AuthenticatedTransform()
        {
            Release(false);
        }

        public void Dispose()
        {
            Release(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees only the info buffers; keyHandle belongs to the owner.
        /// </summary>
        private void Release(bool disposing)
        {
            info.Dispose();
        }

        /// <summary>
        /// Prepares the transform for a new message: finalized is reset, info is rebuilt (the chain
        /// flag is set again if P() is true and singleShot is false), then owner.i receives the tag
        /// bits.
        /// </summary>
        public void Q(byte[] nonce, byte[] authData, byte[] tag, int tagBits)
        {
            finalized = false;
            Initialize(nonce, authData, tag, tagBits);
            owner.i(tagBits);
        }
    }

    /// <summary>
    /// The NYk base gets IV, block sizes, CBC and no padding; nv() and the final block pass the
    /// data on to transform.
    /// </summary>
    private sealed class Encryptor : NYk, NYD, ICryptoTransform, IDisposable
    {
        private AuthenticatedTransform transform = null;

        public Encryptor(NET algorithm)
            : base(algorithm.IV, algorithm.BlockSize, algorithm.BlockSize, CipherMode.CBC, PaddingMode.None, algorithm.FeedbackSize)
        {
            transform = new AuthenticatedTransform(algorithm, true);
            csz = true;
            // Set after the transform is built, so it changes Process behaviour, but the chain
            // flag set during construction stays until LT reinitializes.
            transform.V(algorithm.V());
        }

        public override void LT(byte[] nonce, byte[] authData, int tagBits)
        {
            transform.Q(nonce, authData, NiG.dbg, tagBits);
        }

        protected override void nv()
        {
            transform.TransformBlock(csw, 0, csw.Length, csw, 0);
        }

        public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            byte[] result = transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
            return result;
        }

        public byte[] nn()
        {
            byte[] result = transform.nn();
            return result;
        }

        /// <summary>
        /// Encryption produces its tag, so a supplied tag is not stored.
        /// </summary>
        public void nF(byte[] tag)
        {
        }
    }

    /// <summary>
    /// Mirrors Encryptor for decryption; the tag comes in through gz or nF, and nn throws
    /// NotSupportedException.
    /// </summary>
    private sealed class Decryptor : NYN, NYD, ICryptoTransform, IDisposable
    {
        private AuthenticatedTransform transform = null;

        public Decryptor(NET algorithm)
            : base(algorithm.IV, algorithm.BlockSize, algorithm.BlockSize, CipherMode.CBC, PaddingMode.None, algorithm.FeedbackSize)
        {
            transform = new AuthenticatedTransform(algorithm, false);
            csz = true;
            transform.V(algorithm.V());
        }

        public override void gz(byte[] nonce, byte[] authData, byte[] tag, int tagBits)
        {
            transform.Q(nonce, authData, tag, tagBits);
        }

        protected override void nR()
        {
            transform.TransformBlock(csw, 0, csw.Length, csw, 0);
        }

        public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            byte[] result = transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
            return result;
        }

        public byte[] nn()
        {
            throw new NotSupportedException();
        }

        public void nF(byte[] tag)
        {
            transform.nF(tag);
        }
    }
}

/// <summary>
/// Sets the provider's chaining mode to the GCM name, sent as UTF-16 bytes.
/// </summary>
internal sealed class NEb : NET
{
    public NEb()
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(NEW.K);
        NEW.W(das, NEW.V, bytes);
    }

    /// <summary>
    /// 12 bytes gives a 96-bit nonce, the low end of the 96 to 128 range set in cte.
    /// </summary>
    public override void GenerateIV()
    {
        nL(NSU.i(12));
    }
}

/// <summary>
/// Block size 128, keys 128 to 256 with 256 as default, CBC and no padding; each transform is a new
/// NVR over an NVk engine.
/// </summary>
internal sealed class NEz : NNb
{
    public NEz()
    {
        base.LegalKeySizesValue = new KeySizes[1]
        {
            new KeySizes(128, 256, 64)
        };
        base.LegalBlockSizesValue = new KeySizes[1]
        {
            new KeySizes(128, 128, 0)
        };
        BlockSizeValue = 128;
        FeedbackSizeValue = 128;
        KeySizeValue = 256;
        ModeValue = CipherMode.CBC;
        PaddingValue = PaddingMode.None;
    }

    public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
    {
        ICryptoTransform result = new NVR(key, iv, false, ModeValue, PaddingValue, FeedbackSize);
        return result;
    }

    public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
    {
        ICryptoTransform result = new NVR(key, iv, true, ModeValue, PaddingValue, FeedbackSize);
        return result;
    }

    /// <summary>
    /// 128/8 = 16 bytes of IV; GenerateKey below gives 256/8 = 32 bytes of key.
    /// </summary>
    public override void GenerateIV()
    {
        nL(NSU.i(BlockSizeValue / 8));
    }

    public override void GenerateKey()
    {
        nD(NSU.i(KeySizeValue / 8));
    }
}

/// <summary>
/// Uses engine.q when encrypting and engine.T otherwise; the last argument is true only for calls
/// made from TransformFinalBlock.
/// </summary>
internal sealed class NVR : ICryptoTransform, IDisposable
{
    private bool encrypting;

    private NVk engine = new NVk();

    public int InputBlockSize
    {
        get
        {
            int result = 128;
            return result;
        }
    }

    public int OutputBlockSize
    {
        get
        {
            int result = 128;
            return result;
        }
    }

    public bool CanTransformMultipleBlocks
    {
        get
        {
            bool result = true;
            return result;
        }
    }

    public bool CanReuseTransform
    {
        get
        {
            bool result = true;
            return result;
        }
    }

    public NVR(byte[] key, byte[] iv, bool encrypt, CipherMode mode, PaddingMode padding, int feedbackSize)
    {
        encrypting = encrypt;
        engine.G(key, iv, encrypt, mode, padding, feedbackSize);
    }

    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        int result = 0;
        if (encrypting)
        {
            result = engine.q(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
        }
        else
        {
            result = engine.T(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset, false);
        }

        return result;
    }

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        int num = 0;
        // A CFB tail with no padding is rounded up to a whole multiple of engine.i(), processed,
        // and cut back to inputCount; e.g. unit 16 and 20 bytes gives 32 processed and 20
        // returned.
        if (engine.t() == CipherMode.CFB && engine.A() == PaddingMode.None)
        {
            int num3 = engine.i();
            if (inputCount % num3 != 0)
            {
                byte[] array = new byte[(inputCount / num3 + 1) * num3];
                Array.Copy(inputBuffer, inputOffset, array, 0, inputCount);
                byte[] array2 = new byte[array.Length];
                if (encrypting)
                {
                    num = engine.q(array, 0, array.Length, array2, 0, true);
                }
                else
                {
                    num = engine.T(array, 0, array.Length, array2, 0, true);
                }

                byte[] array3 = new byte[inputCount];
                Array.Copy(array2, 0, array3, 0, inputCount);
                return array3;
            }
        }

        byte[] array4;
        if (encrypting)
        {
            // Encryption gets room for one extra 16-byte block; either result is trimmed to the
            // count num that the engine reports.
            array4 = new byte[inputCount + 16];
            num = engine.q(inputBuffer, inputOffset, inputCount, array4, 0, true);
        }
        else
        {
            array4 = new byte[inputCount];
            num = engine.T(inputBuffer, inputOffset, inputCount, array4, 0, true);
        }

        byte[] array5 = new byte[num];
        Array.Copy(array4, 0, array5, 0, num);
        return array5;
    }

    /// <summary>
    /// d and r pass their values to engine.u(int) and engine.V(long).
    /// </summary>
    public void d(int value)
    {
        engine.u(value);
    }

    public void r(long value)
    {
        engine.V(value);
    }

    /// <summary>
    /// Calls engine.u() with no argument, then suppresses finalization.
    /// </summary>
    public void Dispose()
    {
        engine.u();
        GC.SuppressFinalize(this);
    }
}
