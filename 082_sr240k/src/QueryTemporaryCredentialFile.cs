using System;

namespace sr240k
{
	/// <summary>
	/// Class to read AWS temporary credential configuration properties.
	/// </summary>
	internal class QueryTemporaryCredentialFile
	{

		/// <summary>
		/// Properties map for configuring AWS credential settings.
		/// </summary>
		public sealed class Property
		{
			private readonly qSD<string, string> item = new qSD<string, string>();

			public void put(string key, string propertyValue)
			{
				item.w(key, propertyValue);
			}

			public string get(string key)
			{
				string value = item.f(key);
				return value;
			}
		}

		private static qSD<string, string> symbolTable;
		private readonly string filepath;
		private long modifiedTime;

		static QueryTemporaryCredentialFile()
		{
			symbolTable = new qSD<string, string>();
			symbolTable.w("aws_access_key_id", "AccessKey");
			symbolTable.w("aws_secret_access_key", "SecretKey");
			symbolTable.w("aws_session_token", "SecurityToken");
			symbolTable.w("role_arn", "RoleARN");
			symbolTable.w("mfa_serial", "MfaSerialNumber");
		}

		private readonly qSD<string, Property> profilesMap = new qSD<string, Property>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="filepath">            File path to the config file </param>
		public QueryTemporaryCredentialFile(string filepath)
		{
			this.filepath = filepath;
			this.refresh();
		}

		/// <summary>
		/// Refresh the configured properties from the AWS config file.
		/// </summary>
		/// <exception cref="YS"> failed to load AWS configuration file. </exception>
		private void refresh()
		{
			if (!Wr.GG(filepath))
			{
				throw new YS("AWSConfigurationReader", "Can't find configuration file in " + filepath);
			}

			WE ext = WE.t(filepath);

			try
			{
				this.modifiedTime = Wr.d(filepath);
			}
			catch (System.IO.IOException)
			{
				/// <summary>
				/// ignore
				/// </summary>
			}

			//loop reading
			foreach (string section in ext.n())
			{
				if (Wr.ri(section))
				{
					continue;
				}
				Property property = new Property();
				foreach (string key in ext.M(section))
				{
					if (symbolTable.ContainsKey(key))
					{
						property.put(symbolTable.f(key), ext.n(section, key));
					}
					else if ("credential_source".Equals(key) && Wr.Ol("Ec2InstanceMetadata", ext.n(section, key)))
					{
						/// <summary>
						/// "UseEC2Roles" is a flag to use ec2 instance profile.
						/// </summary>
						property.put("UseEC2Roles", "true");
					}
				}
				this.profilesMap.w(section, property);
			}
		}

		/// <returns> <seealso cref="Property"/> objects keyed by profile name </returns>
		public qSD<string, Property> getProfilesMap()
		{
			qSD<string, Property> result = this.profilesMap;
			return result;
		}
	}

}
