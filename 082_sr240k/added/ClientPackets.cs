using System;
using System.Security.Cryptography;
using System.Text;

namespace sr240k {
  /// <summary>The server's greeting (initial handshake packet).</summary>
  internal sealed class ServerGreeting {
    internal int threadId;
    internal int capabilities;
    internal string version;
    internal int charset;
    internal string plugin;
    internal byte[] scramble;

    /// <summary>The connection (thread) id the server gave.</summary>
    public int d() { return threadId; }
    /// <summary>The server's capability flags.</summary>
    public int Y() { return capabilities; }
    public string f() { return version; }
    /// <summary>The server's default collation number.</summary>
    public int x() { return charset; }
    /// <summary>The authentication plugin the server proposes.</summary>
    public string i() { return plugin; }
    /// <summary>The 20-byte challenge (both parts of the auth plugin data).</summary>
    public byte[] u() { return scramble; }
  }

  /// <summary>Building the client's packets and answering the server's challenges.</summary>
  internal static partial class ClientPackets {
    private const int ConnectWithDb = 8;
    private const int SecureConnection = 32768;
    private const int PluginAuth = 524288;
    private const int ConnectAttrs = 1048576;

    /// <summary>Reads the greeting (header included) into greeting.</summary>
    public static void i(byte[] packet, int length, ServerGreeting greeting) {
      int p = 5;
      int end = Array.IndexOf(packet, (byte)0, p);
      greeting.version = Encoding.ASCII.GetString(packet, p, end - p);
      p = end + 1;
      greeting.threadId = ByteInput.x(packet, p);
      p += 4;
      byte[] part1 = new byte[8];
      Array.Copy(packet, p, part1, 0, 8);
      p += 9;
      int caps = ByteInput.S(packet, p);
      p += 2;
      byte[] part2 = new byte[0];
      if (p < length) {
        greeting.charset = ByteInput.M(packet, p);
        p += 3;
        caps |= ByteInput.S(packet, p) << 16;
        p += 2;
        int dataLength = ByteInput.M(packet, p);
        p += 11;
        if ((caps & SecureConnection) != 0) {
          int n = Math.Max(13, dataLength - 8);
          n = Math.Min(n, length - p);
          part2 = new byte[n > 0 && packet[p + n - 1] == 0 ? n - 1 : n];
          Array.Copy(packet, p, part2, 0, part2.Length);
          p += n;
        }
        if ((caps & PluginAuth) != 0 && p < length) {
          end = Array.IndexOf(packet, (byte)0, p, length - p);
          if (end < 0) end = length;
          greeting.plugin = Encoding.ASCII.GetString(packet, p, end - p);
        }
      }
      greeting.capabilities = caps;
      greeting.scramble = new byte[part1.Length + part2.Length];
      Array.Copy(part1, greeting.scramble, 8);
      Array.Copy(part2, 0, greeting.scramble, 8, part2.Length);
      if (greeting.plugin == null) greeting.plugin = "mysql_native_password";
    }

    /// <summary>The request to switch to TLS, sent before the handshake response.</summary>
    public static void t(int clientCapabilities, int maxPacketSize, PacketWriter packet) {
      packet.u(clientCapabilities);
      packet.u(maxPacketSize);
      packet.b(255);
      packet.C(new byte[23]);
    }

    /// <summary>
    /// The handshake response: capabilities, packet size, character set, user, the answer to
    /// the challenge for the proposed plugin, database, plugin name and connection attributes
    /// (name, value pairs).
    /// </summary>
    public static void C(string plugin, byte[] scramble, int scrambleLength, int serverCapabilities, int clientCapabilities, int maxPacketSize, string user, string password, string database, int collation, ServerCharacterSet charset, OtW<string> attributes, PacketWriter packet) {
      int caps = clientCapabilities;
      if (Wr.ri(database)) caps &= ~ConnectWithDb;
      if (attributes != null && (serverCapabilities & ConnectAttrs) != 0) caps |= ConnectAttrs;
      packet.u(caps);
      packet.u(maxPacketSize);
      packet.b(collation);
      packet.C(new byte[23]);
      packet.K(user ?? "", charset);
      byte[] challenge = new byte[Math.Min(scrambleLength, scramble.Length)];
      Array.Copy(scramble, challenge, challenge.Length);
      byte[] answer;
      if (Wr.Ol(plugin, "caching_sha2_password")) answer = t(challenge, password);
      else if (Wr.Ol(plugin, "mysql_clear_password")) answer = Wr.Uq(password ?? "", "UTF-8");
      else answer = x(challenge, password);
      packet.b(answer.Length);
      packet.C(answer);
      if ((caps & ConnectWithDb) != 0) packet.K(database, charset);
      if ((caps & PluginAuth) != 0) packet.K(plugin ?? "mysql_native_password", null);
      if ((caps & ConnectAttrs) != 0) {
        PacketWriter pairs = new PacketWriter();
        for (int k = 0; k + 1 < attributes.AI(); k += 2) {
          pairs.i(attributes.EF(k), charset);
          pairs.i(attributes.EF(k + 1), charset);
        }
        byte[] bytes = pairs.t();
        packet.f(bytes.Length);
        packet.C(bytes);
      }
    }

