/*
 * Builds, the first time the type is used, a static table with one catalog keyed by the
 * upper-cased "Bing". That catalog's nested map holds XML script text under upper-cased names
 * ending in ".RSD" or ".MIROREL". Each script is assembled piece by piece in a StringBuilder and
 * passed to the nested map's V. ForCatalog, which GetBingSchemas calls with "Bing", creates an
 * instance and points its definitions at the catalog's map when the key is present.
 * GetTableDefinition and HasTable look scripts up by a case-insensitive name that includes the
 * suffix, and GetTableNames lists the stored keys. No public member adds entries.
 */
using System;
using System.Text;

namespace App.BingAdo
{
  /*
   * Holds the built-in table and procedure script definitions, keyed by catalog.
   */
  internal class SchemaRegistry
  {
    

    /// <summary>
    /// Private, so instances come only from ForCatalog, either directly or through GetBingSchemas.
    /// The body is empty; the definitions field initializer supplies the instance's starting map.
    /// </summary>
    private SchemaRegistry()
    {
    }

    
    /// <summary>
    /// Per-instance lookup map. It starts as a fresh map to which this class passes no entries.
    /// ForCatalog replaces it with the catalog's map from the static table when the catalog key is
    /// found; otherwise it stays as created.
    /// </summary>
    private KeyValueMap<string, string> definitions = new KeyValueMap<string, string>();

    

    /// <summary>
    /// Static table from upper-cased catalog name to that catalog's script map. Only the static
    /// constructor fills it, and ForCatalog reads it. Keys are made with culture-sensitive ToUpper
    /// on both sides.
    /// </summary>
    private static KeyValueMap<string, KeyValueMap<string, string>> catalogs;

    

