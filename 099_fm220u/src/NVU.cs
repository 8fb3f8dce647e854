/*
 * Keeps one handle per SHA name (SHA1, SHA256, SHA384, SHA512), opened through OpenProvider the
 * first time k asks for it and reused from its field afterwards. OpenProvider can clear the
 * reusable flag that r reads and J sets. The finalizer passes each handle that is still open to
 * NEW.B.
 */
namespace fm220u {
using System;

internal sealed class NVU {
  private IntPtr sha1Handle = IntPtr.Zero;
  private IntPtr sha256Handle = IntPtr.Zero;
  private IntPtr sha384Handle = IntPtr.Zero;
  private IntPtr sha512Handle = IntPtr.Zero;
  private bool reusable = true;

  /// <summary>
  /// Runs only at finalization, and each field is zeroed after NEW.B, so a handle that was never
  /// opened is skipped.
  /// </summary>
  ~NVU() {
    if (sha1Handle != IntPtr.Zero) {
      NEW.B( sha1Handle, 0);
      sha1Handle = IntPtr.Zero;
    }
    if (sha256Handle != IntPtr.Zero) {
      NEW.B( sha256Handle, 0);
      sha256Handle = IntPtr.Zero;
    }
    if (sha384Handle != IntPtr.Zero) {
      NEW.B( sha384Handle, 0);
      sha384Handle = IntPtr.Zero;
    }
    if (sha512Handle != IntPtr.Zero) {
      NEW.B( sha512Handle, 0);
      sha512Handle = IntPtr.Zero;
    }
  }

  public bool r() {
    return reusable;
  }

  public void J(bool value) {
    reusable = value;
  }

#region SBISecureHashProvider methods

  /// <summary>
  /// Name matching is exact and case-sensitive, so "sha256" or any other unlisted name returns
  /// IntPtr.Zero rather than throwing, and callers must check for it.
  /// </summary>
  public IntPtr k(string algorithm) {
    if (algorithm == "SHA1") 
    {
      if (sha1Handle == IntPtr.Zero) 
      {
        OpenProvider( NEW.dap, true, out sha1Handle);
      }
      return sha1Handle;
    }
    else if (algorithm == "SHA256") 
    {
      if (sha256Handle == IntPtr.Zero) 
      {
        OpenProvider( NEW.Z, true, out sha256Handle);
      }
      return sha256Handle;
    }
    else if (algorithm == "SHA384") 
    {
      if (sha384Handle == IntPtr.Zero) 
      {
        OpenProvider( NEW.oC, true, out sha384Handle);
      }
      return sha384Handle;
    }
    else if (algorithm == "SHA512") 
    {
      if (sha512Handle == IntPtr.Zero) 
      {
        OpenProvider( NEW.oo, true, out sha512Handle);
      }
      return sha512Handle;
    }
    else 
    {
      return IntPtr.Zero;
    }
  }

  private void OpenProvider(string algorithmId, bool withFlag, out IntPtr handle) {
    int flags = 0;
    if (withFlag) 
    {
      flags |= NEW.daq;
    }
    // First attempt adds NEW.dar to the flags. If it fails, a retry without NEW.dar that succeeds
    // marks the instance as not reusable. If both attempts fail, NbE 1005 is thrown with the last
    // result code.
    int result = NEW.r(out handle, algorithmId, null, (flags | NEW.dar));
    if (result != 0) 
    {
      result = NEW.r(out handle, algorithmId, null, flags);
      if (result == 0) 
      {
        reusable = false;
      }
    }
    if (result != 0) 
    {
      throw new NbE(1005, "Cannot open algorithm provider: " + algorithmId + ". Error: " + result);
    }
  }

#endregion

}
}
