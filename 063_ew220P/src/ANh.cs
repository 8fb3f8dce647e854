using System.Security.Cryptography;

namespace ew220P
{
  /// <summary>
  /// Legal sizes allow 128-bit blocks and keys of 128, 192 or 256 bits in steps of 64.
  /// </summary>
  internal class ANh : ANq
  {
    /// <summary>
    /// Initializes a new instance with 128-bit blocks, 256-bit keys, CBC mode and no padding.
    /// </summary>
    public ANh() : base()
    {
      LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 64) };
      LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
      BlockSizeValue = 128;
      FeedbackSizeValue = 128;
      KeySizeValue = 256;
      ModeValue = CipherMode.CBC;
      PaddingValue = PaddingMode.None;
    }

    /// <summary>
    /// Generates a random Key (Key property) to use for the symmetric algorithm.
    /// </summary>
    public override void GenerateKey()
    {
      // KeySizeValue is in bits, so 256 bits becomes 32 random bytes.
      KF(AAt.PP(KeySizeValue / 8));
    }

    /// <summary>
    /// Generates a random initialization vector (IV property) to use for the symmetric algorithm.
    /// </summary>
    public override void GenerateIV()
    {
      // With 128-bit blocks the IV is 16 random bytes.
      Kx(AAt.PP(BlockSizeValue / 8));
    }

    /// <summary>
    /// Creates a symmetric decryptor object with the specified key and initialization vector (IV).
    /// </summary>
    public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
    {
      ICryptoTransform transform;
      var notCounterMode = !(ModeValue == CounterMode);

      // Counter mode uses AAO and ignores the IV, padding and feedback size; every other mode goes
      // to ANd.
      if (!notCounterMode)
      {
        transform = new AAO(key, false);
      }
      else
      {
        transform = new ANd(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
      }

      return transform;
    }

    /// <summary>
    /// Creates a symmetric encryptor object with the specified key and initialization vector (IV).
    /// </summary>
    public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
    {
      ICryptoTransform transform;
      var notCounterMode = !(ModeValue == CounterMode);

      // Encryption mirrors CreateDecryptor: counter mode uses AAO with the encrypt flag set, and
      // every other mode uses ANt.
      if (!notCounterMode)
      {
        transform = new AAO(key, true);
      }
      else
      {
        transform = new ANt(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
      }

      return transform;
    }
  }
}
