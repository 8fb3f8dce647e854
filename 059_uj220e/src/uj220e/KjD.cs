/*
 * KjD overrides two KjG members and passes every argument unchanged to hLh.
 */
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using uj220e;
using zq1b8f;

namespace uj220e {
internal sealed class KjD :
KjG
{
public override void mY(long position, byte[] buffer, int offset, int
count
)
{hLh.q(position, buffer, offset, count);}

/// <summary>
/// Returns hLh.dr's long result as is.
/// </summary>
public override long DD(byte[] buffer, int offset, int count){long
result=hLh.dr(buffer, offset, count);return result;}}}
