/*
 * Groups a position counter starting at zero with connection metadata and separate read and write
 * buffers.
 */
namespace HubSpotConnector
{
    sealed class WorkState : RecordBase
    {
      public int Position;

      /// <summary>
      /// Each new instance creates its own metadata object and both buffers, rather than sharing
      /// them.
      /// </summary>
      public ConnectionInfo MetaInfo = new ConnectionInfo();
      public DataBuffer ReadBuffer = new DataBuffer();
      public DataBuffer WriteBuffer = new DataBuffer();

      public WorkState()
      {
        Position = 0;
      }
    }
}
