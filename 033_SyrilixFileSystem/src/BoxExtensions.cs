/*
 * Derives a root-relative path from an item's ancestor names and parses its type string into
 * BoxType.
 */
using System;
using System.Linq;
using Box.V2.Models;
using Syrilix.Common;

namespace Syrilix.FileSystem
{
    public static class BoxExtensions
    {
        public static string GetPath(this BoxItem item)
        {
            // Joins the ancestor names and the item name, then drops the first segment. If
            // PathCollection or Entries is null, the whole chain gives null.
            return item
                .PathCollection?.Entries?
                .Select(x => x.Name)
                .ToArray()
                .Then(PathUtility.Url.Combine)
                .Then(x => PathUtility.Url.Combine(x, item.Name))
                .Then(x => PathUtility.Url.RemoveFirstSegment(x));
        }

        public static BoxType GetItemType(this BoxItem item)
        {
            // The parse ignores case, so "file" gives BoxType.File.
            if (Enum.TryParse(item.Type, true, out BoxType boxType)) return boxType;
            throw ErrorHandling.CreateException(
                $"Could not parse the type '{item.Type}' of the box item '{item.GetPath()}'!");
        }
    }
}
