/*
 * Deletes one ReceivePayment by id in two steps, an inherited query and then the delete, sharing
 * one command built from the config. Each step is traced beforehand, its response is traced in
 * finally even if it fails, and its request is logged only after it returns normally. A single
 * success row follows both steps.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class ReceivePaymentDel : ReceivePaymentReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            ReceivePaymentDeleteCommand command = new ReceivePaymentDeleteCommand(config);
            try
            {
                // Exceptions leaving ExecuteCommand, even those it already wrapped, are wrapped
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

        private void ExecuteCommand(AbstractConfig config, ReceivePaymentDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", {0} is ReceivePayment, giving "Please enter the ID of the
                // ReceivePayment you want to delete."; nothing is queried.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "ReceivePayment" });
            }
            LogTrace(config, "ReceivePaymentQuery", null);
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
                // Traced in finally, so a query that throws still has its response recorded.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "ReceivePaymentQuery", command.GetQBRequestAggregate());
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
            // Output holds the id and "true"; EndRow closes it.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
