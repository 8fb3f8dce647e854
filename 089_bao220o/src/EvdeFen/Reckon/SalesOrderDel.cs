/*
 * Deletes one SalesOrder by id: an inherited query runs, then the delete, both on one command
 * built from the config. Each step is traced before it runs and has its response traced in
 * finally, even on failure. Its request is logged only after it returns normally, and one success
 * row is written at the end.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class SalesOrderDel : SalesOrderReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            SalesOrderDeleteCommand command = new SalesOrderDeleteCommand(config);
            try
            {
                // Anything ExecuteCommand throws, including exceptions it wrapped itself, is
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

        private void ExecuteCommand(AbstractConfig config, SalesOrderDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // For id null or "", {0} is SalesOrder, producing "Please enter the ID of the
                // SalesOrder you want to delete."; nothing is sent.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "SalesOrder" });
            }
            LogTrace(config, "SalesOrderQuery", null);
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
                // The response is traced whether or not the query threw.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "SalesOrderQuery", command.GetQBRequestAggregate());
            LogTrace(config, "TxnDel", null);
            try
            {
                // Reached only after a successful query, so a failed lookup prevents the delete.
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
            // The output echoes the id and reports "true".
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
