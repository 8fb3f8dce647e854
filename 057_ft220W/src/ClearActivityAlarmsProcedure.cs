/*
 * Sends a body-less put to clear/activities/{ActivityId}/alarms under base q after dT runs; a 204
 * reply sets Status and calls dq.
 */
namespace ft220W{internal class ClearActivityAlarmsProcedure:EgC,ENJ{
 public string Mg(){return "";}
dEB urlBuilder=new dEB();public void hV(ENQ context){this.dT(context);
urlBuilder.lT(q).lT("clear/activities/").lT(context.aq("ActivityId")).lT("/alarms");
Egd request=new Egd(context);
request.W(null,urlBuilder.ToString());
request.C("put");
// Other status codes skip both steps.
if(request.cmy.Q()==204){
context.TI("Status","Stored Procedure Executed Successfully");
context.dq();
}}
}}
