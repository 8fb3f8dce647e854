using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using uj220e;
using zq1b8f;

namespace uj220e {
/// <summary>
/// Sealed adapter whose overrides forward unchanged to MemoryByteStore, adding no state or checks.
/// </summary>
internal sealed class MemoryFileAdapter :
PositionedFile
{
public override void mY(long position, byte[] buffer, int offset, int
count
)
{MemoryByteStore.q(position, buffer, offset, count);}

/// <summary>
/// Returns MemoryByteStore.dr's value as is.
/// </summary>
public override long DD(byte[] buffer, int offset, int count){
return MemoryByteStore.dr(buffer, offset, count);}}}
