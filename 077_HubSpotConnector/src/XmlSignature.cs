/*
 * Creates and checks XML signatures around one SignatureContext, which every step reads and
 * writes. The context holds the references, key info, algorithm names and signature XML. Sign adds
 * a default reference when none exists, reads the input, computes reference digests, builds key
 * info from the signing certificate and appends the Signature element at signatureXPath. Verify
 * finds every signature and, for each one, parses it, raises SignatureInfo so a handler or
 * subclass can adjust references and the signer certificate, checks the reference digests and then
 * the signature value. Both methods save output and clear the input in a finally block, so output
 * is written even when they throw.
 */
namespace HubSpotConnector {

   using System;

   internal class XmlSignature : XmlSignatureComponent
   {
      /// <summary>
      /// Reset and Verify set this to 1, Sign sets it to 2, and it returns to 0 when Sign or Verify
      /// ends.
      /// </summary>
      private int       state;
      private int       signatureRelationship;
      /// <summary>
      /// The certificate used to check signatures. Verify replaces it with the certificate in
      /// KeyInfo whenever a signature carries one.
      /// </summary>
      private Certificate      signerCert;
      /// <summary>
      /// The certificate used when signing, both for the key info and when the signature is
      /// appended.
      /// </summary>
      private Certificate      certificate;
      private bool      processed;

      private SignatureContext      context  = new SignatureContext();
      private KeyBuffer        hmacKey  = new KeyBuffer ();
      private DataBuffer      signatureXPath = new DataBuffer();
      /// <summary>
      /// Holds the signature XML fragments found by Verify; the parent path of each one sits at the
      /// same index in signaturePaths.
      /// </summary>
      private StringList       signatures  = new StringList ();
      private StringList       signaturePaths = new StringList ();
      private ConnectionInfo   referenceList = new ConnectionInfo();
      private XmlSignatureEventSink      events;

      public XmlSignature( object owner, object config ) : base( owner, config )
      {
         if ( owner is XmlSignatureEventSink )
         {
            events = (XmlSignatureEventSink) owner;
         }
         else
         {
            events = null;
         }
         // Errors from the first Reset are ignored so that construction itself does not fail.
         try
         {
            Reset();
         }
         catch ( AuthMechanismException )
         {
         }
         processed = false;
      }

      public ConnectionInfo GetReferences()
      {
         // Returns the context's live reference list, so callers such as OnSignatureInfo handlers
         // edit the very references that are then signed or verified.
         ConnectionInfo result = context.References;
         return result;
      }

      public Certificate GetSignerCert()
      {
         Certificate result = signerCert;
         return result;
      }

      public void SetSignerCert( Certificate value )
      {
         signerCert = value;
      }

      public Certificate GetCertificate()
      {
         Certificate result = certificate;
         return result;
      }

      public void SetCertificate( Certificate value )
      {
         certificate = value;
      }

      public byte[] GetHmacKey()
      {
         byte[] result = hmacKey.GetBytes();
         return result;
      }

