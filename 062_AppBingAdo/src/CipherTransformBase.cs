/*
 * Base class for block-cipher transforms. It stores a copy of the key, the block sizes, mode,
 * padding and feedback size, and answers the ICryptoTransform properties. TransformBlock routes
 * through ProcessBlocks to one abstract per-mode routine that a subclass implements. Direct mode
 * skips block handling and sends every byte to ProcessSingle. For CTS, ProcessTail holds back up
 * to two blocks in buffer between calls.
 */
using System;

namespace App.BingAdo
{
internal abstract class CipherTransformBase : System.Security.Cryptography.ICryptoTransform, System.IDisposable {
    protected bool canReuse = false;
    protected bool canTransformMultiple = false;
    protected int inputSize = 0;
    protected int outputSize = 0;
    protected int feedbackSize = 0;
    protected byte[] iv = null;
    protected byte[] key = null;
    protected System.Security.Cryptography.CipherMode mode = System.Security.Cryptography.CipherMode.ECB;
    protected System.Security.Cryptography.PaddingMode padding = System.Security.Cryptography.PaddingMode.None;
    protected bool directMode = false;
    private bool disposed = false;
    protected byte[] buffer = null;
    protected int bufferedCount = 0;
    protected int pendingCount = 0;

    protected CipherTransformBase(byte[] keyBytes, int inputBlockSize, int outputBlockSize, System.Security.Cryptography.CipherMode cipherMode, System.Security.Cryptography.PaddingMode paddingMode, int feedback) {
        inputSize = inputBlockSize;
        outputSize = outputBlockSize;
        feedbackSize = feedback;
        mode = cipherMode;
        padding = paddingMode;
        // The key is cloned, so later changes to the caller's array don't reach the transform; iv
        // starts as zeros, one input block long.
        key = keyBytes != null ? (byte[])keyBytes.Clone() : null;
        iv = new byte[inputSize];
        // This holds two input blocks, because ProcessTail never leaves more than 2 * inputSize
        // bytes in it.
        buffer = new byte[inputSize * 2];
        bufferedCount = 0;
        pendingCount = 0;
    }

    /// <summary>
    /// Each property below reads through its virtual Get method, so a subclass can override either
    /// one; both flags default to false.
    /// </summary>
    public virtual bool GetCanReuse() {
        bool result = canReuse;

        return result;
    }

    public virtual bool GetCanTransformMultiple() {
        bool result = canTransformMultiple;

        return result;
    }

    public virtual int GetInputBlockSize() {
        int result = inputSize;

        return result;
    }

    public virtual int GetOutputBlockSize() {
        int result = outputSize;

        return result;
    }

    public virtual bool CanReuseTransform {
        get {
            bool result = GetCanReuse();

            return result;
        }
    }

    public virtual bool CanTransformMultipleBlocks {
        get {
            bool result = GetCanTransformMultiple();

            return result;
        }
    }

    public virtual int InputBlockSize {
        get {
            int result = GetInputBlockSize();

            return result;
        }
    }

    public virtual int OutputBlockSize {
        get {
            int result = GetOutputBlockSize();

            return result;
        }
    }

    /// <summary>
    /// Only the first call has an effect; after that, the disposed flag makes later Dispose or
    /// finalizer calls return at once.
    /// </summary>
    protected virtual void Release(bool disposing) {
        if (disposed) {
            return;
        }

        disposed = true;
    }

    ~CipherTransformBase() {
        Release(false);
    }

    public void Dispose() {
        Release(true);
    }

    public abstract byte[] TransformFinalBlock(byte[] p0, int p1, int p2);

    public int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
        int written;

        // Both bounds checks use count, so the output check expects the output to need no more
        // bytes than the input.
        if (inputOffset + count > input.Length) {
            throw new System.Exception("Input offset and length combination goes beyond bounds of array.");
        }

        if (outputOffset + count > output.Length) {
            throw new System.Exception("Output offset and length combination goes beyond bounds of array.");
        }

