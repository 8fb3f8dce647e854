/*
 * Loads a trading-partner profile from XML and exposes its settings. The XML comes either from
 * files under a data directory or from an aggregate XML string. ParseProfile is the common path:
 * it builds a DOM, settles the root element, and copies each child element's text into the
 * properties table, except DataDir, which becomes the data directory. LoadPartner maps "self" to
 * me.cfg in the data directory and any other name to partner.cfg in a subdirectory named by
 * EncodePartnerName; the event sink may rewrite that subdirectory first. The getters read the
 * table, and certificates are built on demand from groups of properties through CreateCertificate.
 */
namespace HubSpotConnector
{
   using System;
   using System.Collections;

   internal sealed class PartnerProfile : EmptyBytes, IXmlEventHandler
   {
      private string                dataDirectory       = "";
      private string                partnerName  = "";
      private bool                 enabled        = true;
      /// <summary>
      /// Maps element names to their text for the loaded profile. LoadProfile replaces it with a
      /// new table and Reset clears it, but LoadAggregate writes into the existing table without
      /// clearing it first.
      /// </summary>
      private Hashtable   properties       = new Hashtable ();
      private XmlReaderEngine   parser = null;
      private PartnerEventSink            events        = null;
      private int                  state      = 0;

      public PartnerProfile( object owner, object config ) : base ( config )
      {
         if ( owner is PartnerEventSink )
         {
            events = (PartnerEventSink) owner;
         }
         else
         {
            events = null;
         }
         parser = new XmlReaderEngine ( this, config);
         Reset ();
      }

      /// <summary>
      /// Turns a partner name into a directory name. The URL encoder's output is then adjusted: '*'
      /// becomes "%2a", "%20" turns back into a space unless it falls in the last three characters,
      /// and a final '.' becomes "%2E". For example, an encoder result of "a%20b." comes out as "a
      /// b%2E", while "ab%20" is left as it is.
      /// </summary>
      public static string EncodePartnerName( string name )
      {
         UrlEncoder          encoder             = new UrlEncoder ( null, new object () );
         encoder . SetInput ( BinaryConverter . StringToBytes ( name ) );
         encoder . SetFormat ( 3 );
         encoder . SetMode ( 2 );
         string         encoded        = BinaryConverter . BytesToText ( encoder . Encode() );
         TextBuilder builder        = new TextBuilder ();
         for ( int i = 0; i < encoded . Length; i++ )
         {
            char                  ch       = encoded [ i ];
            if ( ch == '*' )
            {
               builder . Append ( "%2a" );
            }
            else
            {
               // The bound stops short of the last three positions, so a "%20" that ends the
               // string is copied unchanged.
               if ( i < ( encoded . Length - 3 )
                  && ch == '%'
                  && encoded [ i + 1 ] == '2'
                  && encoded [ i + 2 ] == '0' )
               {
                  builder . Append ( ' ' );
                  // Skips the '2' and '0' of the escape; the loop's own increment then moves to
                  // the character after them.
                  i += 2;
               }
               else
               {
                  if ( i == ( encoded . Length - 1 )
                     && ch == '.' )
                  {
                     builder . Append ( "%2E" );
                  }
                  else
                  {
                     builder . Append ( ch );
                  }
               }
            }
         }
         string result = builder.GetText ();
         return result;
      }

      /// <summary>
      /// A null store means there is no certificate. Without a store type, the store path is tried
      /// first as given and then relative to the data directory. The type code is then chosen from
      /// whether a password is given and whether the file exists. When a store type is given, its
      /// text is parsed as an integer, so non-numeric text throws.
      /// </summary>
      private Certificate CreateCertificate ( string storeType, string store, string password, string subject )
      {
         Certificate          result;
         if ( store == null )
         {
            result = null;
         }
         else
         {
            int                  type;
            if ( storeType == null )
            {
               FileEntry          file      = new FileEntry ( store );
               // A relative path that does not exist is retried under the data directory. The
               // store is rewritten only if that file exists; otherwise the original text is kept
               // and the file counts as missing.
               if ( !( file.Exists() || file.IsAbsolute()))
               {
                  file = new FileEntry ( dataDirectory + FileEntry.Separator() + store );
                  if ( file.Exists() )
                  {
                     store = dataDirectory + FileEntry.Separator() + store;
                  }
               }
               // A null password and an empty one are treated differently here: only null leads to
               // the codes for the no-password case.
               if ( password != null )
               {
                  if ( file.Exists() )
                  {
                     type = 2;
                  }
                  else
                  {
                     type = 3;
                  }
               }
               else
               {
                  if ( file.Exists() )
                  {
                     type = 8;
                  }
                  else
                  {
                     type = 9;
                  }
               }
            }
            else
            {
               type = int.Parse(storeType);
            }
            if ( subject == null )
            {
               // A missing subject defaults to "*".
               subject = "*";
            }
            result = new Certificate ( type, store, password, subject );
         }
         return result;
      }

