using System;
using System.Collections.Generic;
using System.Text;

namespace sr240k
{
	/// <summary>
	/// Utilities related to signing/signature in v4
	/// </summary>
	internal class AwsSignerUtils
	{
		/// <summary>
		/// The default region, US East (N. Virginia).
		/// </summary>
		public static AwsRegion DefaultRegion;

		/// <summary>
		/// Known AWS regions, each with its id, location, domain and top level domain.
		/// </summary>
		public static OtW<AwsRegion> Regions;

		static AwsSignerUtils()
		{
		DefaultRegion = new AwsRegion("us-east-1", "NORTHERNVIRGINIA", "amazonaws", "com");
		Regions = new OtW<AwsRegion>();
		Regions.Add(new AwsRegion("us-east-2", "OHIO", "amazonaws", "com"));
		Regions.Add(DefaultRegion);
		Regions.Add(new AwsRegion("external-1", "NORTHERNVIRGINIA", "amazonaws", "com"));
		Regions.Add(new AwsRegion("us-west-2", "OREGON", "amazonaws", "com"));
		Regions.Add(new AwsRegion("af-south-1", "CAPETOWN", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-east-1", "HONGKONG", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-south-2", "HYDERABAD", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-southeast-3", "JAKARTA", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-southeast-4", "MELBOURNE", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-south-1", "MUMBAI", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-northeast-3", "OSAKA-LOCAL", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-northeast-3", "OSAKA", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-northeast-2", "SEOUL", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-southeast-1", "SINGAPORE", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-southeast-2", "SYDNEY", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ap-northeast-1", "TOKYO", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ca-central-1", "CENTRAL", "amazonaws", "com"));
		Regions.Add(new AwsRegion("ca-west-1", "CALGARY", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-central-1", "FRANKFURT", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-west-1", "IRELAND", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-west-2", "LONDON", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-south-1", "MILAN", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-west-3", "PARIS", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-south-2", "SPAIN", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-north-1", "STOCKHOLM", "amazonaws", "com"));
		Regions.Add(new AwsRegion("eu-central-2", "ZURICH", "amazonaws", "com"));
		Regions.Add(new AwsRegion("il-central-1", "TELAVIV", "amazonaws", "com"));
		Regions.Add(new AwsRegion("me-south-1", "BAHRAIN", "amazonaws", "com"));
		Regions.Add(new AwsRegion("me-central-1", "UAE", "amazonaws", "com"));
		Regions.Add(new AwsRegion("sa-east-1", "SAOPAULO", "amazonaws", "com"));
		Regions.Add(new AwsRegion("us-gov-east-1", "GOVCLOUDEAST", "amazonaws", "com"));
		Regions.Add(new AwsRegion("us-gov-west-1", "GOVCLOUDWEST", "amazonaws", "com"));
		Regions.Add(new AwsRegion("cn-north-1", "BEIJING", "amazonaws", "com.cn"));
		Regions.Add(new AwsRegion("cn-northwest-1", "NINGXIA", "amazonaws", "com.cn"));
		Regions.Add(new AwsRegion("us-iso-east-1", "ISOLATEDUSEAST", "c2s", "ic.gov"));
		Regions.Add(new AwsRegion("us-isob-east-1", "ISOLATEDUSEASTB", "sc2s", "sgov.gov"));
		Regions.Add(new AwsRegion("us-iso-west-1", "ISOLATEDUSWEST", "c2s", "ic.gov"));
		}

		private AwsSignerUtils()
		{
		}

		/// <summary>
		/// Return formatted authorization header string
		/// </summary>
		public static string FormatAwsAuthorization(string service, string awsAccessKey, string secretKey, YH now, string region, string method, string url, string payload, CaseInsensitiveValues headers)
		{
			StringBuilder authHeader = new StringBuilder();
			authHeader.Append("AWS4-HMAC-SHA256");

			authHeader.Append(" Credential=");
			authHeader.Append(awsAccessKey).Append("/");
			authHeader.Append(CanonicalScope(service, now, region)).Append(",");

			authHeader.Append(" SignedHeaders=").Append(ComputeSignedHeaders(NewHeaders(headers, url, sha256(payload))));

			string canonicalRequest = CanonicalRequest(method, url, payload, headers);

			string createStimg = CreateStimg(service, now, region, canonicalRequest);

			string computeSignature = ComputeSignature(service, secretKey, now, region, createStimg);

			authHeader.Append(", Signature=").Append(computeSignature);

			return authHeader.ToString();
		}
		/// <summary>
		/// <pre>
		/// CanonicalRequest =
		///   HTTPRequestMethod + '\n' +
		///   CanonicalURI + '\n' +
		///   CanonicalQueryString + '\n' +
		///   CanonicalHeaders + '\n' +
		///   SignedHeaders + '\n' +
		///   HexEncode(Hash(RequestPayload))
		/// </pre>
		/// </summary>
		public static string CanonicalRequest(string method, string url, string payload, CaseInsensitiveValues headers)
		{
			return CanonicalRequest(method, url, payload, null, headers);
		}

		/// <summary>
		/// <pre>
		/// CanonicalRequest =
		///   HTTPRequestMethod + '\n' +
		///   CanonicalURI + '\n' +
		///   CanonicalQueryString + '\n' +
		///   CanonicalHeaders + '\n' +
		///   SignedHeaders + '\n' +
		///   HexEncode(Hash(RequestPayload))
		/// </pre>
		/// </summary>
		public static string CanonicalRequest(string method, string url, string payload, string payloadHash, CaseInsensitiveValues headers)
		{
			StringBuilder canonicalRequest = new StringBuilder();
			canonicalRequest.Append(method.ToUpper()).Append("\n");

			b uri = new b();
			uri.bp(url);
			string path = uri.S();
			string query = "";
			int idx = path.IndexOf('?');
			if (!(idx == -1 || idx + 1 >= path.Length))
			{
				query = EncodeQueryStr(path.Substring(idx + 1));
				path = path.Substring(0, idx);
			}
			if (path.IndexOf('/') == 0)
			{
				path = path.Substring(1);
			}
			path = "/" + path;
			canonicalRequest.Append(path).Append("\n");

			canonicalRequest.Append(query).Append("\n");


			StringBuilder sb = new StringBuilder();
			string contentHash;
			if (Wr.ri(payloadHash))
			{
				contentHash = sha256(payload);
			}
			else
			{
				contentHash = payloadHash;
			}
			CaseInsensitiveValues h = NewHeaders(headers, url, contentHash);
			string[] signedheader = Wr.GQ(h);
			foreach (string key in signedheader)
			{
				string encodeKey = Encode(key, true);
				string value = ((string)h.R(encodeKey)).Trim();
				sb.Append(encodeKey.ToLower()).Append(":").Append(value).Append("\n");
			}
			canonicalRequest.Append(sb).Append("\n");
			canonicalRequest.Append(ComputeSignedHeaders(h)).Append("\n");
			canonicalRequest.Append(contentHash);

			return sha256(canonicalRequest.ToString());
		}

		public static string ComputeSignature(string service, string secretKey, YH now, string region, string stimg)
		{
			string signing = "AWS4" + secretKey;
			signing = HA.x(signing, now.DB("yyyyMMdd"), "SHA256");
			signing = HA.x(signing, region, "SHA256");
			signing = HA.x(signing, service, "SHA256");
			signing = HA.x(signing, "aws4_request", "SHA256");
			signing = HA.x(signing, stimg, "SHA256");
			string bytesToHex = Wr.dG(Xr.O(Wr.dA(signing), 8));
			return bytesToHex;
		}

		/// <returns> The scope of string to sign </returns>
		public static string CanonicalScope(string service, YH now, string region)
		{
			return now.DB("yyyyMMdd") + "/" + region + "/" + service + "/aws4_request";
		}

		/// <returns> The string to sign </returns>
		public static string CreateStimg(string service, YH now, string region, string canonicalRequest)
		{
			return "AWS4-HMAC-SHA256\n" + now.DB("") + "\n" + CanonicalScope(service, now, region) + "\n" + canonicalRequest;
		}

		/// <summary>
		/// Performs URI encoding according to standard URI encoding rules, with the
		/// primary exception of a boolean flag which indicates whether to encode the
		/// value as if it were a path component.
		/// </summary>
		/// <returns> the encoded value </returns>
		public static string Encode(string value, bool escapeForwardSlash)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < value.Length; ++i)
			{
				char ch = value[i];
				if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') || ch == '_' || ch == '-' || ch == '~' || ch == '.')
				{
					stringBuilder.Append(ch);
				}
				else if (ch == '/')
				{
					stringBuilder.Append(escapeForwardSlash ? "%2F" : ch.ToString());
				}
				else
				{
					stringBuilder.Append(Wr.rH(ch, 1, false));
				}
			}
			string encodedValue = stringBuilder.ToString();

			return encodedValue;
		}

