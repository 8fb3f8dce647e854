/*
 * Extension helpers for a SharePoint list administration UI. Enum values are turned into display
 * text and back through DescriptionAttribute, with the field name used when a member has no
 * attribute. User field values and collections are compared by login name or lookup text. A list's
 * address is built from its web URL and its root folder.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

namespace Syrilix.SharePoint.UI.Administration.Lists
{
    public static class Extensions
    {
        public static string Description(this Enum value)
        {
            // A flags combination prints as comma-separated names, such as "Read, Write", so each
            // part is looked up on its own and the results are joined again with ", ".
            var values = value.ToString().Split(',');

            var descriptions = new string[values.Length];
            for (var i = 0; i < values.Length; i++)
            {
                var fi = value.GetType().GetField(values[i].Trim());
                var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                descriptions[i] = attributes.Length > 0 ? attributes[0].Description : values[i].Trim();
            }

            return string.Join(", ", descriptions);
        }

        public static T GetValueFromDescription<T>(this string description)
        {
            var type = typeof(T);

            if (!type.IsEnum)
                throw new InvalidOperationException();

            foreach (var field in type.GetFields())
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    // A field that has a description is matched only by that description, never by
                    // its name.
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }

            // Text that matches nothing yields default(T), the value 0, instead of throwing.
            return default(T);
        }

        /// <summary>
        /// The collections are equal when every source user has a match in the target and both hold
        /// the same number of entries.
        /// </summary>
        public static bool IsEqualTo(this SPFieldUserValueCollection sourceUserValueCollection, SPFieldUserValueCollection targetUserValueCollection)
        {
            var count = 0;
            foreach (var user in sourceUserValueCollection)
            {
                count += 1;
                var match = targetUserValueCollection.Find(item => item.IsEqualTo(user));
                if (match == null) return false;
            }

            if (count != targetUserValueCollection.Count) return false;

            return true;
        }

        /// <summary>
        /// Argument order matters. If only the receiver has a resolved User, its login name is
        /// compared against the other value's LookupValue. Otherwise the lookup texts are compared.
        /// </summary>
        public static bool IsEqualTo(this SPFieldUserValue targetValue, SPFieldUserValue sourceValue)
        {
            if (targetValue.User != null && sourceValue.User != null)
            {
                return targetValue.User.LoginName == sourceValue.User.LoginName;
            }
            else if (targetValue.User != null && sourceValue.User == null)
            {
                return targetValue.User.LoginName == sourceValue.LookupValue;
            }
            else
            {
                return targetValue.LookupValue == sourceValue.LookupValue;
            }
        }

        public static string GetListUrl(this SPList list)
        {
            // Joins the parent web's URL and the root folder's URL into one address.
            return SPUrlUtility.CombineUrl(list.ParentWeb.Url, list.RootFolder.Url);
        }
    }
}
