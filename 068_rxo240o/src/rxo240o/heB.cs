/*
 * Holds one public and one secret hDB and loads them by building an hlJ keyring from files or byte
 * arrays, searching it by user and copying the matching heB's keys into this instance. Getters
 * pick a key through SelectKey and return an empty string or 0 when no key is present. Operations
 * that need key material first call PrepareKeys and check for a secret or public key. They get the
 * passphrase from w, which may let a PassphraseCallback replace it. The secret key can instead
 * come lazily from a GPG2 path: kC starts that load the first time the secret key is read.
 */
namespace rxo240o {
  internal sealed class heB : NxT {
    /// <summary>
    /// Either key may be null. kL reports empty only when kC and publicKey are both null.
    /// </summary>
    private hDB publicKey;
    private hDB secretKey;
    /// <summary>
    /// Replaced by kv on every load. While it is null, s, a and xG throw 508 and t returns null.
    /// </summary>
    private hlJ keyring;
    private hDQ listener;
    private PassphraseCallback passphraseHandler;
    /// <summary>
    /// 0 means no GPG2 path, 1 means a path was set by m but not yet tried, 2 means a secret key
    /// was built, 4 means hvx.jD returned false, and 8 means the attempt threw. Only state 1 starts
    /// a load, so each path is tried at most once.
    /// </summary>
    private int gpg2State;
    /// <summary>
    /// The stored passphrase returned by k. w either passes it on as it is or offers it to
    /// passphraseHandler, which can replace it.
    /// </summary>
    private TextBuffer passphrase = new TextBuffer();
    private TextBuffer userId = new TextBuffer();
    private TextBuffer description = new TextBuffer();
    private TextBuffer gpg2KeyPath = new TextBuffer();

    /// <summary>
    /// Nothing is loaded, so kL is true and the getters return their empty values.
    /// </summary>
    public heB() {
      publicKey = null;
      secretKey = null;
      keyring = null;
      listener = null;
      passphraseHandler = null;
      gpg2State = 0;
    }

    /// <summary>
    /// "*" is the same value UserFor passes for any selector other than 99.
    /// </summary>
    public heB(string keyringPath) : this(keyringPath, "*") {
    }

    public heB(string keyringPath, string user) {
      H(keyringPath, (string) null, (string) null, user);
    }

    /// <summary>
    /// A null array is passed on with length 0 instead of being dereferenced.
    /// </summary>
    public heB(byte[] publicData, byte[] secretData, string user) {
      w(publicData, publicData == null ? 0 : publicData.Length, secretData, secretData == null ? 0 : secretData.Length, user);
    }

    /// <summary>
    /// The keyring is rebuilt before loading, so keys from an earlier load never leak into the
    /// search. If no key matches the user, ComponentException 114 is thrown and the current keys are left
    /// unchanged.
    /// </summary>
    public void H(string keyringPath, string publicFile, string secretFile, string user) {
      // userId is set before the search, so L returns the requested user even when the lookup then
      // throws.
      userId.p(user);
      // kv must run before s, because s throws 508 while keyring is null.
      kv();
      s(keyringPath, publicFile, secretFile);
      heB found = xG(user);
      bool exists = !(found == null);
      if (!exists) {
        throw new ComponentException(114, hvx.jS(114));
      }
      // Only the keys and the GPG2 state and path are copied. This instance's passphrase, listener
      // and handler stay as they were.
      CopyFrom(found);
    }

    /// <summary>
    /// Runs the same sequence as H(string, ...) over in-memory data. Each length is passed
    /// separately from its array.
    /// </summary>
    public void w(byte[] publicData, int publicLength, byte[] secretData, int secretLength, string user) {
      userId.p(user);
      kv();
      a(publicData, publicLength, secretData, secretLength);
      heB found = xG(user);
      bool exists = !(found == null);
      if (!exists) {
        throw new ComponentException(114, hvx.jS(114));
      }
      CopyFrom(found);
    }

