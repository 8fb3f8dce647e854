namespace rxo240o {
  /// <summary>
  /// Streaming decryptor: the first ivLength bytes of the input are the IV, and everything after
  /// that is ciphertext.
  /// </summary>
  internal sealed class StreamingDecryptor : CipherBase {
    private hQQ owner;

    private hfR desCipher;

    private hfU aesCipher;

    private hPP tripleDesCipher;

    private int ivLength = 0;

    private int state = 0;

    private hZQ pending = new hZQ();

    private hZQ ivBuffer = new hZQ();

    private TextBuffer resultLog = new TextBuffer();

    private hBZ output = new hBZ();

    public StreamingDecryptor() : base(null, new object()) {
    }

    /// <summary>
    /// Selects and keys the cipher. The IV is 16 bytes for AES, 12 for AES-GCM, and 8 for DES and
    /// 3DES. DES and 3DES are refused when FIPS mode is required.
    /// </summary>
    public void w(hQQ target, hZQ key, string algorithm) {
      this.owner = target;
      this.output.c();
      bool skip = target == null;
      if (!skip) {
        this.u(target.E());
      }

      this.jhm.p(algorithm);
      this.ivBuffer.k();
      this.resultLog.G();
      this.G("Starting to decrypt data.");
      this.G(this.n("Algorithm: {0}.", algorithm));
      this.state = 0;
      skip = !this.y();
      if (!skip) {
        this.aesCipher = new hfU(null, new object());
        int keySize = 128;
        // Both checks run, so the last match wins. Names that match neither keep 128.
        skip = !this.V(this.jhm.m(), "AES192");
        if (!skip) {
          keySize = 192;
        }

        skip = !this.V(this.jhm.m(), "AES256");
        if (!skip) {
          keySize = 256;
        }

        this.aesCipher.MhQ(4);
        this.aesCipher.MhJ(keySize);
        this.aesCipher.MSB(key.u());
        this.ivLength = 16;
        // GCM switches to a 12-byte nonce and a 128-bit tag.
        skip = !base.E();
        if (!skip) {
          this.ivLength = 12;
          this.aesCipher.MhP(true);
          this.aesCipher.MhY(128);
          this.aesCipher.MSZ(6);
        }
      }
      else {
        skip = !SZB.F(this.jhm.m(), "DES");
        if (!skip) {
          skip = !ComponentBase.eha;
          if (!skip) {
            throw new ComponentException("DES is not supported in FIPS compliant mode.");
          }

          this.desCipher = new hfR(null, new object());
          this.desCipher.MhQ(4);
          this.desCipher.MSB(key.u());
          this.ivLength = 8;
        }
        else {
          skip = SQS.EW(2);
          if (!skip) {
            throw new ComponentException("3DES is not supported in FIPS compliant mode.");
          }

          this.tripleDesCipher = new hPP(null, new object());
          this.tripleDesCipher.MhQ(4);
          this.tripleDesCipher.MSB(key.u());
          this.ivLength = 8;
        }
      }
    }

    /// <summary>
    /// The incoming text is decoded into bytes and queued; decryption runs as soon as the IV is
    /// complete.
    /// </summary>
    public override void MQK(string data) {
      SvP decoder = new SvP(null, this.x);
      decoder.V(hBA.dI(data));
      decoder.X(1);
      decoder.s();
      this.pending.L(decoder.E());
      this.ProcessPending(false);
    }

    /// <summary>
    /// Decrypts a whole stream in one pass. A short IV read throws instead of decrypting with a
    /// partial IV.
    /// </summary>
    public void w(SfZ input, SfZ result) {
      byte[] iv = new byte[this.ivLength];
      int read = input.TZ(iv);
      bool complete = read == iv.Length;
      if (!complete) {
        throw new ComponentException("Cannot read IV");
      }

      complete = !this.y();
      if (!complete) {
        this.aesCipher.MST(iv);
        this.aesCipher.MhA(input);
        this.aesCipher.Mhx(result);
        this.aesCipher.Oa();
      }
      else {
        complete = !SZB.F(this.jhm.m(), "DES");
        if (!complete) {
          complete = !ComponentBase.eha;
          if (!complete) {
            throw new ComponentException("DES is not supported in FIPS compliant mode.");
          }

          this.desCipher.MST(iv);
          this.desCipher.MhA(input);
          this.desCipher.Mhx(result);
          this.desCipher.Oa();
        }
        else {
          complete = SQS.EW(2);
          if (!complete) {
            throw new ComponentException("3DES is not supported in FIPS compliant mode.");
          }

          this.tripleDesCipher.MST(iv);
          this.tripleDesCipher.MhA(input);
          this.tripleDesCipher.Mhx(result);
          this.tripleDesCipher.Oa();
        }
      }
    }

    public override void ZT() {
      this.ProcessPending(true);
      this.G("Decrypting finished.");
      this.d(this.n("Decrypt result: {0}", this.resultLog.m()));
    }

    public byte[] E() {
      byte[] result = this.output.s();
      return result;
    }

    /// <summary>
    /// While state is 0, bytes fill the IV buffer. For example, with an 8-byte IV and 5 bytes
    /// already buffered, a 10-byte chunk gives 3 bytes to the IV and 7 bytes to decryption.
    /// </summary>
    private void ProcessPending(bool final) {
      int length = this.pending.c();
      hZQ chunk = new hZQ();
      chunk.H(this.pending.u(), length);
      this.cc(this.pending, length);
      bool readingIv = this.state == 0;
      if (readingIv) {
        int needed = chunk.c() > this.ivLength - this.ivBuffer.c() ? this.ivLength - this.ivBuffer.c() : chunk.c();
        bool none = needed <= 0;
        if (!none) {
          this.ivBuffer.a(chunk.u(), needed);
          this.cc(chunk, needed);
        }

        none = !(this.ivBuffer.c() == this.ivLength);
        if (!none) {
          this.SetIV(this.ivBuffer.u());
          this.state = 1;
        }
      }

      // This check comes after the IV step so that the rest of the same chunk is decrypted
      // immediately.
      bool decrypting = this.state == 1;
      if (decrypting) {
        this.Decrypt(chunk.u(), final);
      }
    }

    private void SetIV(byte[] iv) {
      bool notAes = !this.y();
      if (!notAes) {
        this.aesCipher.MST(iv);
      }
      else {
        notAes = !SZB.F(this.jhm.m(), "DES");
        if (!notAes) {
          notAes = !ComponentBase.eha;
          if (!notAes) {
            throw new ComponentException("DES is not supported in FIPS compliant mode.");
          }

          this.desCipher.MST(iv);
        }
        else {
          notAes = SQS.EW(2);
          if (!notAes) {
            throw new ComponentException("3DES is not supported in FIPS compliant mode.");
          }

          this.tripleDesCipher.MST(iv);
        }
      }
    }

    private void Decrypt(byte[] data, bool final) {
      byte[] plain = null;
      bool check = !this.y();
      if (!check) {
        plain = this.aesCipher.E(data, final);
      }
      else {
        check = !SZB.F(this.jhm.m(), "DES");
        if (!check) {
          check = !ComponentBase.eha;
          if (!check) {
            throw new ComponentException("DES is not supported in FIPS compliant mode.");
          }

          plain = this.desCipher.E(data, final);
        }
        else {
          check = SQS.EW(2);
          if (!check) {
            throw new ComponentException("3DES is not supported in FIPS compliant mode.");
          }

          plain = this.tripleDesCipher.E(data, final);
        }
      }

      // Output goes to the owner processor when there is one; otherwise it is collected locally
      // for E.
      check = plain.Length <= 0;
      if (!check) {
        this.LogResult(plain);
        check = this.owner == null;
        if (!check) {
          this.owner.vU(0, hBA.dO(plain));
        }
        else {
          this.output.H(plain);
        }
      }
    }

    /// <summary>
    /// Decrypted text is only kept when the logger's level is 3.
    /// </summary>
    private void LogResult(byte[] data) {
      bool skip = ((SZB) this).E() == null || !(((SZB) this).E().MMg() == 3);
      if (!skip) {
        this.resultLog.y(hBA.dO(data));
      }
    }
  }
}
