/*
 * Presents a set of plugins as a single IAdoProviderPlugin: each event reaches every plugin in
 * enumeration order, and their results are folded into one.
 */
using System.Collections.Generic;

namespace Syrilix.Data.Synchronization.Base
{
    internal class AdoPluginCollection : IAdoProviderPlugin
    {
        private readonly IEnumerable<IAdoProviderPlugin> _plugins;

        public AdoPluginCollection(IEnumerable<IAdoProviderPlugin> plugins)
        {
            _plugins = plugins;
        }

        public AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent)
        {
            var result = new AdoPluginResult();
            foreach (var plugin in this._plugins)
            {
                var innerResult = plugin.HandleEvent(pluginEvent);
                // Later plugins win, so a non-blank ChangeDetectionField from a later plugin
                // replaces an earlier one.
                result = result.Merge(innerResult);
            }

            return result;
        }
    }
}