    /// <summary>
    /// The C# runtime runs this once, before the first instance is created or any static member is
    /// used, so catalogs is complete by the time ForCatalog or GetBingSchemas reads it. Each region
    /// below builds one script as a single string and passes it to schema.V under an upper-cased
    /// name with its suffix.
    /// </summary>
    static SchemaRegistry()
    {
      // Created first so the catalog entry can be added before any script is built.
      catalogs = new KeyValueMap<string, KeyValueMap<string, string>>();

      // Holds every script of the Bing catalog. It is handed to catalogs.V now, and its own
      // entries are passed to its V region by region afterwards.
      KeyValueMap<string, string> schema = new KeyValueMap<string, string>();
      // "Bing".ToUpper() gives "BING" under most cultures. ForCatalog applies the same call to its
      // argument, so GetBingSchemas passing "Bing" arrives at this same key.
      catalogs.V("Bing".ToUpper(), schema);

      // One builder variable serves all eleven scripts. Each region assigns a new StringBuilder
      // first, so no script's text carries over into the next.
      StringBuilder rsdStringDefault = null;

      #region IMAGESEARCH.RSD
      // A fresh builder for this script. Reusing the previous one would append this script after
      // the earlier text and store both under one key.
      rsdStringDefault = new StringBuilder();
      // Append adds no separators or line breaks, so the finished script is one long line. The
      // tabs and runs of spaces are the only whitespace between elements and attributes. Every
      // script in this class opens with this same root element and namespace declaration.
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // The info element carries the title and description. The attr and input children that
      // follow stay inside it until the info end tag is appended after the last input.
      rsdStringDefault.Append("\t<mirorel:info title=\"ImageSearch\" description=\"Query the Bing image search engine.\">");
      // attr elements each carry a name, an xs:type and a desc. Title adds other:xpath="name",
      // pairing the column with a field name that differs from the column name.
      rsdStringDefault.Append("\t\t<attr  name=\"Title\"                 xs:type=\"string\"       other:xpath=\"name\"                                                                                             desc=\"The title of the search result.\"                                                   />");
      // ContentUrl, HostPageUrl and ThumbnailUrl have no other:xpath. The long runs of spaces in
      // these strings only align the source and end up as whitespace between attributes.
      rsdStringDefault.Append("\t\t<attr  name=\"ContentUrl\"            xs:type=\"string\"                                                                                                                      desc=\"The source URL of the search result.\"                                              />");
      rsdStringDefault.Append("\t\t<attr  name=\"HostPageUrl\"           xs:type=\"string\"                                                                                                                      desc=\"A URL of the webpage that includes the image.\"                                     />");
      rsdStringDefault.Append("\t\t<attr  name=\"ThumbnailUrl\"          xs:type=\"string\"                                                                                                                      desc=\"The thumbnail URL of the media.\"                                                   />");
      // Size is paired through other:xpath with contentSize and declared as string, while Width
      // and Height below are declared as integer.
      rsdStringDefault.Append("\t\t<attr  name=\"Size\"                  xs:type=\"string\"       other:xpath=\"contentSize\"                                                                                      desc=\"The file size of the media.\"                                                       />");
      rsdStringDefault.Append("\t\t<attr  name=\"Width\"                 xs:type=\"integer\"                                                                                                                     desc=\"The width of the image.\"                                                           />");
      // This attr is split across two Append calls, and the second supplies only padding and the
      // closing "/>". That is harmless because the split falls between attributes; a split inside
      // a quoted value joins the two halves directly, as with the Country list below.
      rsdStringDefault.Append("\t\t<attr  name=\"Height\"                xs:type=\"integer\"                                                                                                                     desc=\"The height of the image.\"                         ");
      rsdStringDefault.Append("                                 />");
      rsdStringDefault.Append("\t\t<attr  name=\"DatePublished\"         xs:type=\"datetime\"                                                                                                                    desc=\"The date of the search result.\"                                                    />");
      // input elements each carry a name, an xs:type and a desc. other:urlname gives the input a
      // second name, here q for SearchTerms; inputs without it, such as ImageType, give none.
      rsdStringDefault.Append("\t\t<input name=\"SearchTerms\"           xs:type=\"string\"      desc=\"The search expression.\"                                                  other:urlname=\"q\"                                                                                                         />");
      // values lists the allowed choices as one comma-separated string inside a single attribute.
      rsdStringDefault.Append("\t\t<input name=\"ImageType\"             xs:type=\"string\"      desc=\"The style of the image.\"                                                                                  values=\"Photo,Graphics\"                                                                                                                                                                                                                                                                                                                                      />");
      rsdStringDefault.Append("\t\t<input name=\"Color\"                 xs:type=\"string\"      desc=\"The color richness of the image.\"                                                                         values=\"ColorOnly,Monochrome,Black,Blue\"                                                                                                                                                                                                                                                                                                                     />");
      rsdStringDefault.Append("\t\t<input name=\"Aspect\"                xs:type=\"string\"      desc=\"The size of the image.\"                                                                                   values=\"Square, Wide,Tall\"                                                                                                                                                             ");
      rsdStringDefault.Append("                                                                                                                                                                      />");
      rsdStringDefault.Append("\t\t<input name=\"ImageContent\"          xs:type=\"string\"      desc=\"The type of orientation of a profile picture.\"                                                            values=\"Face,Portrait,Other\"                                                                                                                                                                                                                                                                                                                                />");
      rsdStringDefault.Append("\t\t<input name=\"SafeSearch\"            xs:type=\"string\"      desc=\"The search safety level.\"                                                                                 values=\"Strict,Moderate,Off\"                                                                                                                                                                                                                                                                                                                                />");
      // The same Market list, with other:urlname mkt, appears in each of the five search scripts.
      // Editing one copy leaves the other four as they are.
      rsdStringDefault.Append("\t\t<input name=\"Market\"                xs:type=\"string\"      desc=\"The market where the results come from.\"                                 other:urlname=\"mkt\"              values=\"ar-XA,bg-BG,cs-CZ,da-DK,de-AT,de-CH,de-DE,el-GR,en-AU,en-CA,en-G,en-ID,en-IE,en-IN,en-MY,en-NZ,en-PH,en-SG,en-US,en-XA,en-ZA,es-AR,es-CL,es-MX,es-US,es-XL,et-EE,fi-FI,fr-BE,fr-CA,fr-CH,fr-FR,he-IL,hr-HR,hu-HU,it-IT,ja-JP,ko-KR,lt-LT,lv-LV,nb-NO,nl-BE,nl-NL,pl-PL,pt-BR,pt-PT,ro-RO,ru-RU,sk-SK,sl-SI,sv-SE,th-TH,tr-TR,uk-UA,zh-CN,zh-HK,zh-TW\" />");
      // The Country values string is split mid-code: this piece ends with "J" and the next begins
      // with "P". Append concatenates directly, so the stored text reads "...IT,JP,KR...". A space
      // or tab added at either end of these pieces would alter the JP code.
      rsdStringDefault.Append("\t\t<input name=\"Country\"               xs:type=\"string\"      desc=\"A 2-character country code of the country where the results come from.\"  other:urlname=\"cc\"               values=\"AR,AU,AT,BE,BR,CA,CL,DK,FI,FR,DE,HK,IN,ID,IE,IT,J");
      rsdStringDefault.Append("P,KR,MY,MX,NL,NZ,NO,CN,PL,PT,PH,RU,SA,ZA,ES,SE,CH,TW,TR,GB,US\" />");
      rsdStringDefault.Append("\t\t<input name=\"Freshness\"             xs:type=\"string\"      desc=\"Filter images by when Bing discovered the image.\"                                                         values=\"Day,Week,Month\" />");
      rsdStringDefault.Append("\t</mirorel:info>");

      // After the info element, mirorel:set assigns XPaths1 the path /json/value for this script.
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths1\"             value=\"/json/value\" />");

