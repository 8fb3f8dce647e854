using System;

namespace djo250e
{
	internal sealed class yOL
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
			string combined = wI.jg(wI.bq("{0}{1}{2}", parts));
			return combined;
		}

		public static string y(string uri, string account, string environment)
		{
			string result = wI.bq("http{0}://{1}.{2}/", new string[]
			{
				uri.StartsWith("abfss://") ? "s" : "",
				account,
				yOL.GetDomain(environment)
			});
			return result;
		}

		private static string GetDomain(string environment)
		{
			string result;
			bool isUsGovernment = wI.au(environment, "USGOVT");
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
