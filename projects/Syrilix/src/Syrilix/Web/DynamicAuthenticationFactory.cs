using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Web
{
    /// <summary>
    /// Creates the authentication methods that definition files describe (the folder given, else the embedded
    /// definitions); each method keeps its state through the persistence handler named after it.
    /// Names it has no definition for give null, so that an aggregating factory asks the next one.
    /// </summary>
    internal class DynamicAuthenticationFactory : IAuthenticationFactory
    {
        private readonly string _authenticationsPath;
        private readonly IFileSystem _fileSystem;
        private readonly IPersistenceHandlerFactory _persistenceHandlerFactory;

        public DynamicAuthenticationFactory(string authenticationsPath, bool userInteractionAllowed, IFileSystem fileSystem, IPersistenceHandlerFactory persistenceHandlerFactory)
        {
            // Definition-driven methods run without dialogs, so userInteractionAllowed changes nothing here.
            _authenticationsPath = authenticationsPath;
            _fileSystem = fileSystem;
            _persistenceHandlerFactory = persistenceHandlerFactory;
        }

        public IAuthentication Create(IDictionary<string, string> settings)
        {
            var name = settings.GetValue("Authentication", string.Empty);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var descriptions = new AuthenticationDescriptionProvider(_authenticationsPath);
            if (!descriptions.Contains(name))
            {
                return null;
            }

            return new DynamicAuthentication(descriptions, settings, name, _fileSystem, _persistenceHandlerFactory.Create(name));
        }
    }
}
