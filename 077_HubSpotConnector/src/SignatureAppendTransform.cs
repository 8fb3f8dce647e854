using System.Security.Cryptography;

namespace HubSpotConnector {
	/// <summary>
	/// This class appends a signature element to the document being processed,
	/// at the location selected by an XPath expression.
	/// </summary>
	internal sealed class SignatureAppendTransform : GrG
	{
		/// <summary>
		/// Document that receives the output data as processed by this class.
		/// This member will be null until the <see cref="AppendSignature"/> method is called.
		/// </summary>
		private GrW document;

		/// <summary>
		/// Signature element that will be inserted into the document.
		/// </summary>
		private GFk signatureElement;

		/// <summary>
		/// Public key passed on to the parser of the signature element.
		/// </summary>
		private WXN publicKey;

		/// <summary>
		/// Determines whether signature was properly appended or not.
		/// </summary>
		private bool appended;

		/// <summary>
		/// XPath expression that selects where the signature is appended.
		/// </summary>
		private WJm xPathBuffer = new WJm();

		private aGE keyBuffer = new aGE();

		bool firstOption;
		bool secondOption;
		int selectionType;


		/// <summary>
		/// Default constructor.
		/// </summary>
		public SignatureAppendTransform() : base(null, new object())
		{
			appended = false;
			firstOption = false;
			secondOption = true;
			keyBuffer.p();
			selectionType = 0;
		}

		/// <summary>
		/// Appends the signature element at the location selected by the XPath expression.
		/// </summary>
		public void AppendSignature(GrW document, string xPath, int selectionType,
				bool firstOption, bool secondOption, GFk signatureElement, WXN publicKey, aGE dump)
		{
			// The document, key and element are kept in fields because the insertion happens
			// later, in OnStartElement, while Y() streams the input.
			this.document = document;
			this.publicKey = publicKey;
			this.signatureElement = signatureElement;
			appended = false;

			// Variable to save XPath expression from arguments
			string xPathString;

			// Save parameters
			this.selectionType = selectionType;
			this.firstOption = firstOption;
			this.secondOption = secondOption;
			
			// Copy the key data
			xPathString = xPath;
			this.keyBuffer.t(dump.m(), dump.A());
			
			C(xPathString);

			// Set the state
			m(2);

			// Save the XPath expression
			xPathBuffer.H(xPathString);

			// Message to debug
			X("Starting to append Signature XML element.");
			B(mu("XPath: {0}", xPathString));

			// Y() runs the streaming pass between the 0 and 100 percentage reports; OnStartElement
			// is called for each element during that pass.
			mn(0, 0);
			Y();
			mn(100, 0);

			// More debug information
			X("Append of Signature XML element done.");
			
			// Unless the appended field changed to true because we processed the 
			// xPathString successfully, it means we need to throw an exception because
			// the XPath was invalid
			if (!appended)
			{
				// The appended flag is set only inside OnStartElement, so reaching here with it
				// false means the streaming pass never met an element the XPath selected.
				throw new AuthMechanismException(608, "Invalid SignatureXPath value.");
			}

			// Done
		}

