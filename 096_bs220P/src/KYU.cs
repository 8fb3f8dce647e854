/*
 * Holds the request options for a reader: request type, base URL, post data, a transform-sink
 * flag, three name maps and two path lists. The setters fill them directly, and l(Record) fills
 * only what is still open. A scalar is filled only when WK.hq is true for the current value and
 * false for the record's value. A list or map is filled only while it has no entries, so anything
 * set before l takes precedence. Each of the three maps is keyed by path and holds the name as its
 * value.
 */
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class KYU : RequestSettings
    {
		private string requestType = "";
		private string baseUrl = "";
		private string postData = "";
		private bool useTransformSink = false;
		private Rzh<string, string> elementPaths = new Rzh<string, string>();
		private Rzh<string, string> aggregatePaths = new Rzh<string, string>();
		private Rzh<string, string> delimitedPaths = new Rzh<string, string>();
		private RtV<string> subRepeatElements = new RtV<string>();
		private RtV<string> repeatElements = new RtV<string>();
		/// <summary>
		/// Starts at KYQ.Default; Y replaces it and SS returns it.
		/// </summary>
		protected internal KYQ dak = KYQ.Default;
		private string extraText = "";
		private Rzh<string, string> extraValues = new Rzh<string, string>();
		public KYU()
        {
		}

		public string p()
        {
			return requestType;
		}

		public void g(string value)
        {
			requestType = value;
		}

		public Rzh<string, string> j()
        {
			Rzh<string, string> value = elementPaths;
			return value;
		}

		public Rzh<string, string> B()
        {
			Rzh<string, string> value = aggregatePaths;
			return value;
		}

		/// <summary>
		/// Stored with the path as key and the name as value, which is the reverse of the parameter
		/// order.
		/// </summary>
		public void T(string name, string path)
        {
			aggregatePaths.n(path, name);
		}

		public Rzh<string, string> O()
        {
			Rzh<string, string> value = delimitedPaths;
			return value;
		}

		/// <summary>
		/// Also keyed by path here, as is the connection-string load below.
		/// </summary>
		public void f(string name, string path)
        {
			delimitedPaths.n(path, name);
		}

		public RtV<string> g()
        {
			RtV<string> value = subRepeatElements;
			return value;
		}

		public RtV<string> f()
        {
			RtV<string> value = repeatElements;
			return value;
		}

		/// <summary>
		/// l copies repeat paths from the record only while repeatElements.th() is 0, so an entry
		/// added here before l stops that load.
		/// </summary>
		public void j(string value)
        {
			repeatElements.Add(value);
		}

		public string V()
        {
			return postData;
		}

		public bool Sr()
        {
			return useTransformSink;
		}

		public KYQ SS()
        {
			KYQ value = dak;
			return value;
		}

		public void Y(KYQ k)
        {
			dak = k;
		}

		/// <summary>
		/// Each check compares the field as it stands with the record's value, so calling l twice
		/// never replaces a value that the first call filled.
		/// </summary>
		public void l(Record k)
        {
			if (WK.hq(requestType) == true && WK.hq(k.Pi("requesttype")) == false) {
				requestType = k.Pi("requesttype");
			}
			if (WK.hq(postData) == true && WK.hq(k.Pi("postdata")) == false) {
				postData = k.Pi("postdata");
			}
			if (WK.hq(baseUrl) == true && WK.hq(k.Pi("baseurl")) == false) {
				baseUrl = k.Pi("baseurl");
			}
			// ads comes from RequestSettings and is taken from the record's url value under the
			// same rule.
			if (WK.hq(ads) == true && WK.hq(k.Pi("url")) == false) {
				ads = k.Pi("url");
			}
			// l never changes a true flag back to false. While the flag is false, the record's
			// text goes through WK.hB with false as the fallback.
			if (useTransformSink == false && WK.hq(k.Pi("usetransformsink")) == false) {
				useTransformSink = WK.hB(k.Pi("usetransformsink"), false);
			}
			if (repeatElements.th() == 0) {
				// Values are appended in index order, so the list keeps the record's order.
				for (int i = 0; i < k.PQ("repeatelementxpath"); i++) {
					repeatElements.Add(k.tL("repeatelementxpath", i));
				}
			}
			if (subRepeatElements.th() == 0) {
				for (int j = 0; j < k.PQ("subrepeatelement"); j++) {
					subRepeatElements.Add(k.tL("subrepeatelement", j));
				}
			}
			// The loop bound comes from elementname, but elementpath is read at the same index.
			// Each pair is stored with the path as key and the name as value.
			if (elementPaths.j() == 0) {
				for (int z = 0; z < k.PQ("elementname"); z++) {
					elementPaths.n(k.tL("elementpath", z), k.tL("elementname", z));
				}
			}
			// Here the bound comes from aggregatepath, and aggregatename is read at the same index
			// as the value.
			if (aggregatePaths.j() == 0) {
				for (int v = 0; v < k.PQ("aggregatepath"); v++) {
					aggregatePaths.n(k.tL("aggregatepath", v), k.tL("aggregatename", v));
				}
			}
			if (delimitedPaths.j() == 0) {
				for (int w = 0; w < k.PQ("delimitedpath"); w++) {
					// Like the maps above, this one is keyed by path and holds the name.
					delimitedPaths.n(k.tL("delimitedpath", w), k.tL("delimitedname", w));
				}
			}
		}
	}

}
