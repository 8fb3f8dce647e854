/*
 * Builds the JSON body for the schedule and test-send actions, then hands the request to
 * ScheduleRequest. After Initialize, the resource path picks the case. A path ending in /schedule
 * gets schedule_time, timewarp and either batch_delivery or batch_delay. A path ending in /test
 * gets test_emails and send_type. Any other path, or a null resource, goes on unchanged.
 */
namespace MailChimpConnector {
	using System;
	using System.Linq;
	
	internal class MessageSendExecutor : MailChimpRequestBase, IRequest {
		// IRequest
		public void Execute(ExecutionContext executionContext) {
			
			Initialize(executionContext);
			connection.P(executionContext.HZ("constraintType"), executionContext.HZ("operationName"));
			StringUtil.tw(executionContext.gg(), request, false);
			String resource = request.gg("resource");
			bool check = resource == null || !resource.EndsWith("/schedule");
			if (!check) {
				DateParser scheduleTime = DateParser.c(request.gg("ScheduleTime"), false, true);
				string scheduleText = scheduleTime.S("", false);
				String timewarp = request.gg("Timewarp");
				String batchCount = request.gg("BatchCount");
				String batchDelay = request.gg("BatchDelay");
				// Timewarp and batching exclude each other: the check fails only when YY reads
				// Timewarp as true and oN fails to flag at least one of BatchCount or BatchDelay.
				check = !StringUtil.YY(timewarp, false) || StringUtil.oN(batchDelay) && StringUtil.oN(batchCount);
				if (!check) {
					throw new MailChimpException("MailChimpError", "Either Timewarp or BatchCount and BatchDelay can be specified, not both.");
				}
				// With Timewarp unset and either batch value present, the body ends in a
				// batch_delivery object holding batch_delay and batch_count as bare numbers from
				// StringUtil.q; with neither present, the last member becomes
				// "batch_delay":"false".
				string[] parts = new string[7] {
					"{\"schedule_time\":\"", scheduleText,"\",\"timewarp\":\"",
					StringUtil.YY(timewarp, false) ? "true": "false", "\",",
					!StringUtil.oN(batchDelay) || !StringUtil.oN(batchCount) ? ("\"batch_delivery\": {\"batch_delay\":"
					 + StringUtil.q(batchDelay, 1) + ",\"batch_count\":" + StringUtil.q(batchCount, 1) + "}") : "\"batch_delay\":\"false\"", "}"
				};
				String postData = String.Concat(parts);
				request.og("postdata", postData);
			} else {
				check = resource == null || !resource.EndsWith("/test");
				if (!check) {
					String testEmails = request.gg("TestEmails");
					string sendType = request.gg("SendType");
					String[] emails = StringUtil.tO(testEmails, true, ",");
					StringAccumulator emailList = new StringAccumulator();
					emailList.JT("[");
					foreach (string email in emails) {
						// Each address is wrapped in double quotes and the addresses are
						// comma-joined inside brackets, giving for example ["first","second"];
						// send_type is sent in lowercase.
						check = emailList.O() <= 1;
						if (!check) {
							emailList.JT(",");
						}
						emailList.JT("\"" + email + "\"");
					}
					emailList.JT("]");
					String postData = "{\"test_emails\":" + emailList.ToString() + ",\"send_type\":\"" + sendType.ToLower() + "\"}";
					request.og("postdata", postData);
				}
			}
			executionContext.ni((IRequest)new ScheduleRequest(), (RequestParameters)request);
		}
		public string GetEmptyValue() {
			string value = "";
			return value;
		}
	}
}
