/*
 * Removes one Vendor by id: an inherited query runs first, then the delete under the "ListDel"
 * trace label, both on one command built from the config. Each response is traced in finally even
 * if its step throws. Each request is logged only on success, and a single success row is emitted
 * last.
 */
using EvdeFen.SDK;
using System;
using EvdeFen.Add.Support;
namespace EvdeFen.Reckon
{
    class VendorDel : VendorReflection, InternalActionExecuter
    {
        public void ExecuteAction(AbstractConfig config)
        {
            VendorDeleteCommand command = new VendorDeleteCommand(config);
            try
            {
                // Anything ExecuteCommand throws, including its own wrapped exceptions, is wrapped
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

        private void ExecuteCommand(AbstractConfig config, VendorDeleteCommand command)
        {
            String id = config.GetInput("id");
            if (StringUtil.IsNullOrEmpty(id))
            {
                // A null or "" id fails with code "500" and "Please enter the ID of the Vendor you
                // want to delete.".
                throw ErrorUtil.CreateException("500", "Please enter the ID of the {0} you want to delete.", new Object[] { "Vendor" });
            }
            LogTrace(config, "VendorQuery", null);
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
                // The response is traced in finally, so a failed query is still recorded.
                LogTrace(config, null, command.GetQBResponseAggregate());
            }
            LogRequest(config, "VendorQuery", command.GetQBRequestAggregate());
            LogTrace(config, "ListDel", null);
            try
            {
                // Not reached when the query threw, so the delete needs a successful lookup first.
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
            // Output echoes the id and "true" in one row.
            config.SetOutput("id", id);
            config.SetOutput("success", "true");
            config.EndRow();
        }
    }
}