    /// <summary>COM_QUIT.</summary>
    public static void C(PacketWriter packet) {
      packet.b(1);
    }

    /// <summary>mysql_native_password: SHA1(password) xor SHA1(challenge + SHA1(SHA1(password))); empty for no password.</summary>
    public static byte[] x(byte[] scramble, string secret) {
      if (Wr.ri(secret)) return new byte[0];
      using (SHA1 sha = SHA1.Create()) {
        byte[] stage1 = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
        byte[] stage2 = sha.ComputeHash(stage1);
        byte[] seed = new byte[Math.Min(20, scramble.Length) + stage2.Length];
        Array.Copy(scramble, seed, seed.Length - stage2.Length);
        Array.Copy(stage2, 0, seed, seed.Length - stage2.Length, stage2.Length);
        byte[] mix = sha.ComputeHash(seed);
        for (int k = 0; k < stage1.Length; k++) stage1[k] ^= mix[k];
        return stage1;
      }
    }

    /// <summary>caching_sha2_password: SHA256(password) xor SHA256(SHA256(SHA256(password)) + challenge).</summary>
    public static byte[] t(byte[] scramble, string secret) {
      if (Wr.ri(secret)) return new byte[0];
      using (SHA256 sha = SHA256.Create()) {
        byte[] stage1 = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
        byte[] stage2 = sha.ComputeHash(stage1);
        byte[] seed = new byte[stage2.Length + scramble.Length];
        Array.Copy(stage2, seed, stage2.Length);
        Array.Copy(scramble, 0, seed, stage2.Length, scramble.Length);
        byte[] mix = sha.ComputeHash(seed);
        for (int k = 0; k < stage1.Length; k++) stage1[k] ^= mix[k];
        return stage1;
      }
    }

    /// <summary>
    /// mysql_old_password (the pre-4.1 scheme): eight characters derived from the 8-byte
    /// challenge and the password's 323 hash.
    /// </summary>
    public static byte[] M(byte[] scramble, string secret) {
      if (Wr.ri(secret)) return new byte[0];
      long[] pw = Hash323(Encoding.UTF8.GetBytes(secret));
      long[] msg = Hash323(scramble);
      const long max = 0x3FFFFFFFL;
      long seed1 = (pw[0] ^ msg[0]) % max;
      long seed2 = (pw[1] ^ msg[1]) % max;
      byte[] result = new byte[scramble.Length];
      for (int k = 0; k < result.Length; k++) {
        seed1 = (seed1 * 3 + seed2) % max;
        seed2 = (seed1 + seed2 + 33) % max;
        result[k] = (byte)(Math.Floor((double)seed1 / max * 31) + 64);
      }
      seed1 = (seed1 * 3 + seed2) % max;
      byte extra = (byte)Math.Floor((double)seed1 / max * 31);
      for (int k = 0; k < result.Length; k++) result[k] ^= extra;
      return result;
    }

    private static long[] Hash323(byte[] data) {
      long nr = 1345345333L, add = 7, nr2 = 0x12345671L;
      foreach (byte b in data) {
        if (b == ' ' || b == '\t') continue;
        nr ^= (((nr & 63) + add) * b) + (nr << 8);
        nr &= 0xFFFFFFFFL;
        nr2 += (nr2 << 8) ^ nr;
        nr2 &= 0xFFFFFFFFL;
        add += b;
      }
      return new long[] { nr & 0x7FFFFFFFL, nr2 & 0x7FFFFFFFL };
    }

