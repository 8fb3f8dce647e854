/*
 * Sends a GET for i18nLanguages with part=snippet. After XI(context) it fills T with the element
 * map, relative path, request type and URL, then runs a new JsonRequest through context.Se.
 */
using EvdeFen.Sql;

namespace cg190q
{
    internal class TestConnectionOperation : JAV, IYouTubeOperation
    {
        public void I(OperationContext context)
        {
            XI(context);
            string url = JAV.i + "i18nLanguages?part=snippet";
            T.mK("elementMap", "/json/");
            T.mK("relativexPath", "items");
            T.mK("requesttype", "GET");
            T.mK("url", url);
            context.Se(new JsonRequest(), T);
        }
        public string C()
        {
            string result = "";
            return result;
        }

    }
}
