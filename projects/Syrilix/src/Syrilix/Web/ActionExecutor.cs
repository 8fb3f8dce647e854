using Syrilix.Common;

namespace Syrilix.Web
{
    /// <summary>
    /// Builds the action an action description names and runs it on the value store.
    /// </summary>
    internal class ActionExecutor
    {
        private readonly ValueStoreActionFactory _factory;
        private readonly IValueStore _valueStore;

        public ActionExecutor(ValueStoreActionFactory factory, IValueStore valueStore)
        {
            ErrorHandling.CheckForNull(nameof(factory), factory);
            ErrorHandling.CheckForNull(nameof(valueStore), valueStore);

            _factory = factory;
            _valueStore = valueStore;
        }

        public void Execute(ActionDescription actionDescription)
        {
            var action = _factory.CreateAction(actionDescription);
            action.Execute(_valueStore);
        }
    }
}
