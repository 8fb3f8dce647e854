/*
 * Builds one QR-code image tag for each attribute value using the public chart service, encoding
 * that value as the code's content. Format reads optional width, height and output encoding from
 * the parameters in that order. EscapeParam percent-encodes each query-string piece and turns null
 * into an empty string.
 */
namespace dlo220J
{
	/// <summary>
	/// Summary description for PrevQRCode.
	/// </summary>
	class PrS : IFormatter
	{
	    public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | googleqrcode([integer_width][, integer_height][, encoding])]' desc='Returns a QR code that encodes the attribute value.'>"
				+"<ns prefix='Graphic'    name='http://www.formatters.example/formatters/graphics' />"
				+"<input name='width'  desc='The optional width of the output. Default is 400.' default='400' />"
				+"<input name='height' desc='The optional height of the output. Default is 600.' default='600' />"
				+"<input name='encoding' desc='The optional encoding of the output. Available encodings are Shift_JIS, UTF-8, or ISO-8859-1. Default is UTF-8.' />"
				+"<output desc='Google-o-meter chart pointing to the specified attr value.'/>"
				+"</mirorel:info>";

			return info;
		}

		public string Format(string[] values, string[] parms)
		{
			string res = "";
			string encoding = "UTF-8";
			string width = "150";
			string height = "150";

			// The defaults give a 150x150 image with UTF-8 encoding; for example, parameters
			// "200","200" change only the size.
			if (parms.Length > 0)
				width = parms[0];
			if (parms.Length > 1)
				height = parms[1];
			if (parms.Length > 2)
				encoding = parms[2];

			for (int i = 0; i < values.Length; i++)
			{
				// An empty values array yields an empty string, because no tag is emitted.
				res += "<img src='http://chart.apis.google.com/chart?chs="+EscapeParam(width)+"x"+EscapeParam(height)+"&cht=qr&chl="+EscapeParam(values[i])+"&choe="+EscapeParam(encoding)+"'>";
			}

			return res;
		}

		private static string EscapeParam(string s)
		{
			return s == null ? "" : System.Uri.EscapeDataString(s);
		}
	}
}