      // The GET script element wraps a call to the bingadoSelect operation with output named out.
      // The push inside the call refers to that same name.
      rsdStringDefault.Append("\t<mirorel:script method=\"GET\">");
      rsdStringDefault.Append("\t\t<mirorel:call op=\"bingadoSelect\" output=\"out\">");
      rsdStringDefault.Append("\t\t\t<mirorel:push item=\"out\"/>");
      rsdStringDefault.Append("\t\t</mirorel:call>");
      rsdStringDefault.Append("\t</mirorel:script>");
      // Closes the root element opened at the start of this region; each region ends with this end
      // tag before its string is stored.
      rsdStringDefault.Append("</mirorel:script>");
      // ToString turns the builder into the finished script, passed with the upper-cased key
      // including the .RSD suffix. Callers of GetTableDefinition must supply that suffix too, in
      // any letter case.
      schema.V("IMAGESEARCH.RSD", rsdStringDefault.ToString());
      #endregion

      #region NEWSSEARCH.RSD
      // News script: the same shape as the image script, with its own columns and inputs and the
      // same XPaths1 value and GET call.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("\t<mirorel:info title=\"NewsSearch\" description=\"Query the Bing news search engine.\">");
      rsdStringDefault.Append("\t\t<attr  name=\"Title\"                   xs:type=\"string\"       other:xpath=\"name\"                                                                                     desc=\"The title of the search result.\"                                                   />");
      rsdStringDefault.Append("\t\t<attr  name=\"Description\"             xs:type=\"string\"                                                                                                              desc=\"The HTML title of the search result.\"                                              />");
      rsdStringDefault.Append("\t\t<attr  name=\"URL\"                     xs:type=\"string\"                                                                                                              desc=\"The URL of the search result.\"                                                     />");
      // other:xpath can hold a slash-separated path, here image/thumbnail/contentUrl, rather than
      // a single field name. ProviderName below uses provider/name the same way.
      rsdStringDefault.Append("\t\t<attr  name=\"Thumbnail\"               xs:type=\"string\"       other:xpath=\"image/thumbnail/contentUrl\"                                                               desc=\"The source of the search result. This often is the company name.\"                  />");
      rsdStringDefault.Append("\t\t<attr  name=\"DatePublished\"           xs:type=\"datetime\"                                                                                                            desc=\"The date of the search result.\"                                                    />");
      rsdStringDefault.Append("\t\t<attr  name=\"Category\"                xs:type=\"string\"                                                                                                              desc=\"The news category.\"                                                                />");
      rsdStringDefault.Append("\t\t<attr  name=\"ProviderName\"            xs:type=\"string\"       other:xpath=\"provider/name\"                                                                            desc=\"The news provider.\"                                                                />");
      rsdStringDefault.Append("\t\t<input name=\"SearchTerms\"             xs:type=\"string\"      desc=\"The search expression.\"                                                     other:urlname=\"q\"                                                                                              />");
      rsdStringDefault.Append("\t\t<input name=\"Market\"                  xs:type=\"string\"      desc=\"The type of the source that triggered the event.\"                      other:urlname=\"mkt\"    values=\"ar-XA,bg-BG,cs-CZ,da-DK,de-AT,de-CH,de-DE,el-GR,en-AU,en-CA,en-G,en-ID,en-IE,en-IN,en-MY,en-NZ,en-PH,en-SG,en-US,en-XA,en-ZA,es-AR,es-CL,es-MX,es-US,es-XL,et-EE,fi-FI,fr-BE,fr-CA,fr-CH,fr-FR,he-IL,hr-HR,hu-HU,it-IT,ja-JP,ko-KR,lt-LT,lv-LV,nb-NO,nl-BE,nl-NL,pl-PL,pt-BR,pt-PT,ro-RO,ru-RU,sk-SK,sl-SI,sv-SE,th-TH,tr-TR,uk-UA,zh-CN,zh-HK,zh-TW\" />");
      rsdStringDefault.Append("\t\t<input name=\"SafeSearch\"              xs:type=\"string\"      desc=\"The search safety level.\"                                                                         values=\"Strict, Moderate, Off\"                                                                                                                                                                                                                                                                                                                                />");
      rsdStringDefault.Append("\t\t<input name=\"Country\"                 xs:type=\"string\"      desc=\"A 2-character country code of the country where the results come from.\"     other:urlname=\"cc\"    values=\"AR,AU,AT,BE,BR,CA,CL,DK,FI,FR,DE,HK,IN,ID,IE,IT,JP,KR,MY,MX,NL,NZ,NO,CN,PL,PT,PH,RU,SA,ZA,ES,SE,CH,TW,TR,GB,US\" />");
      rsdStringDefault.Append("\t\t<input name=\"Freshness\"               xs:type=\"string\"      desc=\"Filter images by when Bing discovered the image.\"                                                 values=\"Day,Week,Month\" />");
      rsdStringDefault.Append("\t</mirorel:info>");

      // This set element is split over two Appends. The second piece begins with tabs, which
      // separate the attr and value attributes in the joined text, giving the same XPaths1 value
      // as the image script.
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths1\"");
      rsdStringDefault.Append("\t\tvalue=\"/json/value\" />");

