using System;
using System.Data.Common;
using System.Data.CData;

namespace System.Data.CData.AuthorizeNet
{
#if REPEAT_OF_AUTHORIZENETCONNECTION_CS // repeat of AuthorizeNetConnection.cs's class, which is built
	/// <summary>
	/// Represents a Authorize.Net connection, using the System.Data.CData.AuthorizeNet provider.
	/// </summary>
	[System.ComponentModel.Editor(typeof(AboutAuthorizeNetConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.LicenseProvider(typeof(AuthorizeNetConnectionExtraValues))]
	public class AuthorizeNetConnection : CDataConnection
	{
		/// <summary>
		/// Initializes a new instance of the AuthorizeNetConnection class.
		/// </summary>
		public AuthorizeNetConnection() : this(null)
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the AuthorizeNetConnection class with the specified connection string.
		/// </summary>
		/// <value>
		/// The connection string that includes the source database name, and other parameters needed to establish the initial connection. The default value is an empty string.
		/// </value>

		public AuthorizeNetConnection(string connectionString) : base(connectionString, new System.Data.CData.AuthorizeNet.AuthorizeNetConnectionFactory())
		{
		}
	}

#endif
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AboutAuthorizeNetConnectionTypeEditor : ixmerio.AboutEditorBase
	{

		/// <exclude/>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return E(0, context, provider, value);
		}
	}

}
