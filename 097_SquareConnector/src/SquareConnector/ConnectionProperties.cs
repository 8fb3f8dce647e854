/*
 * Keeps nine connection settings as properties and maps them between display names, compact names
 * and a settings dictionary. Open puts every property at its default. HasKey resets one property
 * to that same default when given its spaced name. TryGet and TrySet read and write a property by
 * its lowercase compact name, converting incoming values to string, int or bool. GetKeys, Delete
 * and GetString work on names alone and touch no property. Publish copies the current values into
 * a SettingsDictionary as strings and skips any key already there, so call it after the values are
 * set.
 */
namespace SquareConnector
{
	/// <summary>
	/// Each of the nine settings appears in every method below in the same order, so adding a
	/// setting means adding it to Open, HasKey, GetKeys, Delete, TryGet, TrySet, GetString and
	/// Publish with matching names and defaults.
	/// </summary>
	internal sealed class ConnectionProperties : HubBase
	{
		/// <summary>
		/// Defaults are -1 for Max Rows, 60 for Timeout, false for Use Sandbox, "v2" for Schema,
		/// "1" for Verbosity and empty strings for the rest; HasKey repeats these same values, so
		/// change both together.
		/// </summary>
		public override void Open()
		{
			this.LocalPath = "";
			this.FilterExpression = "";
			this.MaxBatchSize = -1;
			this.ClientId = "";
			this.Context = "v2";
			this.Region = "";
			this.Counter = 60;
			this.IsStrict = false;
			this.Scope = "1";
		}

