namespace MailChimpConnector {
  /// <summary>
  /// Runs an action of the service (the stored procedures of MessageSendExecutor: a campaign's schedule, test, ...):
  /// posts "postdata" to "resource" and pushes a row with success.
  /// </summary>
  internal class ScheduleRequest : MailChimpApiBase, IRequest {
    public void Execute(ExecutionContext context) {
      string resource = context.HZ("resource");
      if (StringUtil.oN(resource)) {
        throw new MailChimpException("MailChimpException", "No resource specified");
      }
      this.SendRequest(context, MailChimpApiBase.ApiBaseUrl.Replace("{dc}", context.HZ("datacenter")) + "/" + resource, context.HZ("postdata") ?? "", "POST");
      context.nM("success", "true");
      context.gu();
    }
  }

  /// <summary>Changes the record "id" of "resource" (PATCH with "postdata") and pushes the record the service returns.</summary>
  internal class UpdateRequest : MailChimpApiBase, IRequest {
    public void Execute(ExecutionContext context) {
      string resource = context.HZ("resource");
      if (StringUtil.oN(resource)) {
        throw new MailChimpException("MailChimpException", "No resource specified");
      }
      string url = MailChimpApiBase.ApiBaseUrl.Replace("{dc}", context.HZ("datacenter")) + "/" + resource + "/" + context.HZ("id");
      this.ParseResponse(this.SendRequest(context, url, context.HZ("postdata"), "PATCH"), context);
    }
  }
}
