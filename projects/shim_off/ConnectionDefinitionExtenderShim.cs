// scratch-only stand-in for the parts of ConnectionDefinitionExtender another helper is finishing
using System; using System.Linq; using Syrilix.Common;
namespace Syrilix.Data.Synchronization.Common
{
    public static class ConnectionDefinitionExtenderShim
    {
        public static void Validate(this IConnectionDefinition connectionDefinition)
        {
            ErrorHandling.CheckForNull(nameof(connectionDefinition), connectionDefinition);

            // The interval must be at least 1.
            if (connectionDefinition.Interval < 1)
            {
                string message = string.Format("The interval {0} of connection '{1}' is invalid: Interval must be 1 or higher!", connectionDefinition.Interval, connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            if (string.IsNullOrEmpty(connectionDefinition.Name))
            {
                string message = string.Format("The name '{0}' is invalid: The name can not be empty!", connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            // The remaining checks index entities 0 and 1 directly, so they rely on this count
            // being exactly two.
            if (connectionDefinition.DataEntityDefinitions.Count() != 2)
            {
                string message = string.Format("There are {0} data entities defined in connection '{1}' while currently every connection must contain exactly two entities!", connectionDefinition.DataEntityDefinitions.Count(), connectionDefinition.Name);
                throw new InvalidConnectionDefinitionException(message);
            }

            connectionDefinition.ConflictResolution.Validate();

            int entityCounter = 0;
            foreach (IDataEntityDefinition entityDefinition in connectionDefinition.DataEntityDefinitions)
            {
                try
                {
                    entityDefinition.Validate();
                    // The counter only advances after a successful check, so it gives the index of
                    // the failing entity.
                    entityCounter++;
                }
                catch (InvalidDataEntityException exc)
                {
                    string message = string.Format("The entity with index {0} is invalid: {1}", entityCounter, exc.Message);
                    throw new InvalidConnectionDefinitionException(message, exc);
                }
            }

            connectionDefinition.MappingDefinition.Validate();

            // Mixing bidirectional with source or destination is rejected. Source with source or
            // destination with destination is not caught here.
            if ((connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Source && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Bidirectional) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Destination && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Bidirectional) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Bidirectional && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Source) ||
               (connectionDefinition.DataEntityDefinitions[0].Type == EntityDirection.Bidirectional && connectionDefinition.DataEntityDefinitions[1].Type == EntityDirection.Destination))
            {
                string message = string.Format("The entity types are inconsistent: Entity '{0}' is of type '{1}' while entity '{2}' is of type '{3}'. Make sure that either both are bidirectional or one is source and one is destination!",
                    connectionDefinition.DataEntityDefinitions[0].Name,
                    connectionDefinition.DataEntityDefinitions[0].Type,
                    connectionDefinition.DataEntityDefinitions[1].Name,
                    connectionDefinition.DataEntityDefinitions[1].Type);
                throw new InvalidConnectionDefinitionException(message);
            }
        }

        public static IDataEntityDefinition GetDataEntity(this IConnectionDefinition connection, EntitySide side)
        { return connection.DataEntityDefinitions[side == EntitySide.Left ? 0 : 1]; }

        public static void CopyTo(this IConnectionDefinition source, IConnectionDefinition target)
        {
            target.Name = source.Name; target.Interval = source.Interval; target.IsEnabled = source.IsEnabled;
            for (int i = 0; i < 2; i++)
                foreach (var p in typeof(IDataEntityDefinition).GetProperties().Where(p => p.CanWrite))
                    p.SetValue(target.DataEntityDefinitions[i], p.GetValue(source.DataEntityDefinitions[i]));
        }
    }
}
