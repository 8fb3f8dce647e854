/*
 * Wraps a keyed cipher with 16-byte blocks in the shared base transform. The constructor fills the
 * key arrays from the key, and each block in cyu then goes through one of two core routines chosen
 * by mode.
 */
namespace App.Cryptography {
  internal sealed class KeyedBlockTransform : SymmetricBlockBase {
    private uint[] subKeys=new uint[40];
    private uint[] sBoxes=new uint[1024];
    internal KeyedBlockTransform(
      byte[] key,byte[] iv,System.Security.Cryptography.CipherMode mode,
      System.Security.Cryptography.PaddingMode padding,int feedbackSize
    ):base(iv,16,16,mode,padding,feedbackSize) {
      BlockCipherCore.n(key,subKeys,sBoxes);
      cyq=true;
      f=true;
    }
    protected override void ProcessBlock() {
      // CFB and OFB route every block through g; all other modes use C.
      bool isBlockMode=cyw!=System.Security.Cryptography.CipherMode.CFB&&cyw!=System.Security.Cryptography.CipherMode.OFB;
      if(!isBlockMode) BlockCipherCore.g(cyu,subKeys,sBoxes);
      else BlockCipherCore.C(cyu,subKeys,sBoxes);
    }
  }
}
