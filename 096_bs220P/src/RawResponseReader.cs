/*
 * Collects the raw response text instead of parsing it. ew appends each character range to the
 * ByteBuffer I, and the other setup and path callbacks do nothing. uK() emits one row with the
 * whole text under responseAttribute, passed through WK.Fd when the encoding option selects
 * Base64.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal partial class RawResponseReader : ReaderOperationBase
    {
		private readonly RawResponseReader.YI encoding;

		private readonly string responseAttribute;

		protected internal ByteBuffer I = new ByteBuffer();
		private bool writeResponse = true;

		public RawResponseReader(OperationContext r) : base(r)
        {
			this.encoding = this.ParseEncoding(r.Pt("RawResponseDialect_Encoding_Option"));
			// The attribute name falls back to g ("response") when WK.hq is true for the option.
			this.responseAttribute = (WK.hq(r.Pt("RawResponseDialect_Response_Attr_Option")) ? RawResponseReader.g : r.Pt("RawResponseDialect_Response_Attr_Option"));
		}

		public override void uh(string v)
        {
		}

		public override void uK(OperationContext r)
        {
		}

		public override void uv(object map)
        {
		}

        public override void uh()
        {
		}

		public override void ew(char[] bytes, int i, int i1)
        {
			this.I.n(new string(bytes, i, i1));
		}

		public override void uK()
        {
			if (writeResponse == true)
            {
				// The row is marked with PZ(true) before the attribute is set and PK emits it.
				czv.PJ().PZ(true);
				czv.Xh(this.responseAttribute, GetResponse());
				czv.PK();
			}
		}

		private string GetResponse()
        {
			string result;
			if (this.encoding == RawResponseReader.YI.Base64)
            {
				result = WK.Fd(this.I.p());
			}
			else
            {
				result = this.I.p();
			}
			return result;
		}
		private RawResponseReader.YI ParseEncoding(string v)
        {
			RawResponseReader.YI result;
			// Any option value that WK.hf does not match to Base64, including a missing option,
			// selects Plain.
			if (WK.hf(v, "Base64") == true)
            {
				result = RawResponseReader.YI.Base64;
			}
			else
            {
				result = RawResponseReader.YI.Plain;
			}
			return result;
		}

		/// <summary>
		/// Default attribute name, used when no response attribute option is given.
		/// </summary>
		public static string g = "response";
	}

}
