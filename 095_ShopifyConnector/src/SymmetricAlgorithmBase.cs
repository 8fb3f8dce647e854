/*
 * Wraps the SymmetricAlgorithm key, block, feedback, IV and key properties in virtual Get and Set
 * methods. SetKey and SetIV clone their argument, so a null argument throws at Clone. The Mode
 * setter always writes ModeValue, which is the field AesCipher reads when it picks a transform.
 */
using System;
using System.Security.Cryptography;

namespace ShopifyConnector {
	
	internal abstract class SymmetricAlgorithmBase : SymmetricAlgorithm
	{
		public virtual int GetKeySize(){
			int pOut = KeySize;
			return pOut;
		}
	
		public virtual void SetKeySize(int theValue){
			KeySize = theValue;
		}
		
		public virtual int GetBlockSize(){
			int pOut = BlockSize;
			return pOut;
		}
	
		public virtual void SetBlockSize(int theValue){
			BlockSize = theValue;
		}
		
		public virtual int GetFeedbackSize(){
			int pOut = FeedbackSize;
			return pOut;
		}

		public virtual void SetFeedbackSize(int theValue){
			FeedbackSize = theValue;
		}
		
		public virtual Byte[] GetIV(){
			Byte[] pOut = IV;
			return pOut;
		}
		
		public virtual void SetIV(Byte[] theValue){
			IV = (Byte[]) theValue.Clone();
		}
		
		public virtual Byte[] GetKey(){
			Byte[] pOut = Key;
			return pOut;
		}
		
		public virtual void SetKey(Byte[] theValue){
			Key = (Byte[]) theValue.Clone();
		}
      
		public override CipherMode Mode
		{
			get
			{
				CipherMode returnValue;

				returnValue = base.Mode;
			
				return returnValue;
			}
			set
			{
				// CBC, ECB, OFB, CFB, CTS, 6 and 7 skip the base setter, so for these values only
				// ModeValue changes. Only values outside that set reach base.Mode.
				if (value != CipherMode.CTS && value != (CipherMode)6 && (value < CipherMode.CBC || value > CipherMode.CFB) && value != (CipherMode)7) {
					base.Mode=value;
			    }

				this.ModeValue = value;
			}
		}
	}
}
