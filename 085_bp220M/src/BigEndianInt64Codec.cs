using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Security.Cryptography;

namespace bp220M {
	using bp220M;
	/// <summary>
	/// Writes an Int64 into buffer at offset over count bytes and reads it back; interchangeable
	/// with LittleEndianInt64Codec through Int64Codec, but each delegates to different emK routines.
	/// </summary>
	internal sealed class BigEndianInt64Codec : Int64Codec
 {
		public override void ll(Int64 value, byte[] buffer, Int32 offset, Int32 count)
		{
			emK.S(value, buffer, offset, count);
		}

		public override Int64 qq(byte[] buffer, Int32 offset, Int32 count)
		{
			Int64 result = emK.z(buffer, offset, count);
			return result;
		}
	}
}
