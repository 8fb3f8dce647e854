/*
 * Declares a sealed internal node type, derived from NodeBase, that holds an array of strings.
 */
using System.Data.Common;
using System.Data.SqlTypes;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Transactions;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace JsonProvider
{
    internal sealed partial class StringListNode : NodeBase
    {
        /// <summary>
        /// There is no initializer, so the array reference is null until something assigns it.
        /// </summary>
        private string[] values;
    }
}
