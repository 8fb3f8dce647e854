/*
 * Turns setting text into int or bool, mapping null to 0 or false and wrapping bad text in
 * ApiException.
 */
using HubSpotConnector;
using System;

namespace HubSpotConnector
{
  internal class ValueParser
  {
  	/// <summary>
  	/// Trims, then calls int.Parse, so " 42 " gives 42; "4.5" or "3000000000" throws.
  	/// </summary>
  	public static int ParseInt(string b)
  	{
  		int result;
  		if (b == null)
  		{
  			result = 0;
  		}
  		else
  		{
  			try
  			{
  				result = int.Parse(b.Trim());
  			}
  			catch (Exception)
  			{
  				throw new ApiException("mirorel:StrFormat", "Error parsing integer value [" + b + "]");
  			}
  		}
  		return result;
  	}
  	/// <summary>
  	/// Matches 1/yes/true or 0/no/false after trimming, ignoring case, so " YES " is true and ""
  	/// throws.
  	/// </summary>
  	public static bool ParseBool(string b)
  	{
  		bool result;
  		if (b == null)
  		{
  			result = false;
  		}
  		else
  		{
  			b = b.Trim();
  			if (b.Equals("1") || b.ToLower().Equals("yes") || b.ToLower().Equals("true"))
  			{
  				result = true;
  			}
  			else
  			{
  				if (b.Equals("0") || b.ToLower().Equals("no") || b.ToLower().Equals("false"))
  				{
  					result = false;
  				}
  				else
  				{
  					throw new ApiException("mirorel:StrFormat", "Error parsing boolean value [" + b + "]");
  				}
  			}
  		}
  		return result;
  	}
  }
}