		/// <returns> the SHA256 of bytes </returns>
		public static string sha256(string bytes)
		{
			try
			{
				byte[] chars = Wr.pZ(bytes);
				return Wr.rT(Xr.O(HA.x(chars), 8));
			}
			catch (Exception)
			{
			}
			return "";
		}

		/// <summary>
		/// encode the queryStr.
		/// </summary>
		/// <returns> The encoded query string </returns>
		public static string EncodeQueryStr(string queryStr)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string[] parameters = Wr.rT(queryStr, true, '&');
			OtW<string> sortedParameters = new OtW<string>();
			qSD<string, OtW<string>> paraCollect = new qSD<string, OtW<string>>();
			foreach (string para in parameters)
			{
				int index = para.IndexOf('=');
				string key, value;
				if (index == -1)
				{
					key = para;
					value = "";
				}
				else
				{
					key = para.Substring(0, para.IndexOf('='));
					value = para.Substring(para.IndexOf('=') + 1);
				}
				string encodedKey = Wr.Oz(Wr.rh(key), true);
				string encodedValue = Wr.Oz(Wr.rh(value), true);
				if (paraCollect.ContainsKey(encodedKey))
				{
					paraCollect.f(encodedKey).Add(encodedValue);
				}
				else
				{
					sortedParameters.Add(encodedKey);
					OtW<string> v = new OtW<string>();
					v.Add(encodedValue);
					paraCollect.w(encodedKey, v);
				}
			}

