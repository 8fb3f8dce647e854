/*
 * Deletes one SalesReceipt by id in two steps, an inherited query and then the delete, sharing a
 * command built from the config. Each step is traced before it runs and has its response traced in
 * finally even if it throws. Its request is logged only on success, and the action finishes with
 * one success row.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class SalesReceiptDel : SalesReceiptReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            SalesReceiptDeleteCommand command = new SalesReceiptDeleteCommand(config);
            try
            {
                // Exceptions from ExecuteCommand, wrapped ones included, are wrapped once more in
                // AbstractConnectorException.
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

        private void ExecuteCommand(AbstractConfig config, SalesReceiptDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // A null or "" id fails with code "500" and "Please enter the ID of the
                // SalesReceipt you want to delete.".
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "SalesReceipt" });
            }
            LogTrace(config, "SalesReceiptQuery", null);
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
                // Traced in finally, so failed responses are recorded too; the request log after
                // it is skipped on failure.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "SalesReceiptQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
                // Runs only when the query step returned normally.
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
            // Output is the id as given plus "true".
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
