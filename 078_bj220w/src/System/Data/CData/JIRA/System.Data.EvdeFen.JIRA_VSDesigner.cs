/*
 * Supplies licensing, editor and schema support for the JIRA connection. A license provider reads
 * a saved key at runtime; when one exists, it returns an evaluation license built from that key
 * and copies the key onto the connection. Otherwise it looks a key up, saves it into the license
 * context and returns an evaluation license built from null. An adapter exposes a schema
 * definition as a SchemaSource, and returns empty results when none was given.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data.Common;
using System.Resources;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Data.Design;
using System.Drawing.Design;
using System.Data.CData.JIRA;


namespace System.Data.CData.JIRA {
  internal sealed class JIRAConnectionExtraValues : LicenseProvider {
  
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
      ProviderSupport.EvaluationLicense eval = null;
      if (null != context) {
        if (context.UsageMode == LicenseUsageMode.Runtime) {
          string key = null;
          try {
            // Any exception while reading the saved key is swallowed, so key stays null.
            key = context.GetSavedLicenseKey(type, null);
          } catch(Exception ) {
          }
          if (key != null) {
            // The key is null-terminated before being encoded with the system default encoding.
            eval = new ProviderSupport.EvaluationLicense(System.Text.Encoding.Default.GetBytes(key + "\0"));
            // The instance must be a JIRAConnection, or this cast throws.
            JIRAConnection cnn = (JIRAConnection)instance;
            cnn.RuntimeLicense = key;
          }
          if (eval != null)
            return eval;
        }
        // eval is always null here, because a runtime key found above has already returned.
        if (eval == null) {
          string key = null;
          int strsize = 0;
          try {
            // A failed lookup leaves key null, so nothing is saved.
            key = ProviderSupport.LicenseKeys.GetKey(1, type, ref strsize);
          } catch(Exception ) {
          }
          if (key != null) {
              context.SetSavedLicenseKey(type, key);
          }
        }
        return new ProviderSupport.EvaluationLicense(null);
      }
      // A null context yields no license at all.
      return null;
   }
  }
  
  [ComVisible(false)]
  public class AboutJIRAConnectionTypeEditor : ProviderSupport.AboutTypeEditorBase
  {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      object retval = EditValueCore(0, context, provider, value);
      return retval;
    }
  }
} // System.Data.CData.JIRA

namespace ProviderSupport {
  class SchemaDefinitionAdapter : SchemaSource
  {
    private System.Data.CData.JIRA.ISchemaDefinition lstschema;

    public SchemaDefinitionAdapter(System.Data.CData.JIRA.ISchemaDefinition lst) {
      lstschema = lst;
    }

    public ItemList<string> ListSchemas() {
      if (lstschema == null) {
        return new ItemList<string>();
      }
      // The underlying result must be an ItemList<string>, or this cast throws.
      return (ItemList<string>)lstschema.ListSchemas();
    }
    
    public string GetSchema(string schemaName) {
      // Without a wrapped definition, every schema lookup returns null.
      if (lstschema == null) {
        return null;
      }
      return lstschema.GetSchema(schemaName);
    }
  }

} // ProviderSupport
