/*
 * When XS runs, comments is registered in v with ParentId and Id.
 */
namespace cg190q
{
    internal class YouTubeQuerySlicer : QuerySlicerBase
    {
        public override void XS()
        {
            v.k("comments", new string[] { "ParentId", "Id" });
        }
    }
}
