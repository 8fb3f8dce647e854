/*
 * Hooks AppDomain.AssemblyResolve so that assemblies the runtime cannot find are searched for in
 * the folders listed in the AssemblyProbingPaths app setting, resolved relative to the entry
 * assembly's folder. A candidate file is accepted only if its version equals the version that the
 * stored BindingRedirects map the requested version to. Each lookup result is stored in a cache
 * keyed by AppDomain and assembly name, and a cached failure is returned without probing again.
 * Enabling is guarded by one static flag, so the handler is registered once per process and later
 * calls, even for another AppDomain, do nothing.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.CloudConnector.Common
{
    public static class AppDomainExtender
    {
        private static readonly object _lock = new object();
        private static readonly Cache<AppDomain, string, Assembly> _assemblyCache = new Cache<AppDomain, string, Assembly>(TimeSpan.MaxValue, 500);
        private static BindingRedirects _bindingRedirects;
        private static bool _isProbing;
        private static bool _isExtendedProbingEnabled;

        public static void EnableExtendedProbing(this AppDomain appDomain)
        {
            if (_isExtendedProbingEnabled)
            {
                return;
            }

            // The parameterless overload reads the redirects from the executable's configuration
            // file.
            var bindingRedirects = new BindingRedirects();
            bindingRedirects.LoadFromConfiguration();

            EnableExtendedProbing(appDomain, bindingRedirects);
        }

        public static void EnableExtendedProbing(this AppDomain appDomain, BindingRedirects bindingRedirects)
        {
            if (_isExtendedProbingEnabled)
            {
                return;
            }

            // Kept in a static field that IsVersionMatch reads for every probed file, so the
            // redirects of the first enabling call apply process-wide.
            _bindingRedirects = bindingRedirects;

            appDomain.AssemblyResolve += (_, args) =>
                                         {
                                             lock (_lock)
                                             {
                                                 // The lock serialises resolution across threads, and
                                                 // _isProbing is handed to FlowControl.NoRecursion
                                                 // around the probe, since the probe itself loads
                                                 // assemblies.
                                                 return FlowControl.NoRecursion(ref _isProbing, () => GetAssembly(args.Name));
                                             }
                                         };
            _isExtendedProbingEnabled = true;
        }

        private static Assembly GetAssembly(string name)
        {
            var assembly = _assemblyCache.Get(AppDomain.CurrentDomain, name);
            // Get yields null both for an unknown name and for a cached failure; Contains tells
            // them apart, so a name that failed before returns null at once.
            if (assembly != null || _assemblyCache.Contains(AppDomain.CurrentDomain, name))
            {
                return assembly;
            }

            Logger.Write(LoggingLevel.All, "Starting extended assembly probing for '" + name + "'");

            // Falls back to the executing assembly when there is no entry assembly, and to an
            // empty string, which leaves the probing paths relative.
            var baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? Assembly.GetExecutingAssembly().Location) ?? "";
            try
            {
                assembly = ((string) ConfigurationManager.AppSettings["AssemblyProbingPaths"] ?? "")
                    .Split(';')
                    .Select(Environment.ExpandEnvironmentVariables)
                    .Select(x => Path.Combine(baseDirectory, x))
                    .Select(x => Path.Combine(x, new AssemblyName(name).Name + ".dll"))
                    .Log(LoggingLevel.All, x => "Probing for '" + x + "'")
                    .Where(File.Exists)
                    .Select(Assembly.LoadFile)
                    .FirstOrDefault(x => IsVersionMatch(x, name));
            }
            catch (Exception ex)
            {
                // Any failure while reading paths or loading files ends the probe; it is logged,
                // and null is cached and returned.
                Logger.LogException(LoggingLevel.Debug, ex);
            }

            Logger.Write(LoggingLevel.All, 
                         assembly == null ? "Extended assembly probing could not resolve '" + name + "'. (In most cases the assembly is an optional dependency and " + 
                                            "this will not result in an error.)"
                                          : "Resolved assembly '" + name + "' to '" + assembly.Location + "'");
            _assemblyCache.Set(AppDomain.CurrentDomain, name, assembly);
            return assembly;
        }

        private static bool IsVersionMatch(Assembly candidate, string referenceName)
        {
            var reference = new AssemblyName(referenceName);

            if (reference.Version == null)
            {
                return true;
            }

            var candidateVersion = candidate.GetName().Version;
            var actualVersion = _bindingRedirects.GetActualVersion(reference);

            return candidateVersion == actualVersion;
        }
    }
}
