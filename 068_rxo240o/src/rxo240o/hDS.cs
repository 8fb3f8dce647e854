/*
 * Runs OpenPGP message encoding (encrypt, sign, sign and encrypt, with clear or detached signature
 * variants) and decoding (decrypt, verify, both, or recipient reporting only) between one input
 * and one output per call. Every public action goes through Execute. Execute opens the streams,
 * packs a PGPZip directory into the input first when one is set, and dispatches either to an
 * in-memory path that parses whole packet lists or to a streaming path that layers writers or
 * reads packets one at a time. It then closes the streams and may extract an archive from the
 * decoded output. Settings live in fields changed through the short accessors and the named
 * settings in Ax, and most of them persist between calls until Reset runs. Log lines, errors,
 * passphrase requests, recipient and signature reports and progress go to the owner object when it
 * is an hiQ.
 */
using System;

namespace rxo240o {
  /// <summary>
  /// Derives from PassphraseCallback, whose constructor gets parent, and implements hDi and hDN. PP
  /// overrides a base member and routes passphrase requests through a(). N overrides a base member
  /// and routes error events to the owner.
  /// </summary>
  internal sealed class hDS : PassphraseCallback, hDi, hDN {
    private bool detachedSignature;
    private bool clearSignature;
    private bool asciiArmor;
    private bool overwrite;
    private bool closeInputStream;
    private bool closeOutputStream;
    private int logLevel;
    private bool requireValidSignature;
    private bool requireEncryption;
    private bool requireSignature;
    /// <summary>
    /// Per-decode outcome flags. Execute clears both before each decode and CheckRequirements reads
    /// them. Only status 0 in u() sets signatureVerified, and only a decrypt that runs to its end
    /// sets messageDecrypted.
    /// </summary>
    private bool signatureVerified;
    private bool messageDecrypted;
    /// <summary>
    /// Mode of the running call, 0 when idle. Modes 2, 3 and 4 encode: encrypt, sign, and sign plus
    /// encrypt. Modes 5 to 8 decode: 5 and 7 decrypt, 6 and 7 verify, and 8 only reports
    /// recipients. Mode 1 only resets.
    /// </summary>
    private int operation;
    private int compressionLevel;
    private bool useMemoryMode;
    /// <summary>
    /// Progress counters. totalBytes is the size the input reports when streams open, or -1 if that
    /// call throws. processedBytes is the running sum kept by UpdateProgress. unreportedBytes is
    /// what has built up since the last progress event fired.
    /// </summary>
    private long totalBytes;
    private long processedBytes;
    private int progressEventThreshold;
    private long unreportedBytes;
    private bool autoSelectDsaHash;
    /// <summary>
    /// Bit mask stored by s(int) and expanded by ApplyAutoSelectFlags: 1 is compression, 2 is
    /// encryption and 4 is signature hash. For example, 5 turns on compression and signature-hash
    /// selection and leaves encryption off.
    /// </summary>
    private int autoSelectFlags;
    private bool autoSelectCompression;
    private bool autoSelectEncryption;
    private bool autoSelectSignatureHash;
    /// <summary>
    /// PGPZip helper built from the same owner and parent. OpenStreams packs pgpZipDir into the
    /// input before encoding, and CloseStreams unpacks decoded output into that directory.
    /// </summary>
    private hDl zip;
    /// <summary>
    /// When these are set, input is pulled through MhY and output pushed through Mhe instead of
    /// files, memory or an assigned stream. progressInputEnd latches once the progress handler sets
    /// the finished flag during input.
    /// </summary>
    private bool readFromProgressEvent;
    private bool writeToProgressEvent;
    private bool progressInputEnd;
    private bool allowEmptyInput;
    private bool splitHeaders;
    private bool recursiveDecode;
    /// <summary>
    /// 0 lets the decoders set recursiveDecode from a version header containing "PGP Command Line",
    /// 1 forces it on and 2 forces it off. Execute applies the forced values at the start of each
    /// decode.
    /// </summary>
    private int recursiveDecryptMode;
    private bool allowOldPacketType;
    private bool forceV3Signature;
    /// <summary>
    /// Selects the integrity-protected data packet over the plain symmetrically encrypted one when
    /// encoding. SelectAlgorithms can clear it, and only Reset sets it back to true, so a cleared
    /// value carries into later calls.
    /// </summary>
    private bool useIntegrityProtection;
    private bool requireIntegrityProtection;
    private bool deleteOutputFileOnError;
    /// <summary>
    /// MhP checks this after each progress step; when it is true, MhP clears it and aborts the
    /// operation with error 301.
    /// </summary>
    private bool interrupted;
    private int keySelectionMethod;
    /// <summary>
    /// keys holds the signing keys and the keys tried for decryption, recipientKeys the encryption
    /// targets, and signerKeys the keys searched when verifying. headers holds the armor headers of
    /// the last decoded message and is copied into armor when encoding.
    /// </summary>
    private SfU keys = new SfU();
    private SfU recipientKeys = new SfU();
    private SfU signerKeys = new SfU();
    private SfU headers = new SfU();
    private TextBuffer signingAlgorithm = new TextBuffer();
    private TextBuffer passphrase = new TextBuffer();
    private TextBuffer encryptionAlgorithm = new TextBuffer();
    private TextBuffer compressionMethod = new TextBuffer();
    private TextBuffer inputMessage = new TextBuffer();
    /// <summary>
    /// Receives output that went to memory: CloseStreams copies the memory stream into it, and Mhe
    /// appends to it between progress events.
    /// </summary>
    private hZQ outputMessage = new hZQ();
    private TextBuffer inputFile = new TextBuffer();
    private TextBuffer outputFile = new TextBuffer();
    /// <summary>
    /// When input or output is already non-null as OpenStreams starts, it is reused. closeInput and
    /// closeOutput tell CloseStreams whether to close the streams: always for streams OpenStreams
    /// created, and per closeInputStream or closeOutputStream for reused ones.
    /// </summary>
    private bool closeInput = false;
    private bool closeOutput = false;
    private SfZ input = null;
    private SfZ output = null;
    private TextBuffer detachedSignatureData = new TextBuffer();
    private TextBuffer publicKeyringFile = new TextBuffer();
    private TextBuffer secretKeyringFile = new TextBuffer();
    private TextBuffer selectedSigningAlgorithm = new TextBuffer();
    private TextBuffer selectedEncryptionAlgorithm = new TextBuffer();
    private TextBuffer selectedCompressionMethod = new TextBuffer();
    private TextBuffer pgpZipDir = new TextBuffer();
    private TextBuffer fileName = new TextBuffer();
    /// <summary>
    /// The owner when it is an hiQ. Every forwarding method at the end of the class does nothing
    /// while this is null.
    /// </summary>
    private hiQ events = null;
    /// <summary>
    /// Sets the options Reset does not touch before calling Reset: memory mode, packet and
    /// signature format flags, requirement flags, key selection method, stream closing and
    /// recursion mode. So a later Execute(1) restores only Reset's subset and keeps these values.
    /// </summary>
    public hDS(object owner, object parent) : base(parent) {
      if (owner is hiQ) {
        events = (hiQ)owner;
      }
      zip = new hDl(owner, parent);
      useMemoryMode = false;
      allowOldPacketType = false;
      forceV3Signature = false;
      recursiveDecode = false;
      requireEncryption = false;
      requireSignature = false;
      requireIntegrityProtection = false;
      deleteOutputFileOnError = false;
      keySelectionMethod = 2;
      closeInputStream = true;
      closeOutputStream = true;
      recursiveDecryptMode = 0;
      progressEventThreshold = 0;
      unreportedBytes = 0L;
      Reset();
    }
    public bool a() {
      return asciiArmor;
    }
    public void F(bool value) {
      asciiArmor = value;
    }
    public void L(bool value) {
      clearSignature = value;
    }
    /// <summary>
    /// Effective compression method: the one SelectAlgorithms stored for this operation when
    /// selectedCompressionMethod.d() is above zero, else the configured one. c() and Py() use the
    /// same fallback for encryption and signing.
    /// </summary>
    public string u() {
      if (selectedCompressionMethod.d() > 0) {
        return selectedCompressionMethod.m();
      }
      return y();
    }
    public string y() {
      return compressionMethod.m();
    }
    public void a(string value) {
      compressionMethod.p(value);
    }
    public void w(bool value) {
      detachedSignature = value;
    }
    public string k() {
      return passphrase.m();
    }
    public void V(string value) {
      passphrase.p(value);
    }
    public string c() {
      if (selectedEncryptionAlgorithm.d() > 0) {
        return selectedEncryptionAlgorithm.m();
      }
      return d();
    }
    public string d() {
      return encryptionAlgorithm.m();
    }
    public void b(string value) {
      encryptionAlgorithm.p(value);
    }
    public void t(bool value) {
      overwrite = value;
    }
    /// <summary>
    /// Stores the mask and re-derives the three auto-select flags at once, so the flags always
    /// follow the most recent call.
    /// </summary>
    public void s(int value) {
      autoSelectFlags = value;
      ApplyAutoSelectFlags(autoSelectFlags);
    }
    public bool L() {
      return allowOldPacketType;
    }
    public void o(bool value) {
      allowOldPacketType = value;
    }
    public bool q() {
      return forceV3Signature;
    }
    public void d(bool value) {
      forceV3Signature = value;
    }
    public bool G() {
      return requireIntegrityProtection;
    }
    public void X(bool value) {
      requireIntegrityProtection = value;
    }
    public bool E() {
      return requireEncryption;
    }
    public void E(bool value) {
      requireEncryption = value;
    }
    public bool t() {
      return requireSignature;
    }
    public void p(bool value) {
      requireSignature = value;
    }
    public int H() {
      return keySelectionMethod;
    }
    public void y(int value) {
      keySelectionMethod = value;
    }
    public SfU o() {
      return keys;
    }
    public SfU r() {
      return recipientKeys;
    }
    public SfU V() {
      return signerKeys;
    }
    public void z(byte[] value) {
      inputMessage.X(value);
    }
    public byte[] Pa() {
      return outputMessage.u();
    }
    public void JF(byte[] value) {
      outputMessage.V(value);
    }
    public void JL(string value) {
      inputFile.p(value);
    }
    public void Ja(string value) {
      outputFile.p(value);
    }
    public string Pu() {
      return signingAlgorithm.m();
    }
    public void Jw(string value) {
      signingAlgorithm.p(value);
    }
    public string Py() {
      if (selectedSigningAlgorithm.d() > 0) {
        return selectedSigningAlgorithm.m();
      }
      return Pu();
    }
    /// <summary>
    /// Stores the value. When it is at least two units long, both leading units pass hvx.jw and
    /// hvx.jD rejects the whole value, the buffer is emptied and hvx.ln rebuilds it from the
    /// original argument.
    /// </summary>
    public void JV(string value) {
      detachedSignatureData.p(value);
      if (detachedSignatureData.d() >= 2 && hvx.jw(detachedSignatureData.qT(0)) && hvx.jw(detachedSignatureData.qT(1)) && !hvx.jD(detachedSignatureData.m())) {
        detachedSignatureData.G();
        hvx.ln(value, detachedSignatureData);
      }
    }
    public void Jb(int value) {
      logLevel = value;
    }
    /// <summary>
    /// Public entry points map to Execute modes: Pk is 2, Pc is 1 (reset only), Pd is 3, PL is 4
    /// and Pq is 6.
    /// </summary>
    public void Pk() {
      Execute(2);
    }
    public void Pc() {
      Execute(1);
    }
    public void Pd() {
      Execute(3);
    }
    public void PL() {
      Execute(4);
    }
    public void Pq() {
      Execute(6);
    }
    /// <summary>
    /// Named settings. Each branch returns the current value as text when setting.p() is true;
    /// otherwise it stores setting.H(), I() or n() and ends at the final empty-string return.
    /// Several options accept two names, and names no branch matches go to the base class.
    /// </summary>
    protected internal override string Ax(hBR setting) {
      // Only a write is handled here. A read of DetachedSignatureData fails this condition and
      // goes on down the chain.
      if (setting.E("DetachedSignatureData") && !setting.p()) {
        JV(setting.H());
      } else if (setting.E("VersionHeader")) {
        if (setting.p()) {
          return hvx.c();
        }
        hvx.j(setting.H());
      } else if (setting.E("KeyIdLength")) {
        if (setting.p()) {
          return hvx.jsu.ToString();
        }
        // Any number other than 8 is stored as 4; for example, 16 stores 4.
        hvx.jsu = setting.n() == 8 ? 8 : 4;
      } else if (setting.E("CloseInputStreamAfterProcess") || setting.E("CloseInputStreamAfterProcessing")) {
        if (setting.p()) {
          return closeInputStream.ToString();
        }
        closeInputStream = setting.I();
      } else if (setting.E("CloseOutputStreamAfterProcess") || setting.E("CloseOutputStreamAfterProcessing")) {
        if (setting.p()) {
          return closeOutputStream.ToString();
        }
        closeOutputStream = setting.I();
      } else if (setting.E("RequireValidSignature")) {
        if (setting.p()) {
          return requireValidSignature.ToString();
        }
        requireValidSignature = setting.I();
      } else if (setting.E("")) {
        if (setting.p()) {
          return k();
        }
        V(setting.H());
      } else if (setting.E("LogLevel")) {
        if (setting.p()) {
          return logLevel.ToString();
        }
        logLevel = setting.n();
      } else if (setting.E("CompressionLevel")) {
        if (setting.p()) {
          return compressionLevel.ToString();
        }
        compressionLevel = setting.n();
      } else if (setting.E("UseMemoryMode")) {
        if (setting.p()) {
          return useMemoryMode.ToString();
        }
        useMemoryMode = setting.I();
      } else if (setting.E("PublicKeyringFile")) {
        if (setting.p()) {
          return GetPublicKeyringFile();
        }
        SetPublicKeyringFile(setting.H());
      } else if (setting.E("SecretKeyringFile")) {
        if (setting.p()) {
          return secretKeyringFile.m();
        }
        secretKeyringFile.p(setting.H());
      } else if (setting.E("AutoSelectDSASignatureHashAlgorithm") || setting.E("EnsureValidDSASignatureHashAlgorithm")) {
        if (setting.p()) {
          return autoSelectDsaHash.ToString();
        }
        autoSelectDsaHash = setting.I();
      } else if (setting.E("PGPZipDir")) {
        if (setting.p()) {
          return pgpZipDir.m();
        }
        pgpZipDir.p(setting.H());
      } else if (setting.E("ReadFromProgressEvent")) {
        if (setting.p()) {
          return readFromProgressEvent.ToString();
        }
        readFromProgressEvent = setting.I();
      } else if (setting.E("WriteToProgressEvent")) {
        if (setting.p()) {
          return writeToProgressEvent.ToString();
        }
        writeToProgressEvent = setting.I();
      } else if (setting.E("ProgressEventThreshold")) {
        if (setting.p()) {
          return progressEventThreshold.ToString();
        }
        progressEventThreshold = setting.n();
      } else if (setting.E("AllowEmptyInput")) {
        if (setting.p()) {
          return allowEmptyInput.ToString();
        }
        allowEmptyInput = setting.I();
      } else if (setting.E("UseFipsCompliantAlgorithms")) {
        if (setting.p()) {
          return hvx.y().ToString();
        }
        hvx.y(setting.I());
      } else if (setting.E("RecursiveDecryptMode")) {
        if (setting.p()) {
          return recursiveDecryptMode.ToString();
        }
        recursiveDecryptMode = setting.n();
      } else if (setting.E("SplitHeaders")) {
        if (setting.p()) {
          return splitHeaders.ToString();
        }
        splitHeaders = setting.I();
      } else if (setting.E("AllowOldPacketType")) {
        if (setting.p()) {
          return L().ToString();
        }
        o(setting.I());
      } else if (setting.E("ForceV3Signature")) {
        if (setting.p()) {
          return q().ToString();
        }
        d(setting.I());
      } else if (setting.E("RequireIntegrityProtectedPacket")) {
        if (setting.p()) {
          return G().ToString();
        }
        X(setting.I());
      } else if (setting.E("DeleteOutputFileOnError")) {
        if (setting.p()) {
          return deleteOutputFileOnError.ToString();
        }
        deleteOutputFileOnError = setting.I();
      } else if (setting.E("RequireEncryption")) {
        if (setting.p()) {
          return E().ToString();
        }
        E(setting.I());
      } else if (setting.E("RequireSignature")) {
        if (setting.p()) {
          return t().ToString();
        }
        p(setting.I());
      } else if (setting.E("Filename")) {
        if (setting.p()) {
          return fileName.m() ?? "";
        }
        fileName.p(setting.H());
      } else if (setting.E("KeySelectionMethod")) {
        if (setting.p()) {
          return H().ToString();
        }
        y(setting.n());
      } else if (setting.E("UsePlatformAES")) {
        if (setting.p()) {
          return hvx.E().ToString();
        }
        hvx.w(setting.I());
      } else {
        return base.Ax(setting);
      }
      return "";
    }
    /// <summary>
    /// Runs one mode with guaranteed cleanup. Streams are opened for every mode except 0 and 1. A
    /// ComponentException is held until the finally block has fired the error event, closed the
    /// streams with the failure flag and returned operation to 0, and is then rethrown.
    /// </summary>
    private void Execute(int mode) {
      // Error 129 refuses any call made while operation is non-zero, including one made from an
      // event handler. It is thrown before the try block, so the running operation's state is
      // untouched.
      if (operation != 0) {
        throw new ComponentException(129, hvx.jS(129));
      }
      ComponentException error = null;
      try {
        operation = mode;
        if (operation != 0 && operation != 1) {
          OpenStreams();
        }
        switch (operation) {
        case 0:
        case 1:
          // Modes 0 and 1 only run Reset.
          Reset();
          break;
        case 2:
        case 3:
        case 4:
          LogInfo("Starting PGP message encoding");
          // Must run before either encoder, because u(), c() and Py() read the selected values it
          // writes.
          SelectAlgorithms();
          if (useMemoryMode) {
            EncodeInMemory();
          } else {
            EncodeStreaming();
          }
          LogInfo("Finished PGP message encoding");
          break;
        case 5:
        case 6:
        case 7:
        case 8:
          LogInfo("Starting PGP message decoding");
          // Modes 2 and 1 force recursiveDecode off and on. With 0, both decoders recompute it
          // from the armor version headers.
          if (recursiveDecryptMode == 2) {
            recursiveDecode = false;
          } else if (recursiveDecryptMode == 1) {
            recursiveDecode = true;
          }
          // Cleared here so that CheckRequirements judges only this message.
          signatureVerified = false;
          messageDecrypted = false;
          if (useMemoryMode) {
            DecodeInMemory();
          } else {
            DecodeStreaming();
          }
          // Runs only after a decode completes without an exception. A message that needed no
          // decryption, or carried no verified signature, still fails here when requireEncryption
          // or requireSignature is set.
          CheckRequirements(operation);
          LogInfo("Finished PGP message decoding");
          break;
        }
      } catch (ComponentException ex) {
        error = ex;
      } finally {
        if (error != null) {
          // The error event fires with the exception's code and text before the streams are
          // closed.
          V(error.q(), error.t());
        }
        if (operation != 0 && operation != 1) {
          // Modes 0 and 1 opened nothing, so they skip closing. Passing whether an exception was
          // caught lets CloseStreams apply deleteOutputFileOnError.
          CloseStreams(error != null);
        }
        operation = 0;
      }
      if (error != null) {
        throw error;
      }
    }
    /// <summary>
    /// Defaults: SHA256 signing hash, AES128 cipher, zip compression at level 4, log level 1, armor
    /// off, valid signatures required, integrity protection on, header splitting on and DSA hash
    /// adjustment on. Every key list, header list, buffer and selected algorithm is emptied.
    /// </summary>
    private void Reset() {
      operation = 0;
      detachedSignature = false;
      clearSignature = false;
      signingAlgorithm.p("SHA256");
      passphrase.G();
      encryptionAlgorithm.p("AES128");
      compressionMethod.p("zip");
      inputMessage.G();
      outputMessage.k();
      inputFile.G();
      outputFile.G();
      publicKeyringFile.G();
      secretKeyringFile.G();
      selectedSigningAlgorithm.G();
      selectedEncryptionAlgorithm.G();
      selectedCompressionMethod.G();
      pgpZipDir.G();
      zip.F();
      fileName.G();
      asciiArmor = false;
      overwrite = false;
      recipientKeys.Clear();
      keys.Clear();
      signerKeys.Clear();
      headers.Clear();
      closeInput = false;
      closeOutput = false;
      logLevel = 1;
      requireValidSignature = true;
      compressionLevel = 4;
      totalBytes = 0L;
      processedBytes = 0L;
      unreportedBytes = 0L;
      autoSelectDsaHash = true;
      autoSelectFlags = 0;
      autoSelectCompression = false;
      autoSelectEncryption = false;
      autoSelectSignatureHash = false;
      readFromProgressEvent = false;
      writeToProgressEvent = false;
      progressInputEnd = false;
      allowEmptyInput = false;
      splitHeaders = true;
      useIntegrityProtection = true;
      signatureVerified = false;
      messageDecrypted = false;
      interrupted = false;
    }
    /// <summary>
    /// Prepares input and output for one operation in this order: reset the progress counters,
    /// refuse an existing output file, pack pgpZipDir into the input when encoding, then choose the
    /// input and the output. Input is taken from the progress event first, then an already assigned
    /// input, then inputFile, then inputMessage. Output is chosen the same way.
    /// </summary>
    private void OpenStreams() {
      TextBuffer message = new TextBuffer();
      totalBytes = processedBytes = 0L;
      unreportedBytes = 0L;
      progressInputEnd = false;
      // Error 135 when an output file is named, Overwrite is off and hvx.jD accepts the name (the
      // message calls this an existing file). The check is skipped when output goes to the
      // progress event or is already assigned.
      if (!writeToProgressEvent && output == null && outputFile.d() > 0 && !overwrite && hvx.jD(outputFile.m())) {
        throw new ComponentException(135, "OutputFile already exists and Overwrite is False.");
      }
      // In encoding modes 2, 3 and 4, a set pgpZipDir is packed first and the archive becomes the
      // input. The archive goes to inputFile when one is named; otherwise it goes into
      // inputMessage, which is emptied first.
      if (pgpZipDir.d() > 0 && (operation == 2 || operation == 3 || operation == 4)) {
        // The temporary archive path gets the same existence check as the output, since it will be
        // written.
        if (inputFile.d() > 0 && !overwrite && hvx.jD(inputFile.m())) {
          throw new ComponentException(135, "PGPZip temp file already exists and Overwrite is False.");
        }
        zip.F();
        ((hDf)zip).V(overwrite);
        message.p("Starting to compress PGPZip files \"");
        message.y(pgpZipDir.m());
        message.y("\" to ");
        if (inputFile.d() > 0) {
          zip.MhK(inputFile.m());
          message.y("\"");
          message.y(inputFile.m());
          message.y("\"");
        } else {
          inputMessage.G();
          zip.a(inputMessage);
          message.y("memory");
        }
        LogInfo(message.m());
        ((hDf)zip).p(pgpZipDir.m());
        zip.MNS();
        LogInfo("Finished compressing PGPZip files");
      }
      closeInput = closeOutput = false;
      if (readFromProgressEvent) {
        LogVerbose("Starting to read data from Progress event");
        // Input read from the progress event is always closed afterward, like every input stream
        // OpenStreams creates itself.
        input = new hvO(this);
        closeInput = true;
      } else if (input == null) {
        if (inputFile.d() > 0) {
          try {
            LogInfo("Starting to read data from \"" + inputFile.m() + "\"");
            input = new hZZ(inputFile.m());
          } catch (System.IO.FileNotFoundException ex) {
            throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
          }
        } else {
          LogVerbose("Starting to read data from InputMessage property");
          input = new hZT(inputMessage.u());
        }
        closeInput = true;
      } else {
        LogVerbose("Starting to read data from InputStream property");
        // An already assigned input is closed afterward only if closeInputStream allows it.
        closeInput = closeInputStream;
      }
      // If the input cannot report its size, totalBytes stays -1 and UpdateProgress reports -1
      // percent for the whole call.
      try {
        totalBytes = input.TR();
      } catch (System.Exception) {
        totalBytes = -1L;
      }
      if (writeToProgressEvent) {
        LogVerbose("Starting to write data to Progress event");
        output = new hvB(this);
        closeOutput = true;
      } else if (output == null) {
        if (outputFile.d() > 0) {
          try {
            LogInfo("Starting to write data to \"" + outputFile.m() + "\"");
            output = new CQQ(outputFile.m());
          } catch (System.IO.FileNotFoundException ex) {
            throw new ComponentException(116, "An I/O exception has occurred: " + ComponentException.F(ex));
          }
        } else {
          LogVerbose("Starting to write data to OutputMessage property");
          // Memory output goes to an hZO, whose content CloseStreams copies into outputMessage
          // before closing.
          output = new hZO();
        }
        closeOutput = true;
      } else {
        LogVerbose("Starting to write data to OutputStream property");
        closeOutput = closeOutputStream;
      }
    }
    /// <summary>
    /// Logs completion, closes the streams this call owns, copies memory output into outputMessage
    /// and, on failure, may delete the output file. In decoding modes 5 to 7 with pgpZipDir set, it
    /// then extracts the decoded output as a PGPZip archive.
    /// </summary>
    private void CloseStreams(bool failed) {
      TextBuffer message = new TextBuffer();
      if (inputFile.d() > 0) {
        message.p("Finished reading data from file \"");
        message.y(inputFile.m());
        message.y("\"");
        LogInfo(message.m());
      } else {
        LogVerbose("Finished reading data");
      }
      if (outputFile.d() > 0) {
        message.p("Finished writing data to file \"");
        message.y(outputFile.m());
        message.y("\"");
        LogInfo(message.m());
      } else {
        LogVerbose("Finished writing data");
      }
      try {
        if (closeInput && input != null) {
          LogDebug("Closing input stream");
          input.Tx();
          input = null;
        }
        if (closeOutput && output != null) {
          LogDebug("Closing output stream");
          // The copy must come before the stream is closed, because output is set to null right
          // after.
          if (output is hZO) {
            outputMessage.V(((hZO)output).E());
          }
          output.Tx();
          try {
            // Only a CQQ file output written for this call is deleted, and only when Execute
            // reports a failure. Any exception from the deletion is swallowed, so the original
            // error is the one that surfaces.
            if (deleteOutputFileOnError && failed && !writeToProgressEvent && output is CQQ && outputFile.d() > 0) {
              hvx.jl(outputFile.m());
            }
          } catch (System.Exception) {
          }
          output = null;
        }
      } catch (System.IO.IOException) {
        throw new ComponentException(116, "Error writing data.");
      }
      // Mode 8 is left out: it stops at the encrypted data and decodes nothing.
      if (pgpZipDir.d() > 0 && (operation == 5 || operation == 6 || operation == 7)) {
        zip.F();
        ((hDf)zip).V(overwrite);
        zip.t(pgpZipDir.m());
        message.p("Starting to extract PGPZip files from ");
        if (outputFile.d() > 0) {
          zip.MhK(outputFile.m());
          message.y("\"");
          message.y(outputFile.m());
          message.y("\"");
        } else {
          zip.y(outputMessage.u());
          message.y("memory");
        }
        message.y(" to \"");
        message.y(pgpZipDir.m());
        message.y("\"");
        // MNh is used as a probe. If it throws ComponentException, the decoded output is not
        // handled as an archive and extraction is skipped without an error.
        bool isArchive = false;
        try {
          zip.MNh();
          isArchive = true;
        } catch (ComponentException) {
        }
        if (isArchive) {
          LogInfo(message.m());
          zip.MNP();
          LogInfo("Finished extracting PGPZip files");
        }
      }
    }
    /// <summary>
    /// Copies the configured algorithms into the selected* buffers, then overrides them from key
    /// preferences as the auto-select flags allow. Keys are visited in list order and each
    /// qualifying key overwrites the previous choice, so the last one decides. A preferred value is
    /// the first unit key.q, key.y or key.k leaves in the preference buffer.
    /// </summary>
    private void SelectAlgorithms() {
      selectedSigningAlgorithm.Rz(signingAlgorithm);
      selectedCompressionMethod.Rz(compressionMethod);
      selectedEncryptionAlgorithm.Rz(encryptionAlgorithm);
      TextBuffer preference = new TextBuffer();
      // The working compression id starts from the configured method. It is written back to
      // selectedCompressionMethod only when autoSelectCompression is on.
      byte compression = hvx.jR(y());
      bool signing = operation == 3 || operation == 4;
      bool encrypting = operation == 2 || operation == 4;
      // An encryption algorithm name that hvx.jV maps to 0 turns encryption off for this
      // selection, matching the check in both encoders.
      if (encrypting && hvx.jV(d()) == 0) {
        encrypting = false;
      }
      if (signing && (autoSelectDsaHash || autoSelectSignatureHash || autoSelectCompression)) {
        byte hashAlgorithm = 0;
        bool found = false;
        for (int index = 0; index < keys.Count; index++) {
          heB key = (heB)keys[index];
          if (!key.X()) {
            continue;
          }
          found = true;
          if (autoSelectSignatureHash) {
            preference.G();
            key.q(preference);
            hashAlgorithm = (byte)preference.qT(0);
          }
          // When encrypting, the compression preference comes from the recipient keys in the loop
          // below instead.
          if (!encrypting && autoSelectCompression) {
            preference.G();
            key.k(preference);
            compression = (byte)preference.qT(0);
          }
          if (autoSelectDsaHash) {
            // The DSA adjustment starts from the hash chosen so far, or from the configured
            // signing algorithm when that is still 0. With only autoSelectDsaHash on, the first
            // key starts from hvx.jP(Pu()) and each later key starts from the value the previous
            // key produced.
            if (hashAlgorithm == 0) {
              hashAlgorithm = hvx.jP(Pu());
            }
            hashAlgorithm = hvx.a(key.q(), key.n(), hashAlgorithm);
          }
        }
        // found stays false when no key in keys passes X(), which leaves the configured signing
        // hash in place.
        if ((autoSelectDsaHash || autoSelectSignatureHash) && found) {
          selectedSigningAlgorithm.p(hvx.jn(hashAlgorithm));
          preference.p("Automatically selected signature hash algorithm: \"");
          preference.y(selectedSigningAlgorithm.m());
          preference.y("\"");
          LogInfo(preference.m());
        }
      }
      if (encrypting) {
        byte symmetricAlgorithm = 0;
        for (int index = 0; index < recipientKeys.Count; index++) {
          heB key = (heB)recipientKeys[index];
          if (!key.a() && !key.X()) {
            continue;
          }
          if (autoSelectEncryption) {
            preference.G();
            key.y(preference);
            symmetricAlgorithm = (byte)preference.qT(0);
          }
          if (autoSelectCompression) {
            preference.G();
            key.k(preference);
            compression = (byte)preference.qT(0);
          }
          // With old packet types allowed, any recipient key whose u() is 0 switches the message
          // to the non-integrity-protected data packet, and this lasts until Reset.
          if (allowOldPacketType && key.u() == 0) {
            useIntegrityProtection = false;
          }
        }
        // When no recipient qualifies, symmetricAlgorithm stays 0, and that is the id hvx.jz is
        // asked to name.
        if (autoSelectEncryption) {
          selectedEncryptionAlgorithm.p(hvx.jz(symmetricAlgorithm));
          preference.p("Automatically selected encryption algorithm: \"");
          preference.y(selectedEncryptionAlgorithm.m());
          preference.y("\"");
          LogInfo(preference.m());
        }
      }
      if (autoSelectCompression) {
        selectedCompressionMethod.p(hvx.jh(compression));
        preference.p("Automatically selected compression method: \"");
        preference.y(selectedCompressionMethod.m());
        preference.y("\"");
        LogInfo(preference.m());
      }
    }
    /// <summary>
    /// Streaming decode. It either verifies a detached signature against the input, or reads armor
    /// from the input, records its headers, decides on recursive decoding, and handles a
    /// clear-signed message. Any other message is read packet by packet through ReadPackets.
    /// </summary>
    private void DecodeStreaming() {
      bool detached = false;
      bool clearSigned = false;
      heT armor = new heT();
      headers.Clear();
      // Detached data counts only in modes 6 and 7; in any other mode the input is decoded as a
      // normal message.
      if (detachedSignatureData != null && detachedSignatureData.d() > 0 && (operation == 6 || operation == 7)) {
        detached = true;
        LogInfo("Detached signature specified.");
        // When hvx.jD accepts the value (the same test used for the existing-file error), it is
        // treated as a path, and the buffer is replaced with what hvx.z reads from it.
        if (hvx.jD(detachedSignatureData.m())) {
          TextBuffer message = new TextBuffer();
          message.p("Read deatched signature data from: \"");
          message.y(detachedSignatureData.m(), detachedSignatureData.d());
          message.y("\"");
          LogInfo(message.m());
          message.G();
          hvx.z(detachedSignatureData.m(), message);
          detachedSignatureData.Rz(message);
        }
        LogVerbose("Checking if detached signature is ASCII armored or not");
        // The first unit decides the form. Armored data must decode to armor type 5, else error
        // 119; binary data is verified as it stands.
        if (hvx.lX(detachedSignatureData.u()[0])) {
          LogVerbose("Detached signature is ASCII armored, starting to decode");
          armor.q(detachedSignatureData, false);
          LogVerbose("ASCII armored decoding complete");
          if (armor.o() != 5) {
            throw new ComponentException(119, "Not a signature message.");
          }
          VerifyDetachedSignature(armor.H(), armor.b());
        } else {
          LogVerbose("Detached signature is not ASCII armored");
          VerifyDetachedSignature(detachedSignatureData.u(), detachedSignatureData.d());
        }
        // Emptied after use, so each detached verification needs the signature to be set again.
        detachedSignatureData.G();
      } else {
        armor.a(this);
        armor.p(input, allowEmptyInput);
      }
      // Type 99, the value the encoders pass for unarmored output, has no headers to copy.
      if (armor.o() != 99) {
        LogVerbose("Starting to read message headers");
        for (int index = 0; index < armor.w(); index++) {
          headers.Add(new SeY(armor.u(index), armor.G(index)));
        }
        LogVerbose("Finished reading message headers");
      }
      // Any header value containing "PGP Command Line" turns on recursive decoding, so a literal
      // body is also tried as a nested PGP message.
      if (recursiveDecryptMode == 0) {
        recursiveDecode = false;
        int count = armor.w();
        for (int index = 0; index < count; index++) {
          TextBuffer version = new TextBuffer();
          version.p(armor.G(index));
          if (version.Rw("PGP Command Line") >= 0) {
            recursiveDecode = true;
            LogVerbose("Found special version header, will recursive decode the message.");
            break;
          }
        }
      }
      if (!detached && armor.o() != 99) {
        LogVerbose("Message is ASCII armored, starting to decode");
        if (armor.o() == 6) {
          clearSigned = true;
          VerifyClearSignatureStreaming(armor);
        } else if (armor.o() == 5) {
          LogInfo("Warning: Not a signed message.");
        }
      }
      // Detached and clear-signed messages are finished at this point. Anything else is read as a
      // packet stream from the armor: mode 8 gives recipient reporting only, modes 5 and 7
      // decrypt, and modes 6 and 7 verify.
      if (!detached && !clearSigned) {
        hDJ context = new hDJ();
        LogInfo("Starting to read packets");
        ReadPackets((hex)armor, operation == 8, operation == 5 || operation == 7, operation == 6 || operation == 7, context);
        LogInfo("Finished reading packets");
      }
    }
    /// <summary>
    /// Pulls packets one at a time from source into packets and drives a state machine. The first
    /// meaningful packet picks the state (encrypted, signed, one-pass, compressed or literal), and
    /// later packets are handled in it. Decrypted and decompressed data recurse with the inner
    /// stream as the new source and share context, so hashes started by outer one-pass packets
    /// cover the inner literal.
    /// </summary>
    private void ReadPackets(hex source, bool recipientInfoOnly, bool decrypt, bool verify, hDJ context) {
      int state = 0;
      SfU packets = new SfU();
      SfU pendingSignatures = new SfU();
      // 131072-byte (128 KiB) chunk buffer, reused for every literal read in this call.
      byte[] buffer = new byte[131072];
      while (true) {
        int index = packets.Count;
        LogVerbose("Reading next packet");
        hle.c(source, packets);
        // hle.c adds nothing at the end of the stream, and comparing the count with its value
        // before the call is how the loop detects that.
        if (packets.Count <= index) {
          LogVerbose("No more packets");
          break;
        }
        hDv packet = (hDv)packets[index];
        LogPacket(packet);
        // A state is chosen only while state is 0, and only state 5 sets it back to 0. Other
        // messages stay in the state their first packet picked. I() value 10 leaves the state at 0
        // and is skipped.
        if (state == 0) {
          if (packet.I() == 1 || packet.I() == 3 || packet.I() == 9 || packet.I() == 18) {
            state = 1;
            LogInfo("Found encrypted packet");
          } else if (packet.I() == 2) {
            state = 2;
            LogInfo("Found signed packet");
          } else if (packet.I() == 4) {
            state = 5;
            LogInfo("Found one-pass signature packet");
          } else if (packet.I() == 8) {
            state = 3;
            LogInfo("Found compressed packet");
          } else if (packet.I() == 11) {
            state = 4;
            LogInfo("Found literal packet");
          } else if (packet.I() == 10) {
            LogInfo("Skip marker packet");
          } else {
            throw new ComponentException(123, "Unknown PGP message type");
          }
        }
        switch (state) {
        case 1: {
          TextBuffer keyId = new TextBuffer();
          // Public-key session key packets are only reported here and stay in packets.
          // DecryptStreaming scans the whole list once the encrypted data packet (9 or 18)
          // arrives.
          if (packet.I() == 1) {
            PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
            keyId.G();
            hvx.o(keyPacket.L(), 8, keyId);
            c(keyId.m(), hvx.jA(keyPacket.a()));
          } else if (packet.I() == 9 || packet.I() == 18) {
            // Recipient-only mode stops at the data packet, after each earlier I() 1 packet has
            // been reported.
            if (recipientInfoOnly) {
              return;
            }
            DecryptStreaming(packet, packets, recipientInfoOnly, decrypt, verify, context);
          }
          break;
        }
        case 2:
        case 4: {
          if (packet.I() == 11) {
            LogInfo("Starting to output message");
            hli literal = (hli)packet;
            // A recursive attempt reads the literal as a nested packet stream with a fresh
            // context. If that throws, literal.L() is called (logged as a rollback). The copy loop
            // below runs in both cases.
            if (recursiveDecode) {
              try {
                LogInfo("trying to recursive decode.");
                hDJ nestedContext = new hDJ();
                ReadPackets((hex)literal, recipientInfoOnly, decrypt, verify, nestedContext);
              } catch (System.Exception) {
                LogInfo("Recursive decode fail, rolling back.");
                literal.L();
              }
            }
            try {
              int read;
              do {
                // UJ returning a negative count ends the loop. Positive counts are hashed when
                // verifying and then written; 0 simply loops again.
                read = literal.UJ(buffer, 131072);
                if (read > 0) {
                  if (verify) {
                    // If no one-pass packet or leading signature has started a hash yet, every
                    // algorithm in hvx.s() is started. Each id is appended to context.jns in the
                    // same order as context.H, so VerifyWithHashes can later find a hash by id.
                    if (context.H.Count <= 0) {
                      for (int hashIndex = 0; hashIndex < hvx.s().Length; hashIndex++) {
                        context.jns.z(hvx.s()[hashIndex]);
                        context.H.Add(hvx.X((int)hvx.s()[hashIndex]));
                      }
                    }
                    try {
                      for (int hashIndex = 0; hashIndex < context.H.Count; hashIndex++) {
                        hvx.j((SQS)context.H[hashIndex], buffer, 0, read);
                      }
                    } catch (System.Security.Cryptography.CryptographicException ex) {
                      throw new ComponentException(ex);
                    }
                  }
                  output.SU(buffer, 0, read);
                }
              } while (read >= 0);
            } catch (System.IO.IOException ex) {
              throw new ComponentException(ex, 116, "Error writing data.");
            }
            // fileName takes the literal's F() value, replacing any configured Filename.
            fileName.p(literal.F());
            LogInfo("Finished outputting message");
            // Signatures that came before the literal are verified now, against the hashes that
            // ran over the literal body.
            for (int signatureIndex = 0; signatureIndex < pendingSignatures.Count; signatureIndex++) {
              LogInfo("Starting to verify message");
              VerifyWithHashes((hlU)pendingSignatures[signatureIndex], context.jns, context.H);
              LogInfo("Finished verifying message");
            }
            pendingSignatures.Clear();
          } else if (packet.I() == 2) {
            if (verify) {
              // With one-pass packets outstanding (context.v above 0), this signature closes the
              // latest one and is verified at once. Otherwise it comes before the literal: its
              // hash is started and it waits in pendingSignatures.
              if (context.v <= 0) {
                hlU signature = (hlU)packet;
                int hashAlgorithm = signature.m();
                pendingSignatures.Add(packet);
                context.jns.z((byte)(hashAlgorithm & 255));
                context.H.Add(hvx.X(hashAlgorithm));
              } else {
                LogInfo("Starting to verify message");
                context.v--;
                VerifyWithHashes((hlU)packet, context.jns, context.H);
                LogInfo("Finished verifying message");
              }
            } else {
              // Without verification, a signature only raises error event 119 through V, which
              // does not throw.
              V(119, "A signature was detected, but not verified.");
            }
          }
          break;
        }
        case 3:
          if (packet.I() == 8) {
            LogInfo("Starting to decompress message");
            // Decompression recurses with the same flags and context, so hashes and one-pass
            // counts carry through.
            ReadPackets((hex)(hDK)packet, recipientInfoOnly, decrypt, verify, context);
            LogInfo("Finished decompressing message");
          }
          break;
        case 5: {
          LogInfo("Found One-pass signature, starting to compute hash");
          if (verify) {
            // Each one-pass packet adds 1 to context.v and starts a hash for its algorithm. The
            // state then returns to 0 so the next packet is classified afresh.
            context.v++;
            hlN onePass = (hlN)packet;
            context.jns.z((byte)(onePass.a() & 255));
            context.H.Add(hvx.X(onePass.a()));
          }
          state = 0;
          break;
        }
        }
      }
      // Outstanding one-pass packets, or signatures that never met a literal, form a structure
      // this reader cannot pair, which is error 134.
      if (context.v > 0 || pendingSignatures.Count > 0) {
        throw new ComponentException(134, "Unsupported signature structure.");
      }
    }
    /// <summary>
    /// Recovers the session key from the packets collected before encryptedPacket, then reads the
    /// decrypted stream through ReadPackets. The first pass tries exact key-id matches and, when
    /// hvx.jf(k()) is false, passphrase packets. The second pass retries public-key packets with
    /// wildcard keys allowed. Both passes stop as soon as sessionKey.c() is above zero.
    /// </summary>
    private void DecryptStreaming(hDv encryptedPacket, SfU packets, bool recipientInfoOnly, bool decrypt, bool verify, hDJ context) {
      TextBuffer keyId = new TextBuffer();
      hZQ sessionKey = new hZQ();
      byte algorithm = 0;
      for (int index = 0; sessionKey.c() <= 0 && index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 1) {
          PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
          keyId.G();
          hvx.o(keyPacket.L(), 8, keyId);
          heB key = FindDecryptionKey(keyId.m(), false);
          if (key != null) {
            // This object, a PassphraseCallback, is handed to key.xa before key.E runs on the
            // packet.
            key.xa(this);
            key.E(keyPacket);
            sessionKey.H(keyPacket.o(), keyPacket.d());
            algorithm = keyPacket.s();
          }
        } else if (packet.I() == 3) {
          if (!hvx.jf(k())) {
            PgpSymmetricKeyEncryptedSessionKeyPacket passphrasePacket = (PgpSymmetricKeyEncryptedSessionKeyPacket)packet;
            passphrasePacket.I(k(), sessionKey);
            algorithm = passphrasePacket.L();
          }
        }
      }
      TextBuffer message = new TextBuffer();
      message.p("Symmetric algorithm is: ");
      message.y(hvx.jz(algorithm));
      LogInfo(message.m());
      for (int index = 0; sessionKey.c() <= 0 && index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 1) {
          PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
          keyId.G();
          hvx.o(keyPacket.L(), 8, keyId);
          heB key = FindDecryptionKey(keyId.m(), true);
          if (key != null) {
            key.xa(this);
            key.E(keyPacket);
            sessionKey.H(keyPacket.o(), keyPacket.d());
          }
        }
      }
      // Error 130 when neither pass produced a session key.
      if (sessionKey.c() <= 0) {
        throw new ComponentException(130, "The required decryption key was not specified.");
      }
      // The algorithm id from the session key packet must be in hvx.m(); otherwise error 125 names
      // it.
      if (!hvx.lV(hvx.m(), algorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported symmetric algorithm: ");
        error.y(hvx.jz(algorithm));
        error.y(".");
        throw new ComponentException(125, error.m());
      }
      LogVerbose("Decrypted packets:");
      if (encryptedPacket.I() == 9) {
        // I() value 9 is refused under requireIntegrityProtection before any of its data is read.
        if (requireIntegrityProtection) {
          throw new ComponentException(146, "Found data that is not encrypted with Symmetrically Encrypted Integrity Protected Data packet.");
        }
        PgpSymmetricallyEncryptedDataPacket encryptedData = (PgpSymmetricallyEncryptedDataPacket)encryptedPacket;
        encryptedData.F(sessionKey.u(), sessionKey.c(), (int)algorithm);
        ReadPackets((hex)encryptedData, recipientInfoOnly, decrypt, verify, context);
      } else if (encryptedPacket.I() == 18) {
        PgpIntegrityProtectedDataPacket protectedData = (PgpIntegrityProtectedDataPacket)encryptedPacket;
        protectedData.E(sessionKey.u(), sessionKey.c(), (int)algorithm);
        ReadPackets((hex)protectedData, recipientInfoOnly, decrypt, verify, context);
        // protectedData.j() runs only after the nested ReadPackets has used up the whole decrypted
        // stream.
        protectedData.j();
      }
      // Reached only when key recovery and the nested read finished without an exception;
      // CheckRequirements reads this flag.
      messageDecrypted = true;
    }
    /// <summary>
    /// Hashes the clear-signed text with the algorithms named in the armor Hash header, or with
    /// every algorithm in hvx.s() when there is none, while writing the text to output. It then
    /// parses the signature block that follows and verifies each signature packet against the hash
    /// of its algorithm.
    /// </summary>
    private void VerifyClearSignatureStreaming(heT armor) {
      TextBuffer message = new TextBuffer();
      TextBuffer hashHeader = new TextBuffer();
      hashHeader.p(armor.X());
      SfU hashes = new SfU();
      TextBuffer hashIds = new TextBuffer();
      if (hashHeader.d() > 0) {
        int end = 0;
        TextBuffer name = new TextBuffer();
        do {
          // Splits the header at commas. For "SHA256, SHA512" (14 characters), the first name ends
          // at 6. The next start is 7, no comma follows, so end becomes 14 and the slice " SHA512"
          // goes through name.n(). end then becomes 15, which exceeds 14, and the loop stops.
          int start = end;
          end = hashHeader.L(",", start);
          end = end < 0 ? hashHeader.d() : end;
          name.I(hashHeader.qf(start), end - start);
          name.n();
          hashIds.z(hvx.jP(name.m()));
          hashes.Add(hvx.X((int)hvx.jP(name.m())));
          end++;
        } while (end <= hashHeader.d());
      } else {
        for (int index = 0; index < hvx.s().Length; index++) {
          hashIds.z(hvx.s()[index]);
          hashes.Add(hvx.X((int)hvx.s()[index]));
        }
      }
      byte[] buffer = new byte[131072];
      TextBuffer canonical = new TextBuffer();
      TextBuffer pending = new TextBuffer();
      int read = 0;
      do {
        try {
          read = armor.d(buffer, 131072, true);
          if (read > 0) {
            canonical.G();
            // pending lives across chunks and is finished at the end through hvx.lj. The hashes
            // see the converted buffer, while output gets the bytes as read.
            hvx.t(buffer, read, false, canonical, pending);
            for (int index = 0; index < hashes.Count; index++) {
              hvx.j((SQS)hashes[index], canonical.u(), 0, canonical.d());
            }
            output.SU(buffer, 0, read);
          } else {
            TextBuffer rest = new TextBuffer();
            hvx.lj(pending, rest);
            if (rest.d() > 0) {
              for (int index = 0; index < hashes.Count; index++) {
                hvx.m((SQS)hashes[index], rest.u(), rest.d());
              }
            }
          }
        } catch (System.IO.IOException ex) {
          throw new ComponentException(ex, 116, "Error writing data.");
        } catch (System.Security.Cryptography.CryptographicException ex) {
          throw new ComponentException(ex);
        }
      } while (read >= 0);
      TextBuffer signatureData = new TextBuffer();
      // armor.d with false yields the signature block that follows the text. Its bytes are
      // gathered whole before they are parsed.
      do {
        read = armor.d(buffer, 131072, false);
        if (read > 0) {
          signatureData.E(buffer, read);
        }
      } while (read >= 0);
      SfU packets = new SfU();
      hle.X(packets, signatureData.u(), signatureData.d());
      message.p("Packets in clear signature: count = ");
      message.o(packets.Count);
      LogVerbose(message.m());
      LogPackets(packets);
      for (int index = 0; index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 2) {
          VerifyWithHashes((hlU)packet, hashIds, hashes);
        }
      }
    }
    /// <summary>
    /// Reports the signature, then sets a status: 2 when no signer key is found, 0 when key.p
    /// accepts, 1 when it does not, and 3 when it accepts and key.kk().F(keyId) is true. Under
    /// requireValidSignature, statuses 2 and 1 throw 114 and 119. Any other status goes to u(),
    /// where only 0 marks the message as verified.
    /// </summary>
    private void VerifySignature(hlU signature, SQS hash) {
      TextBuffer keyId = new TextBuffer();
      hvx.o(signature.Jc(), 8, keyId);
      k(keyId.m(), hvx.jn(signature.m()), hvx.jA(signature.c()));
      int status = 2;
      heB key = FindSignerKey(keyId.m());
      if (key != null) {
        bool valid = key.p(signature, keyId.m(), hash);
        status = valid ? 0 : 1;
        if (valid && key.kk().F(keyId.m())) {
          status = 3;
        }
      }
      if (requireValidSignature) {
        if (status == 2) {
          throw new ComponentException(114, "The required signer key could not be found.");
        }
        if (status == 1) {
          throw new ComponentException(119, "The signature could not be verified.");
        }
      }
      u(keyId.m(), status);
    }
    /// <summary>
    /// Parses the detached packets and starts one hash per signature packet in packet order. It
    /// streams the whole input through those hashes while copying it to output and reporting
    /// progress. Then each signature is verified with the hash at the same position among signature
    /// packets.
    /// </summary>
    private void VerifyDetachedSignature(byte[] data, int length) {
      SfU packets = new SfU();
      TextBuffer message = new TextBuffer();
      hle.X(packets, data, length);
      message.p("Packets in detached signature: count = ");
      message.o(packets.Count);
      LogVerbose(message.m());
      LogPackets(packets);
      SfU hashes = new SfU();
      for (int index = 0; index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 2) {
          hashes.Add(hvx.X(((hlU)packet).m()));
        }
      }
      try {
        byte[] buffer = new byte[131072];
        bool hasData = false;
        int read;
        while ((read = input.TZ(buffer)) > 0) {
          hasData = true;
          for (int index = 0; index < hashes.Count; index++) {
            hvx.j((SQS)hashes[index], buffer, 0, read);
          }
          output.SU(buffer, 0, read);
          MhP(read);
        }
        // Input that yields nothing is error 141 unless allowEmptyInput is set; with it set, the
        // signatures are checked over empty data.
        if (!allowEmptyInput && !hasData) {
          throw new ComponentException(141, hvx.jS(141));
        }
      } catch (System.IO.IOException ex) {
        throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
      } catch (System.Security.Cryptography.CryptographicException ex) {
        throw new ComponentException(ex);
      }
      int hashIndex = 0;
      for (int index = 0; index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 2) {
          VerifySignature((hlU)packet, (SQS)hashes[hashIndex++]);
        }
      }
    }
    /// <summary>
    /// In-memory decode. It loads either the detached signature or the whole input into data,
    /// removes armor when the first unit calls for it, and handles clear-signed and detached cases
    /// directly. Everything else is parsed into a packet list for ProcessPackets.
    /// </summary>
    private void DecodeInMemory() {
      TextBuffer data = new TextBuffer();
      bool detached = false;
      if (detachedSignatureData != null && detachedSignatureData.d() > 0 && (operation == 6 || operation == 7)) {
        detached = true;
        LogInfo("Detached signature specified, starting to verify detached signature");
        if (hvx.jD(detachedSignatureData.m())) {
          TextBuffer message = new TextBuffer();
          message.p("Read deatched signature data from: \"");
          message.y(detachedSignatureData.m(), detachedSignatureData.d());
          message.y("\"");
          LogInfo(message.m());
          message.G();
          hvx.z(detachedSignatureData.m(), message);
          detachedSignatureData.Rz(message);
        }
        data.Rz(detachedSignatureData);
        detachedSignatureData.G();
      } else {
        // In detached modes the signed data is not read here, because VerifyDetachedSignature
        // reads the input itself.
        ReadAll(input, data);
        if (!allowEmptyInput && data.d() <= 0) {
          throw new ComponentException(141, hvx.jS(141));
        }
      }
      // Empty data, as allowEmptyInput permits, ends the decode with no output and no events.
      if (data.d() <= 0) {
        return;
      }
      headers.Clear();
      if (hvx.lX(data.u()[0])) {
        heT armor = new heT();
        LogInfo("Message is ASCII armored, starting to decode ASCII armor");
        armor.q(data, false);
        // data is replaced by the binary body of the armor, so the parsing below always works on
        // binary packets.
        data.H(armor.H(), armor.b());
        for (int index = 0; index < armor.w(); index++) {
          headers.Add(new SeY(armor.u(index), armor.G(index)));
        }
        // Clear-signed text returns here and skips the recursion check and packet parsing.
        if (armor.o() == 6) {
          VerifyClearSignature(armor.p(), armor.H(), armor.b());
          return;
        }
        // Armor type 5 is a signature block. With detached data it is the signature to check;
        // without it, a warning is logged and its packets are still processed.
        if (armor.o() == 5) {
          if (detached) {
            VerifyDetachedSignature(armor.H(), armor.b());
            return;
          }
          LogInfo("Warning: Not a signed message.");
        }
        if (recursiveDecryptMode == 0) {
          recursiveDecode = false;
          int count = armor.w();
          for (int index = 0; index < count; index++) {
            TextBuffer version = new TextBuffer();
            version.p(armor.G(index));
            if (version.Rw("PGP Command Line") >= 0) {
              recursiveDecode = true;
              LogVerbose("Found special Version header, will recursive decode the message.");
              break;
            }
          }
        }
      } else if (detached) {
        VerifyDetachedSignature(data.u(), data.d());
      }
      SfU packets = new SfU();
      hle.X(packets, data.u(), data.d());
      LogInfo("Starting to decode packets");
      LogPackets(packets);
      ProcessPackets(packets, operation == 8, operation == 5 || operation == 7, operation == 6 || operation == 7);
      LogInfo("Finished decoding packets");
    }
    /// <summary>
    /// In-memory counterpart of ReadPackets over a list it changes as it goes. Encrypted runs are
    /// replaced by their decrypted packets, compressed packets by their contents, and verified
    /// signatures are removed; literal bodies are written out. The loop runs one step past the end
    /// with a null packet, so a trailing encrypted run still gets decrypted. Each time the list
    /// changes, index steps back so the packet now at that position is classified again.
    /// </summary>
    private void ProcessPackets(SfU packets, bool recipientInfoOnly, bool decrypt, bool verify) {
      if (packets == null || packets.Count <= 0) {
        return;
      }
      int state = 0;
      int start = 0;
      TextBuffer message = new TextBuffer();
      for (int index = 0; index <= packets.Count; index++) {
        hDv packet = index < packets.Count ? (hDv)packets[index] : null;
        switch (state) {
        case 0:
          if (packet == null) {
            return;
          }
          if (packet.I() == 1 || packet.I() == 3 || packet.I() == 9 || packet.I() == 18) {
            state = 1;
            LogInfo("Found encrypted packet");
          } else if (packet.I() == 2 || packet.I() == 4) {
            state = 2;
            LogInfo("Found signed packet");
          } else if (packet.I() == 8) {
            state = 3;
            LogInfo("Found compressed packet");
          } else if (packet.I() == 11) {
            state = 4;
            LogInfo("Found literal packet");
          } else if (packet.I() == 10) {
            LogInfo("Skip marker packet");
          } else {
            throw new ComponentException(123, "Unknown PGP message type");
          }
          // index-- feeds this same packet to the state just chosen on the next pass, and start
          // marks where a possible encrypted run begins.
          if (state != 0) {
            start = index;
            index--;
          }
          break;
        case 1: {
          // The run continues while packets give I() 1, 3, 9 or 18. The first other packet, or the
          // null past the end, closes it.
          if (!(packet != null && (packet.I() == 1 || packet.I() == 3 || packet.I() == 9 || packet.I() == 18))) {
            if (recipientInfoOnly || decrypt) {
              SfU decrypted = new SfU();
              LogInfo("Starting to decrypt message");
              DecryptPackets(packets, start, index, recipientInfoOnly, decrypted);
              // The run from start up to index is removed, and the decrypted packets go to DM at
              // positions from start onward. For [session key, data, X] at index 2, two packets
              // are removed (index becomes 0), the decrypted packets go in from 0, and index-- to
              // -1 makes the loop reclassify position 0.
              while (index > start) {
                packets.RemoveAt(start);
                index--;
              }
              for (int offset = 0; offset < decrypted.Count; offset++) {
                packets.DM(decrypted[offset], index + offset);
              }
              LogInfo("Finished decrypting message");
            }
            state = 0;
            // Without decrypt or recipient-only mode the run stays in place, and the packet that
            // closed it is classified again in state 0.
            index--;
          }
          break;
        }
        case 2: {
          if (packet != null) {
            LogInfo("Starting to verify message");
            // The signature belonging to a one-pass packet is found by nesting depth: each
            // one-pass adds 1, each signature subtracts 1, and the scan stops at 0; the last
            // literal seen is the signed data. [OPS a, OPS b, LIT, SIG b, SIG a] at index 0 counts
            // 1, 2, literal, 1, 0 and stops at position 4, pairing SIG a with OPS a.
            if (packet.I() == 4) {
              if (verify) {
                hli literal = null;
                int depth = 0;
                int position;
                for (position = index; position < packets.Count; position++) {
                  hDv candidate = (hDv)packets[position];
                  if (candidate.I() == 4) {
                    depth++;
                  } else if (candidate.I() == 11) {
                    literal = (hli)candidate;
                  } else if (candidate.I() == 2) {
                    depth--;
                    if (depth == 0) {
                      break;
                    }
                  }
                }
                if (literal == null || position >= packets.Count) {
                  throw new ComponentException(134, "Unsupported signature structure.");
                }
                VerifyLiteral((hlU)packets[position], literal);
                // The later position is removed first so index still names the one-pass packet.
                // The example list becomes [OPS b, LIT, SIG b], and the next pass pairs those two.
                packets.RemoveAt(position);
                packets.RemoveAt(index);
                state = 0;
                index--;
              }
            } else if (packet.I() == 2) {
              if (verify) {
                // A leading signature skips any signatures directly after it. If the first other
                // packet is a literal, this signature is verified against it and removed, so [SIG
                // 1, SIG 2, LIT] becomes [SIG 2, LIT] and then [LIT].
                int following = index + 1;
                while (following < packets.Count && ((hDv)packets[following]).I() == 2) {
                  following++;
                }
                if (following < packets.Count) {
                  hDv next = (hDv)packets[following];
                  if (next.I() == 11) {
                    VerifyLiteral((hlU)packet, (hli)next);
                    packets.RemoveAt(index);
                    state = 0;
                    index--;
                  }
                }
              } else {
                V(119, "A signature was detected, but not verified.");
              }
            }
            LogInfo("Finished verifying message");
          }
          break;
        }
        case 3: {
          if (packet != null && packet.I() == 8) {
            // The compressed packet is replaced by the packets parsed from its content, and state
            // 0 with index-- starts classifying the first of them.
            SfU decompressed = new SfU();
            TextBuffer data = new TextBuffer();
            LogInfo("Starting to decompress message");
            ((hDK)packet).a(data);
            hle.X(decompressed, data.u(), data.d());
            message.p("Decompressed packets: count = ");
            message.o(decompressed.Count);
            LogVerbose(message.m());
            LogPackets(decompressed);
            packets.RemoveAt(index);
            for (int offset = 0; offset < decompressed.Count; offset++) {
              packets.DM(decompressed[offset], index + offset);
            }
            state = 0;
            index--;
            LogInfo("Finished decompressing message");
          }
          break;
        }
        case 4: {
          if (packet != null && packet.I() == 11) {
            LogInfo("Starting to output message");
            hli literal = (hli)packet;
            bool decodedNested = false;
            // Recursive decoding parses the literal body as a packet list. If anything in it
            // throws, including a decryption or verification error inside the nested message, the
            // body is written out unchanged instead.
            if (recursiveDecode) {
              try {
                LogInfo("trying to recursive decode.");
                SfU inner = new SfU();
                hle.X(inner, literal.q(), literal.p());
                LogInfo("Starting to decode packets");
                LogPackets(packets);
                ProcessPackets(inner, recipientInfoOnly, decrypt, verify);
                decodedNested = true;
              } catch (System.Exception) {
                LogInfo("Recursive decode finished.");
              }
            }
            // After a nested decode succeeds, the outer literal is not written and fileName keeps
            // its previous value.
            if (!decodedNested) {
              try {
                output.SU(literal.q(), 0, literal.p());
              } catch (System.IO.IOException ex) {
                throw new ComponentException(ex, 116, "Error writing data.");
              }
              fileName.p(literal.F());
              LogInfo("Finished outputing message");
            }
          }
          break;
        }
        }
      }
    }
    /// <summary>
    /// Finds the position in hashIds whose id equals the signature's m() and verifies with hvx.V
    /// applied to the hash at that position. Only low 8 bits of each stored id are compared. The
    /// bound index &lt;= hashIds.d() adds one last pass, which exists only to throw 119 when no id
    /// matched.
    /// </summary>
    private void VerifyWithHashes(hlU signature, TextBuffer hashIds, SfU hashes) {
      for (int index = 0; index <= hashIds.d(); index++) {
        if (index >= hashIds.d()) {
          throw new ComponentException(119, "Cannot find hash value.");
        }
        if (signature.m() == (hashIds.qT(index) & 255)) {
          SQS hash = hvx.V((SQS)hashes[index]);
          VerifySignature(signature, hash);
          return;
        }
      }
    }
    /// <summary>
    /// Starts a fresh hash of the signature's algorithm over the literal body q() of length p() and
    /// then verifies. Each call hashes the body again.
    /// </summary>
    private void VerifyLiteral(hlU signature, hli literal) {
      SQS hash = hvx.X(signature.m());
      try {
        hvx.m(hash, literal.q(), literal.p());
      } catch (System.Security.Cryptography.CryptographicException ex) {
        throw new ComponentException(ex);
      }
      VerifySignature(signature, hash);
    }
    /// <summary>
    /// Writes the text hvx.lw derives from the clear text to output. It then builds a literal
    /// packet from that text's hvx.lj form, so every signature packet in the block can be checked
    /// through VerifyLiteral.
    /// </summary>
    private void VerifyClearSignature(string clearText, byte[] signatureData, int length) {
      TextBuffer text = new TextBuffer();
      TextBuffer message = new TextBuffer();
      hvx.lw(text, clearText);
      try {
        output.SU(text.u(), 0, text.d());
      } catch (System.IO.IOException ex) {
        throw new ComponentException(ex, 116, "Error writing data.");
      }
      SfU packets = new SfU();
      hle.X(packets, signatureData, length);
      message.p("Packets in clear signature: count = ");
      message.o(packets.Count);
      LogVerbose(message.m());
      LogPackets(packets);
      TextBuffer canonical = new TextBuffer();
      hli literal = new hli();
      hvx.lj(text, canonical);
      literal.F(canonical.u(), canonical.d());
      literal.y(116);
      for (int index = 0; index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 2) {
          VerifyLiteral((hlU)packet, literal);
        }
      }
    }
    /// <summary>
    /// Decrypts the run of packets from start up to end, appending the resulting packets to result.
    /// Every public-key session key packet in the range is reported first. Key recovery uses the
    /// same two passes as DecryptStreaming, then each data packet in the range is decrypted into
    /// bytes and parsed in order.
    /// </summary>
    private void DecryptPackets(SfU packets, int start, int end, bool recipientInfoOnly, SfU result) {
      TextBuffer keyId = new TextBuffer();
      for (int index = start; index < end; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 1) {
          PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
          keyId.G();
          hvx.o(keyPacket.L(), 8, keyId);
          c(keyId.m(), hvx.jA(keyPacket.a()));
        }
      }
      // Recipient-only mode ends here, with result left empty, so ProcessPackets removes the run
      // and puts nothing in its place.
      if (recipientInfoOnly) {
        return;
      }
      hZQ sessionKey = new hZQ();
      byte algorithm = 0;
      for (int index = start; sessionKey.c() <= 0 && index < end; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 1) {
          PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
          keyId.G();
          hvx.o(keyPacket.L(), 8, keyId);
          heB key = FindDecryptionKey(keyId.m(), false);
          if (key != null) {
            key.xa(this);
            key.E(keyPacket);
            sessionKey.H(keyPacket.o(), keyPacket.d());
            algorithm = keyPacket.s();
          }
        } else if (packet.I() == 3) {
          if (!hvx.jf(k())) {
            PgpSymmetricKeyEncryptedSessionKeyPacket passphrasePacket = (PgpSymmetricKeyEncryptedSessionKeyPacket)packet;
            passphrasePacket.I(k(), sessionKey);
            algorithm = passphrasePacket.L();
          }
        }
      }
      TextBuffer message = new TextBuffer();
      message.p("Symmetric algorithm is: ");
      message.y(hvx.jz(algorithm));
      LogInfo(message.m());
      for (int index = start; sessionKey.c() <= 0 && index < end; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 1) {
          PgpPublicKeyEncryptedSessionKeyPacket keyPacket = (PgpPublicKeyEncryptedSessionKeyPacket)packet;
          keyId.G();
          hvx.o(keyPacket.L(), 8, keyId);
          heB key = FindDecryptionKey(keyId.m(), true);
          if (key != null) {
            key.xa(this);
            key.E(keyPacket);
            sessionKey.H(keyPacket.o(), keyPacket.d());
          }
        }
      }
      if (sessionKey.c() <= 0) {
        throw new ComponentException(130, "The required decryption key was not specified.");
      }
      if (!hvx.lV(hvx.m(), algorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported symmetric algorithm: ");
        error.y(hvx.jz(algorithm));
        error.y(".");
        throw new ComponentException(125, error.m());
      }
      LogVerbose("Decrypted packets:");
      TextBuffer decrypted = new TextBuffer();
      for (int index = start; index < end; index++) {
        hDv packet = (hDv)packets[index];
        decrypted.G();
        if (packet.I() == 9) {
          if (requireIntegrityProtection) {
            throw new ComponentException(146, "Found data that is not encrypted with Symmetrically Encrypted Integrity Protected Data packet.");
          }
          PgpSymmetricallyEncryptedDataPacket encryptedData = (PgpSymmetricallyEncryptedDataPacket)packet;
          encryptedData.F(sessionKey.u(), sessionKey.c(), (int)algorithm, decrypted);
        } else if (packet.I() == 18) {
          PgpIntegrityProtectedDataPacket protectedData = (PgpIntegrityProtectedDataPacket)packet;
          protectedData.E(sessionKey.u(), sessionKey.c(), (int)algorithm, decrypted);
          protectedData.j();
        }
        // Session key packets produce no bytes, so only data packets add to result.
        if (decrypted.d() > 0) {
          hle.X(result, decrypted.u(), decrypted.d());
        }
      }
      messageDecrypted = true;
      LogPackets(result);
    }
    /// <summary>
    /// Streaming encoder for everything except clear and detached signatures. It builds a writer
    /// chain of armor, then encryption, then compression, and writes session key packets, one-pass
    /// packets, the literal and the closing signatures into it in that order. Layers are added from
    /// the outside in: each new writer wraps the previous one, and writer always names the
    /// innermost.
    /// </summary>
    private void EncodeStreaming() {
      bool signing = operation == 3 || operation == 4;
      if (signing && clearSignature) {
        LogInfo("Clear signature selected, encryption and compression will be ignored");
        ClearSignStreaming();
      } else if (signing && detachedSignature) {
        // Detached signatures are produced by the in-memory encoder even when memory mode is off.
        EncodeInMemory();
      } else {
        heT armor = new heT();
        CopyHeaders(armor);
        armor.n(splitHeaders);
        // 99 is passed when a() is false, the value the decoders test before reading headers.
        armor.d(a() ? 0 : 99);
        armor.Ku(output);
        // Compression is on unless hvx.jR maps the effective method to 0.
        bool compressing = hvx.jR(u()) != 0;
        bool encrypting = operation == 2 || operation == 4;
        if (encrypting && hvx.jV(d()) == 0) {
          encrypting = false;
        }
        heO writer = armor;
        TextBuffer message = new TextBuffer();
        PgpSymmetricallyEncryptedDataPacket encryptedData = new PgpSymmetricallyEncryptedDataPacket();
        PgpIntegrityProtectedDataPacket protectedData = new PgpIntegrityProtectedDataPacket();
        hDK compressedData = new hDK();
        if (encrypting) {
          message.p("Starting to encrypt, encryption algorithm is ");
          message.y(c());
          LogInfo(message.m());
          if (useIntegrityProtection) {
            protectedData.d(writer);
            // Session key packets go to the outer writer before the encryption layer becomes
            // current, so they come before the encrypted data.
            WriteSessionKeyPackets(writer, (hDW)protectedData);
            writer = protectedData;
          } else {
            encryptedData.d(writer);
            WriteSessionKeyPackets(writer, (hDW)encryptedData);
            writer = encryptedData;
          }
        }
        if (compressing) {
          message.p("Starting to compress, compression algorithm is ");
          message.y(u());
          LogInfo(message.m());
          compressedData.d(writer);
          compressedData.L(compressionLevel);
          compressedData.F(hvx.jR(u()));
          LogPacket(compressedData);
          writer = compressedData;
        }
        // The key list and the hash are shared by the one-pass packets written here and the
        // signatures written after the literal, so the hash must cover exactly the bytes given to
        // the literal.
        SfU signingKeys = keys;
        SQS hash = null;
        if (signing) {
          message.p("Starting one pass signature, signing algorithm is ");
          message.y(Py());
          LogInfo(message.m());
          byte hashAlgorithm = hvx.jP(Py());
          // The signing hash id must be in hvx.s(); otherwise error 126 is thrown before anything
          // is signed.
          if (!hvx.lV(hvx.s(), hashAlgorithm)) {
            TextBuffer error = new TextBuffer();
            error.p("Unsupported signing algorithm: ");
            error.y(Py());
            error.y(".");
            throw new ComponentException(126, error.m());
          }
          TextBuffer data = new TextBuffer();
          SfU packets = new SfU();
          hash = hvx.X((int)hashAlgorithm);
          CreateSignaturePackets(hash, signingKeys, packets, true, false);
          LogPackets(packets);
          hle.a(packets, data);
          writer.Ui(data.u(), data.d());
        }
        LogInfo("Starting to write PGPLiteralDataPacket");
        hli literal = new hli();
        // The literal's file name is the Filename setting when given. Otherwise it is a name
        // hvx.lk derives from inputFile, which is also stored in fileName.
        if (fileName.d() > 0) {
          literal.q(fileName.m());
        } else if (inputFile.d() > 0) {
          hvx.lk(inputFile.m(), fileName);
          literal.q(fileName.m());
        }
        literal.d(writer);
        LogPacket(literal);
        int read = 0;
        byte[] buffer = new byte[131072];
        bool hasData = false;
        do {
          try {
            read = input.Sg(buffer, 0, 131072);
          } catch (System.IO.IOException ex) {
            throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
          }
          if (read > 0) {
            hasData = true;
            literal.Ui(buffer, read);
            if (signing) {
              try {
                hvx.m(hash, buffer, read);
              } catch (System.Security.Cryptography.CryptographicException ex) {
                throw new ComponentException(ex);
              }
            }
          }
          // MhP ignores counts of 0 or less, so the final negative read fires no progress event.
          MhP(read);
        } while (read >= 0);
        if (!allowEmptyInput && !hasData) {
          throw new ComponentException(141, hvx.jS(141));
        }
        // The literal is finished with false before the signatures are written, and the chain is
        // finished through the innermost writer with true at the end. The signature packets must
        // fall between those two calls.
        literal.MhQ(false);
        LogInfo("Finished writing PGPLiteralDataPacket");
        if (signing) {
          message.p("Starting signing, signing algorithm is ");
          message.y(Py());
          LogInfo(message.m());
          TextBuffer data = new TextBuffer();
          SfU packets = new SfU();
          CreateSignaturePackets(hash, signingKeys, packets, false, true);
          LogPackets(packets);
          hle.a(packets, data);
          writer.Ui(data.u(), data.d());
          LogInfo("Finished signing");
        }
        writer.MhQ(true);
        if (compressing) {
          LogInfo("Finished compressing data");
        }
        if (encrypting) {
          LogInfo("Finished encrypting data");
        }
      }
    }
    /// <summary>
    /// Creates the session key packets, writes them to the outer writer, then gives the session key
    /// to the encryption packet. An algorithm id of 0 writes nothing and leaves the encryptor
    /// without a key.
    /// </summary>
    private void WriteSessionKeyPackets(heO writer, hDW encryptor) {
      byte algorithm = hvx.jV(c());
      if (algorithm == 0) {
        return;
      }
      if (!hvx.lV(hvx.m(), algorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported symmetric algorithm: ");
        error.y(c());
        error.y(".");
        throw new ComponentException(125, error.m());
      }
      hZQ sessionKey = new hZQ();
      SfU packets = new SfU();
      CreateSessionKeyPackets(packets, sessionKey);
      LogPackets(packets);
      TextBuffer data = new TextBuffer();
      hle.a(packets, data);
      writer.Ui(data.u(), data.d());
      if (useIntegrityProtection) {
        PgpIntegrityProtectedDataPacket protectedData = (PgpIntegrityProtectedDataPacket)encryptor;
        protectedData.s(sessionKey.u(), sessionKey.c(), algorithm);
      } else {
        PgpSymmetricallyEncryptedDataPacket encryptedData = (PgpSymmetricallyEncryptedDataPacket)encryptor;
        encryptedData.L(sessionKey.u(), sessionKey.c(), algorithm);
      }
    }
    /// <summary>
    /// Clear-signed streaming output. The input bytes go into armor type 6 with a Hash header from
    /// Py(), while the hash sees the input after hvx.c and hvx.t. When input ends, the part left in
    /// pending is finished through hvx.c and hvx.lj, and the signature packets built from the hash
    /// are appended to the armor.
    /// </summary>
    private void ClearSignStreaming() {
      byte hashAlgorithm = hvx.jP(Py());
      if (!hvx.lV(hvx.s(), hashAlgorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported signing algorithm: ");
        error.y(Py());
        error.y(".");
        throw new ComponentException(126, error.m());
      }
      heT armor = new heT();
      CopyHeaders(armor);
      armor.d(6);
      armor.H(Py());
      SQS hash = hvx.X((int)hashAlgorithm);
      armor.Ku(output);
      LogInfo("Starting to write message");
      int read = 0;
      byte[] buffer = new byte[131072];
      bool hasData = false;
      TextBuffer canonical = new TextBuffer();
      TextBuffer normalized = new TextBuffer();
      TextBuffer pending = new TextBuffer();
      do {
        try {
          read = input.Sg(buffer, 0, 131072);
        } catch (System.IO.IOException ex) {
          throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
        }
        if (read > 0) {
          hasData = true;
          // armor.V receives the bytes as read; only the copy fed to the hash goes through the
          // conversions below.
          armor.V(buffer, read, true);
          try {
            canonical.G();
            normalized.G();
            hvx.c(buffer, read, normalized);
            hvx.t(normalized.u(), normalized.d(), false, canonical, pending);
            hvx.m(hash, canonical.u(), canonical.d());
          } catch (System.Security.Cryptography.CryptographicException ex) {
            throw new ComponentException(ex);
          }
        } else {
          TextBuffer rest = new TextBuffer();
          normalized.G();
          hvx.c(pending.u(), pending.d(), normalized);
          hvx.lj(normalized, rest);
          if (rest.d() > 0) {
            try {
              hvx.m(hash, rest.u(), rest.d());
            } catch (System.Security.Cryptography.CryptographicException ex) {
              throw new ComponentException(ex);
            }
          }
        }
        MhP(read);
      } while (read >= 0);
      if (!allowEmptyInput && !hasData) {
        throw new ComponentException(141, hvx.jS(141));
      }
      LogInfo("Finished writing message");
      TextBuffer message = new TextBuffer();
      message.p("Starting signing, signing algorithm is ");
      message.y(Py());
      LogInfo(message.m());
      SfU signingKeys = keys;
      SfU packets = new SfU();
      CreateSignaturePackets(hash, signingKeys, packets, false, true);
      LogInfo("Finished signing");
      TextBuffer data = new TextBuffer();
      hle.a(packets, data);
      armor.Ui(data.u(), data.d());
      armor.MhQ(true);
    }
    /// <summary>
    /// Builds either one-pass packets (onePass) or signature packets (signature) for every key in
    /// signingKeys that passes X(). Asking for neither does nothing, asking for both is error 508,
    /// and no qualifying key is error 120.
    /// </summary>
    private void CreateSignaturePackets(SQS hash, SfU signingKeys, SfU packets, bool onePass, bool signature) {
      if (!onePass && !signature) {
        return;
      }
      if (onePass && signature) {
        throw new ComponentException(508, "Unexpected error condition.");
      }
      byte hashAlgorithm = hvx.jP(Py());
      int count = 0;
      for (int keyIndex = 0; keyIndex < signingKeys.Count; keyIndex++) {
        heB key = (heB)signingKeys[keyIndex];
        if (!key.X()) {
          continue;
        }
        count++;
        if (onePass) {
          // Before each new one-pass packet, s(true) is called on every one-pass packet already in
          // the list. With three keys, the first two have it and the last does not.
          for (int index = 0; index < packets.Count; index++) {
            hDv packet = (hDv)packets[index];
            if (packet.I() == 4) {
              ((hlN)packet).s(true);
            }
          }
          hlN onePassPacket = new hlN();
          key.j(hashAlgorithm, onePassPacket, keySelectionMethod);
          packets.Add(onePassPacket);
        }
        if (signature) {
          hlU signaturePacket = new hlU();
          SQS hashCopy = hvx.V(hash);
          key.xa(this);
          key.m(hashCopy, hashAlgorithm, signaturePacket, keySelectionMethod, forceV3Signature);
          packets.Add(signaturePacket);
        }
      }
      if (count == 0) {
        throw new ComponentException(120, "A signing key was not specified.");
      }
    }
    /// <summary>
    /// In-memory encoder. Clear signatures go to ClearSignInMemory and detached signatures become
    /// bare signature packets. Otherwise the whole input becomes a literal, which is signed into
    /// one-pass, literal and signature packets, compressed into one packet, then encrypted, in that
    /// order. The final list is serialized once and armored when a() is true (type 5 for detached,
    /// 0 otherwise) before a single write.
    /// </summary>
    private void EncodeInMemory() {
      bool signing = operation == 3 || operation == 4;
      if (signing && clearSignature) {
        LogInfo("Clear signature selected, encryption and compression will be ignored");
        ClearSignInMemory();
        return;
      }
      SfU packets = new SfU();
      if (detachedSignature) {
        LogInfo("Detached signature selected, encryption and compression will be ignored");
        CreateDetachedSignature(packets);
      } else {
        bool compressing = hvx.jR(u()) != 0;
        bool encrypting = operation == 2 || operation == 4;
        if (encrypting && hvx.jV(d()) == 0) {
          encrypting = false;
        }
        hli literal = new hli();
        TextBuffer data = new TextBuffer();
        LogInfo("Starting to build PGPLiteralDataPacket");
        ReadAll(input, data);
        if (!allowEmptyInput && data.d() <= 0) {
          throw new ComponentException(141, hvx.jS(141));
        }
        if (fileName.d() > 0) {
          literal.q(fileName.m());
        } else if (inputFile.d() > 0) {
          hvx.lk(inputFile.m(), fileName);
          literal.q(fileName.m());
        }
        literal.F(data.u(), data.d());
        LogPacket(literal);
        LogInfo("Finished building PGPLiteralDataPacket");
        TextBuffer message = new TextBuffer();
        if (signing) {
          message.p("Starting signing, signing algorithm is ");
          message.y(Py());
          LogInfo(message.m());
          // SignLiteral fills the list, beginning with the literal itself.
          packets.Clear();
          SignLiteral(literal, packets);
          LogPackets(packets);
          LogInfo("Finished signing");
        } else {
          packets.Add(literal);
        }
        if (compressing) {
          message.p("Starting to compress, compression algorithm is ");
          message.y(u());
          LogInfo(message.m());
          hDK compressed = new hDK();
          TextBuffer compressedInput = new TextBuffer();
          compressed.L(compressionLevel);
          compressed.F(hvx.jR(u()));
          // Everything gathered so far, signatures included, is serialized into one compressed
          // packet that replaces the list.
          hle.a(packets, compressedInput);
          compressed.d(compressedInput.u(), compressedInput.d());
          packets.Clear();
          packets.Add(compressed);
          LogPackets(packets);
          LogInfo("Finished compressing data");
        }
        if (encrypting) {
          message.p("Starting to encrypt, encryption algorithm is ");
          message.y(c());
          LogInfo(message.m());
          EncryptPackets(packets);
          LogPackets(packets);
          LogInfo("Finished encrypting data");
        }
      }
      LogInfo("Starting to write output");
      LogPackets(packets);
      TextBuffer result = new TextBuffer();
      hle.a(packets, result);
      packets.Clear();
      if (a()) {
        heT armor = new heT();
        CopyHeaders(armor);
        armor.n(splitHeaders);
        armor.d(detachedSignature ? 5 : 0);
        armor.s(result.u(), result.d());
        result.G();
        // result is emptied and refilled with the armored text, so the write below sends the
        // armored form in place of the binary one.
        armor.q(result);
      }
      try {
        output.SU(result.u(), 0, result.d());
      } catch (System.IO.IOException ex) {
        TextBuffer error = new TextBuffer();
        error.p("An I/O exception has occurred: ");
        error.y(ComponentException.F(ex));
        throw new ComponentException(116, error.m());
      }
      LogInfo("Finished writing output");
    }
    /// <summary>
    /// Adds each stored header to the armor unless the armor already has that name, growing the
    /// header count by one per addition. headers holds what the last decode read until Reset, so
    /// those headers can reappear in later encoded output.
    /// </summary>
    private void CopyHeaders(heT armor) {
      for (int index = 0; index < headers.Count; index++) {
        SeY header = (SeY)headers[index];
        string name = header.I();
        string value = header.V();
        if (armor.y(name) < 0) {
          int count = armor.w();
          armor.m(count + 1);
          armor.I(count, name);
          armor.F(count, value);
        }
      }
    }
    /// <summary>
    /// Keeps one hash per key in signingKeys, with null and an active flag of 0 for keys that fail
    /// X(), so position i always belongs to key i. The input is only hashed, not copied to output,
    /// and then each qualifying key signs its own hash.
    /// </summary>
    private void CreateDetachedSignature(SfU packets) {
      byte hashAlgorithm = hvx.jP(Py());
      if (!hvx.lV(hvx.s(), hashAlgorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported signing algorithm: ");
        error.y(Py());
        error.y(".");
        throw new ComponentException(126, error.m());
      }
      SfU signingKeys = keys;
      int count = 0;
      SfU hashes = new SfU();
      TextBuffer active = new TextBuffer();
      for (int index = 0; index < signingKeys.Count; index++) {
        heB key = (heB)signingKeys[index];
        if (key.X()) {
          SQS hash = hvx.X((int)hashAlgorithm);
          active.z(1);
          hashes.Add(hash);
          count++;
        } else {
          hashes.Add(null);
          active.z(0);
        }
      }
      if (count == 0) {
        throw new ComponentException(120, "A signing key was not specified.");
      }
      try {
        byte[] buffer = new byte[131072];
        bool hasData = false;
        int read;
        while ((read = input.TZ(buffer)) > 0) {
          hasData = true;
          for (int index = 0; index < hashes.Count; index++) {
            // Both tests skip the null placeholders left for keys that failed X().
            if (active.qT(index) != 0 && hashes[index] != null) {
              hvx.j((SQS)hashes[index], buffer, 0, read);
            }
          }
          MhP(read);
        }
        if (!allowEmptyInput && !hasData) {
          throw new ComponentException(141, hvx.jS(141));
        }
      } catch (System.IO.IOException ex) {
        throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
      } catch (System.Security.Cryptography.CryptographicException ex) {
        throw new ComponentException(ex);
      }
      for (int index = 0; index < signingKeys.Count; index++) {
        heB key = (heB)signingKeys[index];
        if (key.X()) {
          hlU signature = new hlU();
          key.xa(this);
          key.m((SQS)hashes[index], hashAlgorithm, signature, keySelectionMethod, forceV3Signature);
          packets.Add(signature);
        }
      }
    }
    /// <summary>
    /// Reads all input and runs it through hvx.c and hvx.lj to get the text that is signed, then
    /// signs it as a literal and keeps only the signature packets. The armor gets type 6, the
    /// original input (through hvx.p) as clear text, Py() as the Hash header and the signatures as
    /// its body.
    /// </summary>
    private void ClearSignInMemory() {
      TextBuffer data = new TextBuffer();
      TextBuffer text = new TextBuffer();
      TextBuffer normalized = new TextBuffer();
      hli literal = new hli();
      ReadAll(input, data);
      hvx.c(data.u(), data.d(), normalized);
      hvx.lj(normalized, text);
      // The empty check applies to the converted text, so input that converts to nothing is
      // refused unless allowEmptyInput is set.
      if (!allowEmptyInput && text.d() <= 0) {
        throw new ComponentException(141, hvx.jS(141));
      }
      literal.F(text.u(), text.d());
      literal.y(116);
      SfU signatures = new SfU();
      SfU packets = new SfU();
      SignLiteral(literal, packets);
      for (int index = 0; index < packets.Count; index++) {
        hDv packet = (hDv)packets[index];
        if (packet.I() == 2) {
          signatures.Add(packet);
        }
      }
      heT armor = new heT();
      TextBuffer encoded = new TextBuffer();
      TextBuffer result = new TextBuffer();
      CopyHeaders(armor);
      armor.d(6);
      hvx.p(encoded, data.u(), 0, data.d());
      armor.E(encoded.m());
      armor.H(Py());
      normalized.G();
      hle.a(signatures, normalized);
      armor.s(normalized.u(), normalized.d());
      armor.q(result);
      try {
        output.SU(result.u(), 0, result.d());
      } catch (System.IO.IOException ex) {
        TextBuffer error = new TextBuffer();
        error.p("An I/O exception has occurred: ");
        error.y(ComponentException.F(ex));
        throw new ComponentException(ex, 116, error.m());
      }
    }
    /// <summary>
    /// Surrounds the literal with one-pass and signature packets for every key that passes X(), and
    /// each key hashes the literal body from scratch. The list starts with the literal alone, and
    /// each key's pair is placed around the literal's current position.
    /// </summary>
    private void SignLiteral(hli literal, SfU packets) {
      byte hashAlgorithm = hvx.jP(Py());
      if (!hvx.lV(hvx.s(), hashAlgorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported signing algorithm: ");
        error.y(Py());
        error.y(".");
        throw new ComponentException(126, error.m());
      }
      SfU signingKeys = keys;
      int count = 0;
      packets.Add(literal);
      for (int keyIndex = 0; keyIndex < signingKeys.Count; keyIndex++) {
        heB key = (heB)signingKeys[keyIndex];
        if (!key.X()) {
          continue;
        }
        hlN onePass = new hlN();
        key.j(hashAlgorithm, onePass, keySelectionMethod);
        SQS hash = hvx.X((int)hashAlgorithm);
        try {
          hvx.m(hash, literal.q(), literal.p());
        } catch (System.Security.Cryptography.CryptographicException ex) {
          throw new ComponentException(ex);
        }
        hlU signature = new hlU();
        key.xa(this);
        key.m(hash, hashAlgorithm, signature, keySelectionMethod, forceV3Signature);
        count++;
        // The signature goes to DM at index + 1 before the one-pass packet goes to DM at index, so
        // the first call still sees the literal at index. One-pass packets met before the literal
        // get s(true).
        for (int index = 0; index < packets.Count; index++) {
          hDv packet = (hDv)packets[index];
          if (packet.I() == 4) {
            ((hlN)packet).s(true);
          } else if (packet.I() == 11) {
            packets.DM(signature, index + 1);
            packets.DM(onePass, index);
            break;
          }
        }
      }
      if (count == 0) {
        throw new ComponentException(120, "A signing key was not specified.");
      }
    }
    /// <summary>
    /// Serializes the whole list, clears it, and rebuilds it as session key packets followed by one
    /// encrypted data packet holding those bytes. The data packet is integrity-protected unless
    /// useIntegrityProtection was cleared. An algorithm id of 0 leaves the list untouched and
    /// unencrypted.
    /// </summary>
    private void EncryptPackets(SfU packets) {
      byte algorithm = hvx.jV(c());
      if (algorithm == 0) {
        return;
      }
      if (!hvx.lV(hvx.m(), algorithm)) {
        TextBuffer error = new TextBuffer();
        error.p("Unsupported symmetric algorithm: ");
        error.y(c());
        error.y(".");
        throw new ComponentException(125, error.m());
      }
      TextBuffer data = new TextBuffer();
      hle.a(packets, data);
      packets.Clear();
      hZQ sessionKey = new hZQ();
      CreateSessionKeyPackets(packets, sessionKey);
      if (useIntegrityProtection) {
        PgpIntegrityProtectedDataPacket protectedData = new PgpIntegrityProtectedDataPacket();
        protectedData.y(sessionKey.u(), sessionKey.c(), algorithm, data.u(), data.d());
        packets.Add(protectedData);
      } else {
        PgpSymmetricallyEncryptedDataPacket encryptedData = new PgpSymmetricallyEncryptedDataPacket();
        encryptedData.F(sessionKey.u(), sessionKey.c(), (int)algorithm, data.u(), data.d());
        packets.Add(encryptedData);
      }
    }
    /// <summary>
    /// When hvx.jf(k()) is false, one passphrase packet is created and it fills sessionKey;
    /// recipientKeys are then not used at all. Otherwise a session key is built for the recipients
    /// below.
    /// </summary>
    private void CreateSessionKeyPackets(SfU packets, hZQ sessionKey) {
      byte algorithm = hvx.jV(c());
      if (!hvx.jf(k())) {
        PgpSymmetricKeyEncryptedSessionKeyPacket passphrasePacket = new PgpSymmetricKeyEncryptedSessionKeyPacket();
        passphrasePacket.o(algorithm);
        passphrasePacket.I(k(), sessionKey);
        packets.Add(passphrasePacket);
      } else {
        // The key length is hvx.jQ(algorithm) / 8; for example, 256 gives 32. One public-key
        // packet is added per recipient that passes a() or X(), and no such recipient is error
        // 123.
        int keyLength = hvx.jQ(algorithm) / 8;
        sessionKey.k();
        hvx.X(sessionKey, keyLength);
        SfU recipients = recipientKeys;
        int count = 0;
        for (int index = 0; index < recipients.Count; index++) {
          heB key = (heB)recipients[index];
          if (key.a() || key.X()) {
            count++;
            PgpPublicKeyEncryptedSessionKeyPacket keyPacket = new PgpPublicKeyEncryptedSessionKeyPacket();
            keyPacket.p(algorithm);
            keyPacket.w(sessionKey.u(), sessionKey.c());
            key.c(keyPacket, keySelectionMethod);
            packets.Add(keyPacket);
          }
        }
        if (count == 0) {
          throw new ComponentException(123, "An encryption key was not specified.");
        }
      }
    }
    /// <summary>
    /// Searches signerKeys in two steps: first a key for which xn(keyId) is true and kk() is
    /// non-null, then keys whose L() passes Rq("*"), asked through t(keyId) for a match with a
    /// non-null kk(). A null result becomes status 2 in VerifySignature.
    /// </summary>
    private heB FindSignerKey(string keyId) {
      SfU candidates = signerKeys;
      for (int index = 0; index < candidates.Count; index++) {
        heB key = (heB)candidates[index];
        if (key.xn(keyId) && key.kk() != null) {
          return key;
        }
      }
      TextBuffer userId = new TextBuffer();
      for (int index = 0; index < candidates.Count; index++) {
        heB key = (heB)candidates[index];
        userId.p(key.L());
        if (userId.Rq("*")) {
          heB match = key.t(keyId);
          if (match != null && match.kk() != null) {
            return match;
          }
        }
      }
      return null;
    }
    /// <summary>
    /// The same two-step search over keys, with X() required instead of kk(). The second step runs
    /// only when allowWildcard is true, which is what separates the decryptors' two passes.
    /// </summary>
    private heB FindDecryptionKey(string keyId, bool allowWildcard) {
      SfU candidates = keys;
      for (int index = 0; index < candidates.Count; index++) {
        heB key = (heB)candidates[index];
        if (key.X() && key.xn(keyId)) {
          return key;
        }
      }
      if (!allowWildcard) {
        return null;
      }
      TextBuffer userId = new TextBuffer();
      for (int index = 0; index < candidates.Count; index++) {
        heB key = (heB)candidates[index];
        userId.p(key.L());
        if (userId.Rq("*")) {
          heB match = key.t(keyId);
          if (match != null && match.X()) {
            return match;
          }
        }
      }
      return null;
    }
    /// <summary>
    /// An empty setting reads back as pubring.kbx. SetPublicKeyringFile stores an empty value when
    /// y("pubring.gpg", value) returns 0.
    /// </summary>
    private string GetPublicKeyringFile() {
      if (publicKeyringFile.d() == 0) {
        return "pubring.kbx";
      }
      return publicKeyringFile.m();
    }
    private void SetPublicKeyringFile(string value) {
      if (y("pubring.gpg", value) == 0) {
        publicKeyringFile.G();
      } else {
        publicKeyringFile.p(value);
      }
    }
    /// <summary>
    /// Log levels: LogInfo needs 1, LogVerbose and the packet dumps need 2, and LogDebug needs 3.
    /// Packet dumps use ToString at level 3 and EJ() at level 2.
    /// </summary>
    private void LogInfo(string text) {
      if (logLevel >= 1) {
        FR(text);
      }
    }
    private void LogVerbose(string text) {
      if (logLevel >= 2) {
        FR(text);
      }
    }
    private void LogDebug(string text) {
      if (logLevel >= 3) {
        FR(text);
      }
    }
    private void LogPackets(SfU packets) {
      if (logLevel >= 2) {
        TextBuffer text = new TextBuffer();
        hDv.m(text, packets, logLevel >= 3);
        FR(text.m());
      }
    }
    private void LogPacket(hDv packet) {
      if (logLevel >= 2) {
        FR(logLevel >= 3 ? packet.ToString() : packet.EJ());
      }
    }
    /// <summary>
    /// Adds count and returns percent of totalBytes, capped at 100, or -1 when the size is unknown.
    /// 300 of 1,200 bytes gives 30000 / 1200 = 25, and 1,500 of 1,200 gives 100.
    /// </summary>
    private int UpdateProgress(long count) {
      processedBytes += count;
      int percent = -1;
      if (totalBytes > 0L) {
        percent = (int)(processedBytes * 100L / totalBytes);
        if (percent > 100) {
          percent = 100;
        }
      }
      return percent;
    }
    private void ApplyAutoSelectFlags(int flags) {
      autoSelectCompression = (flags & 1) == 1;
      autoSelectEncryption = (flags & 2) == 2;
      autoSelectSignatureHash = (flags & 4) == 4;
    }
    /// <summary>
    /// Decrypting modes 5 and 7 need messageDecrypted when requireEncryption is set (error 143).
    /// Verifying modes 6 and 7 need signatureVerified when requireSignature is set (error 142).
    /// </summary>
    private void CheckRequirements(int mode) {
      if (mode == 5 || mode == 7) {
        if (requireEncryption && !messageDecrypted) {
          throw new ComponentException(143, "The message is not encrypted.");
        }
      }
      if (mode == 6 || mode == 7) {
        if (requireSignature && !signatureVerified) {
          throw new ComponentException(142, "The message is not signed.");
        }
      }
    }
    /// <summary>
    /// Passphrase requests arrive here and go through a(), which logs them and passes the key id
    /// through hvx.k before asking the owner.
    /// </summary>
    public override void PP(string userId, string keyId, string[] passphraseHolder) {
      a(userId, keyId, passphraseHolder);
    }
    /// <summary>
    /// Supplies input while reading from the progress event. It fires a progress event with
    /// direction 1, whose handler can set the finished flag, then hands over whatever inputMessage
    /// holds and empties it. After the handler has set finished, later calls return without firing.
    /// </summary>
    public void MhY(TextBuffer buffer) {
      if (progressInputEnd) {
        return;
      }
      if (!readFromProgressEvent) {
        throw new ComponentException(508, "ReadFromProgressEvent is false, should not happen");
      }
      bool[] finished = new bool[1];
      // The one-element array lets the handler pass the end-of-input flag back to this method.
      finished[0] = progressInputEnd;
      int percent = UpdateProgress(0L);
      j(processedBytes, percent, 1, finished);
      progressInputEnd = finished[0];
      buffer.Rz(inputMessage);
      inputMessage.G();
    }
    /// <summary>
    /// Takes output while writing to the progress event. data is appended to outputMessage, and a
    /// direction-2 event fires when FireProgressIfDue allows. outputMessage is emptied only after
    /// an event has fired, so small pieces build up between events.
    /// </summary>
    public void Mhe(TextBuffer data) {
      if (!writeToProgressEvent) {
        throw new ComponentException(508, "WriteToProgressEvent is false, should not happen");
      }
      outputMessage.a(data.u(), data.d());
      bool[] finished = new bool[1];
      // An empty piece counts as the end of output, which forces the event even below the
      // threshold.
      finished[0] = data.d() <= 0;
      int percent = UpdateProgress(0L);
      if (FireProgressIfDue(outputMessage.c(), processedBytes, percent, 2, finished)) {
        outputMessage.k();
      }
    }
    /// <summary>
    /// Appends chunks of up to 128 KiB until TZ returns 0 or less; an IOException becomes error
    /// 115.
    /// </summary>
    private static void ReadAll(SfZ source, TextBuffer target) {
      int read;
      byte[] buffer = new byte[131072];
      try {
        while ((read = source.TZ(buffer)) > 0) {
          target.E(buffer, read);
        }
      } catch (System.IO.IOException ex) {
        throw new ComponentException(115, "An I/O exception has occurred: " + ComponentException.F(ex));
      }
    }
    /// <summary>
    /// Logs the request and forwards it with the key id passed through hvx.k. The answer comes back
    /// through the shared passphraseHolder array.
    /// </summary>
    public void a(string userId, string keyId, string[] passphraseHolder) {
      TextBuffer keyIdText = new TextBuffer();
      TextBuffer message = new TextBuffer();
      message.p("Trying passphrase for key(");
      message.y(userId);
      message.y(", id=");
      message.y(keyId);
      message.y(")");
      LogVerbose(message.m());
      keyIdText.p(keyId);
      hvx.k(keyIdText);
      s(userId, keyIdText.m(), passphraseHolder);
    }
    /// <summary>
    /// Recipient-info event: logged at verbose level, then forwarded with the key id passed through
    /// hvx.k.
    /// </summary>
    public void c(string keyId, string publicKeyAlgorithm) {
      TextBuffer keyIdText = new TextBuffer();
      TextBuffer message = new TextBuffer();
      message.p("Found recipient info. Key id is \"");
      message.y(keyId);
      message.y("\", public key algorithm is \"");
      message.y(publicKeyAlgorithm);
      message.y("\"");
      LogVerbose(message.m());
      keyIdText.p(keyId);
      hvx.k(keyIdText);
      at(keyIdText.m(), publicKeyAlgorithm);
    }
    public void k(string keyId, string signingAlgorithmName, string publicKeyAlgorithm) {
      TextBuffer keyIdText = new TextBuffer();
      TextBuffer message = new TextBuffer();
      message.p("Found signature info. Key id is \"");
      message.y(keyId);
      message.y("\", signing algorithm is \"");
      message.y(signingAlgorithmName);
      message.y("\", public key algorithm is \"");
      message.y(publicKeyAlgorithm);
      message.y("\"");
      LogVerbose(message.m());
      keyIdText.p(keyId);
      hvx.k(keyIdText);
      m(keyIdText.m(), signingAlgorithmName, publicKeyAlgorithm);
    }
    /// <summary>
    /// Only status 0 sets signatureVerified. Status 3 matches no case, so the log line gets no
    /// outcome text.
    /// </summary>
    public void u(string keyId, int status) {
      TextBuffer keyIdText = new TextBuffer();
      TextBuffer message = new TextBuffer();
      message.p("The signature of key(id=");
      message.y(keyId);
      message.y(") ");
      switch (status) {
      case 0:
        message.y("verification succeeded");
        signatureVerified = true;
        break;
      case 1:
        message.y("verification failed");
        break;
      case 2:
        message.y("required key could not be found");
        break;
      }
      LogVerbose(message.m());
      keyIdText.p(keyId);
      hvx.k(keyIdText);
      aa(keyIdText.m(), status);
    }
    /// <summary>
    /// Logs "Error[code]: description" at info level and fires the error event. It does not throw,
    /// so the caller carries on.
    /// </summary>
    public void V(int code, string description) {
      TextBuffer message = new TextBuffer();
      message.p("Error[");
      message.o(code);
      message.y("]: ");
      message.y(description);
      LogInfo(message.m());
      this.N(code, description);
    }
    /// <summary>
    /// Adds count to unreportedBytes and fires unless three things hold together: the total is
    /// below progressEventThreshold, percent is below 100, and finished is false. With the default
    /// threshold of 0 every call fires. With 65536, four 16384-byte chunks fire once, on the
    /// fourth, when the total reaches 65536.
    /// </summary>
    private bool FireProgressIfDue(long count, long processed, int percent, int direction, bool[] finished) {
      unreportedBytes = unreportedBytes + count;
      bool skip;
      if (unreportedBytes < progressEventThreshold && percent < 100) {
        skip = !finished[0];
      } else {
        skip = false;
      }
      if (skip) {
        return false;
      }
      j(processed, percent, direction, finished);
      unreportedBytes = 0L;
      return true;
    }
    /// <summary>
    /// Progress for the encoders and the detached paths. Counts of 0 or less are ignored; otherwise
    /// processedBytes is updated and a direction-0 event fires when due. Then interrupted is
    /// checked, and if it is set it is cleared and error 301 is thrown.
    /// </summary>
    public void MhP(long count) {
      if (count <= 0L) {
        return;
      }
      bool[] finished = new bool[1];
      int percent = UpdateProgress(count);
      FireProgressIfDue(count, processedBytes, percent, 0, finished);
      if (interrupted) {
        interrupted = false;
        throw new ComponentException(301, "Interrupted");
      }
    }
    /// <summary>
    /// This and the forwarding methods after it pass each event to the owner's hiQ counterpart, and
    /// do nothing when the owner is not an hiQ.
    /// </summary>
    public override void N(int code, string description) {
      if (events != null) {
        events.N(code, description);
      }
    }
    public void s(string userId, string keyId, string[] passphraseHolder) {
      if (events != null) {
        events.fQ(userId, keyId, passphraseHolder);
      }
    }
    public void at(string keyId, string publicKeyAlgorithm) {
      if (events != null) {
        events.Wi(keyId, publicKeyAlgorithm);
      }
    }
    public void m(string keyId, string signingAlgorithmName, string publicKeyAlgorithm) {
      if (events != null) {
        events.fM(keyId, signingAlgorithmName, publicKeyAlgorithm);
      }
    }
    public void aa(string keyId, int status) {
      if (events != null) {
        events.WN(keyId, status);
      }
    }
    public void FR(string text) {
      if (events != null) {
        events.MNY(text);
      }
    }
    public void j(long processed, int percent, int direction, bool[] finished) {
      if (events != null) {
        events.SC(processed, percent, direction, finished);
      }
    }
  }
}
