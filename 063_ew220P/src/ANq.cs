using System.Security.Cryptography;

namespace ew220P
{
  /// <summary>
  /// Base for the provider's block cipher, exposing the inherited SymmetricAlgorithm properties
  /// through virtual methods and letting Mode hold values outside the named CipherMode set.
  /// </summary>
  internal abstract class ANq : SymmetricAlgorithm
  {
    /// <summary>
    /// A cipher mode outside the named CipherMode values that the algorithm accepts.
    /// </summary>
    internal const CipherMode ExtendedMode = (CipherMode)6;

    /// <summary>
    /// The counter cipher mode, which is not among the named CipherMode values.
    /// </summary>
    internal const CipherMode CounterMode = (CipherMode)7;

    /// <summary>
    /// Returns the inherited KeySize, in bits.
    /// </summary>
    public virtual int a()
    {
      int keySize = KeySize;
      return keySize;
    }

    /// <summary>
    /// Sets the size, in bits, of the secret key, delegating to the Base class
    /// </summary>
    public virtual void Q(int value)
    {
      KeySize = value;
    }

    /// <summary>
    /// Gets the block size, in bits, of the cryptographic operation, delegating to the Base class
    /// </summary>
    public virtual int t()
    {
      int blockSize = BlockSize;
      return blockSize;
    }

    /// <summary>
    /// Sets the block size, in bits, of the cryptographic operation, delegating to the Base class
    /// </summary>
    public virtual void t(int value)
    {
      BlockSize = value;
    }

    /// <summary>
    /// Gets the feedback size, in bits, of the cryptographic operation, delegating to the Base class
    /// </summary>
    public virtual int Y()
    {
      int feedbackSize = FeedbackSize;
      return feedbackSize;
    }

    /// <summary>
    /// Sets the feedback size, in bits, of the cryptographic operation, delegating to the Base class
    /// </summary>
    public virtual void M(int value)
    {
      FeedbackSize = value;
    }

    /// <summary>
    /// Gets the initialization vector for the symmetric algorithm, delegating to the Base class
    /// </summary>
    public virtual byte[] Kp()
    {
      byte[] iv = IV;
      return iv;
    }

    /// <summary>
    /// Sets the initialization vector for the symmetric algorithm. The initialization vector is used when the symmetric
    /// algorithm is operating in a mode that uses the IV, delegating to the Base class
    /// </summary>
    public virtual void Kx(byte[] value)
    {
      // The array is cloned so that later changes to the caller's buffer do not alter the stored
      // IV; a null value throws here.
      IV = (byte[])value.Clone();
    }

    /// <summary>
    /// Gets the secret key for this algorithm, delegating to the Base class
    /// </summary>
    public virtual byte[] g()
    {
      byte[] key = Key;
      return key;
    }

    /// <summary>
    /// Sets the secret key for the symmetric algorithm, delegating to the Base class
    /// </summary>
    public virtual void KF(byte[] value)
    {
      // The key is cloned for the same reason as the IV, so the caller keeps no alias to the
      // stored key.
      Key = (byte[])value.Clone();
    }

    /// <summary>
    /// Gets or sets the mode for operation for the symmetric algorithm.
    /// </summary>
    public override CipherMode Mode
    {
      get
      {
        var mode = base.Mode;
        return mode;
      }

      set
      {
        // The base setter is skipped for CTS, CBC through CFB and the two extended modes, while
        // ModeValue is always written, so those modes are stored without passing through base
        // validation.
        if (value != CipherMode.CTS && value != ExtendedMode && (value < CipherMode.CBC || value > CipherMode.CFB) && value != CounterMode)
        {
          base.Mode = value;
        }

        // ModeValue is set even when the base setter ran, so the stored mode always equals the
        // requested value.
        ModeValue = value;
      }
    }
  }
}
