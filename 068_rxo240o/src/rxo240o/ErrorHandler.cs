/*
 * Holds no state; its only member is an empty public parameterless constructor.
 */
using System.Data.Common;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdeFen.Sql;
namespace rxo240o {
  internal class ErrorHandler {
    public ErrorHandler() {
    }
  }
}
