/*
 * Tracks read and write statistics for the two entities of a sync run. The first StartReading
 * creates the left status and any later call creates the right one; each new status becomes
 * current. StartWriting selects a status by name. FinishReading and FinishWriting update the
 * current status, so each needs a matching Start call first. Finish clears everything, and the
 * read-only properties report zero, empty or false whenever no status is current.
 */
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal class EntityExecutionStatusBuilder
    {
        private EntityExecutionStatus _current;

        private EntityExecutionStatus _left;

        private EntityExecutionStatus _right;

        public IEntityStatus Right => _right;

        public IEntityStatus Left => _left;

        public int ElementsProcessed => _current == null ? 0 : _current.ElementsProcessed;

        public int Inserts => _current == null ? 0 : _current.Inserts;

        public int Updates => _current == null ? 0 : _current.Updates;

        public int Deletes => _current == null ? 0 : _current.Deletes;

        public string Name => _current != null && !string.IsNullOrWhiteSpace(_current.Name) ? _current.Name : string.Empty;

        public bool LogProgress => _current == null ? false : _current.LogProgress;

        public int OperationCount => _current == null ? 0 : _current.OperationCount;

        public Side StartReading(IDataEntity dataEntity)
        {
            if (Left == null)
            {
                _left = _current = new EntityExecutionStatus(dataEntity, Side.Left);
                return Side.Left;
            }

            // A third call replaces the existing right status.
            _right = _current = new EntityExecutionStatus(dataEntity, Side.Right);
            return Side.Right;
        }

        public void FinishReading(int count)
        {
            _current.ItemsRead = count;
        }

        public Side StartWriting(string entityName, int adding, int changing, int deleting)
        {
            // Any name other than the left entity's selects the right status. This needs
            // StartReading to have set the left status first.
            _current = _left.Name == entityName ? _left : _right;
            // These are planned counts. FinishWriting later overwrites them with the actual ones.
            _current.Inserts = adding;
            _current.Updates = changing;
            _current.Deletes = deleting;
            return _current.Side;
        }

        public void FinishWriting(int added, int changed, int deleted)
        {
            _current.Inserts = added;
            _current.Updates = changed;
            _current.Deletes = deleted;
        }

        public void Finish()
        {
            _current = null;
            _left = null;
            _right = null;
        }
    }
}
