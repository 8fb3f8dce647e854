/*
 * Sealed hU subclass that hands code and message straight to its base; IsCustomBehavior recognises
 * it by type.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;
namespace rxo240o {
  internal sealed class CustomBehaviorException : hU {
    public CustomBehaviorException(string code, string message) : base(code, message) { }
  }
}