    /// <summary>
    /// The password for the server's RSA key (sha256/caching_sha2 without TLS): the password
    /// with a closing zero, xor the challenge, encrypted with RSA-OAEP under the PEM public key.
    /// </summary>
    public static byte[] w(byte[] password, byte[] scramble, byte[] publicKey) {
      byte[] plain = new byte[password.Length + 1];
      Array.Copy(password, plain, password.Length);
      for (int k = 0; k < plain.Length; k++) plain[k] ^= scramble[k % scramble.Length];
      string pem = Encoding.ASCII.GetString(publicKey);
      int start = pem.IndexOf("-----", pem.IndexOf("-----BEGIN") + 10) + 5;
      int end = pem.IndexOf("-----END");
      byte[] der = Convert.FromBase64String(pem.Substring(start, end - start).Replace("\r", "").Replace("\n", "").Trim());
      using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider()) {
        rsa.ImportParameters(PublicKey(der));
        return rsa.Encrypt(plain, true);
      }
    }

    /// <summary>Modulus and exponent out of a DER SubjectPublicKeyInfo (or a bare RSAPublicKey).</summary>
    private static RSAParameters PublicKey(byte[] der) {
      int p = 0;
      Expect(der, ref p, 0x30);
      if (der[p] == 0x30) {
        // SubjectPublicKeyInfo: skip the algorithm, open the bit string's RSAPublicKey.
        p += Expect(der, ref p, 0x30);
        Expect(der, ref p, 0x03);
        p++;
        Expect(der, ref p, 0x30);
      }
      byte[] modulus = Integer(der, ref p);
      byte[] exponent = Integer(der, ref p);
      return new RSAParameters { Modulus = modulus, Exponent = exponent };
    }

    private static int Expect(byte[] der, ref int p, byte tag) {
      if (der[p] != tag) throw new CryptographicException("The server's public key is not in the expected form.");
      p++;
      return ReadLength(der, ref p);
    }

    private static int ReadLength(byte[] der, ref int p) {
      int n = der[p++];
      if (n < 0x80) return n;
      int count = n & 0x7F, value = 0;
      for (int k = 0; k < count; k++) value = value << 8 | der[p++];
      return value;
    }

    private static byte[] Integer(byte[] der, ref int p) {
      int n = Expect(der, ref p, 0x02);
      int skip = 0;
      while (skip < n - 1 && der[p + skip] == 0) skip++;
      byte[] value = new byte[n - skip];
      Array.Copy(der, p + skip, value, 0, value.Length);
      p += n;
      return value;
    }

    /// <summary>
    /// Size, precision and scale of a declared routine parameter from the length, precision
    /// and scale it was declared with (as text; null when not declared): size is the length
    /// (else the precision), precision the precision (else the length), -1 when neither is
    /// given; scale 0 when not given.
    /// </summary>
    public static int[] t(string typeName, string length, string precision, string scale) {
      int l = Wr.OP(length, -1);
      int p = Wr.OP(precision, -1);
      return new int[] { l >= 0 ? l : p, p >= 0 ? p : l, Wr.OP(scale, 0) };
    }

    /// <summary>Quotes a database name for USE: in backquotes, a backquote doubled.</summary>
    public static void t(qZV name) {
      name.d("`" + name.C().Replace("`", "``") + "`");
    }
  }

  /// <summary>An error packet: t the code, O the SQL state, d the message, n both.</summary>
  internal sealed class VPc {
    internal int code;
    internal string state;
    internal string message;

    public int t() { return code; }
    public string O() { return state; }
    public string d() { return message; }
    public string n() { return "[" + code + "] " + message; }
  }

  internal static partial class ServerPackets {
    /// <summary>The sequence number of a packet.</summary>
    public static int Y(byte[] packet) {
      return packet[3];
    }

    /// <summary>The first byte after the header: 0 OK, 255 error, 254 end or switch, 1 more data.</summary>
    public static int S(byte[] packet) {
      return packet.Length > 4 ? packet[4] : -1;
    }

    /// <summary>Reads an error packet (header included).</summary>
    public static VPc O(VSP packet, int serverCapabilities, Encoding encoding) {
      VPc error = new VPc();
      packet.Is(5);
      byte[] two = packet.IX(2);
      error.code = ByteInput.S(two, 0);
      byte[] rest = packet.IX(packet.sD());
      int p = 0;
      if (rest.Length > 0 && rest[0] == (byte)'#' && rest.Length >= 6) {
        error.state = Encoding.ASCII.GetString(rest, 1, 5);
        p = 6;
      }
      error.message = encoding.GetString(rest, p, rest.Length - p);
      return error;
    }

    /// <summary>Reads text up to a closing zero (or the end of the packet).</summary>
    public static string L(VSP packet, Encoding encoding, int terminated) {
      System.IO.MemoryStream bytes = new System.IO.MemoryStream();
      int b;
      while ((b = packet.Ik()) > 0) bytes.WriteByte((byte)b);
      return encoding.GetString(bytes.ToArray());
    }
  }
}
