/*
 * Copies file-format and transport settings from a data connection onto a MIRORELItem as
 * attributes. au.F and FuS.F run on the pair first. After that, most settings follow one pattern:
 * a connection property is written to the item only when Vn.cm is true of the item's own attribute
 * and false of the connection value. A few properties (TrimSpaces, ignoretypes, MaxCellLength,
 * culture) are gated on the connection side alone. The method ends by settling the culture, either
 * from an explicit property or from the current culture when FuS.U rejects the URI.
 */
using EvdeFen.Sql;
using System;
using System.Globalization;
using MelmeTro;


namespace dwo220E
{
    class ConnectionSettingsCopier
    {
        /// <summary>
        /// The order of steps matters. au.F and FuS.F run first, so every gate below tests the item
        /// as those two calls leave it. Each later block reads item and connection on its own,
        /// except the culture block, which returns early and skips the URI check after it.
        /// </summary>
        public static void P(MIRORELContext context, IDataConnection connection, MIRORELItem item)
        {
            au.F(item, connection);
            FuS.F(context, item, connection);
            // The gate reads the item attribute "__IncludeSubdirectories", but the value is
            // written to "IncludeSubdirectories". The gate and the target are different attribute
            // names.
            if (Vn.cm(item.GetAttr("__IncludeSubdirectories")) && !Vn.cm(connection.GetConnectionProperty("__IncludeSubdirectories")))
            {
                item.SetAttr("IncludeSubdirectories", connection.GetConnectionProperty("__IncludeSubdirectories"));
            }
            if (Vn.cm(item.GetAttr("location")) && !Vn.cm(connection.GetConnectionProperty("Location")))
            {
                // The gate tests the connection's Location property, but the value written comes
                // from the connection's ry method, reached by casting the connection to rg.
                item.SetAttr("location", ((rg)connection).ry());
            }
            if (Vn.cm(item.GetAttr("SchemaIniLocation")) && !Vn.cm(connection.GetConnectionProperty("SchemaIniLocation")))
            {
                item.SetAttr("SchemaIniLocation", connection.GetConnectionProperty("SchemaIniLocation"));
            }
            // ExtendedProperties is expanded into one attribute per entry rather than copied as a
            // single string.
            if (Vn.cm(item.GetAttr("extendedproperties")) && !Vn.cm(connection.GetConnectionProperty("ExtendedProperties")))
            {
                string extendedProperties = connection.GetConnectionProperty("ExtendedProperties");
                TextRow names = new TextRow();
                TextRow values = new TextRow();
                // Vn.Ka is given the string and two empty rows; names and values are then read in
                // step. The i-th name is set to the i-th value, so values must hold at least as
                // many entries as names. For example, names [a, b] with values [1, 2] set a=1 and
                // b=2.
                Vn.Ka(extendedProperties, names, values);
                int index = 0;
                foreach (object name in names)
                {
                    item.SetAttr((string)name, ((string)values.C(index++)));
                }
            }
            // Only the item side gates hdr; it is set even when the connection has no HDR
            // property. In that case Vn.Oc is given true as its second argument.
            if (Vn.cm(item.GetAttr("hdr")))
            {
                bool hdr = Vn.Oc(connection.GetConnectionProperty("HDR"), true);
                // Headers count only when IncludeColumnHeaders passes Vn.Oc and
                // TypeDetectionScheme does not match "ColumnCount" under Vn.OQ. For example, HDR
                // true, IncludeColumnHeaders true and TypeDetectionScheme "ColumnCount" make
                // includeHeaders false, so hdr is written from Vn.cu(false).
                bool includeHeaders = Vn.Oc(connection.GetConnectionProperty("IncludeColumnHeaders"), true) && !Vn.OQ(connection.GetConnectionProperty("TypeDetectionScheme"), "ColumnCount");
                item.SetAttr("hdr", Vn.cu(hdr && includeHeaders));
            }
            if (Vn.cm(item.GetAttr("fmt")) && !Vn.cm(connection.GetConnectionProperty("FMT")))
            {
                var fmt = connection.GetConnectionProperty("FMT");
                item.SetAttr("fmt", fmt);
            }
            if (Vn.cm(item.GetAttr("RowScanDepth")) && !Vn.cm(connection.GetConnectionProperty("RowScanDepth")))
            {
                item.SetAttr("RowScanDepth", connection.GetConnectionProperty("RowScanDepth"));
            }
            // As with IncludeSubdirectories, the gate uses the "__"-prefixed name on both sides,
            // but the attribute written is "TypeDetectionScheme".
            if (Vn.cm(item.GetAttr("__TypeDetectionScheme")) && !Vn.cm(connection.GetConnectionProperty("__TypeDetectionScheme")))
            {
                item.SetAttr("TypeDetectionScheme", connection.GetConnectionProperty("__TypeDetectionScheme"));
            }
            if (Vn.cm(item.GetAttr("PageSize")) && !Vn.cm(connection.GetConnectionProperty("PageSize")))
            {
                item.SetAttr("PageSize", connection.GetConnectionProperty("PageSize"));
            }
            if (Vn.cm(item.GetAttr("EnablePaging")) && !Vn.cm(connection.GetConnectionProperty("EnablePaging")))
            {
                item.SetAttr("EnablePaging", connection.GetConnectionProperty("EnablePaging"));
            }
            if (Vn.cm(item.GetAttr("partsize")) && !Vn.cm(connection.GetConnectionProperty("partsize")))
            {
                item.SetAttr("partsize", connection.GetConnectionProperty("partsize"));
            }
            if (Vn.cm(item.GetAttr("skiptop")) && !Vn.cm(connection.GetConnectionProperty("skiptop")))
            {
                item.SetAttr("skiptop", connection.GetConnectionProperty("skiptop"));
            }
            // TrimSpaces has no item-side gate. Whenever the connection value passes the test, it
            // replaces whatever the item carries.
            if (!Vn.cm(connection.GetConnectionProperty("TrimSpaces")))
            {
                item.SetAttr("TrimSpaces", connection.GetConnectionProperty("TrimSpaces"));
            }
            if (Vn.cm(item.GetAttr("includeemptyheaders")) && !Vn.cm(connection.GetConnectionProperty("includeemptyheaders")))
            {
                item.SetAttr("includeemptyheaders", connection.GetConnectionProperty("includeemptyheaders"));
            }
            if (Vn.cm(item.GetAttr("skipheadercomments")) && !Vn.cm(connection.GetConnectionProperty("skipheadercomments")))
            {
                item.SetAttr("skipheadercomments", connection.GetConnectionProperty("skipheadercomments"));
            }
            if (Vn.cm(item.GetAttr("charset")) && !Vn.cm(connection.GetConnectionProperty("charset")))
            {
                item.SetAttr("charset", connection.GetConnectionProperty("charset"));
            }
            if (Vn.cm(item.GetAttr("userownumbers")) && !Vn.cm(connection.GetConnectionProperty("userownumbers")))
            {
                item.SetAttr("userownumbers", connection.GetConnectionProperty("userownumbers"));
            }
            if (Vn.cm(item.GetAttr("excludefileextensions")) && !Vn.cm(connection.GetConnectionProperty("excludefileextensions")))
            {
                item.SetAttr("excludefileextensions", connection.GetConnectionProperty("excludefileextensions"));
            }
            if (Vn.cm(item.GetAttr("sslmode")) && !Vn.cm(connection.GetConnectionProperty("sslmode")))
            {
                item.SetAttr("sslmode", connection.GetConnectionProperty("sslmode"));
            }
            if (Vn.cm(item.GetAttr("skipschemaini")) && !Vn.cm(connection.GetConnectionProperty("skipschemaini")))
            {
                item.SetAttr("skipschemaini", connection.GetConnectionProperty("skipschemaini"));
            }
            // This block uses the lowercase key "typedetectionscheme", separate from the
            // "__TypeDetectionScheme" block above, and copies under the same name it tests.
            if (Vn.cm(item.GetAttr("typedetectionscheme")) && !Vn.cm(connection.GetConnectionProperty("typedetectionscheme")))
            {
                item.SetAttr("typedetectionscheme", connection.GetConnectionProperty("typedetectionscheme"));
            }
            if (Vn.cm(item.GetAttr("includeresourcecolumns")) && !Vn.cm(connection.GetConnectionProperty("includeresourcecolumns")))
            {
                item.SetAttr("includeresourcecolumns", connection.GetConnectionProperty("includeresourcecolumns"));
            }
            if (Vn.cm(item.GetAttr("AggregateFiles")) && !Vn.cm(connection.GetConnectionProperty("AggregateFiles")))
            {
                item.SetAttr("AggregateFiles", connection.GetConnectionProperty("AggregateFiles"));
            }
            if (Vn.cm(item.GetAttr("MetadataDiscoveryURI")) && !Vn.cm(connection.GetConnectionProperty("MetadataDiscoveryURI")))
            {
                item.SetAttr("MetadataDiscoveryURI", connection.GetConnectionProperty("MetadataDiscoveryURI"));
            }   
            if (Vn.cm(item.GetAttr("QuoteCharacter")) && !Vn.cm(connection.GetConnectionProperty("QuoteCharacter")))
            {
                item.SetAttr("QuoteCharacter", connection.GetConnectionProperty("QuoteCharacter"));
            }
            if (Vn.cm(item.GetAttr("QuoteEscapeCharacter")) && !Vn.cm(connection.GetConnectionProperty("QuoteEscapeCharacter")))
            {
                item.SetAttr("QuoteEscapeCharacter", connection.GetConnectionProperty("QuoteEscapeCharacter"));
            }
            if (Vn.cm(item.GetAttr("RowDelimiter")) && !Vn.cm(connection.GetConnectionProperty("RowDelimiter")))
            {
                item.SetAttr("RowDelimiter", connection.GetConnectionProperty("RowDelimiter"));
            }
            if (Vn.cm(item.GetAttr("PushEmptyValuesAsNull")) && !Vn.cm(connection.GetConnectionProperty("PushEmptyValuesAsNull")))
            {
                item.SetAttr("PushEmptyValuesAsNull", connection.GetConnectionProperty("PushEmptyValuesAsNull"));
            }
            if (Vn.cm(item.GetAttr("PushNullTextAsNull")) && !Vn.cm(connection.GetConnectionProperty("PushNullTextAsNull")))
            {
                item.SetAttr("PushNullTextAsNull", connection.GetConnectionProperty("PushNullTextAsNull"));
            }
            if (Vn.cm(item.GetAttr("NullValues")) && !Vn.cm(connection.GetConnectionProperty("NullValues")))
            {
                item.SetAttr("NullValues", connection.GetConnectionProperty("NullValues"));
            }
            if (Vn.cm(item.GetAttr("IgnoreBlankRows")) && !Vn.cm(connection.GetConnectionProperty("IgnoreBlankRows")))
            {
                item.SetAttr("IgnoreBlankRows", connection.GetConnectionProperty("IgnoreBlankRows"));
            }
            if (Vn.cm(item.GetAttr("IgnoreIncompleteRows")) && !Vn.cm(connection.GetConnectionProperty("IgnoreIncompleteRows")))
            {
                item.SetAttr("IgnoreIncompleteRows", connection.GetConnectionProperty("IgnoreIncompleteRows"));
            }
            if (Vn.cm(item.GetAttr("SimpleUploadLimit")) && !Vn.cm(connection.GetConnectionProperty("SimpleUploadLimit")))
            {
                item.SetAttr("SimpleUploadLimit", connection.GetConnectionProperty("SimpleUploadLimit"));
            }
            // UseTempFile takes precedence over InsertMode. When UseTempFile passes the !Vn.cm
            // test, Vn.Oc maps it to "FilePerBatch" for true and "SingleFile" for false, and the
            // InsertMode property is ignored. For example, UseTempFile="false" gives SingleFile
            // even if InsertMode says FilePerBatch.
            if (Vn.cm(item.GetAttr("InsertMode")))
            {
                if (!Vn.cm(connection.GetConnectionProperty("UseTempFile")))
                {
                    var useTempFile = Vn.Oc(connection.GetConnectionProperty("UseTempFile"), true);
                    if (useTempFile)
                    {
                        item.SetAttr("InsertMode", "FilePerBatch");
                    }
                    else
                    {
                        item.SetAttr("InsertMode", "SingleFile");
                    }
                }
                else
                {
                    // Without UseTempFile, the InsertMode property is passed through Vn.Or, with
                    // "FilePerBatch" as its second argument.
                    item.SetAttr("InsertMode", Vn.Or(connection.GetConnectionProperty("InsertMode"), "FilePerBatch"));
                }
            }
            if (Vn.cm(item.GetAttr("PathSeparator")) && !Vn.cm(connection.GetConnectionProperty("PathSeparator")))
            {
                item.SetAttr("PathSeparator", connection.GetConnectionProperty("PathSeparator"));
            }
            if (Vn.cm(item.GetAttr("ColumnCount")) && !Vn.cm(connection.GetConnectionProperty("ColumnCount")))
            {
                item.SetAttr("ColumnCount", connection.GetConnectionProperty("ColumnCount"));
            }
            if (Vn.cm(item.GetAttr("MaxThreads")) && !Vn.cm(connection.GetConnectionProperty("MaxThreads")))
            {
                item.SetAttr("MaxThreads", connection.GetConnectionProperty("MaxThreads"));
            }
            // includeFiles is not copied onto the item here. It is only inspected to log a
            // warning, and only when the connection has a logger.
            string includeFiles = connection.GetConnectionProperty("includeFiles");
            if (!Vn.cm(includeFiles) && connection.GetLogger() != null)
            {
                // Each entry Vn.KY returns for the "," separator must contain both '.' and '*'.
                // The first entry lacking either one logs a single level-1 message, and the loop
                // stops, so each call logs at most one warning. For example, with "*.csv,data",
                // "*.csv" passes and "data" triggers the message.
                string[] patterns = Vn.KY(includeFiles, true, ",");
                for (var index = 0; index < patterns.Length; index++)
                {
                    string pattern = patterns[index];
                    if (!(pattern.Contains(".") && pattern.Contains("*")))
                    {
                        connection.GetLogger().Log(1, "", "[Connection: {0}]\t{1}", item.GetAttr("ConnectionId"), "The IncludeFile property supports glob patterns. For example, if you want to specify the .csv file, you need to set the property as '*.csv' to avoid errors in future versions.");
                        break;
                    }
                 };
            }
            // ignoretypes and MaxCellLength, like TrimSpaces, are gated only on the connection
            // value and replace any item value.
            if (!Vn.cm(connection.GetConnectionProperty("ignoretypes")))
            {
                item.SetAttr("ignoretypes", connection.GetConnectionProperty("ignoretypes"));
            }
            if (!Vn.cm(connection.GetConnectionProperty("MaxCellLength")))
            {
                item.SetAttr("MaxCellLength", connection.GetConnectionProperty("MaxCellLength"));
            }
            if (Vn.cm(item.GetAttr("BatchNamingConvention")) && !Vn.cm(connection.GetConnectionProperty("BatchNamingConvention")))
            {
                item.SetAttr("BatchNamingConvention", connection.GetConnectionProperty("BatchNamingConvention"));
            }
            if (Vn.cm(item.GetAttr("CreateBatchFolder")) && !Vn.cm(connection.GetConnectionProperty("CreateBatchFolder")))
            {
                item.SetAttr("CreateBatchFolder", connection.GetConnectionProperty("CreateBatchFolder"));
            }
            // An explicit culture is copied and the method returns at once. Everything below,
            // including the URI check, runs only when the connection has no culture property. Any
            // block added after this point is skipped whenever culture is set.
            if (!Vn.cm(connection.GetConnectionProperty("culture")))
            {
                item.SetAttr("culture", connection.GetConnectionProperty("culture"));
                return;
            }
            String uri;
            // The URI to check is chosen in this order: the item's URI attribute, then the
            // connection's URI property, then its DataSource property when URI fails the Vn.cm
            // test.
            if (Vn.cm(item.GetAttr("URI")))
            {
                uri = (Vn.cm(connection.GetConnectionProperty("URI")) ? connection.GetConnectionProperty("DataSource") : connection.GetConnectionProperty("URI"));
            }
            else
            {
                uri = item.GetAttr("URI");
            }
            // When FuS.U returns false for the chosen URI, the current culture name is recorded on
            // the item. The same name is also handed to the connection through
            // Mf().LB(xx.Ln(name)), so item and connection agree on the culture.
            var uriChecked = FuS.U(uri);
            if (!uriChecked)
            {
                String cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
                item.SetAttr("culture", cultureName);
                xx cultureTarget = ((rg)connection).Mf();
                cultureTarget.LB(xx.Ln(cultureName));
            }
        }
    }
}
