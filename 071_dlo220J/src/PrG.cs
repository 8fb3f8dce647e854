/*
 * Builds one gauge-chart image tag for each attribute value, pointing at the public chart service
 * with that value as the reading. Format reads an optional label, width and height from the
 * parameters. EscapeParam percent-encodes every piece placed into the query string.
 */
namespace dlo220J
{
	/// <summary>
	/// Summary description for PrevMGauge.
	/// </summary>
	class PrG : IFormatter
	{
        public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | googlemeter([label][, integer_width][, integer_height])]' desc='Returns a Google-o-meter chart pointing to the specified attribute value.'>"
				+"<ns prefix='Graphic'    name='http://www.formatters.example/formatters/graphics' />"
				+"<input name='label'  desc='The optional chart label.' default='' />"
				+"<input name='width'  desc='The optional width of the chart. Default is 400.' default='400' />"
				+"<input name='height' desc='The optional height of the chart. Default is 600.' default='600' />"
				+"<output desc='Google-o-meter chart pointing to the specified attr value.'/>"
				+"</mirorel:info>";

			return info;
		}

		public string Format(string[] values, string[] parms)
		{
			string res = "";
			string width = "225";
			string height = "125";

			// Width and height sit after the label, so setting them requires a parms[0] as well;
			// without them the size is 225x125.
			if (parms.Length > 1)
				width = parms[1];
			if (parms.Length > 2)
				height = parms[2];
			
			for (int i = 0; i < values.Length; i++)
			{
				// The default label is the value plus "%", e.g. "70%", which EscapeParam sends as
				// "70%25". A supplied parms[0] is used for every image instead.
				string label = values[i] + "%";
				if (parms.Length > 0)
					label = parms[0];
				res += "<img src='http://chart.apis.google.com/chart?chs="+EscapeParam(width)+"x"+EscapeParam(height)+"&cht=gom&chd=t:"+EscapeParam(values[i])+"&chl="+EscapeParam(label)+"'>";
			}

			return res;
		}

		private static string EscapeParam(string s)
		{
			return s == null ? "" : System.Uri.EscapeDataString(s);
		}
	}
}
