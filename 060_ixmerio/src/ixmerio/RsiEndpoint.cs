/*
 * Stores an endpoint's name, kind, base path and alias, joins base path and name into a full path,
 * and tests strings against these.
 */
using System;

namespace ixmerio
{
	/// <summary>
	/// Describes a service endpoint by name, kind, base path and alias.
	/// </summary>
	internal sealed class RsiEndpoint
	{
		public string Name;

		public string Kind;

		public string BasePath;

		public string Alias;

		public RsiEndpoint()
		{
			Name = "";
			Kind = "";
			BasePath = "";
			Alias = "";
		}

		public RsiEndpoint(string name)
		{
			Name = name;
			Kind = "";
			BasePath = "";
			// The alias defaults to the name when only a name is given.
			Alias = name;
		}

		public RsiEndpoint(string kind, string name, string basePath, string alias)
		{
			Name = name;
			Kind = kind;
			BasePath = basePath;
			Alias = alias;
		}

		public string GetFullPath()
		{
			string path = Name;
			// A slash is added only when one is needed: base "api" with name "users" gives
			// "api/users", base "api/" gives the same, and an empty base gives "users".
			if (BasePath.Length > 0 && !BasePath.EndsWith("/"))
			{
				path = "/" + path;
			}
			path = BasePath + path;
			return path;
		}

		public bool Matches(string value)
		{
			// The value is checked against the alias, the name and the full path, stopping at the
			// first check that succeeds.
			return NameComparer.E(Alias, value) || NameComparer.E(Name, value) || NameComparer.E(value, GetFullPath());
		}
	}
}
