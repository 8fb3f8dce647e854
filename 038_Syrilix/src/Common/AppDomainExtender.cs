/*
 * Resolves assemblies and types by name across an AppDomain, with an assembly cache that is shared
 * by every call. FindAssembly first checks the cache, then tries AppDomain.Load, then falls back
 * to the highest-versioned loaded assembly with a matching simple name, and caches whatever it
 * finds. EnableExtendedProbing attaches a single AssemblyResolve handler that runs GetAssembly
 * under a lock. GetAssembly probes the folders listed in the AssemblyProbingPaths app setting and
 * accepts a file only if its version matches the request after binding redirects. The FindType
 * overloads scan every loaded assembly; depending on their flags they throw or return null when
 * nothing matches, several types match, or loading fails.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
	internal static class AppDomainExtender
	{
		private static BindingRedirects _bindingRedirects = new BindingRedirects();

		private static readonly object _lock = new object();

		/// <summary>
		/// FindAssembly and GetAssembly share this cache, keyed by domain and requested name;
		/// GetAssembly also stores null results here.
		/// </summary>
		private static readonly Cache<AppDomain, string, Assembly> _assemblyCache = new Cache<AppDomain, string, Assembly>(TimeSpan.MaxValue, 500);

		/// <summary>
		/// Passed by reference to FlowControl.NoRecursion in the resolve handler, and only touched
		/// while _lock is held.
		/// </summary>
		private static bool _isProbing;

		/// <summary>
		/// Set after the handler is attached, so later EnableExtendedProbing calls skip attaching
		/// it again.
		/// </summary>
		private static bool _isExtendedProbingEnabled;

		public static Assembly FindAssembly(this AppDomain appDomain, string assemblyName)
		{
			Assembly assembly = _assemblyCache.Get(appDomain, assemblyName, null);
			if (assembly != null)
			{
				return assembly;
			}
			// Load failing with FileNotFoundException falls back to the loaded assemblies,
			// compared by case-insensitive simple name; if versions 1.0 and 2.0 are both loaded,
			// 2.0 is returned.
			if (!appDomain.TryLoad(assemblyName, out assembly))
			{
				assembly = (from x in appDomain.GetAssemblies()
					where x.GetName().Name.EqualsIgnoreCase(assemblyName)
					orderby x.GetName().Version descending
					select x).FirstOrDefault();
			}
			if (assembly == null)
			{
				// Nothing is cached on failure, so the next call for this name tries again.
				throw ErrorHandling.CreateException<FileNotFoundException>("The assembly-name '{0}' could not be resolved!", assemblyName);
			}
			Logger.Write(LoggingLevel.Verbose, "Resolved assembly-name '{0}' to assembly '{1}'", assemblyName, assembly.FullName);
			_assemblyCache.Set(appDomain, assemblyName, assembly);
			return assembly;
		}

		public static bool TryLoad(this AppDomain appDomain, string assemblyName, out Assembly assembly)
		{
			assembly = null;
			try
			{
				// Only FileNotFoundException is turned into false; any other load error propagates
				// to the caller.
				assembly = appDomain.Load(assemblyName);
				return true;
			}
			catch (FileNotFoundException)
			{
				return false;
			}
		}

		public static void EnableExtendedProbing(this AppDomain appDomain)
		{
			if (!_isExtendedProbingEnabled)
			{
				_bindingRedirects.Load();
				// The handler is attached to the current domain, whatever domain the method was
				// called on.
				AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs args)
				{
					lock (_lock)
					{
						// The lock serializes resolve requests from different threads, so the
						// cache check and the probe run as one step.
						return FlowControl.NoRecursion(ref _isProbing, () => GetAssembly(args.Name));
					}
				};
				_isExtendedProbingEnabled = true;
			}
		}

		private static Assembly GetAssembly(string name)
		{
			Assembly assembly = _assemblyCache.Get(AppDomain.CurrentDomain, name, null);
			// Contains tells a cached null from a missing entry, so a name that failed before
			// returns null without being probed again.
			if (assembly != null || _assemblyCache.Contains(AppDomain.CurrentDomain, name))
			{
				return assembly;
			}
			Logger.Write(LoggingLevel.Verbose, "Starting extended assembly probing for '" + name + "'");
			// Relative probing entries are resolved against the entry assembly's folder, or
			// against this assembly's folder when there is no entry assembly.
			string baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? Assembly.GetExecutingAssembly().Location) ?? string.Empty;
			try
			{
				assembly = (from x in ConfigurationManager.AppSettings["AssemblyProbingPaths"].Split(';').Select(Environment.ExpandEnvironmentVariables)
						.Select((string x) => Path.Combine(baseDirectory, x))
						.Select((string x) => Path.Combine(x, new AssemblyName(name).Name + ".dll"))
					.Log(LoggingLevel.Verbose, (string x) => "Probing for '" + x + "'")
					where File.Exists(x)
					select x).Select(Assembly.LoadFile)
					.FirstOrDefault((Assembly x) => IsVersionMatch(x, name));
			}
			catch (Exception ex)
			{
				// Any probing failure is logged and then treated as "not found".
				Logger.LogException(LoggingLevel.Critical, ex);
			}
			Logger.Write(LoggingLevel.Verbose, (assembly == null) ? ("Extended assembly probing could not resolve '" + name + "'. (In most cases the assembly is an optional dependency and this will not result in an error.)") : ("Resolved assembly '" + name + "' to '" + assembly.Location + "'"));
			// A null result is cached as well, which is what the Contains check above relies on.
			_assemblyCache.Set(AppDomain.CurrentDomain, name, assembly);
			return assembly;
		}

		/// <summary>
		/// A request without a version accepts any candidate; otherwise the candidate's version
		/// must equal the version that the binding redirects give for the requested name.
		/// </summary>
		private static bool IsVersionMatch(Assembly candidate, string referenceName)
		{
			AssemblyName assemblyName = new AssemblyName(referenceName);
			if (assemblyName.Version == null)
			{
				return true;
			}
			Version version = candidate.GetName().Version;
			Version actualVersion = _bindingRedirects.GetActualVersion(assemblyName);
			return version == actualVersion;
		}

		public static Type FindType(this AppDomain appDomain, string typeName)
		{
			return appDomain.FindType(typeName, returnLatestVersionForMultipleTypes: false);
		}

		public static bool TryFindType(this AppDomain appDomain, string typeName, out Type type)
		{
			return appDomain.TryFindType(typeName, returnLatestVersionForMultipleTypes: false, out type);
		}

		public static bool TryFindType(this AppDomain appDomain, string typeName, bool returnLatestVersionForMultipleTypes, out Type type)
		{
			type = appDomain.FindType(typeName, returnLatestVersionForMultipleTypes, throwOnError: false);
			return type != null;
		}

		public static Type FindType(this AppDomain appDomain, string typeName, bool returnLatestVersionForMultipleTypes)
		{
			return appDomain.FindType(typeName, returnLatestVersionForMultipleTypes, throwOnError: true);
		}

		/// <summary>
		/// A ReflectionTypeLoadException from any one assembly aborts the whole search; in throwing
		/// mode the loader messages are joined one per line into a TypeLoadException.
		/// </summary>
		private static Type FindType(this AppDomain appDomain, string typeName, bool returnLatestVersionForMultipleTypes, bool throwOnError)
		{
			List<Type> list = new List<Type>();
			try
			{
				foreach (Assembly item in appDomain.GetAssemblies().ToList())
				{
					list.AddRange(item.FindTypes(typeName).Where((Type x) => x != null));
				}
			}
			catch (ReflectionTypeLoadException ex)
			{
				if (!throwOnError)
				{
					return null;
				}
				StringBuilder stringBuilder = new StringBuilder();
				Exception[] loaderExceptions = ex.LoaderExceptions;
				foreach (Exception ex2 in loaderExceptions)
				{
					stringBuilder.AppendLine(ex2.Message);
				}
				stringBuilder.AppendLine();
				throw ErrorHandling.CreateException<TypeLoadException>(ex, stringBuilder.ToString());
			}
			if (!list.Any())
			{
				if (!throwOnError)
				{
					return null;
				}
				throw ErrorHandling.CreateException<TypeLoadException>(Syrilix_Common_Texts.TypeNotFoundErrorMessage, typeName);
			}
			// Several matches are an error unless the flag is set. With the flag set, the type
			// from the assembly with the highest version is returned, and ties go to the first one
			// in assembly order.
			if (list.Count > 1)
			{
				if (!returnLatestVersionForMultipleTypes)
				{
					if (!throwOnError)
					{
						return null;
					}
					throw ErrorHandling.CreateException<TypeLoadException>(Syrilix_Common_Texts.MultipleTypesErrorMessage, typeName);
				}
				Version maxVersion = (from x in list
					select GetVersion(x)).Max();
				return list.First((Type x) => GetVersion(x) == maxVersion);
			}
			return list.Single();
		}

		private static Version GetVersion(Type type)
		{
			return type.Assembly.GetName().Version;
		}
	}
}
