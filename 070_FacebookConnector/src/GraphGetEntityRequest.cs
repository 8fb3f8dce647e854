/*
 * Runs a single-entity read. When qP(ID) is false, rows come from the JSON root and ExecuteRead
 * receives GET; otherwise rows come from /json/data and an empty method string is passed.
 */
namespace FacebookConnector
{
    internal class GraphGetEntityRequest : ReadOperationBase, IQueryRequest
    {
        public void Yh(SelectRequest request)
        {
            Context = request;
            bool flag = StringHelper.qP(request.fJ("ID"));
            if (!flag)
            {
                SetDataPath("/json");
                ExecuteRead(request, "GET");
            }
            else
            {
                SetDataPath("/json/data");
                ExecuteRead(request, "");
            }
        }

        public string YW()
        {
            return "";
        }
    }
}
