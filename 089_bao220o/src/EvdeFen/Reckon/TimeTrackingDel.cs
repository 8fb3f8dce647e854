/*
 * Deletes one TimeTracking record by id: an inherited query runs, then the delete, both on a
 * command built from the same config. Each step is traced beforehand and has its response traced
 * in finally even on error. Its request is logged only after it succeeds, and one success row
 * closes the action.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class TimeTrackingDel : TimeTrackingReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            TimeTrackingDeleteCommand command = new TimeTrackingDeleteCommand(config);
            try
            {
                // Every exception from ExecuteCommand, already-wrapped ones included, gets another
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

        private void ExecuteCommand(AbstractConfig config, TimeTrackingDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", the message becomes "Please enter the ID of the TimeTracking
                // you want to delete." and no request is made.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "TimeTracking" });
            }
            LogTrace(config, "TimeTrackingQuery", null);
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
                // Runs even when the query threw, so the failed response is still traced.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "TimeTrackingQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
                // Only reached after a successful query.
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
            // The input id is echoed with "true" as one row.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
