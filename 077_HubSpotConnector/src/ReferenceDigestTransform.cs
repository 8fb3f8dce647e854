using System.Security.Cryptography;

namespace HubSpotConnector {
    internal sealed class ReferenceDigestTransform: GrG {
		private GFk signedInfo;

		aGP storedDigests = new aGP();

		/// <summary> Default constructor.</summary>
		public ReferenceDigestTransform() : base(null, new object())
		{
		}
		
		public void VerifyDigests(GFk signedInfo, bool firstOption, bool secondOption)
		{
			this.signedInfo = signedInfo;

			// Clear the stored digest values
			storedDigests.s();

			// Get the URI
			string contextURI = (this.signedInfo.izy.d() > 0) ? this.signedInfo.izy.Y() : null;
			
			// Loop through the references

			for (int i = 0; i < this.signedInfo.jaa.Count; ++i)
			{
				GFm reference = (GFm) this.signedInfo.jaa[i];
				// The stored digest is kept at the same index as its reference before processing
				// replaces it, so the check after the pass can compare index by index.
				storedDigests.V(reference.s());

				// Set context for validation
				reference.X("");
				
				// Call process
				reference.k(n(), true, firstOption, secondOption, contextURI);
			}
			
			// Percentage
			mn(0,0);

			// Continue processing
			Y();

			// Percentage
			mn(100,0);
			
			// Now, one at a time, check to make sure that the calculated digest value
			// and the one in the signature are the same
			WJm badHashLis = new WJm();
			for (int i = 0; i < this.signedInfo.jaa.Count; ++i)
			{
				GFm reference = (GFm) this.signedInfo.jaa[i];

				// Skip these references
				if (reference.n())
				{
					continue;
				}
				
				// Perform the actual verification
				badHashLis.H(storedDigests.k(i));
				if (!badHashLis.dr(reference.s()))
				{
					// Message
					WJm message = new WJm();

					// Construct an exception
					if (n(reference.s()) == 0)
					{
						message.H("Cannot find XMLElement \"{1}\" with URI \"{0}\".");
						message.n("{0}", reference.m());
						message.n("{1}", reference.o());
					}
					else
					{
						message.H("Failed to match digest value for the reference with URI \""
							+ "{0}\": Expected \"{1}\" but was \"{2}\".");
						message.n("{0}", reference.m());
						message.n("{1}", badHashLis.Y());
						message.n("{2}", reference.s());
					}
					X(mp("Error matching digest {0} value:", i));
					X(message.Y());
					// The first failing reference throws, so later references are never checked.
					throw new AuthMechanismException(603, message.Y());
				}
			}
		}

		/// <summary> Calculates the digest values of the references.
		/// </summary>
		public void ComputeDigests(GFk signedInfo, bool firstOption, bool secondOption)
		{
			this.signedInfo = signedInfo;

			// Loop through the references
			for (int i = 0; i < this.signedInfo.jaa.Count; ++i) {
				GFm reference = (GFm) this.signedInfo.jaa[i];

				// Set context for validation
				reference.X("");
				
				// Call process
				reference.k(n(), false, firstOption, secondOption, null);
			}

			// Percentage
			mn(0,0);

			// Continue processing
			Y();

			// Percentage
			mn(100,0);

			// Now, one at a time, check that a digest value was calculated
			WJm emptyValue = new WJm();
			for (int i = 0; i < this.signedInfo.jaa.Count; ++i)
			{
				GFm reference = (GFm) this.signedInfo.jaa[i];

				// Skip these references
				if (reference.n())
				{
					continue;
				}
				
				// Check the calculated value
				if (emptyValue.dr(reference.s()))
				{
					// Message
					WJm message = new WJm();

					// Construct an exception
					message.H("Failed to calculate digest value: Cannot find XMLElement \"{1}\" with URI \"{0}\".");
					message.n("{0}", reference.m());
					message.n("{1}", reference.o());

					// Throw it
					throw new AuthMechanismException(603, message.Y());
				}
			}
		}
		
		protected internal override void OnStartElement(int mode
				, string localName, string namespaceURI, string qName, string raw)
		{
			// Process the string
			mI(BinaryConverter.xm(localName).Length, 0);
				
			// Set the context
			for (int i = 0; i < signedInfo.jaa.Count; i++)
			{
				GFm reference = (GFm) signedInfo.jaa[i];
				
				// Don't set it if it is the external digest
				if (reference.n())
					continue;
				
				// Set it
				reference.B(localName, false);
			}
		}
					
		protected internal override void OnEndElement()
		{
			// Set the context
			for (int i = 0; i < signedInfo.jaa.Count; i++)
			{
				GFm reference = (GFm) signedInfo.jaa[i];
				
				// Don't set it if it is the external digest
				if (reference.n())
					continue;
				
				// Set it
				reference.B("", true);
			}
			// The references are updated before the base end-element handling runs.
			base.OnEndElement();
		}
	}
}