			IComparer<string> comparator = new ComparatorAnonymousInnerClass();

			Wr.UK<string>(sortedParameters, comparator);
			bool first = false;
			for (int i = 0; i < sortedParameters.AI(); ++i)
			{
				string key = sortedParameters.EF(i);
				OtW<string> values = paraCollect.f(key);
				if (values.AI() > 1)
				{
					Wr.UK<string>(values, comparator);
				}
				qIP<string> valueEnumerator = values.O();
				try
				{
					while (valueEnumerator.MoveNext())
					{
						string value = valueEnumerator.Current;
						stringBuilder.Append(first ? "&" : "").Append(key).Append("=").Append(value);
						first = true;
					}
				}
				finally
				{
					if (valueEnumerator != null)
					{
						((IDisposable)valueEnumerator).Dispose();
					}
				}
			}
			string returnString = stringBuilder.ToString();
			return returnString;
		}

		/// <returns> new headers that were combined the old headers and the new content hash. </returns>
		private static CaseInsensitiveValues NewHeaders(CaseInsensitiveValues headers, string url, string newContentHash)
		{
			CaseInsensitiveValues newHeaders = (CaseInsensitiveValues) headers.Clone();
			newHeaders.S("host", ComputeHostHeader(url));
			if (headers.ContainsKey("x-amz-content-sha256"))
			{
				newHeaders.S("x-amz-content-sha256", newContentHash);
			}
			return newHeaders;
		}

