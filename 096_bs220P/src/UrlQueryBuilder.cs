/*
 * Renders a base URL with its parameters added as a query string. Names are always added as they
 * are, and values go through WK.hV only when encodeValues is set.
 */
using System;
using System.Linq;
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Transactions;

namespace bs220P
{
	internal class UrlQueryBuilder
	{
		private readonly string baseUrl;

		private bool encodeValues;

		private Rzh<string, string> parameters;
		public override string ToString()
		{
			string result;
			// With no parameters, the base URL is returned unchanged and no separator is added.
			if (this.parameters.j() == 0)
			{
				result = this.baseUrl;
			}
			else
			{
				CxP builder = new CxP(this.baseUrl);
				CxY keys = this.parameters.M();
				// The first separator is & when the base already contains ?, so its existing query
				// is kept; otherwise it is ?. Each later pair is preceded by &.
				builder.JP((!this.baseUrl.Contains("?")) ? "?" : "&");
				bool first = true;
				while (keys.Jb())
				{
					string name = (string)keys.Jo();
					string value = this.parameters.U(name);
					if (first)
					{
						first = false;
					}
					else
					{
						builder.JP("&");
					}
					builder.JP(name);
					builder.JP("=");
					builder.JP((!this.encodeValues) ? value : WK.hV(value));
				}
				result = builder.ToString();
			}
			return result;
		}
	}

}
