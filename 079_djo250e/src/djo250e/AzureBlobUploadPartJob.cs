using System;
using System.Data.CData.JSON.Protocol;
using System.Data.CData.JSON.Utilities;
using System.Data.CData.Sql;

namespace djo250e
{
  internal sealed class AzureBlobUploadPartJob : yT
  {
    private readonly int partNumber;
    private readonly string path;
    private readonly byte[] data;
    private readonly string name;
    private readonly string blockId;
    private readonly ynO context;

    public AzureBlobUploadPartJob(int p_iteration, string p_PATH, string p_NAME, string p_BLOCK_ID, byte[] p_BYTES, ynO p_CONTEXT)
    {
      this.partNumber = p_iteration;
      this.path = p_PATH;
      this.data = p_BYTES;
      this.name = p_NAME;
      this.blockId = p_BLOCK_ID;
      this.context = p_CONTEXT;
    }

    public void TX(jrM pool)
    {
      yFE.H(this.context, new yFE.kl(this.UploadPart));
    }

    public string Q()
    {
      return "AzureBlobUploadPartJob-" + this.partNumber;
    }

    private void UploadPart()
    {
      AzureBlobClient yvv = new AzureBlobClient(this.context);
      try
      {
        yvv.dP(this.path);
        yvv.i(this.data);
        yvv.iX(this.name, this.blockId);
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