		/// <summary>
		/// Returns the canonical collection of header names that will be included in
		/// the signature. For AWS4, all header names are included in the process of
		/// calculating the canonical headers.
		/// </summary>
		public static string ComputeSignedHeaders(CaseInsensitiveValues headers)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string[] keys = Wr.GQ(headers);
			foreach (string header in keys)
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(";");
				}
				stringBuilder.Append(header.ToLower());
			}

			string returnString = stringBuilder.ToString();
			return returnString;
		}

		/// <summary>
		/// Generates and return the host header with the given endpoint url.
		/// </summary>
		public static string ComputeHostHeader(string endpointUrl)
		{
			try
			{
				WM url = new WM(endpointUrl);
				string host = url.i();
				if (!Wr.ri(host))
				{
					if (!url.Q())
					{
						host += ":" + url.S();
					}
				}
				else
				{ // OK it's not a URL, try signing as it is...
					host = url.C();
					if (url.Q())
					{
						host = Wr.rF(host, ":" + url.S(), "");
					}
				}
				return host;
			}
			catch (Exception e)
			{
				throw new SI(e);
			}
		}

		/// <summary>
		/// Returns the region id for the given location name.
		/// </summary>
		/// <returns> The region found. </returns>
		/// <exception cref="Exception"> if not region found. </exception>
		public static string ParseRegion(string region)
		{
			return ParseRegion(region, true);
		}

		/// <summary>
		/// Returns the region id for the given location name.
		/// </summary>
		/// <returns> The region found. Null if no region found. </returns>
		/// <param name="throwExceptionOrNot"> throw exception if region not found. </param>
		public static string ParseRegion(string region, bool throwExceptionOrNot)
		{
			qIP<AwsRegion> items = Regions.O();
			try
			{
				while (items.MoveNext())
				{
					AwsRegion item = items.Current;
					if (Wr.Ol(item.x(), region))
					{
						return item.e();
					}
				}
			}
			finally
			{
				if (items != null)
				{
					((IDisposable)items).Dispose();
				}
			}
			if (throwExceptionOrNot)
			{
				string template = "Unknown region [{0}], please select one of the following: [{1}].";
				throw JapaneseMessageCatalog.M("", JapaneseMessageCatalog.d(template, new object[] { Wr.Ot(region, ""), SupportedRegions() }), new object[0]);
			}

			return null;
		}

		/// <summary>
		/// Resolve the location name depends on the region id.
		/// It returns the default region's location name if the given region id is null or empty string.
		/// </summary>
		/// <returns> Resolved location name. Empty if the given region id is not supported. </returns>
		public static string ResolveRegion(string region)
		{
			if (Wr.ri(region))
			{
				return DefaultRegion.x();
			}
			qIP<AwsRegion> items = Regions.O();
			try
			{
				while (items.MoveNext())
				{
					AwsRegion item = items.Current;
					if (Wr.Ol(item.e(), region))
					{
						return item.x();
					}
				}
			}
			finally
			{
				if (items != null)
				{
					((IDisposable)items).Dispose();
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the region id found in the given endpoint.
		/// </summary>
		/// <returns> region id for the given endpoint, null if not found </returns>
		public static string FindRegionName(string endpoint)
		{
			if (!Wr.ri(endpoint))
			{
				qIP<AwsRegion> items = Regions.O();
				try
				{
					while (items.MoveNext())
					{
						AwsRegion item = items.Current;
						if (Wr.rU(endpoint, item.e(), true) && Wr.rU(endpoint, item.P() + "." + item.R(), true))
						{
							return item.e();
						}
					}
				}
				finally
				{
					if (items != null)
					{
						((IDisposable)items).Dispose();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the domain of the region with the given region id or location name.
		/// It returns the default region's domain if the given region is null or empty string.
		/// </summary>
		/// <returns> The domain of the region found. </returns>
		/// <exception cref="Exception"> if not region found. </exception>
		public static string DomainName(string region)
		{
			if (Wr.ri(region))
			{
				return DefaultRegion.J();
			}
			qIP<AwsRegion> items = Regions.O();
			try
			{
				while (items.MoveNext())
				{
					AwsRegion item = items.Current;
					if (Wr.Ol(item.e(), region) || Wr.Ol(item.x(), region))
					{
						return item.J();
					}
				}
			}
			finally
			{
				if (items != null)
				{
					((IDisposable)items).Dispose();
				}
			}
			string template = "Unknown region [{0}], please select one of the following: [{1}].";
			throw JapaneseMessageCatalog.M("", JapaneseMessageCatalog.d(template, new object[] { region, SupportedRegions() }), new object[0]);
		}

		/// <summary>
		/// Returns the location names of all known regions, separated by commas.
		/// </summary>
		private static string SupportedRegions()
		{
			StringBuilder regions = new StringBuilder();
			qIP<AwsRegion> items = Regions.O();
			try
			{
				while (items.MoveNext())
				{
					AwsRegion item = items.Current;
					if (regions.Length > 0)
					{
						regions.Append(", ");
					}
					regions.Append(item.x());
				}
			}
			finally
			{
				if (items != null)
				{
					((IDisposable)items).Dispose();
				}
			}

			return regions.ToString();
		}

		private sealed class ComparatorAnonymousInnerClass : System.Collections.Generic.IComparer<string>
		{
			public int Compare(string param1, string param2)
			{
				int result = string.CompareOrdinal(param1, param2);
				return result;
			}
		}
	}

}
