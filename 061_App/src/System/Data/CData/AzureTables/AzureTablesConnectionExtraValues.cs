/*
 * Serves as a LicenseProvider for AzureTablesConnection: at runtime it returns a license built
 * from the saved key, and otherwise asks LicenseValidator for a key and saves it.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;

using App.Cryptography;

namespace System.Data.CData.AzureTables {
  sealed internal class AzureTablesConnectionExtraValues : LicenseProvider {
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
      int _retval1 = 0; object _retval2 = null;
      if (context == null)
        return null;
      if (context.UsageMode == LicenseUsageMode.Runtime) {
        string savedLisenseKey = null; 
        // A failure while reading the saved key is swallowed, so the key stays null and the
        // validator branch runs.
        try { savedLisenseKey = context.GetSavedLicenseKey(type, null); } 
        catch(Exception){ };
        if (savedLisenseKey != null) {
          // The key is stored as NUL-terminated bytes in the default encoding, and the instance
          // cast below throws for any other type.
          _retval2 = new EmbeddedLicense(Encoding.Default.GetBytes(savedLisenseKey + "\0"));
          AzureTablesConnection _connection = (AzureTablesConnection)instance;
          _connection.RuntimeLicense = savedLisenseKey;
        }
        if(_retval2 != null)
          return (License)_retval2;
      }
      if(_retval2 == null){
        string _retval = null;
        try { _retval = LicenseValidator.E(1, type, ref _retval1); }
        catch (Exception) { }
        if (_retval != null)
        context.SetSavedLicenseKey(type, _retval);
      }
      // Reached at design time or when no saved key exists, and returns a license with no data.
      return (License)new EmbeddedLicense(null);
    }
  }
}
