/*
 * Contracts that turn a typed property into a Windows Forms control; internal handlers also report
 * whether they can handle a given property.
 */
using System.Windows.Forms;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI.MMC;

public interface IControlFactory
{
    Control CreateControl<T>(IProperty<T> property);
}

internal interface IControlFactoryHandler
{
    bool CanHandle<T>(IProperty<T> property);

    Control CreateControl<T>(IProperty<T> property);
}
