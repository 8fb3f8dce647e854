/*
 * Keeps a pool of idle application domains so that compiled code can be loaded into them without
 * creating a new domain for each use. Claim hands out a pooled domain when one is idle and
 * otherwise creates a fresh one. Free puts a domain back, and once the idle list exceeds the
 * configured size it unloads the idle domain that has allocated the most memory. The limit applies
 * only to idle domains; Claim creates new ones without any bound. Both methods lock the pool
 * instance around the shared free list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    public class AppDomainPool
    {
        /// <summary>
        /// Most idle domains kept after a Free; claimed domains are not counted.
        /// </summary>
        private readonly int _size;

        private readonly IList<AppDomain> _freeAppDomains = new List<AppDomain>();

        public AppDomainPool(int size)
        {
            // Turns on per-domain memory monitoring for the whole process; Free needs it to read
            // MonitoringTotalAllocatedMemorySize.
            // Mono does not implement app-domain monitoring; the pool then works without it.
            try { AppDomain.MonitoringIsEnabled = true; } catch (NotImplementedException) { }
            _size = size;
        }

        public AppDomain Claim() 
        {
            // The count is read before the lock is taken, so it is only a snapshot for the log.
            Logger.Write(LoggingLevel.Debug, "Claiming app domain. Current size {0}/{1}.", _freeAppDomains.Count, _size);
            lock (this)
            {
                Logger.Write(LoggingLevel.Debug, "Returning free app domain from pool.");
                // Reuse takes the first idle domain and removes it under the lock, so two callers
                // never receive the same pooled domain.
                if (_freeAppDomains.Any())
                {
                    var freeAppDomain = _freeAppDomains.First();
                    _freeAppDomains.Remove(freeAppDomain);
                    return freeAppDomain;
                }
            }
            // Domain creation happens outside the lock, so a slow creation does not block Free or
            // other Claim calls.
            Logger.Write(LoggingLevel.Debug, "Creating new app domain.");
            // The new domain uses this domain's base directory and evidence, so it probes for
            // assemblies in the same folder.
            var domainSetup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory
            };

            var evidence = AppDomain.CurrentDomain.Evidence;
            return AppDomain.CreateDomain("Syrilix.AppDomainPool", evidence, domainSetup);
        }

        public void Free(AppDomain appDomain)
        {
            lock (this)
            {
                _freeAppDomains.Add(appDomain);
                // With size 20, the 21st idle domain triggers an eviction and the idle list drops
                // back to 20.
                if (_freeAppDomains.Count > _size)
                {
                    // The domain chosen for eviction is the one with the highest total allocation,
                    // which may be the one just returned.
                    var largestAppDomain = _freeAppDomains.OrderByDescending(x => x.MonitoringTotalAllocatedMemorySize).First();
                    _freeAppDomains.Remove(largestAppDomain);
                    AppDomain.Unload(largestAppDomain);
                }
            }
            Logger.Write(LoggingLevel.Debug, "App domain freed. Current size {0}/{1}.", _freeAppDomains.Count, _size);
        }
    }
}
