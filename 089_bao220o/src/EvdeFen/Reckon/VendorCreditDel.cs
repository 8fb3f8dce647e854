/*
 * Deletes one VendorCredit by id in two ordered steps, an inherited query and then the delete, on
 * one command built from the config. Responses are traced in finally blocks, so they appear even
 * after a failure. Requests are logged only after a step returns, and a success row is written
 * once both are done.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class VendorCreditDel : VendorCreditReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            VendorCreditDeleteCommand command = new VendorCreditDeleteCommand(config);
            try
            {
                // ExecuteCommand's exceptions, including its own wrapped ones, are wrapped again
                // in AbstractConnectorException.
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

        private void ExecuteCommand(AbstractConfig config, VendorCreditDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", {0} becomes VendorCredit, giving "Please enter the ID of the
                // VendorCredit you want to delete."; nothing is queried.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "VendorCredit" });
            }
            LogTrace(config, "VendorCreditQuery", null);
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
                // Traced whether or not the query threw; the request log below is skipped if it
                // did.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "VendorCreditQuery", command.GetQBRequestAggregate());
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
            // Success output holds the given id and "true".
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
