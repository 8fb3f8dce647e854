using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;

namespace djo250e
{
  internal class AzureBlobUploader
  {
    private readonly ynO context;
    private static object syncRoot = new object();

    public AzureBlobUploader(ynO p_CONTEXT)
    {
      this.context = p_CONTEXT;
    }

    public void F(string p_PATH, string p_NAME, QVS p_reader)
    {
      byte[] p_BYTES = null;
      int chunkSize = TextUtil.aS(this.context.H("ChunkSize"), TextUtil.aS(this.context.c("ChunkSize"), 64)) * 1024 * 1024;
      AzureBlobUploader.StartUpload(this.context, p_PATH, p_NAME);
      int partCount = 0;
      AzureBlobUploadTracker tracker = new AzureBlobUploadTracker();
      jVy pool = new jVy((yx) tracker, TextUtil.aS(this.context.c("MaxThreads"), 5));
      pool.k(true);
      jjh<string> p_IDs = new jjh<string>();
      try
      {
        LMP hasher = new LMP();
        hasher.EDK(7);
        while (true)
        {
          p_BYTES = new byte[chunkSize];
          int bytesRead = TextUtil.q((object) p_reader, p_BYTES);
          if (bytesRead <= 0)
          {
            do
            {
              lock (AzureBlobUploader.syncRoot)
                TextUtil.bT(AzureBlobUploader.syncRoot, 20);
            }
            while (tracker.M() < partCount);
            if (tracker.i() != null)
              throw yw.P(tracker.i());
            byte[] p_data = hasher.O(new byte[0], true);
            string p_hash = TextUtil.hp(p_data);
            AzureBlobUploader.CommitUpload(this.context, p_PATH, p_NAME, p_IDs, p_hash);
            break;
          }
          if (bytesRead != chunkSize)
          {
            byte[] trimmedBuffer = new byte[bytesRead];
            QMF.P((Array) p_BYTES, 0, (Array) trimmedBuffer, 0, bytesRead);
            p_BYTES = trimmedBuffer;
          }
          hasher.O(p_BYTES, false);
          string blockId = TextUtil.ha(TextUtil.q());
          p_IDs.Add(blockId);
          ynO p_CDANSI_CONTEXT = new ynO(this.context);
          pool.d((yT) new AzureBlobUploadPartJob(partCount = partCount + 1, p_PATH, p_NAME, blockId, p_BYTES, p_CDANSI_CONTEXT));
        }
      }
      finally
      {
        pool.k();
      }
    }

    private static void StartUpload(ynO context, string path, string name)
    {
      AzureBlobUploader.UploadStart job = new AzureBlobUploader.UploadStart();
      job.Context = context;
      job.Path = path;
      job.Name = name;
      yFE.H(job.Context, new yFE.kl(job.Run));
    }

    private static void CommitUpload(ynO context, string path, string name, jjh<string> blockIds, string hash)
    {
      AzureBlobUploader.UploadCommit job = new AzureBlobUploader.UploadCommit();
      job.Context = context;
      job.Path = path;
      job.Name = name;
      job.BlockIds = blockIds;
      job.Hash = hash;
      yFE.H(job.Context, new yFE.kl(job.Run));
    }

    private sealed class UploadStart
    {
      public ynO Context;
      public string Path;
      public string Name;

      public void Run()
      {
        AzureBlobClient yvv = new AzureBlobClient(this.Context);
        try
        {
          yvv.dP(this.Path);
          yvv.Yx(true);
          yvv.Ip(this.Name, 0, 0L);
        }
        catch (Exception ex)
        {
          TextUtil.rp(ex);
          yvv.S(ex);
        }
        finally
        {
          try
          {
            yvv.Dispose();
          }
          catch (Lny ex)
          {
            TextUtil.rt(ex);
          }
        }
      }
    }

    private sealed class UploadCommit
    {
      public ynO Context;
      public string Path;
      public string Name;
      public jjh<string> BlockIds;
      public string Hash;

      public void Run()
      {
        AzureBlobClient yvv = new AzureBlobClient(this.Context);
        try
        {
          yvv.dP(this.Path);
          yvv.Yx(true);
          foreach (string p in this.BlockIds)
            yvv.iQ(p, 1);
          yvv.y(this.Name, "", this.Hash);
        }
        catch (Exception ex)
        {
          TextUtil.rp(ex);
          yvv.S(ex);
        }
        finally
        {
          try
          {
            yvv.Dispose();
          }
          catch (Lny ex)
          {
            TextUtil.rt(ex);
          }
        }
      }
    }
  }
}
