using System;

namespace djo250e
{
	internal sealed class AdlsGen2Paths
	{
		public static string H(string path)
		{
			bool endsWithSeparator = path.EndsWith("/") || path.EndsWith("\\");
			string result;
			if (endsWithSeparator)
			{
				result = QzS.v(path, 0, path.Length - 1);
			}
			else
			{
				result = path;
			}
			return result;
		}

		public static string H(string fileSystem, string path, bool leadingSlash)
		{
			string[] parts = new string[3];
			parts[0] = ((leadingSlash && !fileSystem.StartsWith("/")) ? "/" : "") + fileSystem;
			parts[1] = ((path.StartsWith("/") || path.Length == 0) ? "" : "/");
			parts[2] = path;
			string combined = TextUtil.jg(TextUtil.bq("{0}{1}{2}", parts));
			return combined;
		}

		public static string y(string uri, string account, string environment)
		{
			string result = TextUtil.bq("http{0}://{1}.{2}/", new string[]
			{
				uri.StartsWith("abfss://") ? "s" : "",
				account,
				AdlsGen2Paths.GetDomain(environment)
			});
			return result;
		}

		private static string GetDomain(string environment)
		{
			string result;
			bool isUsGovernment = TextUtil.au(environment, "USGOVT");
			if (isUsGovernment)
			{
				result = "dfs.core.usgovcloudapi.net";
			}
			else
			{
				result = "dfs.core.windows.net";
			}
			return result;
		}
	}
}