		/// <summary>
		/// Compares against the spaced display names and, on a match, resets that property to its
		/// Open default before returning true, so HasKey("Timeout") after TrySet("timeout", 30)
		/// leaves Counter back at 60. An unknown name changes nothing and returns false.
		/// </summary>
		public override bool HasKey(string name)
		{
			if (this.KeyComparer.Compare(name, "Browsable Schemas") == 0)
			{
				this.LocalPath = "";
				return true;
			}
			if (this.KeyComparer.Compare(name, "Location Id") == 0)
			{
				this.FilterExpression = "";
				return true;
			}
			if (this.KeyComparer.Compare(name, "Max Rows") == 0)
			{
				this.MaxBatchSize = -1;
				return true;
			}
			if (this.KeyComparer.Compare(name, "Pseudo Columns") == 0)
			{
				this.ClientId = "";
				return true;
			}
			if (this.KeyComparer.Compare(name, "Schema") == 0)
			{
				this.Context = "v2";
				return true;
			}
			if (this.KeyComparer.Compare(name, "SSL Server Cert") == 0)
			{
				this.Region = "";
				return true;
			}
			if (this.KeyComparer.Compare(name, "Timeout") == 0)
			{
				this.Counter = 60;
				return true;
			}
			if (this.KeyComparer.Compare(name, "Use Sandbox") == 0)
			{
				this.IsStrict = false;
				return true;
			}
			if (this.KeyComparer.Compare(name, "Verbosity") == 0)
			{
				this.Scope = "1";
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a new list on each call, so a caller may modify it; the order matches the order
		/// used throughout the class.
		/// </summary>
		public override System.Collections.Generic.List<string> GetKeys()
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			list.Add("Browsable Schemas");
			list.Add("Location Id");
			list.Add("Max Rows");
			list.Add("Pseudo Columns");
			list.Add("Schema");
			list.Add("SSL Server Cert");
			list.Add("Timeout");
			list.Add("Use Sandbox");
			list.Add("Verbosity");
			return list;
		}

		/// <summary>
		/// Accepts either the compact or the spaced form of a name and returns true for any of the
		/// nine, but clears no value; for single-word names such as Timeout both comparisons test
		/// the same string.
		/// </summary>
		public override bool Delete(string name)
		{
			if ((this.KeyComparer.Compare(name, "BrowsableSchemas") == 0 || this.KeyComparer.Compare(name, "Browsable Schemas") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "LocationId") == 0 || this.KeyComparer.Compare(name, "Location Id") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "MaxRows") == 0 || this.KeyComparer.Compare(name, "Max Rows") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "PseudoColumns") == 0 || this.KeyComparer.Compare(name, "Pseudo Columns") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "Schema") == 0 || this.KeyComparer.Compare(name, "Schema") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "SSLServerCert") == 0 || this.KeyComparer.Compare(name, "SSL Server Cert") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "Timeout") == 0 || this.KeyComparer.Compare(name, "Timeout") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "UseSandbox") == 0 || this.KeyComparer.Compare(name, "Use Sandbox") == 0))
				return true;
			if ((this.KeyComparer.Compare(name, "Verbosity") == 0 || this.KeyComparer.Compare(name, "Verbosity") == 0))
				return true;
			return false;
		}

		/// <summary>
		/// Looks up by the lowercase compact name; whether mixed-case or spaced input also matches
		/// depends on KeyComparer. The int and bool properties come back boxed.
		/// </summary>
		public override bool TryGet(string name, out object value)
		{
			// Makes the out value null whenever no name matches.
			value = null;
			if (this.KeyComparer.Compare(name, "browsableschemas") == 0)
			{
				value = this.LocalPath;
				return true;
			}
			if (this.KeyComparer.Compare(name, "locationid") == 0)
			{
				value = this.FilterExpression;
				return true;
			}
			if (this.KeyComparer.Compare(name, "maxrows") == 0)
			{
				value = this.MaxBatchSize;
				return true;
			}
			if (this.KeyComparer.Compare(name, "pseudocolumns") == 0)
			{
				value = this.ClientId;
				return true;
			}
			if (this.KeyComparer.Compare(name, "schema") == 0)
			{
				value = this.Context;
				return true;
			}
			if (this.KeyComparer.Compare(name, "sslservercert") == 0)
			{
				value = this.Region;
				return true;
			}
			if (this.KeyComparer.Compare(name, "timeout") == 0)
			{
				value = this.Counter;
				return true;
			}
			if (this.KeyComparer.Compare(name, "usesandbox") == 0)
			{
				value = this.IsStrict;
				return true;
			}
			if (this.KeyComparer.Compare(name, "verbosity") == 0)
			{
				value = this.Scope;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts value with System.Convert before storing it: TrySet("timeout", "30") sets
		/// Counter to 30, and a null value gives "" for string settings, 0 for ints and false for
		/// Use Sandbox. Text that will not parse, such as "abc" for maxrows, throws FormatException
		/// instead of returning false, and no range check is made.
		/// </summary>
		public override bool TrySet(string name, object value)
		{
			if (this.KeyComparer.Compare(name, "browsableschemas") == 0)
			{
				this.LocalPath = System.Convert.ToString(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "locationid") == 0)
			{
				this.FilterExpression = System.Convert.ToString(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "maxrows") == 0)
			{
				this.MaxBatchSize = System.Convert.ToInt32(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "pseudocolumns") == 0)
			{
				this.ClientId = System.Convert.ToString(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "schema") == 0)
			{
				this.Context = System.Convert.ToString(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "sslservercert") == 0)
			{
				this.Region = System.Convert.ToString(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "timeout") == 0)
			{
				this.Counter = System.Convert.ToInt32(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "usesandbox") == 0)
			{
				// Convert.ToBoolean on a string accepts only "true" or "false" in any letter case,
				// so "1" or "yes" throws.
				this.IsStrict = System.Convert.ToBoolean(value);
				return true;
			}
			if (this.KeyComparer.Compare(name, "verbosity") == 0)
			{
				this.Scope = System.Convert.ToString(value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Normalizes a compact or spaced name to the spaced display name, so "UseSandbox" gives
		/// "Use Sandbox"; an unknown name gives an empty string rather than null.
		/// </summary>
		public override string GetString(string name)
		{
			if ((this.KeyComparer.Compare(name, "BrowsableSchemas") == 0 || this.KeyComparer.Compare(name, "Browsable Schemas") == 0))
				return "Browsable Schemas";
			if ((this.KeyComparer.Compare(name, "LocationId") == 0 || this.KeyComparer.Compare(name, "Location Id") == 0))
				return "Location Id";
			if ((this.KeyComparer.Compare(name, "MaxRows") == 0 || this.KeyComparer.Compare(name, "Max Rows") == 0))
				return "Max Rows";
			if ((this.KeyComparer.Compare(name, "PseudoColumns") == 0 || this.KeyComparer.Compare(name, "Pseudo Columns") == 0))
				return "Pseudo Columns";
			if ((this.KeyComparer.Compare(name, "Schema") == 0 || this.KeyComparer.Compare(name, "Schema") == 0))
				return "Schema";
			if ((this.KeyComparer.Compare(name, "SSLServerCert") == 0 || this.KeyComparer.Compare(name, "SSL Server Cert") == 0))
				return "SSL Server Cert";
			if ((this.KeyComparer.Compare(name, "Timeout") == 0 || this.KeyComparer.Compare(name, "Timeout") == 0))
				return "Timeout";
			if ((this.KeyComparer.Compare(name, "UseSandbox") == 0 || this.KeyComparer.Compare(name, "Use Sandbox") == 0))
				return "Use Sandbox";
			if ((this.KeyComparer.Compare(name, "Verbosity") == 0 || this.KeyComparer.Compare(name, "Verbosity") == 0))
				return "Verbosity";
			return "";
		}

		/// <summary>
		/// Adds each setting only when the dictionary lacks its key, so values already in settings
		/// win over this object's values. The presence check goes through KeywordRegistry.mc and
		/// the insert through KeywordRegistry.mI, both with the same compact name.
		/// </summary>
		public override void Publish(SettingsDictionary settings)
		{
			if (!settings.ContainsKey(KeywordRegistry.mc("BrowsableSchemas")))
			{
				settings.a(KeywordRegistry.mI("BrowsableSchemas"), this.LocalPath.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("LocationId")))
			{
				settings.a(KeywordRegistry.mI("LocationId"), this.FilterExpression.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("MaxRows")))
			{
				settings.a(KeywordRegistry.mI("MaxRows"), this.MaxBatchSize.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("PseudoColumns")))
			{
				settings.a(KeywordRegistry.mI("PseudoColumns"), this.ClientId.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("Schema")))
			{
				settings.a(KeywordRegistry.mI("Schema"), this.Context.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("SSLServerCert")))
			{
				settings.a(KeywordRegistry.mI("SSLServerCert"), this.Region.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("Timeout")))
			{
				// Ints and bools are written through ToString, so the defaults come out as "60"
				// for Timeout, "-1" for Max Rows and "False" for Use Sandbox.
				settings.a(KeywordRegistry.mI("Timeout"), this.Counter.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("UseSandbox")))
			{
				settings.a(KeywordRegistry.mI("UseSandbox"), this.IsStrict.ToString());
			}
			if (!settings.ContainsKey(KeywordRegistry.mc("Verbosity")))
			{
				settings.a(KeywordRegistry.mI("Verbosity"), this.Scope.ToString());
			}
		}
	}
}
