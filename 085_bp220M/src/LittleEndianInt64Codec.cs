using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Security.Cryptography;

namespace bp220M {
	using bp220M;
	/// <summary>
	/// Same Int64Codec contract as BigEndianInt64Codec, using emK.N and emK.Sy; a value written by one codec should be
	/// read back by the same codec.
	/// </summary>
	internal sealed class LittleEndianInt64Codec : Int64Codec
 {
		public override void ll(Int64 value, byte[] buffer, Int32 offset, Int32 count)
		{
			emK.N(value, buffer, offset, count);
		}

		public override Int64 qq(byte[] buffer, Int32 offset, Int32 count)
		{
			Int64 result = emK.Sy(buffer, offset, count);
			return result;
		}
	}
}
