/*
 * Serializes System.Version for Json.NET as an object with four integer properties, _Major,
 * _Minor, _Build and _Revision, and reads that shape back. Version reports unset Build and
 * Revision parts as -1, so they are written as -1, and ReadJson rebuilds a Version with the same
 * number of parts.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Syrilix.Data.Synchronization.Api.Client
{
    public class VersionConverter : JsonConverter<Version>
    {
        public override void WriteJson(JsonWriter writer, Version value, JsonSerializer serializer)
        {
            // For version 1.2 this writes {"_Major":1,"_Minor":2,"_Build":-1,"_Revision":-1},
            // which ReadJson turns back into 1.2.
            writer.WriteStartObject();
            writer.WritePropertyName("_Major");
            writer.WriteValue(value.Major);
            writer.WritePropertyName("_Minor");
            writer.WriteValue(value.Minor);
            writer.WritePropertyName("_Build");
            writer.WriteValue(value.Build);
            writer.WritePropertyName("_Revision");
            writer.WriteValue(value.Revision);
            writer.WriteEnd();
        }

        public override Version ReadJson(JsonReader reader, Type objectType, Version existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var versionDefaultValue = new Version(0, 0, 0, 0);
            // Reads the whole object into a dictionary, so keys other than the four are ignored.
            var value = serializer.Deserialize<Dictionary<string, int>>(reader);
            if (value == null)
            {
                return versionDefaultValue;
            }

            // A missing key throws KeyNotFoundException. A negative Build or Revision, such as -1
            // written for an unset part, leaves that part unset; a negative Major or Minor makes
            // the Version constructor throw ArgumentOutOfRangeException.
            versionDefaultValue = value["_Build"] < 0 ? new Version(value["_Major"], value["_Minor"])
                : value["_Revision"] < 0 ? new Version(value["_Major"], value["_Minor"], value["_Build"])
                : new Version(value["_Major"], value["_Minor"], value["_Build"], value["_Revision"]);

            return versionDefaultValue;
        }
    }
}
