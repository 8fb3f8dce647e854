namespace sr240k
{
	/// <summary>
	/// Base class for AWS Security Token Service (STS) accessor. This class is working
	/// with <a
	/// href="http://docs.aws.amazon.com/STS/latest/APIReference/API_AssumeRole.html"
	/// >Assume Role API</a> to get temporary credentials.
	/// </summary>
	internal abstract class STSGetSessionBase
	{
		/// <summary>
		/// the action whose XML response is parsed; empty for a JSON response.
		/// </summary>
		private string action;
		protected internal string accessKeyId;
		protected internal string secretAccessKey;
		protected internal string sessionToken;
		protected internal string expiration;
		/// <summary>
		/// the request settings.
		/// </summary>
		protected internal qM request;
		/// <summary>
		/// the resolved region.
		/// </summary>
		protected internal string region;
		protected internal YH date;

		public abstract void init(rr parameters, qED configuration);

		/// <summary>
		/// Prepares the request to the STS endpoint of the configured region.
		/// </summary>
		/// <param name="parameters">            The request parameters with the logger. </param>
		/// <param name="configuration">         The configuration. </param>
		public void prepare(rr parameters, qED configuration)
		{
			qED options = OPL.Q();
			Wr.rm(options, AwsErrorPaths.o, AwsErrorPaths.R);
			request = new qM(configuration, parameters.GetLogger());
			request.d("application/xml");
			request.Yl("application/x-www-form-urlencoded; charset=utf-8");
			request.YS(options);
			this.fixFrom(request);
			region = Wr.Ot(ResolveRegion(configuration), "");
			request.je(StsEndpoint(configuration, region));
			date = YH.S();
			request.P("x-amz-date", date.DB(""));
		}

		public void fixFrom(qM serializer)
		{
			serializer.Yf(true);
			serializer.Yp(true);
			serializer.RI().Add("AccessKeyId");
			serializer.RI().Add("SecretAccessKey");
			serializer.RI().Add("SessionToken");
		}

		/// <summary>
		/// Sends a request to Security Token Service and returns the response.
		/// </summary>
		/// <param name="settings">              The request settings. </param>
		/// <param name="method">                The HTTP method, POST by default. </param>
		/// <param name="body">                  The request body. </param>
		/// <param name="parameters">            Name and value pairs; pairs with empty values are skipped. </param>
		/// <param name="parseResponse">         Whether to read the credentials from the response. </param>
		/// <returns> The response text. </returns>
		public string sendRequest(qM settings, string method, string body, OtW<string> parameters, bool parseResponse)
		{
			OZ httpRequest = null;
			try
			{
				httpRequest = new OZ(settings);
				if (!Wr.ri(body))
				{
					httpRequest.J(body);
				}
				if (parameters != null)
				{
					for (int i = 0; i < parameters.AI(); i += 2)
					{
						string name = parameters.EF(i);
						string value = parameters.EF(i + 1);
						if (!Wr.ri(value))
						{
							httpRequest.x(name, value);
						}
					}
				}
				string response = new qJ().t(httpRequest, Wr.Ot(method, "POST"));
				if (parseResponse)
				{
					parseCredentials(response);
				}
				return response;
			}
			finally
			{
				if (httpRequest != null)
				{
					httpRequest.A();
				}
			}
		}

		private void parseCredentials(string response)
		{
			if (Wr.ri(action))
			{
				Oq json = new Oq();
				json.t(true);
				json.x(response);
				json.u();
				string path = "/json/";
				if (json.I(path + "Code") && json.I(path + "Message"))
				{
					string code = readValue(json, path + "Code", null);
					string message = readValue(json, path + "Message", null);
					throw JapaneseMessageCatalog.M(code, message, new object[0]);
				}
				accessKeyId = readValue(json, path + "AccessKeyId", "Unable to retrieve the AccessKeyID.");
				secretAccessKey = readValue(json, path + "SecretAccessKey", "Unable to retrieve the SecretAccessKey.");
				expiration = readValue(json, path + "Expiration", "Unable to retrieve the Expiration time.");
				sessionToken = Wr.Ot(readValue(json, path + "SessionToken", null), readValue(json, path + "Token", null));
				if (Wr.ri(sessionToken))
				{
					throw new YS("", "Unable to retrieve the SessionToken.");
				}
			}
			else
			{
				YXL xml = new YXL();
				xml.x(true);
				xml.xq(response);
				string path = "/" + action + "Response/" + action + "Result/Credentials/";
				accessKeyId = readValue(xml, path + "AccessKeyId", "Unable to retrieve the AccessKeyID.");
				secretAccessKey = readValue(xml, path + "SecretAccessKey", "Unable to retrieve the SecretAccessKey.");
				sessionToken = readValue(xml, path + "SessionToken", "Unable to retrieve the SessionToken.");
				expiration = readValue(xml, path + "Expiration", "Unable to retrieve the Expiration time.");
			}
		}

		private static string readValue(object document, string path, string errorMessage)
		{
			if (document is YXL)
			{
				YXL xml = (YXL)document;
				if (xml.xI(path))
				{
					xml.xx(path);
					return Wr.KP(xml.f(), true);
				}
			}
			else if (document is Oq)
			{
				Oq json = (Oq)document;
				if (json.I(path))
				{
					json.H(path);
					return Wr.KP(json.c(), true);
				}
			}
			if (!Wr.ri(errorMessage))
			{
				throw new YS("", errorMessage);
			}
			return "";
		}

		public static string ResolveRegion(qED configuration)
		{
			string region = configuration.Xm("Region");
			if (Wr.ri(AwsSignerUtils.ResolveRegion(region)))
			{
				region = AwsSignerUtils.ParseRegion(region);
			}
			return region;
		}

		public static string StsEndpoint(qED configuration, string region)
		{
			return Wr.Ot(configuration.Xm("STSEndpointOverride"), "https://sts." + AwsSignerUtils.DomainName(region) + "/");
		}

		public static string RoleSessionName(qED configuration)
		{
			return Wr.Ot(configuration.Xm("_role_session_name"), "EvdeFen_" + Wr.C());
		}

		public void setAction(string value)
		{
			action = value;
		}

		public string getAccessKeyId()
		{
			return accessKeyId;
		}

		public string getSecretAccessKey()
		{
			return this.secretAccessKey;
		}

		public string getSessionToken()
		{
			return sessionToken;
		}

		public string getExpiration()
		{
			return expiration;
		}

		protected STSGetSessionBase()
		{
		}
	}

}
