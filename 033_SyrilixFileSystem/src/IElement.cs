/*
 * Describes a file or folder entry: its timestamps, path parts, size, attributes, owner and
 * whether it exists. It also lists children, opens content, writes and deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using Syrilix.CloudConnector.Common;

namespace Syrilix.FileSystem
{
    public interface IElement
    {
        DateTime? Created { get; set; }
        DateTime? Modified { get; set; }
        /// <summary>
        /// Unlike Created and Modified, the access time can only be read.
        /// </summary>
        DateTime? Accessed { get; }
        string RelativePath { get; }
        string AbsolutePath { get; }
        string Parent { get; }
        string Root { get; }
        long Size { get; }
        string Name { get; }
        string Extension { get; }
        string NameWithoutExtension { get; }
        bool IsFolder { get; }
        string Attributes { get; }
        string Owner { get; }

        string ExtendedAttributes { get; }

        bool Exists { get; }

        Exception Error { get; }
        IEnumerable<IElement> GetChildren();
        IStreamSource CreateStreamSource();
        /// <summary>
        /// The Create extension calls this with a null stream.
        /// </summary>
        void Write(Stream stream);
        void Delete();
    }
}
