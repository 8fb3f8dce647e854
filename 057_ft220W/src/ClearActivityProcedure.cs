/*
 * Puts a body of /json/activity fields, read from context values, to
 * activities/{ActivityId}/clearactivity under base q after dT runs; a 204 reply sets Status and
 * calls dq.
 */
namespace ft220W{internal class ClearActivityProcedure:EgC,ENJ{
 public string Mg(){return "";}
dEB urlBuilder=new dEB();public void hV(ENQ context){this.dT(context);
urlBuilder.lT(q).lT("activities/").lT(context.aq("ActivityId")).lT("/clearactivity");
ovF body=new ovF();
// Each call maps a /json/activity path to the same-named context value and an ovQ<oBz> member.
body.k("/json/activity/historyType/id",context.aq("HistoryTypeId"),ovQ<oBz>.cvu);
body.k("/json/activity/historyType/name",context.aq("HistoryTypeName"),ovQ<oBz>.cvu);
body.k("/json/activity/historyType/description",context.aq("HistoryTypeDescription"),ovQ<oBz>.cvu);
body.k("/json/activity/startTime",context.aq("StartTime"),ovQ<oBz>.cvu);
body.k("/json/activity/endTime",context.aq("EndTime"),ovQ<oBz>.cvu);
// IncludeDetailsToHistory, IsPrivate and AttachmentPersonal use ovQ<oBz>.o, unlike the cvu fields
// around them.
body.k("/json/activity/includeDetailsToHistory",context.aq("IncludeDetailsToHistory"),ovQ<oBz>.o);
body.k("/json/activity/details",context.aq("Details"),ovQ<oBz>.cvu);
body.k("/json/activity/subject",context.aq("Subject"),ovQ<oBz>.cvu);
body.k("/json/activity/isPrivate",context.aq("IsPrivate"),ovQ<oBz>.o);
body.k("/json/activity/attachment/displayName",context.aq("AttachmentDisplayName"),ovQ<oBz>.cvu);
body.k("/json/activity/attachment/fileExtension",context.aq("AttachmentFileExtension"),ovQ<oBz>.cvu);
body.k("/json/activity/attachment/fileName",context.aq("AttachmentFileName"),ovQ<oBz>.cvu);
// AttachmentFileSize is the only field passed with ovQ<oBz>.a.
body.k("/json/activity/attachment/fileSize",context.aq("AttachmentFileSize"),ovQ<oBz>.a);
body.k("/json/activity/attachment/fileSizeDisplay",context.aq("AttachmentFileSizeDisplay"),ovQ<oBz>.cvu);
body.k("/json/activity/attachment/fileType",context.aq("AttachmentFileType"),ovQ<oBz>.cvu);
body.k("/json/activity/attachment/personal",context.aq("AttachmentPersonal"),ovQ<oBz>.o);
Egd request=new Egd(context);
// Body text and URL are taken from ToString here, after all sixteen fields are added.
request.W(body.ToString(),urlBuilder.ToString());
request.C("put");
// Other status codes skip both the Status entry and dq.
if(request.cmy.Q()==204){
context.TI("Status","Stored Procedure Executed Successfully");
context.dq();
}}
}}
