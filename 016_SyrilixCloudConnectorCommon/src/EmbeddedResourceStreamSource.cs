/*
 * Supplies a stream over a named embedded resource of whichever assembly calls Open; Length is not
 * supported and always throws.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.IO;
	using System.Reflection;

	using Syrilix.Common;

	public class EmbeddedResourceStreamSource : IStreamSource
	{
		private readonly string _resourceName;

		public EmbeddedResourceStreamSource(string resourceName)
		{
			_resourceName = resourceName;
		}

		public long Length
		{
			get { throw new NotSupportedException(); }
		}

		public Stream Open()
		{
			return Assembly.GetCallingAssembly().ReadEmbeddedResource(_resourceName);
		}
	}
}