    public string L() {
      string user = userId.m();
      return user;
    }

    /// <summary>
    /// Does nothing when no key is present. Otherwise the text key.E produces for the
    /// secret-preferred key goes through hvx.k and is then written into target.
    /// </summary>
    public void H(TextBuffer target) {
      bool empty = kL();
      if (empty) {
        return;
      }
      TextBuffer keyId = new TextBuffer();
      hDB key = SelectKey(true);
      key.E(keyId, true);
      hvx.k(keyId);
      target.y(keyId.m(), keyId.d());
    }

    public string k() {
      string value = passphrase.m();
      return value;
    }

    public void a(string value) {
      passphrase.p(value);
    }

    /// <summary>
    /// Like n, E, u, G, I, c and p, this getter checks kL first and returns a neutral value, so
    /// SelectKey's 508 cannot be reached from it.
    /// </summary>
    public string q() {
      bool empty = kL();
      string result;
      if (empty) {
        result = "";
      } else {
        hDB key = SelectKey(true);
        result = key.V();
      }
      return result;
    }

    public int n() {
      bool empty = kL();
      int result;
      if (empty) {
        result = 0;
      } else {
        hDB key = SelectKey(true);
        result = key.b();
      }
      return result;
    }

    /// <summary>
    /// Goes through kC, so asking whether a secret key exists can start a pending GPG2 load.
    /// </summary>
    public bool X() {
      bool hasSecret = !(kC() == null);
      return hasSecret;
    }

    public bool a() {
      bool hasPublic = !(publicKey == null);
      return hasPublic;
    }

    public int E() {
      bool empty = kL();
      int result;
      if (empty) {
        result = 0;
      } else {
        hDB key = SelectKey(true);
        result = key.a(false);
      }
      return result;
    }

    public int u() {
      bool empty = kL();
      int result;
      if (empty) {
        result = 0;
      } else {
        hDB key = SelectKey(false);
        result = key.t();
      }
      return result;
    }

    public void p(TextBuffer target) {
      bool empty = kL();
      if (empty) {
        return;
      }
      hDB key = SelectKey(true);
      key.w(target);
    }

    /// <summary>
    /// With a listener set, the user goes to listener.MhJ and nothing local changes. Otherwise, if
    /// a keyring was loaded, the call re-selects among the keys already read without reading them
    /// again. With neither, nothing happens.
    /// </summary>
    public void n(string user) {
      bool hasListener = listener != null;
      if (hasListener) {
        listener.MhJ(user);
      } else {
        hasListener = keyring != null;
        if (hasListener) {
          userId.p(user);
          heB found = xG(user);
          hasListener = !(found == null);
          if (!hasListener) {
            throw new ComponentException(114, hvx.jS(114));
          }
          CopyFrom(found);
        }
      }
    }

    /// <summary>
    /// y, q and k have no empty check, so with no keys loaded SelectKey throws 508.
    /// </summary>
    public void y(TextBuffer target) {
      hDB key = SelectKey(true);
      key.V(target);
    }

    public void q(TextBuffer target) {
      hDB key = SelectKey(true);
      key.b(target);
    }

    public void k(TextBuffer target) {
      hDB key = SelectKey(true);
      key.t(target);
    }

    public string j() {
      TextBuffer buffer = new TextBuffer();
      G(buffer);
      string result = buffer.m();
      return result;
    }

    public void G(TextBuffer target) {
      bool empty = kL();
      if (empty) {
        return;
      }
      hDB key = SelectKey(false);
      key.s(target);
    }

    public int I() {
      bool empty = kL();
      int result;
      if (empty) {
        result = 0;
      } else {
        hDB key = SelectKey(false);
        result = key.o();
      }
      return result;
    }

    public string s() {
      TextBuffer buffer = new TextBuffer();
      c(buffer);
      string result = buffer.m();
      return result;
    }