      /// <summary>
      /// Matches "true" without regard to case. Null, "1", "yes" and any other text all give false.
      /// </summary>
      private bool IsTrue ( string value )
      {
         bool         result;
         if ( value != null && BinaryConverter.EqualsIgnoreCase ( value, "true" ))
         {
            result = true;
         }
         else
         {
            result = false;
         }
         return result ;
      }

      /// <summary>
      /// With a null rootName, the root element decides the profile kind. MyInfo loads the own
      /// profile as "self". PartnerInfo takes the partner name from its Organization element. Any
      /// other root throws 607.
      /// </summary>
      private void ParseProfile ( string source, string rootName, bool isFile )
      {
         int     count = 0;
         parser . Reset ();
         // DOM building is switched on because the XPath and GetChildren calls below read the
         // built tree.
         parser . SetBuildDom ( true );
         if ( isFile )
         {
            parser . ParseFile ( source );
         }
         else
         {
            parser . ParseText ( source );
         }
         if ( rootName == null )
         {
            parser . SetXPath ( "/[1]" );
            string               root = parser . GetElementName ();
            if ( root.Equals ("MyInfo"))
            {
               rootName = "MyInfo";
               partnerName = "self";
            }
            else
            {
               if ( root.Equals ("PartnerInfo"))
               {
                  rootName = "PartnerInfo";
                  parser . SetXPath ( "/PartnerInfo/Organization" );
                  partnerName = parser . GetText ();
               }
               else
               {
                  string        message = "Invalid aggregate, the root element should either be MyInfo or PartnerInfo.";
                  throw new AuthMechanismException ( 607, message );
               }
            }
         }
         parser . SetXPath ( "/" + rootName );
         // Only the root's direct children are read, and each child's text is stored under its
         // element name.
         ConnectionInfo    children   = parser . GetChildren ();
         count = children . Count;
         for ( int i = 0; i < count; i++ )
         {
            XmlElementNode   element = (XmlElementNode)children [ i ];
            string name = element . GetName ();
            string value = element . GetText ();
            if ( name.Equals ("DataDir"))
            {
               // DataDir is not stored as a property. SetDataDirectory checks it and throws 601 if
               // it is not an existing directory, which ends the loop.
               SetDataDirectory ( value );
            }
            else
            {
               ArrayUtil.Put ( (IDictionary)properties, name, value );
            }
         }
      }

      private void LoadSelfProfile()
      {
         try
         {
            // A missing me.cfg is not an error; the profile just stays empty.
            FileEntry               file       = new FileEntry ( dataDirectory + FileEntry.DirectorySeparator () + "me.cfg" );
            if ( file . Exists () )
            {
               ParseProfile ( file . GetFullPath (), "MyInfo", true );
            }
         }
         catch ( Exception ex )
         {
            // Any failure, including a parse error, is rethrown as 604 with the inner message
            // appended.
            string              message        = "Cannot load self profile: " + AuthMechanismException.GetMessage ( ex );
            throw new AuthMechanismException ( 604, message );
         }
      }

      private void LoadProfile( string name, bool notify )
      {
         // Both checks run before anything changes. After them the table is replaced and the name
         // is recorded first, so a load that then fails leaves an empty profile under the new
         // name.
         if ( dataDirectory == null || dataDirectory.Length == 0 )
         {
            throw new AuthMechanismException ( 602, "This operation requires data directory to be set." );
         }
         if ( name == null || name.Equals ( "" ) )
         {
            throw new AuthMechanismException ( 606, "Partner name not specified." );
         }
         properties = new Hashtable ();
         partnerName = name;
         // "self" is matched without regard to case.
         if ( BinaryConverter.EqualsIgnoreCase ( name, "self" ))
         {
            LoadSelfProfile ();
         }
         else
         {
            LoadPartnerProfile ( name, notify );
         }
      }

      private void LoadPartnerProfile( string name, bool notify )
      {
         try
         {
            // The path is held in a one-element array so the ResolveDirectory handler can replace
            // it. The file lookup below reads directory[0] after the event, so whatever the
            // handler leaves there decides the path.
            string []           directory   = new string [1];
            directory [ 0 ] = dataDirectory + FileEntry.DirectorySeparator () + EncodePartnerName ( name );
            if ( notify && events != null)
            {
               events . FireResolveDirectory ( name, directory );
            }
            FileEntry               file       = new FileEntry ( directory [0] + FileEntry.DirectorySeparator () + "partner.cfg");
            // A missing partner.cfg throws 606 here. The catch below wraps it again, so the final
            // message carries both texts.
            if ( file . Exists () )
            {
               ParseProfile ( file . GetFullPath(), "PartnerInfo", true );
            }
            else
            {
               string        message = "No such partner. [" + name + "] Directory expected [" + EncodePartnerName ( name ) + "]";
               throw new AuthMechanismException ( 606, message );
            }
         }
         catch ( Exception ex )
         {
            string              message = "Cannot load partner profile. " + AuthMechanismException.GetMessage(ex);
            throw new AuthMechanismException ( 606, message );
         }
      }

