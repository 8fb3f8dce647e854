/*
 * Resolves a public adapter name to an AdapterHandle that wraps a catalog object. FindAdapter
 * finds the name's index in PublicNames and reads the same index in InternalNames, so the two
 * arrays must stay parallel in order and length. CreateCatalog then maps that internal name to a
 * concrete CatalogBase. An unknown name at either step gives null, not an exception.
 */
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
  internal class AdapterRegistry
  {
    /// <summary>
    /// Entry i pairs with InternalNames[i]. For example, "cloudhub" at index 1 maps to "datahubh"
    /// and so to a DataHubAdapter.
    /// </summary>
    public static readonly String[] PublicNames = {
        "ado",
        "cloudhub",
        "apiserver",
        "sync",
        "arcesb",
        "xls",
        "rssis",
        "bt",
      };

    private static readonly String[] InternalNames = {
        "ado",
        "datahubh",
        "odatah",
        "synch",
        "connector",
        "xls",
        "rssis",
        "bt",
      };

    public static AdapterHandle FindAdapter(String name)
    {
      // Stays -1 when nothing matches. The loop stops at the first match, so a later duplicate
      // would never be chosen, and a null name matches nothing.
      int i = -1;
      for (int j = 0; j < PublicNames.Length; j++)
      {
        if (PublicNames[j].Equals(name, StringComparison.CurrentCultureIgnoreCase))
        {
          i = j;

          break;
        }
      }

      if (i == -1)
      {
        return null;
      }

      CatalogBase catalog = CreateCatalog(InternalNames[i]);
      if (catalog == null) {
        return null;
      }
      else {
        return new AdapterHandle(catalog); 
      }
      
    }

    private static CatalogBase CreateCatalog(String internalName)
    {
      if ("ado".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new ActiveDirectoryPropertyCatalog();
      }
      else if ("datahubh".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new DataHubAdapter();
      }
      else if ("odatah".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new ApiServerPropertyCatalog();
      }
      else if ("synch".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new SyncAdapter();
      }
      else if ("connector".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new DriverPropertyCatalog();
      }
      else if ("xls".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new ConnectionPropertyCatalog();
      }
      else if ("rssis".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new ActiveDirectoryConnectionProperties();
      }
      else if ("bt".Equals(internalName, StringComparison.CurrentCultureIgnoreCase))
      {
        return new PropertyCatalog();
      }

      return null;
    }
  }
}