    public void c(TextBuffer target) {
      bool empty = kL();
      if (empty) {
        return;
      }
      hDB key = SelectKey(false);
      key.o(target);
    }

    public bool kL() {
      bool empty = kC() == null && publicKey == null;
      return empty;
    }

    /// <summary>
    /// Throws 114 without a secret key. The user passed on comes from UserFor(selector).
    /// </summary>
    public void j(byte algorithm, hlN output, int selector) {
      PrepareKeys();
      bool hasSecret = X();
      if (!hasSecret) {
        throw new ComponentException(114, "The secret key is not available in the current key.");
      }
      kC().y(algorithm, output, UserFor(selector), selector);
    }

    /// <summary>
    /// Null data returns quietly, but only after PrepareKeys has run. A missing secret key throws
    /// 114. The passphrase is settled by w before the secret key's n call.
    /// </summary>
    public void m(SQS data, byte algorithm, hlU output, int selector, bool option) {
      PrepareKeys();
      bool hasData = !(data == null);
      if (!hasData) {
        return;
      }
      bool hasSecret = X();
      if (!hasSecret) {
        throw new ComponentException(114, "The secret key is not available in the current key.");
      }
      TextBuffer currentPassphrase = new TextBuffer();
      w(currentPassphrase);
      kC().n(data, algorithm, currentPassphrase.m(), output, UserFor(selector), selector, option);
    }

    /// <summary>
    /// Returns false for null input or data. Either key is enough, because kk derives publicKey
    /// from the secret key when only that exists.
    /// </summary>
    public bool p(hlU input, string text, SQS data) {
      PrepareKeys();
      bool result;
      bool hasInput = input != null && data != null;
      if (!hasInput) {
        result = false;
      } else {
        bool hasKey = a() || X();
        if (!hasKey) {
          throw new ComponentException(114, "The public key is not available in the current key.");
        }
        result = kk().d(input, text, data);
      }
      return result;
    }

    /// <summary>
    /// Unlike xG, returns null instead of throwing when no keyring has been loaded.
    /// </summary>
    internal heB t(string user) {
      bool noKeyring = keyring == null;
      heB found;
      if (noKeyring) {
        found = null;
      } else {
        found = xG(user);
      }
      return found;
    }

    /// <summary>
    /// Follows the same order as m: a null packet returns, a missing secret key throws 114, and the
    /// packet goes to the secret key with the passphrase settled by w.
    /// </summary>
    internal void E(PgpPublicKeyEncryptedSessionKeyPacket packet) {
      PrepareKeys();
      bool hasPacket = !(packet == null);
      if (!hasPacket) {
        return;
      }
      bool hasSecret = X();
      if (!hasSecret) {
        throw new ComponentException(114, "The secret key is not available in the current key.");
      }
      TextBuffer currentPassphrase = new TextBuffer();
      w(currentPassphrase);
      kC().G(packet, currentPassphrase.m());
    }

    /// <summary>
    /// Needs only the public side. kk supplies it from the secret key when publicKey is null.
    /// </summary>
    internal void c(PgpPublicKeyEncryptedSessionKeyPacket packet, int selector) {
      PrepareKeys();
      bool hasPacket = !(packet == null);
      if (!hasPacket) {
        return;
      }
      bool hasKey = a() || X();
      if (!hasKey) {
        throw new ComponentException(114, "The public key is not available in the current key.");
      }
      kk().p(packet, UserFor(selector), selector);
    }

    /// <summary>
    /// Expects a secret key; every caller here checks X first. With a handler, the stored
    /// passphrase goes into a one-element array that PP may overwrite, and element 0 is then given
    /// to the secret key and to result. The passphrase field is not updated, so the handler is
    /// asked again on the next call.
    /// </summary>
    internal void w(TextBuffer result) {
      PrepareKeys();
      bool noHandler = passphraseHandler == null;
      if (!noHandler) {
        result.p(k());
        string[] passphrases = new string[] {
          result.m()
        };
        TextBuffer userText = new TextBuffer();
        TextBuffer keyIdText = new TextBuffer();
        p(userText);
        H(keyIdText);
        passphraseHandler.PP(userText.m(), keyIdText.m(), passphrases);
        kC().p(passphrases[0]);
        result.p(passphrases[0]);
      } else {
        kC().p(k());
        result.p(k());
      }
    }

