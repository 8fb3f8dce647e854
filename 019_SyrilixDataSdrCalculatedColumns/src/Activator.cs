/*
 * Loads an assembly from raw bytes and returns a new instance of one named type from it, built
 * with that type's public parameterless constructor. Deriving from MarshalByRefObject lets callers
 * in another application domain use it through a proxy.
 */
using System;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	public class Activator : MarshalByRefObject
	{
		public object CreateInstance(byte[] binaryAssembly, string typeName)
		{
			if (binaryAssembly == null)
			{
				throw new ArgumentNullException(nameof(binaryAssembly));
			}
			if (typeName == null)
			{
				throw new ArgumentNullException(nameof(typeName));
			}

			var assembly = Assembly.Load(binaryAssembly);
			if (assembly == null)
			{
				throw ErrorHandling.CreateException("Could not load dynamic assembly. Loading result was null!");
			}

			var type = assembly.GetType(typeName);
			if (type == null)
			{
				// On a failed lookup, the error lists every exported type name so the caller sees
				// which names would have resolved.
				var result = assembly.GetExportedTypes().Select(x => x.FullName);
				throw ErrorHandling.CreateException("Could find type '{0}' in dynamic assembly! Available type(s): {1}", typeName, result.ToHumanReadable());
			}

			return System.Activator.CreateInstance(type);
		}
	}
}
