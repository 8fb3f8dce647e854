/*
 * Keeps two lazily created collections on the connection string builder: a dictionary of string
 * key/value pairs, and a list of lowercase key names filled from a fixed default set. Each
 * property creates its collection on first read, stores it in a backing field, and returns that
 * same instance on every later read. As a result, callers never see null, and anything they add or
 * remove stays with this builder for as long as it lives. The default name list comes from a
 * static factory that builds a fresh list on each call.
 */
using System.Data.Common;
using System.Collections.Generic;

namespace System.Data.CData.REST 
{
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {

    /// <summary>
    /// Exposes a key/value store for extra connection settings that is created only when first
    /// needed.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties { 
      get {
        // This check runs on every read, so the first read creates an empty dictionary and later
        // reads return it unchanged. No comparer is passed, so keys use the default ordinal,
        // case-sensitive string comparison, and "Key" and "key" are stored as two separate
        // entries.
        if (_undocumentedProperties == null) {
          _undocumentedProperties = new Dictionary<string, string>();
        }
        return _undocumentedProperties;
      }
    }

    /// <summary>
    /// Gives the set of names this builder treats as its undocumented properties. It is private, so
    /// only code inside the class can read or change it.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList {
      get {
        // The defaults are copied in only once. After that, any changes to the cached list are
        // kept and are not reset by later reads.
        if (_providerUndocumentedPropertyList == null) {
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        return _providerUndocumentedPropertyList;
      }
    }

    /// <summary>
    /// Builds a new list on every call, so changing one returned list never affects later defaults
    /// or other builders.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList() {
      // Every entry is written in lowercase with no spaces. A case-sensitive Contains check
      // against this list therefore matches a name only after it has been lowercased and had its
      // spaces removed; for example, "Batch Size" must become "batchsize".
      return new List<string>(new string[] {
        "accept",
        "acceptcontenttype",
        "allowloadlocalinfile",
        "allowlocalinfile",
        "allownormalizebitasbool",
        "allowreadonlycolumnsinupdate",
        "azureaccount",
        "batchsize",
        "booleanasbit",
        "booleancolumnsize",
        "cachecommandtimeout",
        "cachedriver",
        "cacheoptions",
        "cacheschema",
        "cachestatusconnection",
        "cachestatusprovider",
        "cachetransactionsize",
        "checkpromptmode",
        "class",
        "columnprefixdelimiter",
        "connectonopen",
        "connecttimeout",
        "contentbidiformatstr",
        "convertdatetimetogmt",
        "customizedlog",
        "datestringformat",
        "datetimestringformat",
        "dbtable",
        "defaultcolumnsize",
        "defaultdecimalprecision",
        "defaultdecimalscale",
        "defaultdomain",
        "defaultlongvarcharcolumnsize",
        "defaulttimestampscale",
        "directquerylimit",
        "disabletelemetry",
        "driver",
        "emptydatevalue",
        "enabledscripttypes",
        "enableforeignkeydetection",
        "enableloosecriteriaevaluation",
        "enablemultipesyncs",
        "enablepaging",
        "enablepowerbicriteriamodifier",
        "encalgo",
        "enciv",
        "enckey",
        "enckeylen",
        "encodepostdata",
        "errormsgxpath",
        "excludeembeddedschemas",
        "executestoredprocforschema",
        "fetchsize",
        "followredirects",
        "generateschemaoptions",
        "hideconnectionstringinlog",
        "hidecustomerdatainexceptions",
        "hideproperties",
        "identifierquotestring",
        "ignorecontenttype",
        "ignoretypeerrors",
        "includedualtable",
        "includeresourcecolumns",
        "includesubdirectories",
        "includesynonyms",
        "invariantdecimalstring",
        "jar",
        "jdbcdriverclassname",
        "jdbcurl",
        "keycolumnname",
        "limitkeysize",
        "logprefix",
        "mapbiginttovarchar",
        "maptoint",
        "maptolongvarchar",
        "maptowvarchar",
        "maximumcolumnsize",
        "maxkeycolumnsize",
        "maxprecision",
        "maxthreads",
        "metadatabidiformatstr",
        "minimumdatetime",
        "oauthencryptkey",
        "odadriverclass",
        "odajndiname",
        "odapassword",
        "odapropertyconfigid",
        "odaurl",
        "odauser",
        "oemkey",
        "pathdelimiter",
        "pli",
        "preferreddateformats",
        "prefixcolumns",
        "preloaddatalocation",
        "profile",
        "profilesettings",
        "prompt",
        "providerpermissions",
        "pushkeycolumn",
        "pushrowsfornullrepeat",
        "pwd",
        "query",
        "querycache",
        "remarksreporting",
        "replaceinvaliddateswithnull",
        "replaceinvalidtypeswithnull",
        "replicateignoredeletederrors",
        "replicateinterval",
        "replicatestartdate",
        "reportmetadataexceptions",
        "resultcodexpath",
        "resultsuccesscode",
        "returncatalog",
        "returnschema",
        "returnviewsastables",
        "rolearn",
        "schemacacheduration",
        "selectmethod",
        "setbigstringtryclob",
        "sharepointurl",
        "sorttablecolumns",
        "sorttablecolumnsordinal",
        "sslcert",
        "ssopassword",
        "ssoprovider",
        "ssouser",
        "supportaccesslinkedmode",
        "supportenhancedsql",
        "supportnativedatatype",
        "supportscatalogsintabledefinitions",
        "supportsschemasintabledefinitions",
        "tableidentificationoptions",
        "tablename",
        "testpooledconnection",
        "throwskeynotfound",
        "timestringformat",
        "transactionasbatch",
        "uid",
        "uppercaseidentifiers",
        "url",
        "usecacheinaccesslinkedmode",
        "useec2roles",
        "useinternalsecurityapi",
        "useragent",
        "userdefinedviews",
        "username",
        "userviewsschemaname",
        "usesso",
        "validatestoredprocedureparameters"
        });
    }
  }
}
