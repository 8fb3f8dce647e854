/*
 * Records a delete operation through AddOperation with a predicate that returns true for every
 * argument, and always reports one affected row.
 */
namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// The <see cref="RecordDeleteCommand" />
    /// </summary>
    internal class RecordDeleteCommand : BaseRecordCommand
    {
        public override int ExecuteNonQuery()
        {
            AddOperation(Operation.Delete, x => true);
            return 1;
        }
    }
}
