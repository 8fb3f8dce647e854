/*
 * Web methods keyed by name; adding a second method with the same name throws. Names can be listed
 * in sorted order, and an empty collection gives an empty list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syrilix.Soap.SoapProxy
{
   public class WebMethodInfoCollection : KeyedCollection<string, WebMethodInfo>
   {
      protected override string GetKeyForItem(WebMethodInfo webMethodInfo)
      {
         return webMethodInfo.Name;
      }

      public List<string> GetMethodNameList()
      {
         var keys = Dictionary != null ? Dictionary.Keys.ToList() : new List<string>();
         keys.Sort();
         return keys;
      }
   }
}
