/*
 * Turns synchronization service validation outcomes into per-part validation models for the API.
 * Entity validation makes one ValidateEntity call and uses the thrown exception type to mark which
 * parts failed. Any part not marked keeps a default ValidationModel. Connection validation fills
 * both entity slots with default models and checks only the mapping, through a wrapper that
 * converts any exception into an invalid result.
 */
using Syrilix.Data.Synchronization.Api.Client;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Data.Synchronization.System.Common;
using System;

namespace Syrilix.Data.Synchronization.Api.Server
{
    internal static class Validator
    {
        public static EntityValidationModel Validate(DataEntityModel entity)
        {
            // Delegates with an empty connection name, so the service validates the entity without
            // a named connection.
            return Validate(string.Empty, entity);
        }

        public static EntityValidationModel Validate(string connectionName, DataEntityModel entity)
        {
            var selectStatementValidationModel = new ValidationModel();
            var keyFieldValidationModel = new ValidationModel();
            var userMapValidationModel = new ValidationModel();

            // Exceptions other than the three caught types propagate to the caller.
            try
            {
                SynchronizationSystem.SyncService.ValidateEntity(connectionName, entity.Convert());
            }
            catch (InvalidConnectionStringException exception)
            {
                // A bad connection string marks all three parts invalid, all sharing one
                // ValidationModel instance built from the same exception.
                userMapValidationModel = keyFieldValidationModel = selectStatementValidationModel = new ValidationModel(exception);
            }
            catch (InvalidSelectStatementException exception)
            {
                // A bad select statement marks the key field and user map invalid, while the
                // select statement part keeps its default model.
                keyFieldValidationModel = userMapValidationModel = new ValidationModel(exception);
            }
            catch (InvalidKeyFieldException exception)
            {
                // A bad key field marks only the user map invalid.
                userMapValidationModel = new ValidationModel(exception);
            }

            return new EntityValidationModel(selectStatementValidationModel, keyFieldValidationModel, userMapValidationModel);
        }

        public static ConnectionValidationModel Validate(ConnectionModel connection)
        {
            // Nulls are placeholders, replaced below by default entity models and the mapping
            // result.
            ConnectionValidationModel result = new ConnectionValidationModel(null, null, null);
            result.LeftEntity = new EntityValidationModel(new ValidationModel(), new ValidationModel(), new ValidationModel());
            result.RightEntity = new EntityValidationModel(new ValidationModel(), new ValidationModel(), new ValidationModel());

            // Only the mapping is actually validated; ValidateMapping's result is ignored and only
            // whether it throws matters.
            result.Mapping = Validate(() => SynchronizationSystem.SyncService.ValidateMapping(connection.Convert()));

            return result;
        }

        private static EntityValidationModel ValidateDataEntity(ConnectionModel connection, DataEntityModel dataEntity)
        {
            // Passes the connection's name so the entity is checked in the context of that
            // connection.
            var validateDataEntity = Validate(connection.Name, dataEntity);
            return validateDataEntity;
        }

        /// <summary>
        /// Invokes an <see cref="Action"/> within a safe structure.
        /// </summary>
        /// <param name="action">The desired <see cref="Action"/> to invoke safely.</param>
        /// <returns>A new <see cref="ValidationModel"/> which will have the <see cref="ValidationModel.IsValid"/> property set to true if the execution is STABLE, otherwise, false, including the <see cref="ErrorModel"/> of the thrown exception.</returns>
        private static ValidationModel Validate(Action action)
        {
            // Left null only until the action either returns (true) or throws (false); both paths
            // set it before building the model.
            Nullable<bool> isValid = null;

            try
            {
                action();
                isValid = true;

                return new ValidationModel(isValid, null);
            }
            catch (Exception error)
            {
                isValid = false;

                return new ValidationModel(isValid, error.Convert());
            }
        }
    }
}