    /// <summary>
    /// When publicKey is null and a secret key exists, a new hDB is created and handed to the
    /// secret key's d call, and later calls reuse it. Returns null when neither key exists.
    /// </summary>
    internal hDB kk() {
      bool skip = publicKey != null || !X();
      if (!skip) {
        publicKey = new hDB();
        kC().d(publicKey);
      }
      hDB key = publicKey;
      return key;
    }

    internal void u(hDB key) {
      publicKey = key;
    }

    /// <summary>
    /// When gpg2KeyPath.d() is above 0 the state becomes 1, arming the load. Otherwise it becomes
    /// 0, which also drops an attempt not yet made.
    /// </summary>
    internal void m(string path) {
      gpg2KeyPath.p(path);
      bool empty = gpg2KeyPath.d() <= 0;
      if (!empty) {
        gpg2State = 1;
      } else {
        gpg2State = 0;
      }
    }

    /// <summary>
    /// Reads of the secret key outside the two direct uses in xp, xn, CopyFrom and d go through
    /// here, so the GPG2 load happens on first use.
    /// </summary>
    internal hDB kC() {
      LoadGpg2SecretKey();
      hDB key = secretKey;
      return key;
    }

    internal void z(hDB key) {
      secretKey = key;
    }

    internal void xH(hDQ value) {
      listener = value;
    }

    internal void xa(PassphraseCallback value) {
      passphraseHandler = value;
    }

    /// <summary>
    /// Checks the secret key first, then the public key. Returns false when both are null; xn
    /// follows the same order with E.
    /// </summary>
    internal bool xp(string value) {
      bool secretMatches = secretKey != null && secretKey.X(value);
      bool result;
      if (secretMatches) {
        result = true;
      } else {
        bool publicMatches = publicKey != null && publicKey.X(value);
        if (publicMatches) {
          result = true;
        }
        else {
          result = false;
        }
      }
      return result;
    }