      protected internal override string Config( ConfigRequest request )
      {
         int index;
         string result;
         if ( request . IsProperty ( "SignatureID" ) )
         {
            if ( request . IsGet ( ) )
            {
               result = GetSignatureId ( );
            }
            else
            {
               SetSignatureId ( request . GetValue ( ) );
               result = "";
            }
         }
         else
         {
            if ( request . IsProperty ( "SignatureXML" ) )
            {
               if ( request . IsGet ( ) )
               {
                  result = GetSignatureXml ( );
               }
               else
               {
                  SetSignatureXml ( request . GetValue ( ) );
                  result = "";
               }
            }
            else
            {
               if ( request . IsProperty ( "KeyInfoXML" ) )
               {
                  if ( request . IsGet ( ) )
                  {
                     result = context . KeyInfo . Xml . GetText ( );
                  }
                  else
                  {
                     context . KeyInfo . Xml . SetText ( request . GetValue ( ) );
                     result = "";
                  }
               }
               else
               {
                  if ( request . IsProperty ( "KeyName" ) )
                  {
                     if ( request . IsGet ( ) )
                     {
                        result = context . KeyInfo . KeyName . GetText ( );
                     }
                     else
                     {
                        context . KeyInfo . KeyName . SetText ( request . GetValue ( ) );
                        result = "";
                     }
                  }
                  else
                  {
                     if ( request . IsProperty ( "SignatureRelationship" ) )
                     {
                        if ( request . IsGet ( ) )
                        {
                           // The stored integer is passed unchanged to SignatureAppendTransform
                           // when signing.
                           result = string . Concat ( (object) ( signatureRelationship ) );
                        }
                        else
                        {
                           signatureRelationship = request . GetIntValue ( );
                           result = "";
                        }
                     }
                     else
                     {
                        if ( request . IsProperty ( "SignerCertCount" ) && request . IsGet ( ) )
                        {
                           // Counts the certificates in the key info of the last parsed signature;
                           // this property is read-only.
                           result = string . Concat ( context . KeyInfo . Certificates . Count ( ) );
                        }
                        else
                        {
                           if ( request . IsProperty ( "SignerCertEncoded" ) && request . IsGet ( ) )
                           {
                              index = request . GetIndex ( );
                              // An index outside 0 to count-1 gives an empty string rather than an
                              // error.
                              if ( index < 0 || index >= context . KeyInfo . Certificates . Count ( ) )
                              {
                                 result = "";
                              }
                              else
                              {
                                 result = context . KeyInfo . Certificates . Get ( index );
                              }
                           }
                           else
                           {
                              if ( request . IsProperty ( "WSTrustXMLSig" ) )
                              {
                                 if ( request . IsGet ( ) )
                                 {
                                    result = string . Concat (context.WsTrustXmlSig);
                                 }
                                 else
                                 {
                                    context . WsTrustXmlSig = request . GetBoolValue ( );
                                    result = "";
                                 }
                              }
                              else
                              {
                                 // Unknown properties, and attempts to set the read-only ones,
                                 // fall through to the base class.
                                 result = base . Config( request );
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         return result;
      }

      public override void OnError( int code, string message )
      {
         if ( events != null )
         {
            this.events.FireError( code, message );
         }
      }

      /// <summary>
      /// Called between parsing a signature and checking its digests, so an override can change the
      /// references or the signer certificate before they are used.
      /// </summary>
      public virtual void OnSignatureInfo( string signatureId, bool hasCertificate )
      {
         if ( events != null )
         {
            this.events.FireSignatureInfo(signatureId, hasCertificate);
         }
      }

      public override void OnStatus( string message )
      {
         if ( events != null )
         {
            this.events.FireStatus(message);
         }
      }

      public override void OnProgress( long bytes, int percent, int step, bool[] cancel )
      {
         if ( events != null )
         {
            this.events.FireProgress( bytes, percent, step, cancel );
         }
      }

      public int GetCanonicalizationMethod()
      {
         // Converts the method text stored in the context back to its numeric code through the
         // base class.
         int result = base . ParseCanonicalizationMethod ( (string) context . CanonicalizationMethod . GetText() );
         return result;
      }

      public string GetSigningAlgorithm()
      {
         string result = context . SignatureAlgorithm . GetText();
         return result;
      }

      public string GetSignatureId()
      {
         string result = context . SignatureId . GetText();
         return result;
      }

      public string GetSignatureXml()
      {
         string result = context . SignatureXml . GetText();
         return result;
      }

      public string GetSignatureXPath()
      {
         string result = signatureXPath . GetText();
         return result;
      }

      public void SetCanonicalizationMethod( int method )
      {
         // The base class writes the text form of the method into canonicalizationText, which is
         // then copied into the context.
         this.WriteCanonicalizationMethod(method, canonicalizationText);
         context . CanonicalizationMethod . SetText ( canonicalizationText . GetText() );
      }

      public void SetSigningAlgorithm( string value )
      {
         context . SignatureAlgorithm . SetText ( value );
      }

      public void SetSignatureId( string value )
      {
         context . SignatureId . SetText ( value );
      }

      public void SetSignatureXml( string value )
      {
         context . SignatureXml . SetText ( value );
      }

      public void SetSignatureXPath( string value )
      {
         signatureXPath . SetText ( value );
      }

      public void SetHmacKey( byte[] value )
      {
         hmacKey . SetBytes ( value );
      }

      /// <summary>
      /// Restores the defaults: signature relationship 0, digest algorithm code 2, signature path
      /// "/", and empty signature lists and HMAC key. The context is reset and given the current
      /// logger.
      /// </summary>
      public override void Reset()
      {
         base . Reset();
         state = 1;
         signatureRelationship = 0;
         if ( context == null )
         {
            context = new SignatureContext();
         }
         if ( signatures == null )
         {
            signatures = new StringList ();
         }
         if ( signaturePaths == null )
         {
            signaturePaths = new StringList ();
         }
         if ( hmacKey == null )
         {
            hmacKey = new KeyBuffer ();
         }
         if ( signatureXPath == null )
         {
            signatureXPath = new DataBuffer();
         }
         signatures . Clear ();
         signaturePaths . Clear ();
         hmacKey . Clear ();
         this.SetDigestAlgorithm( 2 );
         context . Reset ();
         context . SetLogger ( GetLogger () );
         signatureXPath . SetText ( "/" );
         return;
      }

      public void Sign()
      {
         state = 2;
         LogInfo ( "Starting to sign XML." );
         bool addedReference = false;
         try
         {
            // When no references are configured, one default reference is added for this call
            // only. It is removed in the finally block, so the next call starts from an empty list
            // again.
            addedReference = context . References . Count == 0;
            if ( addedReference )
            {
               SignatureReference reference = new SignatureReference ();
               context . References . Add ( reference );
            }
            // Input from a stream or a file replaces any XML that was set directly.
            if ( inputSource != null || HasInputFile )
            {
               DataBuffer input = new DataBuffer();
               base . ReadInput ( input );
               SetInputXml ( input . GetText() );
            }
            // Progress covers the digests (5–45), the key info (50–70) and the append step
            // (75–95).
            SetProgress ( 0, 100, 0, 0 );
            ComputeReferenceDigests ();
            PrepareKeyInfo ();
            AppendSignatureElement ();
            SetProgress ( 0, 100, 100, 0 );
         }
         finally
         {
            LogInfo ( "Finished signing XML." );
            state = 0;
            if ( addedReference )
            {
               context . References . Clear ();
            }
            // Output is saved even when signing failed, and the input XML is cleared so the next
            // call does not reuse it.
            SaveOutput( GetOutputXml () );
            SetInputXml ( "" );
         }
         return;
      }

      public void Verify()
      {
         int index, progressStart, progressEnd;
         state = 1;
         LogInfo ( "Starting to verify signature(s)." );
         // Runs before the try block, so if it throws, the saving and clearing in finally do not
         // happen.
         PrepareVerification ();
         try
         {

            if ( inputSource != null || HasInputFile )
            {
               DataBuffer input = new DataBuffer();
               base.ReadInput(input);
               this.SetInputXml(input.GetText());
            }
            SetProgress ( 0, 100, 0, 0 );
            FindSignatures ();
            SetProgress ( 50, 95, 0, 0 );

            // Parent paths are passed only when the signatures sit under different parents. If
            // they all match, each signature gets null and the context stores an empty path.
            bool pathsDiffer = !AllEqual ( signaturePaths );
            for ( index = 0; index < signatures . Count (); index++ )
            {
               // Each signature gets an equal slice of 50–95 by integer division; with three
               // signatures the slices are 50–65, 65–80 and 80–95.
               progressStart = 50 + ( 45 * index ) / signatures . Count ();
               progressEnd = 50 + ( 45 * ( index + 1 ) ) / signatures . Count ();
               LogInfo ( FormatInt ( "Verifying signature {0}:", index ) );
               SetStepStart ( progressStart );
               SetStepEnd ( progressEnd );
               // A signature that fails throws and ends the loop, so later signatures are not
               // checked.
               VerifySingleSignature ( signatures . Get ( index ), pathsDiffer ? signaturePaths . Get ( index ) : null );
            }
            SetProgress ( 50, 95, 100, 0 );
            SetProgress ( 0, 100, 100, 0 );
         }
         finally
         {
            LogInfo ( "Finished verify signature(s)." );
            state = 0;
            SaveOutput( GetOutputXml());
            SetInputXml ( "" );
         }
         return;
      }

      private void FindSignatures()
      {
         SignatureLocator locator = new SignatureLocator();
         SetProgressStart ( 5 );
         SetProgressEnd ( 45 );
         locator . SetLogger( GetLogger () );
         locator . SetOwner ( this );
         // Fills both lists in parallel; finding no signature throws 606.
         locator . FindSignatures ( signatures, signaturePaths );
         if ( signatures . Count () == 0 )
         {
            throw new AuthMechanismException ( 606, "Cannot find a valid signature in the XML document." );
         }
         return;
      }

      private void VerifySingleSignature( string signatureXml, string parentPath )
      {
         int start = GetProgressStart();
         int end = GetProgressEnd();
         // signerCert carries over from one signature to the next. A signature whose KeyInfo holds
         // no certificate is checked with the previous or explicitly set certificate, or with an
         // empty Certificate if none was ever set.
         if ( signerCert == null )
         {
            signerCert = new Certificate ();
         }
         Certificate parsedCert = new Certificate();
         // Each signature starts from a reset signature context and a cleared status; then its XML
         // and parent path are stored for parsing.
         context . ResetSignature ( true );
         base . SetStatus ("");
         context . SignatureXml . SetText ( signatureXml );
         context . SignatureParentPath . SetText ( parentPath == null ? "" : parentPath );
         ReportProgress ( 10, 0 );
         context . ParseSignature ( this, parsedCert );
         ReportProgress ( 30, 0 );
         // The parsed certificate is kept only when KeyInfo actually carried one.
         if ( context . KeyInfo . HasCertificate )
         {
            signerCert = parsedCert;
         }
         base . LogDebug ( "Firing SignatureInfo event." );
         // Raised before the digests are checked, so handlers can rewrite references or the signer
         // certificate in time.
         OnSignatureInfo ( GetSignatureId (), context . KeyInfo . HasCertificate );
         base . LogDebug ( "SignatureInfo event has returned. The current references are:" );
         context . LogReferences ();
         // Digest checking takes 35%–65% of this signature's slice. For a 50–65 slice that is
         // 55–59 with integer arithmetic.
         SetProgressStart ( start + ( end - start ) * 35 / 100 );
         SetProgressEnd ( start + ( end - start ) * 65 / 100 );
         VerifyReferences ();
         // The full slice is restored for checking the signature value.
         SetProgressStart ( start );
         SetProgressEnd ( end );
         VerifySignatureValue ();
         return;
      }

      private void VerifyReferences()
      {
         LogInfo ( "Verifying digest value for all references." );
         ReferenceDigestTransform transform = new ReferenceDigestTransform ();
         transform . SetLogger( GetLogger () );
         transform . SetOwner ( this );
         transform . VerifyDigests ( context, base . PreserveWhitespace(), base . IncludeComments () );
         LogInfo ( "Finished verifying digest value for all references." );
         return;
      }

      /// <summary>
      /// Canonicalizes SignedInfo with the context's method and inclusive namespaces, then picks a
      /// verifier from the algorithm name. It checks the Base64-decoded SignatureValue against the
      /// UTF-8 bytes of the canonical SignedInfo, and any mismatch throws 604.
      /// </summary>
      private void VerifySignatureValue()
      {
         LogInfo ( "Starting to verify signature value." );
         RsaSignatureVerifier rsaVerifier = new RsaSignatureVerifier ( null, new object () );
         DsaSignatureVerifier dsaVerifier = new DsaSignatureVerifier ( null, new object () );
         EcdsaSignatureVerifier ecdsaVerifier = new EcdsaSignatureVerifier ( null, new object () );
         HmacCalculator hmac = new HmacCalculator ( null, new object () );
         DataBuffer signedInfo = new DataBuffer ();
         XmlCanonicalizer canonicalizer = new XmlCanonicalizer ();
         // Set to 0 for RSA, 1 for DSA, 2 for HMAC and 3 for ECDSA. Any name not matched below
         // throws 602 before this value is used.
         int verifierKind = -1;
         ReportProgress ( 70, 0 );
         canonicalizer . SetLogger ( GetLogger () );
         canonicalizer . Configure ( context . CanonicalizationMethod . GetText(), "SignedInfo", base . PreserveWhitespace(), base . IncludeComments (), context . InclusiveNamespaces . GetText () );
         canonicalizer . Canonicalize ( context . SignatureXml . GetText (), true );
         signedInfo . SetText ( canonicalizer . GetOutput () );
         string algorithm = context . SignatureAlgorithm . GetText ();
         // Each matched name sets a numeric hash code on the verifier it selects.
         if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-SHA256" ) )
         {
            rsaVerifier . SetHashAlgorithm ( 2);
            verifierKind = 0;
         }
         else
         {
            if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-SHA1" ) )
            {
               rsaVerifier . SetHashAlgorithm ( 0);
               verifierKind = 0;
            }
            else
            {
               if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-SHA224" ) )
               {
                  rsaVerifier . SetHashAlgorithm ( 1);
                  verifierKind = 0;
               }
               else
               {
                  if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-SHA384" ) )
                  {
                     rsaVerifier . SetHashAlgorithm ( 3);
                     verifierKind = 0;
                  }
                  else
                  {
                     if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-SHA512" ) )
                     {
                        rsaVerifier . SetHashAlgorithm ( 4);
                        verifierKind = 0;
                     }
                     else
                     {
                        if ( SecurityComponent.MatchesAlgorithm ( algorithm, "RSA-MD5" ) )
                        {
                           rsaVerifier . SetHashAlgorithm ( 7);
                           verifierKind = 0;
                        }
                        else
                        {
                           if ( SecurityComponent.MatchesAlgorithm ( algorithm, "DSA-SHA1" ) )
                           {
                              dsaVerifier . SetHashAlgorithm ( 0 );
                              verifierKind = 1;
                           }
                           else
                           {
                              if ( SecurityComponent.MatchesAlgorithm ( algorithm, "HMAC-SHA1" ) )
                              {
                                 verifierKind = 2;
                              }
                              else
                              {
                                 if ( SecurityComponent.MatchesAlgorithm ( algorithm, "ECDSA-SHA1" ) )
                                 {
                                    ecdsaVerifier . SetHashAlgorithm ( 0 );
                                    verifierKind = 3;
                                 }
                                 else
                                 {
                                    if ( SecurityComponent.MatchesAlgorithm ( algorithm, "ECDSA-SHA224" ) )
                                    {
                                       ecdsaVerifier . SetHashAlgorithm ( 1 );
                                       verifierKind = 3;
                                    }
                                    else
                                    {
                                       if ( SecurityComponent.MatchesAlgorithm ( algorithm, "ECDSA-SHA256" ) )
                                       {
                                          ecdsaVerifier . SetHashAlgorithm ( 2 );
                                          verifierKind = 3;
                                       }
                                       else
                                       {
                                          if ( SecurityComponent.MatchesAlgorithm ( algorithm, "ECDSA-SHA384" ) )
                                          {
                                             ecdsaVerifier . SetHashAlgorithm ( 3 );
                                             verifierKind = 3;
                                          }
                                          else
                                          {
                                             if ( SecurityComponent.MatchesAlgorithm ( algorithm, "ECDSA-SHA512" ) )
                                             {
                                                ecdsaVerifier . SetHashAlgorithm ( 4 );
                                                verifierKind = 3;
                                             }
                                             else
                                             {
                                                throw new AuthMechanismException ( 602, FormatText ( "Signature algorithm '{0}' is not supported.", algorithm ) );
                                             }
                                          }
                                       }
                                    }
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         byte[] signedInfoBytes = BinaryConverter . ToUtf8Bytes ( signedInfo . GetText () );
         // The decoded value is used by the RSA, DSA and ECDSA verifiers; the HMAC branch compares
         // the text form instead.
         byte[] signatureValue = BinaryConverter . FromBase64 ( context . SignatureValue . GetText () );
         // Only RSA and DSA load the key from signerCert first, throwing 611 when KeyInfo had
         // neither X509Data nor KeyValue. ECDSA hands signerCert to its verifier directly.
         if ( verifierKind == 0 || verifierKind == 1 )
         {
            if ( !LoadSignerKey ( signerCert ) )
            {
               throw new AuthMechanismException ( 611, "Failed to parse certificate: KeyInfo does not contain X509Data or KeyValue." );
            }
         }
         if ( verifierKind == 0 )
         {
            rsaVerifier . SetCertificate ( signerCert );
            rsaVerifier . SetSignature ( signatureValue );
            rsaVerifier . SetData ( signedInfoBytes );
            if ( !rsaVerifier . Verify () )
            {
               throw new AuthMechanismException ( 604, "Failed to verify signature using SignerCert." );
            }
         }
         else
         {
            if ( verifierKind == 1 )
            {
               dsaVerifier . SetCertificate ( signerCert );
               dsaVerifier . SetSignature ( signatureValue );
               dsaVerifier . SetData ( signedInfoBytes );
               if ( !dsaVerifier . Verify () )
               {
                  throw new AuthMechanismException ( 604, "Failed to verify signature using SignerCert." );
               }
            }
            else
            {
               if ( verifierKind == 3 )
               {
                  ecdsaVerifier . SetCertificate ( signerCert );
                  ecdsaVerifier . SetSignature ( signatureValue );
                  ecdsaVerifier . SetData ( signedInfoBytes );
                  if ( !ecdsaVerifier . Verify () )
                  {
                     throw new AuthMechanismException ( 604, "Failed to verify signature using SignerCert." );
                  }
               }
               else
               {
                  // Reached only for HMAC-SHA1. The hash of SignedInfo under hmacKey is
                  // Base64-encoded and compared as text with SignatureValue; an unset key throws
                  // 604 before anything is computed.
                  DataBuffer computed = new DataBuffer ();
                  hmac . SetEncodeOutput ( false );
                  hmac . SetAlgorithm ( 11 );
                  hmac . SetData ( signedInfoBytes );
                  if ( hmacKey . Length () == 0 )
                  {
                     throw new AuthMechanismException ( 604, "Failed to verify signature: no HMAC key is set." );
                  }
                  hmac . SetKey ( hmacKey . GetBytes () );
                  hmac . Compute ();
                  computed . SetText ( BinaryConverter . ToAsciiString ( BinaryConverter . ToBase64 ( hmac . GetHash (), false ) ) );
                  if ( !computed . TextEquals ( context . SignatureValue . GetText () ) )
                  {
                     throw new AuthMechanismException ( 604, "Failed to verify signature." );
                  }
               }
            }
         }
         LogInfo ( "Finished verifying signature value." );
         ReportProgress ( 90, 0 );
         return;
      }

      private void ComputeReferenceDigests()
      {
         ReferenceDigestTransform transform = new ReferenceDigestTransform ();
         SetProgressStart ( 5 );
         SetProgressEnd ( 45 );
         transform . SetLogger( GetLogger () );
         transform . SetOwner ( this );
         // Computes the digest of every reference in the context, within the 5–45 progress range.
         transform . ComputeDigests ( context, base . PreserveWhitespace(), base . IncludeComments () );
         return;
      }

      private void PrepareKeyInfo()
      {
         SetProgress ( 50, 70, 0, 0 );
         ApplyCertificateKeyInfo ();
         context . BuildKeyInfo ();
         SetProgress ( 50, 70, 100, 0 );
         return;
      }

      private void ApplyCertificateKeyInfo()
      {
         // Without a signing certificate, the context's key info is left as it was configured.
         if ( certificate != null )
         {
            DataBuffer keyInfo = new DataBuffer();
            keyInfo . SetBytes ( certificate . GetKeyInfoXml ( false ) );
            // Line breaks are removed before the text is stored in the context.
            keyInfo . Replace ( "\r\n", "" );
            // Certificate XML that contains X509Data fills the X509Data slot; anything else is
            // stored as a key value.
            if ( keyInfo . Contains ( "<X509Data>" ))
            {
               context . KeyInfo . X509Data . SetText ( keyInfo . GetText () );
            }
            else
            {
               context . KeyInfo . KeyValue . SetText ( keyInfo . GetText () );
            }
         }
         return;
      }

      private void AppendSignatureElement()
      {
         SignatureAppendTransform transform = new SignatureAppendTransform();
         SetProgressStart ( 75 );
         SetProgressEnd ( 95 );
         EnableOutput ( true );
         transform . SetLogger( GetLogger () );
         transform . SetOwner ( this );
         // Inserts the signature at signatureXPath according to signatureRelationship; the signing
         // certificate and HMAC key are passed along with the context.
         transform . AppendSignature ( this, signatureXPath . GetText(), signatureRelationship, base . PreserveWhitespace(), base . IncludeComments (), context, certificate, hmacKey );
         return;
      }

      private bool AllEqual( StringList paths )
      {
         bool result;
         // Zero or one path counts as all equal. Otherwise each path is compared with the first
         // one, and the first difference stops the scan.
         if ( paths . Count() <= 1 )
         {
            result = true;
         }
         else
         {
            string first = paths . Get(0);
            int index;
            result = true;
            for ( index = 1; index < paths . Count(); index++ )
            {
               if ( CompareStrings ( first, paths . Get(index) ) != 0 )
               {
                  result = false;
                  break;
               }
            }
         }
         return result;
      }
   }
}
