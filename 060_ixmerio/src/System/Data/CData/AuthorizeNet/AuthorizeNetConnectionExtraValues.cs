/*
 * Supplies licenses for AuthorizeNetConnection through the component-model licensing hooks. At
 * runtime, a saved key, if found, is turned into a license from its bytes and copied to the
 * connection. Otherwise a key from wIr.c is saved into the context, and a license with null data
 * is returned.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace System.Data.CData.AuthorizeNet
{
	sealed class AuthorizeNetConnectionExtraValues : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			int _status = 0;
			ixmerio.CwAuthorizeNetLicense _license = null;
				
			if (context != null) 
			{
				if (context.UsageMode == LicenseUsageMode.Runtime)
				{

					string _key = null;

					try 
					{
						_key = context.GetSavedLicenseKey(type, null);
					}
					catch (Exception)
					{}

					if (_key != null)
					{
						_license = new ixmerio.CwAuthorizeNetLicense(Encoding.Default.GetBytes(_key + '\0'));
						// The cast assumes instance is an AuthorizeNetConnection; any other type
						// throws InvalidCastException here.
						AuthorizeNetConnection _connection = (AuthorizeNetConnection)instance;
						_connection.RuntimeLicense = _key;
					}
					

					if (_license != null)
						return _license;
				}

				if (_license == null)
				{
					string _key = null;

					try 
					{
						_key = ixmerio.wIr.c(1, type, ref _status);
					}
					catch (Exception)
					{}

					if (_key != null)
					{
						context.SetSavedLicenseKey(type, _key);
					}
				}

				return new ixmerio.CwAuthorizeNetLicense(null);
			}

			return null;
		}
	}
}