		/// <summary>
		/// This method is used to find the element where the signature
		/// is to be appended
		/// </summary>
		protected internal override void OnStartElement(int mode
				, string localName, string namespaceURI, string qName, string raw)
		{
			// Process the string
			mI(BinaryConverter.xm(localName).Length, 0);

			// Once one match has been handled, every later element passes straight through, so at
			// most one signature is inserted per pass.
			if (!appended)
			{
				// An empty XPath or one equal to "/" selects the document root, which is matched
				// by depth rather than by the scanner.
				if ((xPathBuffer.d() == 0) || (xPathBuffer.dr("/")))
				{
					// Do we need to insert the signature?
					if (mode == 2 && V() == 1)
					{
						// We found where to put the signature - let's start doing the work.
						// First, we have to indicate that we have appended the signature,
						// and then do it, of course.
						appended = true;

						// Send feedback about what the current state of the application is
						B("XPath found, appending signature element.");

						o();

						// Print some debug information about the final results of what
						// we have constructed
						B(mu("Signature element: {0}", signatureElement.Y.Y()));

						// At the root match the root element is passed through first and the raw
						// signature text is written after it, so it lands inside that element.
						base.OnStartElement(mode, localName, namespaceURI, qName, raw);
						WriteRaw(0, signatureElement.Y.Y());
						return;
					}
				}
					
				// Do we need to insert the signature?
				else if (mode == 2)
				{
					// We found where to put the signature - let's start doing the work.
					// First, we have to indicate that we have appended the signature,
					// and then do it, of course.
					if (p().m())
					{
						appended = true;

						// Send feedback about what the current state of the application is
						B("XPath found, appending signature element.");

						o();

						// Print some debug information about the final results of what
						// we have constructed
						B(mu("Signature element: {0}", signatureElement.Y.Y()));

						// Selection type 0 writes the signature before the matched start element
						// and type 1 writes it after, so inside it; any other value marks the
						// signature as appended but writes nothing.
						if (selectionType == 0)
						{
							WriteRaw(0, signatureElement.Y.Y());
							base.OnStartElement(mode, localName, namespaceURI, qName, raw);
						}
						else if (selectionType == 1)
						{
							base.OnStartElement(mode, localName, namespaceURI, qName, raw);
							WriteRaw(0, signatureElement.Y.Y());
						}
						// Done
						return;
					}
				}
			}
				// Pass through 
				base.OnStartElement(mode, localName, namespaceURI, qName, raw);
						
				// Done
			}

		/// <summary>
		/// This method is called to add the signature element to the document.
		/// </summary>
		private void o()
		{
			// Output document
			aGP outputList = new aGP();
			WJm outputSigString = new WJm();
			
			// Get the scanner
			GEE scanner = p();
			
			// Percentage
			mn(40, 0);
			
			// First, we will try to find any namespace declarations within the scope of the
			// Signature element determined by the XPath argument. We will need to insert those
			// namespaces into the document once we are done with the processing in order to make
			// the Signature XML element well-formed
			p(outputList);

			// Set the end result of the XMLEvents to our list
			scanner.H(outputList);

			// Do we have anything?
			if (outputList.t() > 0)
			{
				// Namespace we found
				string somePrefix, somePrefixValue;
				
				// The following code wraps the signature element in an element
				// that declares each of the namespaces found.
				outputSigString.r("<doc ");
				// Each prefix found in scope is declared on a wrapper element, so the signature
				// text parses even when it uses prefixes declared only on its ancestors.
				for (int i = 0; i < outputList.t(); i++)
				{
					somePrefix = outputList.k(i);
					
					// Create the namespace appended version
					somePrefixValue = PQ(somePrefix, true);
					
					// Now, we can add it
					outputSigString.r(t("{0}=\"{1}\" ", somePrefix, somePrefixValue));
				}

				// Finish it up
				outputSigString.r(">");
				outputSigString.r(signatureElement.Y.Y());
				outputSigString.r("</doc>");
			}
			// No namespaces found - just do the processing
			else
			{
				outputSigString.r(signatureElement.Y.Y());
			}

			// Build the util XMLDocument object
			WJm allResults = new WJm();
			
			// Parse the document
			GFH parser = new GFH();
			
			// Temporarily turn off the setting while parsing
			Gra xslt_backup = n();
			// The setting returned by n() is switched off only while the signature text is parsed
			// and put back afterwards; when n() gives null, nothing is changed or restored.
			bool res = false;
			if (xslt_backup != null) {
				res = xslt_backup.Zf();
				xslt_backup.ahf(false);
			}

			parser.u(xslt_backup);
			
			parser.V(outputSigString.Y(), signatureElement.izx.Y()
				, firstOption, secondOption, signatureElement.C.Y(), publicKey, keyBuffer, allResults);

			// Pass them up to the caller
			signatureElement.t.H(allResults.Y());
			// The results of the parse are copied into the signature element before the percentage
			// moves on to 80.
			signatureElement.j();
			
			// Percentage
			mn(80, 0);

			// restore old value
			if (xslt_backup != null) {
				xslt_backup.ahf(res);
			}
		}
		
		protected internal override void OnEndElement()
		{
			base.OnEndElement();
			// The output document is advanced after every end element so that its state follows
			// the input.
			document.lx();
		}
		
		protected internal override void WriteRaw(int chNum, string srcString)
		{
			document.PT(chNum, srcString);
		}
	}
}
