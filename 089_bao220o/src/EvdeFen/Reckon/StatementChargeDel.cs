/*
 * Deletes one StatementCharge by id: an inherited query step traced as "ChargeQuery" runs first,
 * then the delete, both on one command built from the config. Each response is traced in finally,
 * even after a failure. Each request is logged only once its step returns, and a single success
 * row ends the action.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class StatementChargeDel : StatementChargeReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            StatementChargeDeleteCommand command = new StatementChargeDeleteCommand(config);
            try
            {
                // Exceptions leaving ExecuteCommand, already-wrapped ones included, are wrapped
                // again in AbstractConnectorException.
                ExecuteCommand(config, command);
            }
            catch (Exception ex)
            {
                throw new AbstractConnectorException(ex);
            }
        }

        public String GetStaticAction()
        {
            String action = "";
            return action;
        }

        private void ExecuteCommand(AbstractConfig config, StatementChargeDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", {0} is StatementCharge, so the message reads "Please enter
                // the ID of the StatementCharge you want to delete.".
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "StatementCharge" });
            }
            // The trace and request log for this query use "ChargeQuery", not the type's full
            // name.
            LogTrace(config, "ChargeQuery", null);
            try
            {
                QueryById(config, command, id);
            }
            catch (Exception ex)
            {
                throw new AbstractConnectorException(ex);
            }
            finally
            {
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "ChargeQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
                // Not reached if the query threw, so no delete follows a failed lookup.
                DeleteRecord(config, command);
            }
            catch (Exception ex)
            {
                throw new AbstractConnectorException(ex);
            }
            finally
            {
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "TxnDel", command.GetQBRequestAggregate());
            // Output carries the id and "true" in one row.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
