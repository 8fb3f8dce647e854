/*
 * Deletes one PurchaseOrder by id: first an inherited query for the record, then the delete, both
 * driven by the same command built from the config. Each step gets a trace before it runs and a
 * response trace in finally, even on error. Its request is logged only once the step returns, and
 * a success row is written at the end.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class PurchaseOrderDel : PurchaseOrderReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            PurchaseOrderDeleteCommand command = new PurchaseOrderDeleteCommand(config);
            try
            {
                // ExecuteCommand's exceptions, including those already wrapped inside it, are
                // wrapped again as AbstractConnectorException.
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

        private void ExecuteCommand(AbstractConfig config, PurchaseOrderDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // Missing input, meaning null or "", fails with code "500" and the message "Please
                // enter the ID of the PurchaseOrder you want to delete.".
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "PurchaseOrder" });
            }
            LogTrace(config, "PurchaseOrderQuery", null);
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
                // The finally block traces the response even when the query threw; the request log
                // below is skipped in that case.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "PurchaseOrderQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
                // The delete runs only after the query step returned normally.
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
            // Success output carries the original id string.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