      public string GetPartnerName()
      {
         string         result = partnerName;
         return result;
      }

      public void SetDataDirectory( string path )
      {
         // Null or empty clears the directory without any check. Any other path must be an
         // existing directory, and any failure while checking it, not only a non-directory,
         // becomes 601.
         if ( path == null || path.Equals ( "" ) )
         {
            dataDirectory = path;
         }
         else
         {
            try
            {
               FileEntry               directory       = new FileEntry ( path );
               if ( !directory . IsDirectory () )
               {
                  throw new AuthMechanismException ( 601, "Cannot access data directory." );
               }
               dataDirectory = path;
            }
            catch ( Exception )
            {
               throw new AuthMechanismException ( 601, "Cannot access data directory.");
            }
         }
      }

      public string GetIncomingDirectory()
      {
         string                result = null;
         try
         {
            // Gives null for an unnamed profile or for "self". Exceptions thrown while building
            // the path are swallowed and also give null.
            if ( !( partnerName.Equals ( "" ) || partnerName.Equals ( "self" )))
            {
               FileEntry   directory = new FileEntry(
                  dataDirectory + FileEntry.DirectorySeparator()
                   + EncodePartnerName ( partnerName ) + FileEntry.DirectorySeparator()
                   + "Incoming");
               result = directory.GetFullPath ();
            }
         }
         catch ( Exception )
         {
         }
         return result;
      }

      public string GetLogDirectory()
      {
         string result = null;
         try
         {
            // Same rule as the incoming directory, but for the Logs subdirectory.
            if ( !( partnerName.Equals ( "" ) || partnerName.Equals ( "self" )))
            {
               FileEntry   directory = new FileEntry(
                  dataDirectory + FileEntry.DirectorySeparator()
                   + EncodePartnerName( partnerName ) + FileEntry.DirectorySeparator()
                   + "Logs");
               result = directory.GetFullPath ();
            }
         }
         catch ( Exception )
         {
         }
         return result;
      }

      public string GetPendingInfoDirectory ()
      {
         string         result = null;
         try
         {
            // Same rule as the incoming directory, but for the PendingInfo subdirectory.
            if ( !( partnerName.Equals ( "" ) || partnerName.Equals ( "self" )))
            {
               FileEntry   directory = new FileEntry(
                  dataDirectory + FileEntry.DirectorySeparator()
                   + EncodePartnerName( partnerName ) + FileEntry.DirectorySeparator()
                   + "PendingInfo");
               result = directory.GetFullPath ();
            }
         }
         catch ( Exception )
         {
         }
         return result;
      }

      public string GetEmail()
      {
         string         result = (string)ArrayUtil . Get(properties,"Email");
         return result;
      }

      public string GetAsyncMdnUrl()
      {
         string         result = (string)ArrayUtil . Get(properties,"AsyncMDNUrl");
         return result;
      }

      public string GetSslCertPassword()
      {
         string         result = (string)ArrayUtil . Get(properties,"SSLCertPassword");
         return result;
      }

      public string GetUrl()
      {
         string         result = (string)ArrayUtil . Get(properties,"Url");
         return result;
      }

      public string GetOrganization()
      {
         string         result = (string)ArrayUtil . Get(properties,"Organization");
         return result;
      }

      public Certificate GetEncryptionCert()
      {
         // Each certificate getter reads a store, store type, subject and password property that
         // share one prefix. Without the store property the result is null and the other values
         // are not used.
         string         storeType = (string)ArrayUtil . Get ( properties, "EncryptionCertStoreType" );
         string         subject = (string)ArrayUtil . Get ( properties, "EncryptionCertSubject" );
         string         store = (string)ArrayUtil . Get ( properties, "EncryptionCert" );
         Certificate            result;
         if ( store == null )
         {
            result = null;
         }
         else
         {
            string        password = (string)ArrayUtil . Get ( properties, "EncryptionCertPassword" );
            result = CreateCertificate ( storeType, store, password, subject );
         }
         return result;
      }

