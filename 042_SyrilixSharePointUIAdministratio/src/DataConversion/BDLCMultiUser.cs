/*
 * Resolves text that names one or more users or groups into a SharePoint user value collection,
 * both for batch list updates and for checking whether a list item already holds it. The
 * constructor first tries a bracketed list of login names, then SharePoint's own multi-value text.
 * If both give nothing, it treats the whole text as a single login or group name. Each name
 * resolves through GetSpFieldUserValue, which prefers a matching group when groups are allowed and
 * otherwise calls EnsureUser. Constructor failures are logged, not thrown, and an unresolved value
 * stays null, which GetBatchSetVarNode writes as empty.
 */
using System;
using System.Text.RegularExpressions;
using Syrilix.SharePoint.UI.Administration.Lists.Logging;
using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	internal class BDLCMultiUser : BDLCField
	{
		/// <summary>
		/// Matches each run of characters other than brackets and commas, so "[a,b]" yields "a" and
		/// "b".
		/// </summary>
		private const string PatternCsomMultiuser = @"[^\[\],]+";
		private readonly SPFieldUserValueCollection _value;
		private readonly SPWeb _web;
		public BDLCMultiUser(object value, SPWeb web, bool allowGroups)
		{
			// A null input leaves both the value and the web unset.
			if (value == null)
				return;
			try
			{
				this._web = web;
				var val = value.ToString();
				if (!String.IsNullOrEmpty(val))
				{
					if(ValueIsCsomProviderSource(val))
					{
						_value = GetUserValueCollectionFromCsomProvider(val, web, allowGroups);
					}
					else
					{
						try
						{
							_value = new SPFieldUserValueCollection(web, val);
						}
						catch (Exception)
						{
							_value = null;
						}
					}

					//second try: try to get user by raw value (loginname or loginname with domain)
					if (_value == null || _value.Count == 0)
					{
						var valueByRaw = GetSpFieldUserValue(web, allowGroups, val);
						if (valueByRaw != null)
						{
							SPFieldUserValueCollection vals = new SPFieldUserValueCollection();
							vals.Add(valueByRaw);
							_value = vals;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(
					LogCategory.UnknownError,
					ex);
			}
		}

		private static bool ValueIsCsomProviderSource(string value)
		{
			// Bracketed text also counts only if it holds at least one name run.
			return value.StartsWith(@"[") && Regex.IsMatch(value, BDLCMultiUser.PatternCsomMultiuser);
		}

		private static SPFieldUserValueCollection GetUserValueCollectionFromCsomProvider(string value, SPWeb web, bool allowGroups)
		{
			var valCollection = new SPFieldUserValueCollection();
			try
			{
				var loginNamesRegex = new Regex(BDLCMultiUser.PatternCsomMultiuser);
				var matches = loginNamesRegex.Matches(value);
				foreach (Match match in matches)
				{
					var loginName = match.Groups[0].Value;
					var userVal = GetSpFieldUserValue(web, allowGroups, loginName);
					if (userVal != null)
					{
						valCollection.Add(userVal);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(
					LogCategory.UnknownError,
					ex);
			}
			return valCollection;
		}

		private static SPFieldUserValue GetSpFieldUserValue(SPWeb web, bool allowGroups, string loginName)
		{
			if (allowGroups)
			{
				foreach (SPGroup grp in web.Groups)
				{
					// Group names are compared case-insensitively under the current culture, and a
					// group match wins over a user with the same name.
					if (grp.LoginName.Equals(loginName, StringComparison.CurrentCultureIgnoreCase))
					{
						return new SPFieldUserValue(web, grp.ID, grp.LoginName);
					}
				}
			}
			var user = GetUser(web, loginName);
			if (user != null)
			{
				return new SPFieldUserValue(web, user.ID, user.LoginName);
			}
			return null;
		}

		private static SPUser GetUser(SPWeb web, string loginName)
		{
			bool auu = web.AllowUnsafeUpdates;
			// EnsureUser can add the user to the site, so unsafe updates are enabled for the call.
			// The finally block restores the previous setting even when the call fails.
			web.AllowUnsafeUpdates = true;
			try
			{
				return web.EnsureUser(loginName);
			}
			catch (Exception ex)
			{
				Logger.LogError(
					LogCategory.UnknownError,
					ex);
			}
			finally
			{
				web.AllowUnsafeUpdates = auu;
			}
			return null;
		}

		public override string GetBatchSetVarNode(string internalFieldName)
		{
			if (_value == null)
			{
				return String.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
			}
			return String.Format(SET_VAR_FORMAT, internalFieldName, GetBatchFriendlyUserValue(this._value));
		}

		private static string GetBatchFriendlyUserValue(SPFieldUserValueCollection userCollection)
		{
			if (userCollection != null)
			{
				return userCollection.ToString();
			}
			return string.Empty;
		}

		public override bool IsEqualTo(SPField field, SPListItem item)
		{
			var rawValue = item[field.Id];
			if (AtLeastOneValueIsNullOrEmpty(rawValue))
			{
				return CompareNullOrEmpty(rawValue);
			}
			switch (field.Type)
			{
				case SPFieldType.Text:
				case SPFieldType.Note:
					if (this._value != null)
					{
						// Text fields compare the stored text with the collection's string form,
						// which is the same text the batch output writes.
						return rawValue.ToString() == GetBatchFriendlyUserValue(this._value);
					}
					break;
				case SPFieldType.User:
					return CompareUserValue(rawValue);
				default:
					return rawValue.ToString() == this._value.ToString();
			}
			return false;
		}

		private bool CompareUserValue(object rawValue)
		{
			try
			{
				var val = rawValue.ToString();
				// The stored value is parsed against the web kept by the constructor; a parse
				// failure is logged and counts as not equal.
				var userCollection = new SPFieldUserValueCollection(_web, val);
				return userCollection.IsEqualTo(_value);
			}
			catch (Exception ex)
			{
				Logger.LogError(
					LogCategory.UnknownError,
					ex);
			}
			return false;
		}

		private bool AtLeastOneValueIsNullOrEmpty(object rawValue)
		{
			return rawValue == null || _value == null;
		}

		private bool CompareNullOrEmpty(object rawValue)
		{
			if (_value == null)
				return rawValue == null || string.IsNullOrEmpty(rawValue.ToString());
			
			return this._value.Equals(rawValue);
		}

		public override string ToString()
		{
			return GetBatchFriendlyUserValue(_value);
		}
	}
}
