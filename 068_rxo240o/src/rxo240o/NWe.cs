/*
 * Defines an exception that carries an integer code, copied from a ComponentException inner
 * exception when one is given, and writes that code into serialized data under the key "code".
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace rxo240o
{
	internal class NWe : SystemException
	{
		/// <summary>
		/// Stays -1 unless the inner exception is a ComponentException.
		/// </summary>
		private int errorCode = -1; // error code

        [SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
            info.AddValue("code", errorCode);
		}

        public NWe() : base()
        {
        }
		
		internal NWe(ComponentException inner) : this(inner.t(), inner)
		{
		}

		public NWe(string message, Exception innerException) : base(message, innerException)
		{
			if (innerException != null && (innerException is ComponentException))
			{
				errorCode = ((ComponentException)innerException).q();
			}
		}
    }
}