      public Certificate GetSigningCert()
      {
         string         storeType = (string)ArrayUtil . Get ( properties, "SigningCertStoreType" );
         string         subject = (string)ArrayUtil . Get ( properties, "SigningCertSubject" );
         string         store = (string)ArrayUtil . Get ( properties, "SigningCert" );
         Certificate            result;
         if ( store == null )
         {
            result = null;
         }
         else
         {
            string        password = (string)ArrayUtil . Get ( properties, "SigningCertPassword" );
            result = CreateCertificate ( storeType, store, password, subject );
         }
         return result;
      }

      public Certificate GetSslCert()
      {
         string         storeType = (string)ArrayUtil . Get ( properties, "SSLCertStoreType" );
         string         subject = (string)ArrayUtil . Get ( properties, "SSLCertSubject" );
         string         store = (string)ArrayUtil . Get ( properties, "SSLCert" );
         Certificate            result;
         if ( store == null )
         {
            result = null;
         }
         else
         {
            string        password = (string)ArrayUtil . Get ( properties, "SSLCertPassword" );
            result = CreateCertificate ( storeType, store, password, subject );
         }
         return result;
      }

      public bool GetOptionSign()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "OptionSign" ) );
         return result ;
      }

      public bool GetOptionEncrypt()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "OptionEncrypt" ) );
         return result ;
      }

      public bool GetOptionCompress()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "OptionCompress" ) );
         return result ;
      }

      public bool GetRequireSign()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "RequireSign" ) );
         return result ;
      }

      public bool GetRequestMdn()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "RequestMDN") );
         return result ;
      }

      public bool GetRequireEncrypt()
      {
         bool         result = IsTrue ( (string)ArrayUtil . Get ( properties, "RequireEncrypt" ) );
         return result ;
      }

      public bool GetRequestMdnSigned()
      {
         // An absent or empty value defaults to true, unlike the other option getters, which fall
         // back to false through IsTrue.
         string         value = (string)ArrayUtil . Get ( properties, "RequestMDNSigned" );
         bool         result;
         if ( value == null || value.Equals ( "" ) )
         {
            result = true;
         }
         else
         {
            result = IsTrue ( (string)ArrayUtil.Get (properties, "RequestMDNSigned") );
         }
         return result ;
      }
      public bool GetRequestMdnSynchronous()
      {
         // Same default-to-true rule as GetRequestMdnSigned.
         string         value = (string)ArrayUtil . Get ( properties, "RequestMDNSynchronous" );
         bool         result;
         if ( value == null || value.Equals ( "" ) )
         {
            result = true;
         }
         else
         {
            result = IsTrue ( (string)ArrayUtil.Get (properties, "RequestMDNSynchronous") );
         }
         return result ;
      }

      public void LoadPartner( string name )
      {
         LoadProfile ( name, true );
      }

      public void LoadAggregate( string xml )
      {
         // The XML text is parsed with the root element deciding the profile kind. Only
         // AuthMechanismException is wrapped as 607, so a bad root's message arrives as "Invalid
         // aggregate: Invalid aggregate, ...". Other exceptions pass through unchanged.
         try
         {
            ParseProfile ( xml, null, false );
         }
         catch ( AuthMechanismException ex )
         {
            throw new AuthMechanismException(607, "Invalid aggregate: " + AuthMechanismException.GetMessage(ex));
         }
      }

      public string GetProperty( string name )
      {
         // Returns the raw text of any loaded element, or null when it is absent.
         string         result = (string)ArrayUtil.Get(properties,name);
         return result ;
      }

      /// <summary>
      /// Keeps the event sink and the parser but drops the data directory, partner name and all
      /// properties.
      /// </summary>
      public void Reset()
      {
         parser . Reset ();
         parser . SetBuildDom ( true );
         dataDirectory = "";
         partnerName = "";
         enabled = true;
         properties . Clear ();
      }

      /// <summary>
      /// The content callbacks are left empty; ParseProfile reads its results back through the
      /// parser's XPath calls instead.
      /// </summary>
      public void OnCharacters( string text )
      {
      }

      public void OnComment( string text )
      {
      }

      public void OnStartElement( string namespaceUri, string element, string qualifiedName, bool isEmpty )
      {
      }

      public void OnIgnorableWhitespace( string text )
      {
      }

      public override void OnError( int code, string message )
      {
         // Parser errors are passed on to the event sink when one was given; otherwise they are
         // dropped.
         if ( events != null )
         {
            this.events . FireError ( code, message );
         }
      }

      public void OnMeta( string text, string [] values )
      {
      }

      public void OnEvalEntity( string entity )
      {
      }

      public void OnStartPrefixMapping( string prefix )
      {
      }

      public void OnEndPrefixMapping( string prefix )
      {
      }

      public void OnProcessingInstruction( string target, string data )
      {
      }

      public void OnEndElement( string namespaceUri, string element, string qualifiedName, bool isEmpty )
      {
      }

      public void OnSpecialSection( string sectionId, string text )
      {
      }
   }

}
