/*
 * Wraps an IMethod instance created from compiled assembly bytes and lets callers invoke it with a
 * dictionary of named arguments. When isolation is requested, it claims a domain from a pool
 * shared by every instance, creates an Activator inside that domain, and builds the instance
 * through it. Dispose hands the domain back to the pool; the pool then decides whether to keep it
 * or unload it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class CompiledMethod : IDisposable
    {
        /// <summary>
        /// A single pool is shared by every compiled method in the process, keeping at most 20 idle
        /// domains.
        /// </summary>
        private static readonly AppDomainPool _appDomainPool = new AppDomainPool(20);

        private readonly string _instanceName;

        private readonly bool _separateAppDomain;

        private readonly AppDomain _appDomain;

        private readonly IMethod _instance;
        
        public CompiledMethod(string instanceName, Type returnType, byte[] binaryAssembly, bool separateAppDomain)
        {
            _instanceName = instanceName;
            _separateAppDomain = separateAppDomain;
            ReturnType = returnType;
            // Without isolation, this local activator loads the assembly into the current domain.
            var activator = new Activator();
            if (_separateAppDomain)
            {
                _appDomain = _appDomainPool.Claim();
                var activatorAssemblyName = typeof(Activator).Assembly.FullName;
                var activatorTypeName = typeof(Activator).FullName;
                
                Logger.Write(LoggingLevel.Debug, "Creating instance of compiled-expression '{0}' from application-domain '{1}'.", instanceName, _appDomain.FriendlyName);
                
                // Replacing the local activator with one created in the claimed domain makes the
                // assembly load and the instance creation happen there.
                activator = (Activator)_appDomain.CreateInstanceAndUnwrap(activatorAssemblyName, activatorTypeName);
            }
            _instance = (IMethod)activator.CreateInstance(binaryAssembly, instanceName);
            
            Logger.Write(LoggingLevel.Debug, "Compiled expression successfully created!");
        }

        public Type ReturnType { get; }

        public object Invoke(IDictionary<string, object> arguments)
        {
            if (_separateAppDomain)
                arguments = arguments.Where(x => CanBeTransferredBetweenAppDomains(x.Value)).ToDictionary(x => x.Key, x => x.Value);
            // The arguments are stored on the instance and then read by the parameterless Invoke,
            // so this order matters.
            _instance.Arguments = arguments;
            return _instance.Invoke();
        }

        public void Dispose()
        {
            if (_appDomain != null)
            {
                _appDomainPool.Free(_appDomain);
            }
        }

        private static bool CanBeTransferredBetweenAppDomains(object value)
        {
            // A null value is checked as if it were a string, so null arguments are kept.
            return (value ?? string.Empty).GetType().IsSerializable || value is MarshalByRefObject;
        }
    }
}