        // Direct mode reports all count bytes as written.
        if (this.directMode) {
            ProcessSingle(input, inputOffset, count, output, outputOffset);
            written = count;
        }
        else {
            // Block modes are cut to whole blocks, and the remainder is ignored by this call: with
            // inputSize 16, a count of 40 becomes 32. CFB, OFB and unpadded Counter keep every
            // byte.
            if (mode != System.Security.Cryptography.CipherMode.CFB && mode != System.Security.Cryptography.CipherMode.OFB && !(mode == CipherModes.Counter && padding == System.Security.Cryptography.PaddingMode.None)) {
                count = count / inputSize * inputSize;
            }

            written = ProcessBlocks(input, inputOffset, count, output, outputOffset);
        }

        return written;
    }

    public int ProcessBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
        // Every mode except CTS returns count; CTS returns the bytes ProcessTail actually wrote. A
        // feedbackSize of 8 selects the byte-wise OFB and CFB routines.
        if (mode == System.Security.Cryptography.CipherMode.ECB) {
            this.ProcessEcb(input, inputOffset, count, output, outputOffset);
        }
        else if (mode == System.Security.Cryptography.CipherMode.CBC) {
            ProcessCbc(input, inputOffset, count, output, outputOffset);
        }
        else if (mode == System.Security.Cryptography.CipherMode.OFB) {
            if (feedbackSize == 8) {
                ProcessOfb8(input, inputOffset, count, output, outputOffset);
            }
            else {
                this.ProcessOfb(input, inputOffset, count, output, outputOffset);
            }
        }
        else if (mode == System.Security.Cryptography.CipherMode.CFB) {
            if (feedbackSize == 8) {
                ProcessCfb8(input, inputOffset, count, output, outputOffset);
            }
            else {
                ProcessCfb(input, inputOffset, count, output, outputOffset);
            }
        }
        else if (mode == System.Security.Cryptography.CipherMode.CTS) {
            return ProcessTail(input, inputOffset, count, output, outputOffset);
        }
        else if (mode == CipherModes.Counter) {
            this.ProcessStream(input, inputOffset, count, output, outputOffset);
        }

        return count;
    }

    /// <summary>
    /// Releases whole blocks through ProcessCbc, buffered bytes first, while keeping at most 2 *
    /// inputSize bytes in buffer. With inputSize 16, bufferedCount 0 and count 40, one block is
    /// processed and 24 bytes are kept. A later count of 16 makes 40 again, so 16 more are
    /// processed and 24 are kept. When no block can be released, the input is just appended, which
    /// fits because the total is then at most 2 * inputSize.
    /// </summary>
    protected int ProcessTail(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
        int processed = 0;

        while (bufferedCount + count - processed > 2 * inputSize) {
            processed += inputSize;
        }

        if (processed > 0) {
            byte[] combined = new byte[bufferedCount + count];
            Array.Copy(buffer, 0, combined, 0, bufferedCount);
            Array.Copy(input, inputOffset, combined, bufferedCount, count);
            ProcessCbc(combined, 0, processed, output, outputOffset);
            bufferedCount = combined.Length - processed;
            Array.Copy(combined, processed, buffer, 0, bufferedCount);
        }
        else {
            Array.Copy(input, inputOffset, buffer, bufferedCount, count);
            bufferedCount += count;
        }

        int result = processed;

        return result;
    }

    /// <summary>
    /// Big-endian increment with carry: {0x00, 0xFF} becomes {0x01, 0x00}, and all 0xFF bytes wrap
    /// to all zeros.
    /// </summary>
    protected void IncrementCounter(byte[] counter) {
        for (int index = counter.Length - 1; index >= 0; index--) {
            counter[index] = (byte)((counter[index] + 1) & 0xff);

            if (counter[index] != 0) {
                break;
            }
        }
    }

    protected abstract void ProcessEcb(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessCbc(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessOfb(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessOfb8(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessCfb(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessCfb8(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract void ProcessSingle(byte[] p0, int p1, int p2, byte[] p3, int p4);

    protected abstract byte[] FinishTransform(byte[] p0, int p1, int p2);

    protected abstract void ProcessStream(byte[] p0, int p1, int p2, byte[] p3, int p4);
}
}
