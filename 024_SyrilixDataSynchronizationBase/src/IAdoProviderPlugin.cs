/*
 * A plugin receives an ADO plugin event and returns a result describing how to proceed.
 */
namespace Syrilix.Data.Synchronization.Base
{
    internal interface IAdoProviderPlugin
    {
        AdoPluginResult HandleEvent(AdoPluginEvent pluginEvent);
    }
}
