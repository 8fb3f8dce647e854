/*
 * Holds three public, writable static values: MinValue 0, Step 1 and MaxValue 4294967295, the
 * largest unsigned 32-bit number, stored as long since int cannot hold it.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;

namespace rxo240o {
  internal sealed class IdentityLimits {

    public IdentityLimits() : base() { }

    public static long MinValue = 0;
    public static long MaxValue = 4294967295; // 0xffffffff
    public static long Step = 1;
  }
}
