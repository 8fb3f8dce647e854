/*
 * Picks a settings source by hub name and lets two sources act as one. The Create factory either
 * wraps a connection-level source and a Square provider source in a CompositeHub, or returns the
 * provider source alone. CompositeHub sends each call to its primary first and uses the fallback
 * only as the code below sets out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SquareConnector;
using System.Data.CData.Square;
namespace SquareConnector
{
	internal abstract class HubBase
	{
	  /// <summary>
	  /// Names are matched case-insensitively under the current culture, so "Sync" and "SYNC" give
	  /// the same result. Any name not listed, including null, returns a plain
	  /// SquareProviderSettings with no composite wrapper.
	  /// </summary>
	  public static HubBase Create(string hubName) {
	    return
	      "datahubh".Equals(hubName, StringComparison.CurrentCultureIgnoreCase) ?
		    (HubBase)new CompositeHub(new ConnectionProperties(), new SquareProviderSettings()) :
		  "cloudhub".Equals(hubName, StringComparison.CurrentCultureIgnoreCase) ?
		    (HubBase)new CompositeHub(new ConnectionProperties(), new SquareProviderSettings()) :
		  "synch".Equals(hubName, StringComparison.CurrentCultureIgnoreCase) ?
		    new CompositeHub(new ConnectionSettings(), new SquareProviderSettings()) :
		  "sync".Equals(hubName, StringComparison.CurrentCultureIgnoreCase) ?
		    new CompositeHub(new ConnectionSettings(), new SquareProviderSettings()) :
		  "datasync".Equals(hubName, StringComparison.CurrentCultureIgnoreCase) ?
		    new CompositeHub(new ConnectionSettings(), new SquareProviderSettings()) :
		    new SquareProviderSettings();
	  }

	  /// <summary>
	  /// Ordinal case-insensitive comparison treats "Port" and "PORT" as the same key, regardless
	  /// of culture.
	  /// </summary>
	  protected System.StringComparer KeyComparer = System.StringComparer.OrdinalIgnoreCase;
	  protected internal bool IsReadable;
	  protected internal int KeyCount;
	  protected internal string LocalPath;
	  protected internal string NodeName;
	  protected internal string ProxyHost;
	  protected internal bool IsForced = false;
	  protected internal string Username;
	  protected internal int Port;
	  protected internal string CertificatePath;
	  protected internal int Timeout;
	  protected internal string Password;
	  protected internal int RetryCount;
	  protected internal string DatabaseName = null;
		protected internal string RemoteUrl;
		protected internal string UserAgent;
		protected internal string SessionToken;
		protected internal string SchemaName;
		protected internal string FilterExpression;
		protected internal string OrderBy;
		protected internal string TableName= null;
	  protected internal int PageSize = 0;
	  protected internal string Endpoint;
	  protected internal int MaxBatchSize;
	  protected internal string ContentType;
	  protected internal string Host;
	  protected internal string Location;
	  protected internal string Origin = null;
	  protected internal string Realm;
	  protected internal string Identifier;
	  protected internal string Title;
		protected internal string BasePath;
		protected internal bool IsCompressed = false;
		protected internal string QueryText;
	  protected internal int Threshold = 0;
	  protected internal int Flags;
	  protected internal int Revision;
		protected internal int Generation;
		protected internal string FormatName;
		protected internal bool IsSecure = false;
		protected internal string Zone;
		protected internal string NodeLabel;
		protected internal int Attempts;
		protected internal string NamePrefix;
		protected internal string PrefixPath;
		protected internal string Tag;
		protected internal string ClientId;
		protected internal bool IsVerbose;
		protected internal string VersionTag = null;
	  protected internal string Context;
	  protected internal string Region;
		protected internal string Subject;
		protected internal int Counter;
		protected internal bool IsActive;
		protected internal string KeyName;
		protected internal bool IsStrict;
		protected internal string Scope;
		protected internal string JoinExpression;

	  public abstract void Open();
	  public abstract bool HasKey(string settingToCheck);
	  public abstract List<string> GetKeys();
	  public abstract bool Delete(string keyName);
	  public abstract bool TryGet(string settingName, out object outValue);
	  public abstract bool TrySet(string inputKeyName, object inValue);
	  public abstract string GetString(string relationName);
	  public abstract void Publish(SettingsDictionary argument);
	}

	internal sealed class CompositeHub : HubBase
	{
	  private HubBase primary;
	  private HubBase fallback;
	  public CompositeHub(HubBase primary, HubBase fallback) {
	    this.primary = primary;
	    this.fallback = fallback;
	  }
	  /// <summary>
	  /// The primary is opened before the fallback; if the primary throws, the fallback is never
	  /// opened.
	  /// </summary>
	  public override void Open() {
		  primary.Open();
		  fallback.Open();
	  }
      /// <summary>
      /// Short-circuits, so the fallback is queried only when the primary lacks the key.
      /// </summary>
      public override bool HasKey(string settingToCheck) {
	    return primary.HasKey(settingToCheck) || fallback.HasKey(settingToCheck);
	  }
      /// <summary>
      /// Union keeps the primary's keys first and drops duplicates using the default case-sensitive
      /// string comparison. Keys that differ only in case, such as "Port" and "port", both appear.
      /// </summary>
      public override List<string> GetKeys() {
	    return primary.GetKeys().Union(fallback.GetKeys()).ToList();
	  }
      /// <summary>
      /// Because of short-circuiting, a successful delete in the primary leaves any copy in the
      /// fallback untouched. A later TryGet for that key can then return the fallback's value.
      /// </summary>
      public override bool Delete(string keyName) {
	    return primary.Delete(keyName) || fallback.Delete(keyName);
	  }

      /// <summary>
      /// The primary wins whenever it has the setting. If both fail, outValue holds whatever the
      /// fallback's failed call assigned.
      /// </summary>
      public override bool TryGet(string settingName, out object outValue) {
	    if (primary.TryGet(settingName,out outValue)) return true;
	    if (fallback.TryGet(settingName,out outValue)) return true;
	    return false;
	  }

      /// <summary>
      /// A value goes to exactly one source: the fallback is written only when the primary refuses
      /// the key.
      /// </summary>
      public override bool TrySet(string inputKeyName, object inValue) {
		if (primary.TrySet(inputKeyName, inValue)) return true;
		if (fallback.TrySet(inputKeyName, inValue)) return true;
	    return false;
	  }

      /// <summary>
      /// The fallback's string replaces the primary's only when KeywordRegistry.mK returns true for
      /// the primary's result.
      /// </summary>
      public override string GetString(string relationName) {
		string retVal = primary.GetString(relationName);
		if (KeywordRegistry.mK(retVal)) { retVal = fallback.GetString(relationName); }
		return retVal;
	  }
      /// <summary>
      /// Both sources receive the same dictionary instance, with the primary first.
      /// </summary>
      public override void Publish(SettingsDictionary argument ) {
		primary.Publish(argument);
		fallback.Publish(argument);
	  }
	}
}
