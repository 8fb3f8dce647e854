/*
 * Provides a shared ICryptoTransform skeleton for block ciphers and leaves the actual per-mode
 * work to subclasses. The constructor records block sizes, mode, padding, feedback size and a copy
 * of the IV, and allocates the working buffers. TransformBlock validates offsets, then either
 * hands the whole range to DirectTransform when isDirect is set, or trims the length to whole
 * blocks for most modes and passes it to TransformCore. TransformCore dispatches on cipherMode to
 * the abstract ECB, CBC, OFB, CFB and mode-6 routines. CTS input instead goes through
 * BufferedTransform, which keeps trailing bytes in pendingBuffer between calls, so successive
 * TransformBlock calls share that pending state.
 */
using System;
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal abstract class CipherTransformBase : System.Security.Cryptography.ICryptoTransform, System.IDisposable {
    public abstract byte[] TransformFinalBlock(byte[] a, int c, int d);
    protected bool canReuseTransform = false;
    protected bool canTransformMultipleBlocks = false;
    protected int inputBlockSize = 0;
    protected int outputBlockSize = 0;
    /// <summary>
    /// Compared against 8 in TransformCore to choose between the two OFB routines and between the
    /// two CFB routines; no other value is inspected.
    /// </summary>
    protected int feedbackBits = 0;
    protected byte[] inputBlock = null;
    protected byte[] iv = null;
    protected System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.ECB;
    protected System.Security.Cryptography.PaddingMode paddingMode = System.Security.Cryptography.PaddingMode.None;
    /// <summary>
    /// When set, TransformBlock skips mode dispatch and block trimming and reports the full input
    /// count as processed.
    /// </summary>
    protected bool isDirect = false;
    /// <summary>
    /// Holds CTS input carried between BufferedTransform calls, never more than two blocks;
    /// pendingCount says how many of its bytes are live.
    /// </summary>
    protected byte[] pendingBuffer = null;
    protected int pendingCount = 0;
    protected int blockOffset = 0;
    private bool disposed = false;
    protected CipherTransformBase(byte[] a, int d, int e, System.Security.Cryptography.CipherMode g, System.Security.Cryptography.PaddingMode j, int l) {
        inputBlockSize = d;
        outputBlockSize = e;
        feedbackBits = l;
        cipherMode = g;
        paddingMode = j;
        // The IV is cloned so later changes to the caller's array do not reach this transform; a
        // null IV stays null.
        iv = a != null ? (byte[])a.Clone() : null;
        inputBlock = new byte[inputBlockSize];
        // Sized for two blocks because BufferedTransform never leaves more than 2 * inputBlockSize
        // bytes pending.
        pendingBuffer = new byte[inputBlockSize * 2];
        pendingCount = 0;
        blockOffset = 0;
    }
    public virtual bool GetCanReuseTransform() {
        bool a = canReuseTransform;
        return a;
    }
    public virtual bool GetCanTransformMultipleBlocks() {
        bool a = canTransformMultipleBlocks;
        return a;
    }
    public virtual int GetInputBlockSize() {
        int a = inputBlockSize;
        return a;
    }
    public virtual int GetOutputBlockSize() {
        int a = outputBlockSize;
        return a;
    }
    public virtual bool CanReuseTransform {
        get {
            bool a = this.GetCanReuseTransform();
            return a;
        }
    }
    public virtual bool CanTransformMultipleBlocks {
        get {
            bool a = GetCanTransformMultipleBlocks();
            return a;
        }
    }
    public virtual int InputBlockSize {
        get {
            int a = GetInputBlockSize();
            return a;
        }
    }
    public virtual int OutputBlockSize {
        get {
            int a = GetOutputBlockSize();
            return a;
        }
    }
    protected virtual void Dispose2(bool a) {
        if (!disposed) {
            disposed = true;
        }
    }
    ~CipherTransformBase() {
        Dispose2(false);
    }
    public void Dispose() {
        Dispose2(true);
    }
    public int TransformBlock(byte[] a, int d, int e, byte[] g, int j) {
        int l;
        // Both range checks throw a plain System.Exception before anything is written to the
        // output array.
        bool m = d + e <= a.Length;
        if (!m) {
            throw new System.Exception("Input offset and length combination goes beyond bounds of array.");
        }
        m = j + e <= g.Length;
        if (!m) {
            throw new System.Exception("Output offset and length combination goes beyond bounds of array.");
        }
        m = !isDirect;
        if (!m) {
            DirectTransform(a, d, e, g, j);
            l = e;
        }
        else {
            // && binds tighter than ||, so CFB and OFB are never trimmed whatever the padding,
            // while mode 6 is left untrimmed only with PaddingMode.None.
            m = cipherMode == System.Security.Cryptography.CipherMode.CFB || cipherMode == System.Security.Cryptography.CipherMode.OFB || cipherMode == (System.Security.Cryptography.CipherMode)6 && paddingMode == System.Security.Cryptography.PaddingMode.None;
            if (!m) {
                // Rounds down to whole blocks: with a 16-byte block and e = 40 this gives 32, and
                // the 8 leftover bytes are neither transformed nor counted in the return value.
                e = e / inputBlockSize * inputBlockSize;
            }
            l = this.TransformCore(a, d, e, g, j);
        }
        return l;
    }
    /// <summary>
    /// Every mode except CTS returns e, the count it was handed; CTS returns what BufferedTransform
    /// actually emitted, which can be less than e or zero.
    /// </summary>
    public int TransformCore(byte[] a, int d, int e, byte[] g, int j) {
        int l;
        bool m = !(cipherMode == System.Security.Cryptography.CipherMode.ECB);
        if (!m) {
            this.EcbTransform(a, d, e, g, j);
        }
        else {
            m = !(cipherMode == System.Security.Cryptography.CipherMode.CBC);
            if (!m) {
                this.CbcTransform(a, d, e, g, j);
            }
            else {
                m = !(cipherMode == System.Security.Cryptography.CipherMode.OFB);
                if (!m) {
                    // feedbackBits equal to 8 selects OfbBlockTransform and any other value
                    // selects Ofb8Transform; the CFB branch below follows the same pattern.
                    m = !(feedbackBits == 8);
                    if (!m) {
                        this.OfbBlockTransform(a, d, e, g, j);
                    }
                    else {
                        this.Ofb8Transform(a, d, e, g, j);
                    }
                }
                else {
                    m = !(cipherMode == System.Security.Cryptography.CipherMode.CFB);
                    if (!m) {
                        m = !(feedbackBits == 8);
                        if (!m) {
                            this.CfbBlockTransform(a, d, e, g, j);
                        }
                        else {
                            this.Cfb8Transform(a, d, e, g, j);
                        }
                    }
                    else {
                        m = !(cipherMode == System.Security.Cryptography.CipherMode.CTS);
                        if (!m) {
                            return this.BufferedTransform(a, d, e, g, j);
                        }
                        m = !(cipherMode == (System.Security.Cryptography.CipherMode)6);
                        if (!m) {
                            this.ChainedTransform(a, d, e, g, j);
                        }
                    }
                }
            }
        }
        l = e;
        return l;
    }
    protected abstract void EcbTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void CbcTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void Ofb8Transform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void OfbBlockTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void Cfb8Transform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void CfbBlockTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract void DirectTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
    protected abstract byte[] FinalBlockTransform(byte[] p0, int p1, int p2);
    protected int BufferedTransform(byte[] a, int d, int e, byte[] g, int j) {
        int l = 0;
        byte[] m;
        int n;
        // Counts whole blocks to emit while more than two blocks would remain. For example, with
        // block 16, pendingCount 10 and e 40, the 50 bytes give l = 32 and leave 18 pending.
        // Whenever l > 0, the remainder ends up between one byte over a block and two full blocks.
        while (pendingCount + e - l > 2 * inputBlockSize) {
            l += inputBlockSize;
        }
        bool p = l <= 0;
        if (!p) {
            // Pending bytes go first so the emitted blocks keep input order; only the first l
            // bytes of the combined span are passed to CbcTransform.
            m = new byte[pendingCount + e];
            System.Array.Copy((System.Array)pendingBuffer, 0, (System.Array)m, 0, pendingCount);
            System.Array.Copy((System.Array)a, d, (System.Array)m, pendingCount, e);
            this.CbcTransform(m, 0, l, g, j);
            pendingCount = m.Length - l;
            System.Array.Copy((System.Array)m, l, (System.Array)pendingBuffer, 0, pendingCount);
        }
        else {
            // With l = 0 nothing is written to g; the input is only queued, which fits because the
            // total is at most two blocks.
            System.Array.Copy((System.Array)a, d, (System.Array)pendingBuffer, pendingCount, e);
            pendingCount += e;
        }
        n = l;
        return n;
    }
    /// <summary>
    /// Treats the array as a big-endian counter: it adds one to the last byte and carries left
    /// while a byte wraps to 0, so {0x00, 0xFF} becomes {0x01, 0x00} and all-0xFF wraps to all
    /// zeros.
    /// </summary>
    protected void IncrementCounter(byte[] a) {
        for (int d = a.Length - 1; d >= 0; d--) {
            a[d] = (byte)(a[d] + 1 & 255);
            if (a[d] != 0) {
                break;
            }
        }
    }
    protected abstract void ChainedTransform(byte[] p0, int p1, int p2, byte[] p3, int p4);
}
}
