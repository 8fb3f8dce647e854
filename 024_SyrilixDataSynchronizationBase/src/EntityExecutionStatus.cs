/*
 * Holds the statistics for one entity on one side of a sync run. Read and write counts are set
 * from outside, while the name and progress are read live from the wrapped entity.
 */
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class EntityExecutionStatus : IEntityStatus
    {
        private readonly IDataEntity _dataEntity;

        public EntityExecutionStatus(IDataEntity dataEntity, Side side)
        {
            _dataEntity = dataEntity;
            Side = side;
        }

        public string Name => _dataEntity.DisplayName;
        public int ItemsRead { get; set; }
        public int Updates { get; set; }
        public int Inserts { get; set; }
        public int Deletes { get; set; }
        /// <summary>
        /// Progress is logged only for entities whose direction is not Source and that have at
        /// least one planned insert, update or delete.
        /// </summary>
        public bool LogProgress => _dataEntity.Direction != EntityDirection.Source && OperationCount > 0;
        public Side Side { get; }
        public int ElementsProcessed => _dataEntity.ElementsProcessed;
        public int OperationCount => Updates + Inserts + Deletes;
    }
}
