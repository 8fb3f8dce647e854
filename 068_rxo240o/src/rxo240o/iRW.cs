/*
 * Static string helpers build Azure Data Lake Gen2 paths and endpoint URLs.
 */
using System;
using EvdeFen.Sql;

namespace rxo240o
{
  internal sealed class iRW
  {
    public static string L(string path)
    {
      string result;

      // Only one trailing slash or backslash is tested, and an empty path is returned as is.
      if (path.EndsWith("/") || path.EndsWith("\\")) {
        result = StringUtil.X(path, 0, path.Length-1);
      } else {
        result = path;
      }

      return result;
    }

    public static string L(string fileSystem, string path, bool leadingSlash)
    {
      string format = "{0}{1}{2}";
      // A "/" prefix is added only when leadingSlash is set and fileSystem lacks one. A "/"
      // separator is added only for a non-empty path not already starting with "/", so "fs", ""
      // and false give the pieces "fs", "" and "".
      string result = PY.GH(format, new string[] { (leadingSlash && !fileSystem.StartsWith("/") ? "/" : "") + fileSystem, path.StartsWith("/") || path.Length == 0 ? "" : "/", path });
      result = PY.FC(result);
      return result;
    }

    public static string k(string url, string account, string environment)
    {
      string format = "http{0}://{1}.{2}/";
      string result = PY.GH(format, new string[] { url.StartsWith("abfss://") ? "s" : "", account, GetDomain(environment) });

      return result;
    }

    private static string GetDomain(string environment)
    {
      string domain;

      // Any environment other than "USGOVT" falls back to the public domain.
      if (PY.Er(environment, "USGOVT")) {
        domain = "dfs.core.usgovcloudapi.net";
      } else {
        domain = "dfs.core.windows.net";
      }

      return domain;
    }
  }
}
