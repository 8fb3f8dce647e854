/*
 * Abstract base for symmetric ciphers that exposes the key size, block size, feedback size, IV and
 * key of SymmetricAlgorithm through virtual getter and setter methods. The IV and key setters
 * store clones, so later changes to the caller's array do not reach the algorithm.
 */
using System.Runtime.CompilerServices;
namespace bg220w
{
internal abstract class qWT:System.Security.Cryptography.SymmetricAlgorithm
{
protected qWT()
{
}
public virtual int Hn()
{
int keySize=base.KeySize;;
return keySize;
}
public virtual void D(int keySize)
{
base.KeySize=keySize;;
}
public virtual int Ha()
{
int blockSize=base.BlockSize;;
return blockSize;
}
public virtual void v(int blockSize)
{
base.BlockSize=blockSize;;
}
public virtual int Hp()
{
int feedbackSize=base.FeedbackSize;;
return feedbackSize;
}
public virtual void K(int feedbackSize)
{
base.FeedbackSize=feedbackSize;;
}
public virtual byte[] HB()
{
byte[] iv=base.IV;;
return iv;
}
public virtual void HI(byte[] iv)
{
base.IV=((byte[])iv.Clone());;
}
public virtual byte[] HR()
{
byte[] key=base.Key;;
return key;
}
public virtual void HM(byte[] key)
{
base.Key=((byte[])key.Clone());;
}
public override System.Security.Cryptography.CipherMode Mode
{
get
{
System.Security.Cryptography.CipherMode mode=base.Mode;;
return mode;
}
set
{
// CTS, CBC through CFB and the values 6 and 7 bypass base.Mode and are written straight to
// ModeValue; any other value goes through base.Mode first, and qWs picks a separate transform for
// 7.
if (!((value == System.Security.Cryptography.CipherMode.CTS)||(value == (System.Security.Cryptography.CipherMode)6)||((value >= System.Security.Cryptography.CipherMode.CBC) && (System.Security.Cryptography.CipherMode.CFB >= value))||(value == (System.Security.Cryptography.CipherMode)7)))
{
base.Mode=value;;
}
base.ModeValue=value;;
}
}
}
}
