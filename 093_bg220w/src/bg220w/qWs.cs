/*
 * Symmetric cipher with 128-bit blocks, key sizes from 128 to 256 in steps of 64, a 256-bit
 * default key, CBC mode and no padding. Generated keys and IVs are KeySizeValue/8 and
 * BlockSizeValue/8 bytes long, 32 and 16 by default, and are stored through the cloning setters HM
 * and HI. Mode value 7 uses the qqq transform, with a flag that is true for encryption and false
 * for decryption, and every other mode uses qWB to encrypt and qWY to decrypt.
 */
namespace bg220w
{
internal class qWs:qWT
{
public qWs():base()
{
base.LegalKeySizesValue=new System.Security.Cryptography.KeySizes[]{new System.Security.Cryptography.KeySizes(128,256,64)};;
base.LegalBlockSizesValue=new System.Security.Cryptography.KeySizes[]{new System.Security.Cryptography.KeySizes(128, 128, 0)};;
BlockSizeValue=128;;
FeedbackSizeValue=128;;
KeySizeValue=256;;
ModeValue=System.Security.Cryptography.CipherMode.CBC;;
PaddingValue=System.Security.Cryptography.PaddingMode.None;;
}
public override void GenerateKey()
{
HM(qqB.gI(KeySizeValue / 8));;
}
public override void GenerateIV()
{
HI(qqB.gI(BlockSizeValue / 8));;
}
public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key,byte[] iv)
{
System.Security.Cryptography.ICryptoTransform transform;;
if (ModeValue != (System.Security.Cryptography.CipherMode)7)
{
transform=new qWY(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);;
}
else
{
transform=new qqq(key, false);;
}
return transform;;
}
public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key,byte[] iv)
{
System.Security.Cryptography.ICryptoTransform transform;;
if (ModeValue != (System.Security.Cryptography.CipherMode)7)
{
transform=new qWB(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);;
}
else
{
transform=new qqq(key, true);;
}
return transform;;
}
}
}
