/*
 * An empty placeholder type with only a constructor.
 */
using System.Data.SqlClient;
using System.Security.Principal;
using System.Transactions;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using EvdeFen.Sql;   

namespace bz220n
{
    internal class XTRepeatNodeJsonState
	{
		public XTRepeatNodeJsonState()
		{
		}
	}
}
