/*
 * Stateless behavior subclass; IsCustomBehavior matches a DriverException's stored behavior
 * against this type to flag custom handling.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;

namespace rxo240o {
  internal sealed class CustomErrorBehavior : EvdeFen.Sql.ErrorBehavior {
    public CustomErrorBehavior() : base() { }
  }
}
