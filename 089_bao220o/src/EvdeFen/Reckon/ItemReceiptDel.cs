/*
 * Deletes one ItemReceipt by id: an inherited query step runs first, then the delete step, both on
 * a command built from the same config. Each step is traced before it runs and has its response
 * traced in a finally block even when it fails. Its request is logged only when it succeeds.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class ItemReceiptDel : ItemReceiptReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            ItemReceiptDeleteCommand command = new ItemReceiptDeleteCommand(config);
            try
            {
                // Every exception from ExecuteCommand, including ones it has already wrapped, is
                // wrapped again in AbstractConnectorException.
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

        private void ExecuteCommand(AbstractConfig config, ItemReceiptDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", {0} becomes ItemReceipt, so the message reads "Please enter
                // the ID of the ItemReceipt you want to delete."; no query runs.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "ItemReceipt" });
            }
            LogTrace(config, "ItemReceiptQuery", null);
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
            LogRequest(config, "ItemReceiptQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxtDel", null);
            try
            {
                // Reached only when the query step did not throw, so a failed query means no
                // delete is attempted.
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
            LogRequest(config, "TxtDel", command.GetQBRequestAggregate());
            // The output echoes the input id and ends one row.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