      rsdStringDefault.Append("\t<mirorel:script method=\"GET\">");
      rsdStringDefault.Append("\t\t<mirorel:call op=\"bingadoSelect\" output=\"out\">");
      rsdStringDefault.Append("\t\t\t<mirorel:push item=\"out\"/>");
      rsdStringDefault.Append("\t\t</mirorel:call>");
      rsdStringDefault.Append("\t</mirorel:script>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("NEWSSEARCH.RSD", rsdStringDefault.ToString());
      #endregion

      #region SEARCH.RSD
      // General search script: unlike the single-type scripts, it sets five numbered XPaths
      // entries and a TotalXpaths count.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("\t<mirorel:info title=\"Search\" description=\"Query the Bing search engine.\">");
      rsdStringDefault.Append("\t\t<attr  name=\"Id\"                     xs:type=\"string\"                                                                                                                     desc=\"An ID that uniquely identifies the web answer.\"                                    />");
      // SearchType is the only attr in this class with other:urlname, here responseFilter. It is
      // also the only attr with a values list: WebPages, Images, News, Videos.
      rsdStringDefault.Append("\t\t<attr  name=\"SearchType\"             xs:type=\"string\"                                                                   other:urlname=\"responseFilter\"                    desc=\"The type of the search result.\"                values=\"WebPages,Images,News,Videos\"/>");
      rsdStringDefault.Append("\t\t<attr  name=\"Title\"                  xs:type=\"string\"       other:xpath=\"name\"                                                                                            desc=\"The title of the search result.\"                                                   />");
      rsdStringDefault.Append("\t\t<attr  name=\"URL\"                    xs:type=\"string\"                                                                                                                     desc=\"The URL of the search result.\"                                                     />");
      rsdStringDefault.Append("\t\t<attr  name=\"DisplayUrl\"             xs:type=\"string\"                                                                                                                     desc=\"The displayed link of the search result.\"                                          />");
      rsdStringDefault.Append("\t\t<attr  name=\"ContentUrl\"             xs:type=\"string\"                                                                                                                     desc=\"The source URL of the search result.\"                                              />");
      // SearchTerms is split over two Appends just before "/>"; the second piece is padding and
      // the tag close only.
      rsdStringDefault.Append("\t\t<input name=\"SearchTerms\"            xs:type=\"string\"      desc=\"The search expression.\"                                other:urlname=\"q\"                                                                                                ");
      rsdStringDefault.Append("                          />");
      rsdStringDefault.Append("\t\t<input name=\"Market\"                 xs:type=\"string\"      desc=\"The market where the results come from.\"               other:urlname=\"mkt\"                              values=\"ar-XA,bg-BG,cs-CZ,da-DK,de-AT,de-CH,de-DE,el-GR,en-AU,en-CA,en-G,en-ID,en-IE,en-IN,en-MY,en-NZ,en-PH,en-SG,en-US,en-XA,en-ZA,es-AR,es-CL,es-MX,es-US,es-XL,et-EE,fi-FI,fr-BE,fr-CA,fr-CH,fr-FR,he-IL,hr-HR,hu-HU,it-IT,ja-JP,ko-KR,lt-LT,lv-LV,nb-NO,nl-BE,nl-NL,pl-PL,pt-BR,pt-PT,ro-RO,ru-RU,sk-SK,sl-SI,sv-SE,th-TH,tr-TR,uk-UA,zh-CN,zh-HK,zh-TW\" />");
      rsdStringDefault.Append("\t\t<input name=\"SafeSearch\"             xs:type=\"string\"      desc=\"The search safety level.\"                                                                               values=\"Strict, Moderate, Off\" />");
      rsdStringDefault.Append("\t</mirorel:info>");

      // XPaths1 through XPaths5 are numbered from 1 with no gaps. Each points at the value array
      // of one section: webPages, images, videos, news and spellingsuggestions.
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths1\"               value=\"/json/webPages/value\" />");
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths2\"               value=\"/json/images/value\" />");
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths3\"               value=\"/json/videos/value\" />");
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths4\"               value=\"/json/news/value\" />");
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths5\"               value=\"/json/spellingsuggestions/value\" />");
      // TotalXpaths is a hand-written 5 that equals the count of XPathsN entries above. Nothing
      // computes it, so it stays 5 unless edited along with them.
      rsdStringDefault.Append("\t<mirorel:set attr=\"TotalXpaths\"           value=\"5\" />");

      rsdStringDefault.Append("\t<mirorel:script method=\"GET\">");
      rsdStringDefault.Append("\t\t<mirorel:call op=\"bingadoSelect\" output=\"out\">");
      rsdStringDefault.Append("\t\t\t<mirorel:push item=\"out\"/>");
      rsdStringDefault.Append("\t\t</mirorel:call>");
      rsdStringDefault.Append("\t</mirorel:script>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("SEARCH.RSD", rsdStringDefault.ToString());
      #endregion

      #region SYS_CONNECT.RSD
      // Connection test script: an info element with no attr or input children, followed by a call
      // to bingadoTestConnection.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("\t<mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">");
      rsdStringDefault.Append("\t</mirorel:info>");

      // This call sits directly under the root, with no GET script wrapper, no output attribute
      // and no nested push.
      rsdStringDefault.Append("\t<mirorel:call op=\"bingadoTestConnection\"/>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("SYS_CONNECT.RSD", rsdStringDefault.ToString());
      #endregion

      #region SYS_INDEXES.RSD
      // Index listing script: one input, TableName, and a push of coreListIndexes instead of a
      // call inside a GET script.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">");
      // Unlike the search scripts, most attr elements here carry no xs:type; only IsUnique and
      // IsPrimary declare boolean.
      rsdStringDefault.Append("    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />");
      rsdStringDefault.Append("    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />");
      rsdStringDefault.Append("    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />");
      rsdStringDefault.Append("    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />");
      rsdStringDefault.Append("    <attr name=\"TableName\"                    desc=\"The name of the table.\" />");
      rsdStringDefault.Append("    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>");
      rsdStringDefault.Append("    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />");
      rsdStringDefault.Append("    <attr name=\"Type\"                         desc=\"The type of the column.\" />");
      rsdStringDefault.Append("    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />");
      // Appends four spaces only, adding whitespace between the last attr and the input and
      // nothing else.
      rsdStringDefault.Append("    ");
      // TableName appears both as an attr and as an input name in this script.
      rsdStringDefault.Append("    <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />");
      rsdStringDefault.Append("  </mirorel:info>");
      // The push here names an op and sits directly under the root. In the search scripts, the
      // push sits inside a call and names an item.
      rsdStringDefault.Append("  <mirorel:push op=\"coreListIndexes\" />");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("SYS_INDEXES.RSD", rsdStringDefault.ToString());
      #endregion

      #region VIDEOSEARCH.RSD
      // Video script: the same GET call and XPaths1 value as the image and news scripts, with
      // video columns and the inputs Aspect, Resolution and Length.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("\t<mirorel:info title=\"VideoSearch\" description=\"Query the Bing video search engine.\">");
      rsdStringDefault.Append("\t\t<attr  name=\"Title\"                   xs:type=\"string\"               other:xpath=\"name\"                                                                                  desc=\"The title of the search result.\"                                                   />");
      rsdStringDefault.Append("\t\t<attr  name=\"ContentUrl\"              xs:type=\"string\"                                                                                                                   desc=\"A URL to the on the host site.\"                                                    />");
      rsdStringDefault.Append("\t\t<attr  name=\"HostPageUrl\"             xs:type=\"string\"                                                                                                                   desc=\"A URL to the webpage that hosts the video.\"                                        />");
      rsdStringDefault.Append("\t\t<attr  name=\"HostPageDisplayUrl\"      xs:type=\"string\"                                                                                                                   desc=\"The display URL of the webpage that hosts the video.\"                              />");
      rsdStringDefault.Append("\t\t<attr  name=\"Thumbnail\"               xs:type=\"string\"               other:xpath=\"thumbnailUrl\"                                                                          desc=\"The thumbnail URL of the media.\"                                                   />");
      // RunTime is paired with duration and declared as string, not as a number or time type.
      rsdStringDefault.Append("\t\t<attr  name=\"RunTime\"                 xs:type=\"string\"               other:xpath=\"duration\"                                                                              desc=\"The duration of the video.\"                                                        />");
      rsdStringDefault.Append("\t\t<attr  name=\"DatePublished\"           xs:type=\"datetime\"                                                                                                                 desc=\"Publication date.\"                                     ");
      rsdStringDefault.Append("                            />");
      rsdStringDefault.Append("\t\t<attr  name=\"Publisher\"               xs:type=\"string\"               other:xpath=\"publisher/name\"                                                                        desc=\"The name of the creator of the video.\"                                             />");
      rsdStringDefault.Append("\t\t<attr  name=\"Description\"             xs:type=\"string\"                                                                                                                   desc=\"A short description of the video.\"                                                 />");
      // ViewCount, Width and Height are the integer columns of this script, and DatePublished is
      // datetime.
      rsdStringDefault.Append("\t\t<attr  name=\"ViewCount\"               xs:type=\"integer\"                                                                                                                   desc=\"The number of times that the video has been watched at the source site.\"           />");
      rsdStringDefault.Append("\t\t<attr  name=\"Width\"                   xs:type=\"integer\"                                                                                                                  desc=\"The width of the video.\"                                                           />");
      rsdStringDefault.Append("\t\t<attr  name=\"Height\"                  xs:type=\"integer\"                                                                                                                  desc=\"The height of the video.\"                                                          />");
      rsdStringDefault.Append("\t\t<input name=\"SearchTerms\"             xs:type=\"string\"           desc=\"The search expression.\"                                                     other:urlname=\"q\"      other:xpath=\"\"                                                                          />");
      // Another split before "/>": the second piece is padding and the tag close, so the values
      // list Widescreen, Standard is unaffected.
      rsdStringDefault.Append("\t\t<input name=\"Aspect\"                  xs:type=\"string\"           desc=\"The aspect of the video.\"                                                                          values=\"Widescreen, Standard\"                                                                                                                                                  ");
      rsdStringDefault.Append("                                                                                                                                                                               />");
      rsdStringDefault.Append("\t\t<input name=\"Resolution\"              xs:type=\"string\"           desc=\"The quality of the video.\"                                                                         values=\"Low, Medium, High\"                                                                                                                                                                                                                                                                                                                                 />");
      rsdStringDefault.Append("\t\t<input name=\"Length\"                  xs:type=\"string\"           desc=\"The duration of the video.\"                                                                        values=\"Short, Medium, Long\"                                                                                                                                                                                                                                                                                                                                 />");
      rsdStringDefault.Append("\t\t<input name=\"Market\"                  xs:type=\"string\"           desc=\"The market where the results come from.\"                                    other:urlname=\"mkt\"    values=\"ar-XA,bg-BG,cs-CZ,da-DK,de-AT,de-CH,de-DE,el-GR,en-AU,en-CA,en-G,en-ID,en-IE,en-IN,en-MY,en-NZ,en-PH,en-SG,en-US,en-XA,en-ZA,es-AR,es-CL,es-MX,es-US,es-XL,et-EE,fi-FI,fr-BE,fr-CA,fr-CH,fr-FR,he-IL,hr-HR,hu-HU,it-IT,ja-JP,ko-KR,lt-LT,lv-LV,nb-NO,nl-BE,nl-NL,pl-PL,pt-BR,pt-PT,ro-RO,ru-RU,sk-SK,sl-SI,sv-SE,th-TH,tr-TR,uk-UA,zh-CN,zh-HK,zh-TW\" />");
      // Same mid-value split as in the image script: "...HK,IN,I" followed by "D,IE..." joins into
      // "...IN,ID,IE...". Whitespace added at these ends would change the ID code.
      rsdStringDefault.Append("\t\t<input name=\"Country\"                 xs:type=\"string\"           desc=\"A 2-character country code of the country where the results come from.\"     other:urlname=\"cc\"     values=\"AR,AU,AT,BE,BR,CA,CL,DK,FI,FR,DE,HK,IN,I");
      rsdStringDefault.Append("D,IE,IT,JP,KR,MY,MX,NL,NZ,NO,CN,PL,PT,PH,RU,SA,ZA,ES,SE,CH,TW,TR,GB,US\" />");
      rsdStringDefault.Append("\t\t<input name=\"SafeSearch\"              xs:type=\"string\"           desc=\"The search safety level.\"                                                                          values=\"Strict, Moderate, Off\" />");
      rsdStringDefault.Append("\t</mirorel:info>");

      // Same XPaths1 path as the image and news scripts.
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths1\" value=\"/json/value\" />");

      rsdStringDefault.Append("\t<mirorel:script method=\"GET\">");
      rsdStringDefault.Append("\t\t<mirorel:call op=\"bingadoSelect\" output=\"out\">");
      rsdStringDefault.Append("\t\t\t<mirorel:push item=\"out\"/>");
      rsdStringDefault.Append("\t\t</mirorel:call>");
      rsdStringDefault.Append("\t</mirorel:script>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("VIDEOSEARCH.RSD", rsdStringDefault.ToString());
      #endregion

      #region WEBSEARCH.RSD
      // Web search script: a narrower form of the general search, with four columns, three inputs
      // besides SearchTerms, and only the webPages path.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("\t<mirorel:info title=\"WebSearch\" description=\"Query the Bing Web search engine.\">");
      rsdStringDefault.Append("\t\t<attr  name=\"Id\"                     xs:type=\"string\"                                                                                                 desc=\"An ID that uniquely identifies the web answer.\"                                    />");
      rsdStringDefault.Append("\t\t<attr  name=\"Title\"                  xs:type=\"string\"       other:xpath=\"name\"                                                                        desc=\"The title of the search result.\"                                                   />");
      rsdStringDefault.Append("\t\t<attr  name=\"URL\"                    xs:type=\"string\"                                                                                                 desc=\"The URL of the search result.\"                                                     />");
      rsdStringDefault.Append("\t\t<attr  name=\"DisplayUrl\"             xs:type=\"string\"                                                                                                 desc=\"The displayed link of the search result.\"                                          />");
      rsdStringDefault.Append("\t\t<input name=\"SearchTerms\"            xs:type=\"string\"       desc=\"The search expression.\"                                                     other:urlname=\"q\"                                                                                />");
      rsdStringDefault.Append("\t\t<input name=\"Market\"                 xs:type=\"string\"       desc=\"The market where the results come from.\"                                    other:urlname=\"mkt\"                   values=\"ar-XA,bg-BG,cs-CZ,da-DK,de-AT,de-CH,de-DE,el-GR,en-AU,en-CA,en-G,en-ID,en-IE,en-IN,en-MY,en-NZ,en-PH,en-SG,en-US,en-XA,en-ZA,es-AR,es-CL,es-MX,es-US,es-XL,et-EE,fi-FI,fr-BE,fr-CA,fr-CH,fr-FR,he-IL,hr-HR,hu-HU,it-IT,ja-JP,ko-KR,lt-LT,lv-LV,nb-NO,nl-BE,nl-NL,pl-PL,pt-BR,pt-PT,ro-RO,ru-RU,sk-SK,sl-SI,sv-SE,th-TH,tr-TR,uk-UA,zh-CN,zh-HK,zh-TW\" />");
      // The Country input is split between the xs:type and desc attributes. The trailing spaces
      // here and the leading spaces of the next piece form the separator between them, so at least
      // one of them has to remain.
      rsdStringDefault.Append("\t\t<input name=\"Country\"                xs:type=\"string\"    ");
      rsdStringDefault.Append("   desc=\"A 2-character country code of the country where the results come from.\"     other:urlname=\"cc\"                    values=\"AR,AU,AT,BE,BR,CA,CL,DK,FI,FR,DE,HK,IN,ID,IE,IT,JP,KR,MY,MX,NL,NZ,NO,CN,PL,PT,PH,RU,SA,ZA,ES,SE,CH,TW,TR,GB,US\" />");
      rsdStringDefault.Append("\t\t<input name=\"SafeSearch\"             xs:type=\"string\"       desc=\"The search safety level.\"                                                                                         values=\"Strict, Moderate, Off\" />");
      rsdStringDefault.Append("\t</mirorel:info>");

      // Same path as XPaths1 in SEARCH.RSD; no TotalXpaths is set in this script.
      rsdStringDefault.Append("\t<mirorel:set attr=\"XPaths1\"             value=\"/json/webPages/value\" />");

      rsdStringDefault.Append("\t<mirorel:script method=\"GET\">");
      rsdStringDefault.Append("\t\t<mirorel:call op=\"bingadoSelect\" output=\"out\">");
      rsdStringDefault.Append("\t\t\t<mirorel:push item=\"out\"/>");
      rsdStringDefault.Append("\t\t</mirorel:call>");
      rsdStringDefault.Append("\t</mirorel:script>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("WEBSEARCH.RSD", rsdStringDefault.ToString());
      #endregion

      #region SYS_ACTIVATELICENSE.MIROREL
      // Entries ending in ".MIROREL" are procedures, not tables. other:ishidden marks them as hidden,
      // and their keys carry the ".MIROREL" suffix.
      rsdStringDefault = new StringBuilder();
      // Same root element as the table scripts; this entry differs through the info flag and the
      // key suffix.
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      // The description is an empty string and other:ishidden is true, as in the other two
      // .MIROREL entries.
      rsdStringDefault.Append("  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">");
      // Both inputs are marked required. The space before = in required ="true" is allowed by XML
      // and does not change the attribute.
      rsdStringDefault.Append("    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>");
      rsdStringDefault.Append("    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>");
      rsdStringDefault.Append("  </mirorel:info>");
      // Pushes coreInstallLicense, the same operation SYS_INSTALLTRIALLICENSE pushes with a
      // different set of inputs.
      rsdStringDefault.Append("  <mirorel:push op=\"coreInstallLicense\"/>");
      rsdStringDefault.Append("</mirorel:script>");
      // Stored with the .MIROREL suffix, so GetTableDefinition reaches this script only with
      // "sys_activatelicense.mirorel" in some letter case.
      schema.V("SYS_ACTIVATELICENSE.MIROREL", rsdStringDefault.ToString());
      #endregion

      #region SYS_CLEARMETADATACACHE.MIROREL
      // Procedure with two inputs, neither marked required, and a push of coreClearMetadataCache.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">");
      // CacheType lists six choices starting with All; the Name input carries the table or
      // procedure name.
      rsdStringDefault.Append("    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />");
      rsdStringDefault.Append("    <input name=\"Name\" desc=\"The table or procedure name.\"/>");
      rsdStringDefault.Append("  </mirorel:info>");
      // Like the license procedures, this uses a push with an op attribute directly under the
      // root.
      rsdStringDefault.Append("  <mirorel:push op=\"coreClearMetadataCache\"/>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("SYS_CLEARMETADATACACHE.MIROREL", rsdStringDefault.ToString());
      #endregion

      #region SYS_INSTALLTRIALLICENSE.MIROREL
      // Trial license procedure: three required inputs, Name, Email and FileLocation, against the
      // two of the activation procedure.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">");
      rsdStringDefault.Append("    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>");
      rsdStringDefault.Append("    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>");
      rsdStringDefault.Append("    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>");
      rsdStringDefault.Append("  </mirorel:info>");
      rsdStringDefault.Append("  <mirorel:push op=\"coreInstallLicense\"/>");
      rsdStringDefault.Append("</mirorel:script>");
      schema.V("SYS_INSTALLTRIALLICENSE.MIROREL", rsdStringDefault.ToString());
      #endregion

      #region SYS_EXTENSIONCOLUMNS.RSD
      // Extension column list: its info is flagged other:isinternal rather than other:ishidden. It
      // has only the info block, with no call or push element.
      rsdStringDefault = new StringBuilder();
      rsdStringDefault.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
      rsdStringDefault.Append("  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">");
      // A single string column, NextPageToken, with columnsize 255 and other:extension set to
      // api_call.
      rsdStringDefault.Append("    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />");
      rsdStringDefault.Append("  </mirorel:info>");
      rsdStringDefault.Append("</mirorel:script>");
      // Last entry. By now eleven distinct keys have been passed to schema.V: eight ending in .RSD
      // and three in .MIROREL.
      schema.V("SYS_EXTENSIONCOLUMNS.RSD", rsdStringDefault.ToString());
      #endregion

    }

    /// <summary>
    /// Returns the script text stored under the upper-cased name, or null when the name is null,
    /// empty or not found. The name must include its suffix: "videoSearch.rsd" becomes
    /// "VIDEOSEARCH.RSD", one of the keys passed to V for the Bing catalog. "VideoSearch" becomes
    /// "VIDEOSEARCH", which is not one of them. HasTable relies on the null result.
    /// </summary>
    public string GetTableDefinition(string tableName)
    {
      // Stays null unless the lookup below runs, so each path that does not reach it returns null.
      string definition = null;
      // Checked first because calling ToUpperInvariant on a null reference would throw a
      // NullReferenceException; an empty string also ends here.
      bool hasName = !string.IsNullOrEmpty (tableName);
      string key, result;
      if (!hasName) {
          result = definition;
      } else {
          // Invariant upper-casing keeps lookups independent of the current culture. Under a
          // Turkish culture, ToUpper would turn the i in "imagesearch.rsd" into a dotted capital
          // İ, while ToUpperInvariant gives "IMAGESEARCH.RSD".
          key = tableName.ToUpperInvariant();
          // hasName is reused with the opposite sense: from here on it is true when ContainsKey
          // reports the key absent. So the D lookup runs only when ContainsKey returned true.
          hasName = !definitions.ContainsKey((object)key);
          if (!hasName) {
              definition = definitions.D(key);
          }
          result = definition;
      }
      // Both branches return through result, which equals definition in each.
      return result;
    }

    /// <summary>
    /// True when GetTableDefinition returns non-null; null or empty names and names it does not
    /// find give false. Like that method, it needs the .RSD or .MIROREL suffix on the name.
    /// </summary>
    public bool HasTable(string tableName)
    {
      string definition = this.GetTableDefinition(tableName);
      bool found = !(definition == null);
      return found;
    }

    /// <summary>
    /// Lists the stored keys in enumeration order. They are upper-cased and include the ".RSD" or
    /// ".MIROREL" suffix. The array is sized from the map's count before it is filled.
    /// </summary>
    public string[] GetTableNames()
    {
      // The enumerator and the count come from the same definitions map. For an instance from
      // ForCatalog with an unknown catalog, this is the instance's initial map, to which this
      // class adds nothing.
      KeyEnumerator keys = this.definitions.c();
      string[] names = new string[this.definitions.N()];
      int index = 0;
      // Each step writes the next slot and advances index, so names land in enumeration order
      // starting at slot 0.
      while (keys.jA()) {
          // The key is cast to string; every key this class passes to V is a string literal.
          names[index++] = (string)keys.jU();
      }
      return names;
    }

    /// <summary>
    /// Shortcut for ForCatalog("Bing"); each call returns a new instance.
    /// </summary>
    public static SchemaRegistry GetBingSchemas()
    {
      SchemaRegistry registry = SchemaRegistry.ForCatalog("Bing");
      return registry;
    }

    

    
    /// <summary>
    /// Creates a new registry and, when the upper-cased catalog is a key of the static table,
    /// points its definitions at that catalog's map. An unknown catalog does not throw: the
    /// instance keeps its initial map, to which nothing from the static table is added.
    /// </summary>
    public static SchemaRegistry ForCatalog(string catalog)
    {
      // Culture-sensitive ToUpper, the same call the static constructor used for "Bing", so both
      // sides produce the same key while the culture is unchanged. A null catalog throws a
      // NullReferenceException here, before anything is created.
      string key = catalog.ToUpper();
      // Created before the check so that both outcomes return an instance.
      SchemaRegistry registry = new SchemaRegistry();
      SchemaRegistry result;
      // missing is true when ContainsKey reports the key absent; the assignment below runs only
      // otherwise.
      bool missing = !SchemaRegistry.catalogs.ContainsKey((object)key);
      if (!missing) {
          // Replaces the map from the field initializer with whatever D returns for the catalog
          // key.
          registry.definitions = SchemaRegistry.catalogs.D(key);
      }
      result = registry;
      return result;
    }
  }
}
