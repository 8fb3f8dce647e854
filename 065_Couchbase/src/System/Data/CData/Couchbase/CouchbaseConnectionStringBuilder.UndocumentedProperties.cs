/*
 * Supplies, for the Couchbase connection string builder, a fixed set of lowercase connection
 * property keys through one static helper that returns them as a fresh list. The helper reads no
 * state and builds the same contents on every call, so callers need no particular call order.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.Couchbase {
    public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Takes no input and changes nothing shared: each call allocates a new List, so a caller
        /// may add or remove entries without changing what later calls return.
        /// </summary>
        static List<string> GetDefaultUndocumentedPropertyList() {
            // Every key here is written in lowercase with no spaces, dashes or underscores, so any
            // name checked against this list must first be lowercased and stripped the same way,
            // or compared with a case-insensitive comparer; a key such as "BatchSize" would not
            // match an ordinary Contains call.
            List<string> undocumentedPropertyList = new List<string>(new string[] {"allowloadlocalinfile", "allowlocalinfile", "allownormalizebitasbool", "allowreadonlycolumnsinupdate", "batchsize", "booleanasbit", "booleancolumnsize", "cachecommandtimeout", "cachedriver", "cacheoptions", "cacheschema", "cachestatusconnection", "cachestatusprovider", "cachetransactionsize", "charset", "checkpromptmode", "class", "clientculture", "connectonopen", "connecttimeout", "contentbidiformatstr", "convertdatetimetogmt", "culture", "customizedlog", "database", "datestringformat", "datetimestringformat", "dbtable", "defaultcolumnsize", "defaultdecimalprecision", "defaultdecimalscale", "defaultdomain", "defaultlongvarcharcolumnsize", "defaulttimestampscale", "deletecollectionswithbucket", "directquerylimit", "disabletelemetry", "driver", "emptydatevalue", "enabledscripttypes", "enableforeignkeydetection", "enableloosecriteriaevaluation", "enablemultipesyncs", "enablepowerbicriteriamodifier", "encalgo", "enciv", "enckey", "enckeylen", "excludeembeddedschemas", "executestoredprocforschema", "fetchsize", "hideconnectionstringinlog", "hidecustomerdatainexceptions", "hideproperties", "identifierquotestring", "ignoretypeerrors", "ignoretypes", "includedualtable", "includesynonyms", "invariantdecimalstring", "jar", "jdbcdriverclassname", "jdbcurl", "limitkeysize", "logprefix", "mapbiginttovarchar", "maptoint", "maptolongvarchar", "maptowvarchar", "maxcolumnnamesize", "maximumcolumnsize", "maxkeycolumnsize", "maxprecision", "maxthreads", "metadatabidiformatstr", "minimumdatetime", "oauthencryptkey", "odadriverclass", "odajndiname", "odapassword", "odapropertyconfigid", "odaurl", "odauser", "oemkey", "pli", "preferreddateformats", "preloaddatalocation", "prompt", "providerpermissions", "pwd", "query", "querycache", "remarksreporting", "replaceinvaliddateswithnull", "replaceinvalidtypeswithnull", "replicateignoredeletederrors", "replicateinterval", "replicatestartdate", "reportmetadataexceptions", "returncatalog", "returnschema", "returnviewsastables", "schemacacheduration", "selectarrayindexes", "selectmethod", "setbigstringtryclob", "sslcert", "supportaccesslinkedmode", "supportenhancedsql", "supportnativedatatype", "supportscatalogsintabledefinitions", "supportsschemasintabledefinitions", "testpooledconnection", "throwskeynotfound", "timestringformat", "transactionasbatch", "uid", "uppercaseidentifiers", "url", "usecacheinaccesslinkedmode", "useinfer", "useinternalsecurityapi", "useragent", "userdefinedviews", "username", "userviewsschemaname", "validatestoredprocedureparameters"});
            // Hands back the list just built; no static field keeps a reference to it.
            return undocumentedPropertyList;
        }
	}
}
