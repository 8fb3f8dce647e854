/*
 * Sealed SvS subclass that hands its state to the base constructor and overrides BZ to build an
 * hMO.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using rxo240o;

namespace rxo240o
{
	internal sealed class hMJ : SvS
	{
		public hMJ(object state) : base(null, state)
		{
		}

		protected internal override SYA BZ()
		{
			// Each call creates a new hMO linked to this instance.
			SYA result = new hMO(false, (SvS)this);
			return result;
		}
	}
}
