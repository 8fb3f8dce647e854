/*
 * Removes one PriceLevel by id: it queries the record through an inherited helper, then deletes it
 * under the "ListDel" trace label, both on one command. Responses are traced in finally blocks, so
 * they appear even after a failure. Requests are logged only after a step succeeds, and a single
 * success row is emitted last.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class PriceLevelDel : PriceLevelReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            PriceLevelDeleteCommand command = new PriceLevelDeleteCommand(config);
            try
            {
                // Whatever ExecuteCommand throws, including its own wrapped exceptions, is wrapped
                // once more in AbstractConnectorException.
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

        private void ExecuteCommand(AbstractConfig config, PriceLevelDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // With id null or "", the message becomes "Please enter the ID of the PriceLevel
                // you want to delete." and no request is made.
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "PriceLevel" });
            }
            LogTrace(config, "PriceLevelQuery", null);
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
                // Runs whether or not the query threw, so a failed response is still traced.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "PriceLevelQuery", command.GetQBRequestAggregate());
            LogTrace(config, "ListDel", null);
            try
            {
                // Only reached after a successful query; a query failure skips the delete.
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
            LogRequest(config, "ListDel", command.GetQBRequestAggregate());
            // The id and "true" are output as one row.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
