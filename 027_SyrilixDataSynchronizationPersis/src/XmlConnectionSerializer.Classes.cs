/*
 * Holds two parts of a connection definition in XML form. One is a dynamic column whose expression
 * is kept as a CDATA section. The other is the two mail notification flags, with a copying
 * constructor and CopyTo.
 */
using Syrilix.Data.Synchronization.Common;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.schemas.example/schemas/cloudConnections")]
    public class DynamicColumn : IDynamicColumnDefinition
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// XmlText over an XmlNode array lets the expression be written as CDATA instead of as
        /// escaped text.
        /// </summary>
        [XmlText]
        public XmlNode[] ExpressionSerialization { get; set; }

        [XmlIgnore]
        public string Expression
        {
            get
            {
                if (ExpressionSerialization == null)
                {
                    return string.Empty;
                }

                // An empty node array is first replaced, through the setter, by one empty CDATA
                // node. The indexing below then returns an empty string instead of failing.
                if (ExpressionSerialization.Length == 0)
                {
                    Expression = string.Empty;
                }

                // CDATA cannot contain ']]>', so the setter swaps it for a marker and the getter
                // swaps it back. For example, 'a]]>b' is stored as 'a$escapedCDataEnd$b'.
                return ExpressionSerialization[0].Value.Replace("$escapedCDataEnd$", "]]>");
            }
            set
            {
                // The XmlDocument only serves to create the CDATA node.
                var doc = new XmlDocument();
                ExpressionSerialization = new XmlNode[]
                {
                    doc.CreateCDataSection(value.Replace("]]>", "$escapedCDataEnd$"))
                };
            }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.schemas.example/schemas/cloudConnections")]
    public class NotificationSettings : INotificationSettingsDefinition
    {
        public NotificationSettings()
        {
        }

        public NotificationSettings(INotificationSettingsDefinition notificationSettings)
        {
            // A null source leaves both flags false.
            if (notificationSettings == null)
            {
                return;
            }

            IncludeInDailyMail = notificationSettings.IncludeInDailyMail;
            IncludeInErrorMail = notificationSettings.IncludeInErrorMail;
        }

        public void CopyTo(INotificationSettingsDefinition otherNotificationSettings)
        {
            otherNotificationSettings.IncludeInDailyMail = IncludeInDailyMail;
            otherNotificationSettings.IncludeInErrorMail = IncludeInErrorMail;
	    }

        [XmlAttribute("includeInDailyMail")]
        public bool IncludeInDailyMail { get; set; }
        [XmlAttribute("includeInErrorMail")]
        public bool IncludeInErrorMail { get; set; }
    }
}
