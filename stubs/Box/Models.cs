// Stand-in for the Box .NET SDK's models (Box.V2.Models).
using System;
using System.Collections.Generic;

namespace Box.V2.Models
{
    public class BoxEntity
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }

    public class BoxItem : BoxEntity
    {
        public string Name { get; set; }
        public long? Size { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public DateTimeOffset? ModifiedAt { get; set; }
        public BoxCollection<BoxFolder> PathCollection { get; set; }
    }

    public class BoxFile : BoxItem
    {
        public DateTimeOffset? ContentCreatedAt { get; set; }
        public DateTimeOffset? ContentModifiedAt { get; set; }
        public string Extension { get; set; }
    }

    /// <summary>
    /// Empty here: the SDK's BoxFolder also carries folder fields such as ItemCollection, which
    /// this stub lacks.
    /// </summary>
    public class BoxFolder : BoxItem
    {
    }

    public class BoxCollection<T> where T : class
    {
        public int TotalCount { get; set; }
        public List<T> Entries { get; set; } = new List<T>();
    }

    public class BoxRequestEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public BoxRequestEntity Parent { get; set; }
    }

    public class BoxFolderRequest : BoxRequestEntity
    {
    }

    public class BoxFileRequest : BoxRequestEntity
    {
        public DateTimeOffset? ContentCreatedAt { get; set; }
        public DateTimeOffset? ContentModifiedAt { get; set; }
    }

    public class BoxProgress
    {
        public int progress { get; set; }
    }
}