    internal bool xn(string value) {
      bool secretMatches = secretKey != null && secretKey.E(value);
      bool result;
      if (secretMatches) {
        result = true;
      } else {
        bool publicMatches = publicKey != null && publicKey.E(value);
        if (publicMatches) {
          result = true;
        }
        else {
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Falls back to whichever key exists. ComponentException 508 is thrown only when both keys are null.
    /// </summary>
    private hDB SelectKey(bool preferSecret) {
      // Example: with preferSecret false and both keys present, the result is publicKey. With only
      // secretKey present, it is still secretKey.
      bool useSecret = preferSecret && secretKey != null;
      hDB key;
      if (useSecret) {
        key = secretKey;
      } else {
        bool hasPublic = publicKey != null;
        if (hasPublic) {
          key = publicKey;
        } else {
          bool hasSecret = secretKey != null;
          if (hasSecret) {
            key = secretKey;
          }
          else {
            throw new ComponentException(508, "No PGPKey.");
          }
        }
      }
      return key;
    }

    /// <summary>
    /// Example: selector 99 gives L(), the user stored by the last load or n call. A selector of 0
    /// or any other value gives "*".
    /// </summary>
    private string UserFor(int selector) {
      bool anyUser = selector != 99;
      string user;
      if (anyUser) {
        user = "*";
      } else {
        user = L();
      }
      return user;
    }

    private void CopyFrom(heB other) {
      z(other.secretKey);
      u(other.publicKey);
      gpg2State = other.gpg2State;
      // The path is copied along with the state, so a state of 1 carried over can still load from
      // it.
      gpg2KeyPath.Rz(other.gpg2KeyPath);
    }

    /// <summary>
    /// Runs first in j, m, p, E, c and w. Each key that is present gets its d call, and null keys
    /// are skipped.
    /// </summary>
    private void PrepareKeys() {
      bool present = publicKey != null;
      if (present) {
        publicKey.d();
      }
      present = secretKey != null;
      if (present) {
        secretKey.d();
      }
    }

    private void LoadGpg2SecretKey() {
      bool pending = gpg2State == 1;
      if (!pending) {
        return;
      }
      TextBuffer keyFile = new TextBuffer();
      try {
        publicKey.I(gpg2KeyPath.m(), keyFile);
        bool found = hvx.jD(keyFile.m());
        if (found) {
          secretKey = new hDB();
          secretKey.L(publicKey, keyFile.m(), gpg2KeyPath.m());
          gpg2State = 2;
        } else {
          gpg2State = 4;
        }
      }
      catch (ComponentException error) {
        bool hasListener = listener != null;
        if (hasListener) {
          TextBuffer message = new TextBuffer();
          message.p("Failed to load GPG2 private key \"");
          message.y(keyFile.m());
          message.y("\". Error: ");
          message.y(ComponentException.F(error));
          listener.N(117, message.m());
        }
        gpg2State = 8;
      }
    }

    /// <summary>
    /// The new keyring gets the listener set at this moment. A listener set later through xH does
    /// not reach a keyring that already exists.
    /// </summary>
    internal void kv() {
      keyring = new hlJ();
      keyring.c(listener);
    }

    internal void s(string keyringPath, string publicFile, string secretFile) {
      bool hasKeyring = !(keyring == null);
      if (!hasKeyring) {
        throw new ComponentException(508, "keyring is null.");
      }
      keyring.F(keyringPath, publicFile, secretFile);
    }

    internal void a(byte[] publicData, int publicLength, byte[] secretData, int secretLength) {
      bool hasKeyring = !(keyring == null);
      if (!hasKeyring) {
        throw new ComponentException(508, "keyring is null.");
      }
      keyring.F(publicData, publicLength, secretData, secretLength);
    }

    /// <summary>
    /// Returns whatever keyring.F yields for the user. The callers here treat null as no match.
    /// </summary>
    internal heB xG(string user) {
      bool hasKeyring = !(keyring == null);
      if (!hasKeyring) {
        throw new ComponentException(508, "keyring is null.");
      }
      heB found = keyring.F(user);
      return found;
    }

    /// <summary>
    /// Writes the key id line, then the secret section, then the public section. Each section is
    /// either rendered through hDB.I and hDv.m or replaced by a "No ... Key" line, and a false flag
    /// omits that section entirely. Lines end in CRLF.
    /// </summary>
    public string d(bool verbose, bool includePublic, bool includeSecret) {
      description.G();
      description.y("[KeyId: ");
      H(description);
      description.y("]\r\n");
      bool skipSecret = !includeSecret;
      if (!skipSecret) {
        bool hasSecret = secretKey != null;
        if (hasSecret) {
          description.y(">Secret Key:\r\n");
          SfU secretDetails = new SfU();
          hDB.I(secretKey, false, secretDetails);
          hDv.m(description, secretDetails, verbose);
        } else {
          description.y(">No Secret Key\r\n");
        }
      }
      bool skipPublic = !includePublic;
      if (!skipPublic) {
        bool hasPublic = publicKey != null && includePublic;
        if (hasPublic) {
          description.y(">Public Key:\r\n");
          SfU publicDetails = new SfU();
          hDB.I(publicKey, false, publicDetails);
          hDv.m(description, publicDetails, verbose);
        } else {
          description.y(">No Public Key\r\n");
        }
      }
      string text = description.m();
      return text;
    }

    /// <summary>
    /// Verbose output with both sections included.
    /// </summary>
    public override string ToString() {
      string text = d(true, true, true);
      return text;
    }
  }
}
