/*
 * Counters for one side of a run, exposed as LeftStatus and RightStatus of IExecutionInformation:
 * items read, inserts, updates, deletes and elements processed.
 */
namespace Syrilix.Data.Synchronization.Common
{
    public interface IEntityStatus
    {
        int ItemsRead
        {
            get;
        }

        int Updates
        {
            get;
        }

        int Inserts
        {
            get;
        }
        
        int Deletes
        {
            get;
        }

        int ElementsProcessed
        {
            get;
        }
    }
}
