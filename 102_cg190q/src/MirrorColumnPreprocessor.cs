/*
 * Copies mirrored values within each row. Setup reads the table named by "transform:tableName" and
 * resets the map. The first row then builds mirrorMap from its own name map, the table's columns
 * and context.OU() for "other:mirror". Every row, the first included, then passes its names, its
 * values and that map to OperationHelpers.c.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class MirrorColumnPreprocessor : RowPreprocessor {
        private AVV mirrorMap;
        private OperationContext context;
        private bool initialized;
        private string tableName;
        public override void Xg(OperationContext request) {
            this.tableName = request.ON("transform:tableName");
            this.tableInfo = OperationHelpers.W(request, this.tableName);
            context = request;
            mirrorMap = new AVV();
            initialized = false;
        }
        public override void Xr(NamedValueRow row) {
            // The map is built once per setup, from the names of the first row.
            if (!initialized) {
                OperationHelpers.O((AVV)(object)row.Oy(), this.tableInfo, context.OU(), mirrorMap, "other:mirror");
                initialized = true;
            }
            OperationHelpers.c((AVV)(object)row.Oy(), (AVo)(object)row.Or(), mirrorMap);
        }
        private TableColumns tableInfo = new TableColumns();
    }
}
