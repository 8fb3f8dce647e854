/*
 * Deletes one JournalEntry by id in two ordered steps, an inherited query and then the delete, on
 * one command built from the config. Each response is traced in a finally block, even after a
 * failure. Each request is logged only after its step returns normally, and one success row closes
 * the action.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class JournalEntryDel : JournalEntryReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            JournalEntryDeleteCommand command = new JournalEntryDeleteCommand(config);
            try
            {
                // Exceptions escaping ExecuteCommand, already-wrapped ones included, get a further
                // AbstractConnectorException layer.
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

        private void ExecuteCommand(AbstractConfig config, JournalEntryDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // An empty or null id stops here with code "500" and "JournalEntry" filled into
                // {0}, before anything is sent.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "JournalEntry" });
            }
            LogTrace(config, "JournalEntryQuery", null);
            try
            {
                QueryById(config, command, id);
            }
            catch (Exception ex)
            {
                // A query failure propagates from here, so the delete below never runs for a
                // record that could not be fetched.
                throw new AbstractConnectorException(ex);
            }
            finally
            {
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "JournalEntryQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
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
            // Output is written only after both steps succeeded; it holds the id as given and
            // "true".
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
