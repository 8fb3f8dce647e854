/*
 * Builds a Directions request URL from the context's named inputs, then performs a GET and reads
 * the XML reply. Origin, destination, mode, avoid and units are validated before any network call,
 * so a bad input throws before anything is sent. CheckDirectionsStatus checks the reply's status
 * element first and throws for the failure codes it knows. The reply is then walked route by
 * route, leg by leg and step by step. One output row is written per step, repeating its leg's
 * summary values next to the step's own values.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DirectionsTool : HttpMethods, IRequestHandler {
public void Execute(RequestContext context) {
if (FeatureChecker.B()) {
FeatureChecker.kL(context, null);
}
ahm = context;
TextBuilder url = new TextBuilder();
// Build the request url
url.bb("http://maps.googleapis.com/maps/api/directions/xml?sensor=false");
// Get the required parameters: origin and destination
if (!FeatureChecker.tG(context.ES("origin")) && !FeatureChecker.tG(context.ES("destination"))) {
url.bb("&origin=");
url.bb(FeatureChecker.tq(context.ES("origin")));
url.bb("&destination=");
url.bb(FeatureChecker.tq(context.ES("destination")));
}
else {
// required parameter origin or destination not found in the input table
throw ErrorFactory.h("DirectionsException", "The origins and the destinations must be specified.", new object[]{});
}
// Set the travel mode (optional)
string mode = FeatureChecker.gC(context.ES("mode"), "DRIVING");
// Only DRIVING, WALKING or BICYCLING pass, and the accepted value is lowercased before it is
// appended, so DRIVING goes out as mode=driving.
if (!FeatureChecker.gS(mode, "DRIVING") && !FeatureChecker.gS(mode, "WALKING") && !FeatureChecker.gS(mode, "BICYCLING")) {
throw new GoogleApiException("Mode should be set to one of these values: DRIVING, WALKING and BICYCLING");
}
// Unlike the optional parameters below, mode is appended on every request.
url.bb("&mode=");
url.bb(FeatureChecker.tq(mode.ToLower()));
// Set the waypoints (optional)
if (!FeatureChecker.tG(context.ES("waypoints"))) {
url.bb("&waypoints=");
// The optimize:true| prefix is added only when waypoints_optimize is exactly "true", because
// Equals is case-sensitive. It sits in front of the waypoint list inside the same parameter.
if (!FeatureChecker.tG(context.ES("waypoints_optimize")) && context.ES("waypoints_optimize").Equals("true")) url.bb("optimize:true|");
url.bb(FeatureChecker.tq(context.ES("waypoints").ToLower()));
}
// Set the alternatives (true/false)(optional)
if (!FeatureChecker.tG(context.ES("alternatives"))) {
url.bb("&alternatives=");
url.bb(FeatureChecker.tq(context.ES("alternatives").ToLower()));
}
// Set avoid (optional)
string avoid = context.ES("avoid");
if (!FeatureChecker.tG(avoid)) {
// Avoid accepts only TOLLS or HIGHWAYS, and the value sent is the lowercased input.
if (!FeatureChecker.gS(avoid, "TOLLS") && !FeatureChecker.gS(avoid, "HIGHWAYS")) {
throw new GoogleApiException("Avoid should be set to one of these values: TOLLS, HIGHWAYS");
}
url.bb("&avoid=");
url.bb(FeatureChecker.tq(context.ES("avoid").ToLower()));
}
//Set units (optional)
string units = context.ES("units");
if (!FeatureChecker.tG(units)) {
if (!FeatureChecker.gS(units, "METRICS") && !FeatureChecker.gS(units, "IMPERIAL")) {
throw new GoogleApiException("Units should be set to one of these values: METRICS, IMPERIAL");
}
url.bb("&units=");
// METRICS is turned into the word metric instead of being lowercased, while IMPERIAL passes
// through lowercased as imperial.
url.bb(FeatureChecker.gS(units, "METRICS") ? "metric" : FeatureChecker.tq(context.ES("units").ToLower()));
}
if (!FeatureChecker.tG(context.ES("region"))) {
//Set the region (optional)
url.bb("&region=");
url.bb(FeatureChecker.tq(context.ES("region").ToLower()));
}
if (!FeatureChecker.tG(context.ES("language"))) {
// Set the language (optional)
url.bb("&language=");
url.bb(FeatureChecker.tq(context.ES("language").ToLower()));
}
HttpRequest request = new HttpRequest(context.EW());
request.EI(url.ToString());
RequestScope scope = new RequestScope(request);
string response;
// The finally block makes scope.V() run whether the GET returns or throws.
try {
response = new HttpTransport().h(scope, "GET");
}
finally {
scope.V();
}
// Instantiate the XPath Helper
FeedReader reader = new FeedReader(context, response);
// The status is checked before any route is read, so a failure status ends in an exception and no
// rows are written.
CheckDirectionsStatus(reader.j("/DirectionsResponse/status", null));
// One outer loop for each route (only one route is found if alternatives is set to false)
int routeCount = reader.L("/DirectionsResponse/route");
// stepId is not reset per route or leg, so Id numbers run across the whole reply. For example, one
// route with legs of 3 and 2 steps yields Ids 1 to 5.
int stepId = 0;
// XPath positions are 1-based, so the route, leg and step loops run from 1 up to their counts
// inclusive. A count of zero skips the loop.
for (int route = 1; route <= routeCount; route++) {
// Inner loop for each leg (normally there is only one leg)
int legCount = reader.L("/DirectionsResponse/route[" + route + "]/leg");
for (int leg = 1; leg <= legCount; leg++) {
// Get information for each leg
string duration = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/duration/text", null);
string distance = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/distance/text", null);
string startAddress = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/start_address", null);
string endAddress = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/end_address", null);
// Coordinates are joined as lat,lng, so lat 40.7 and lng -74.0 give "40.7,-74.0".
string startLocation = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/start_location/lat", null) + "," + reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/start_location/lng", null);
string endLocation = reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/end_location/lat", null) + "," + reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/end_location/lng", null);
int stepCount = reader.L("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step");
for (int step = 1; step <= stepCount; step++) {
// Add this step to the list of steps
context.uG("duration", duration);
context.uG("distance", distance);
context.uG("start_address", startAddress);
context.uG("end_address", endAddress);
context.uG("start_location", startLocation);
context.uG("end_location", endLocation);
// Set the travel mode
context.uG("travel_mode", mode);
context.uG("step_html_instructions", reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/html_instructions", null));
context.uG("step_distance", reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/distance/text", null));
context.uG("step_duration", reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/duration/text", null));
context.uG("step_start_location", reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/start_location/lat", null) + "," + reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/start_location/lng", null));
context.uG("step_end_location", reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/end_location/lat", null) + "," + reader.j("/DirectionsResponse/route[" + route + "]/leg[" + leg + "]/step[" + step + "]/end_location/lng", null));
stepId++;
context.uG("Id", FeatureChecker.tN(stepId));
// The label restarts for each leg and each route, so it can repeat when several routes come back;
// only Id keeps counting.
context.ua("Leg" + leg + " Step" + step, null);
}
}
}
}
/// <summary>
/// Each listed status throws a DirectionsException whose message starts with that status through
/// the {0} placeholder. Any status not listed returns without throwing, and processing continues.
/// </summary>
public void CheckDirectionsStatus(string status) {
if (status.Equals("NOT_FOUND")) throw ErrorFactory.h("DirectionsException", "{0}: At least one of the locations specified in the request's origin, destination, or waypoints could not be geocoded.", new object[]{status});
if (status.Equals("ZERO_RESULTS")) throw ErrorFactory.h("DirectionsException", "{0}: No route could be found between the origin and destination.", new object[]{status});
if (status.Equals("MAX_WAYPOINTS_EXCEEDED")) throw ErrorFactory.h("DirectionsException", "{0}: Too many waypoints were provided in the request. The maximum allowed waypoints is 8 plus the origin and destination.", new object[]{status});
if (status.Equals("INVALID_REQUEST")) throw ErrorFactory.h("DirectionsException", "{0}: The request is invalid.", new object[]{status});
if (status.Equals("OVER_QUERY_LIMIT")) throw ErrorFactory.h("DirectionsException", "{0}: The service has received too many requests from your application within the allowed time period.", new object[]{status});
if (status.Equals("REQUEST_DENIED")) throw ErrorFactory.h("DirectionsException", "{0}: The service denied use of the directions service by your application.", new object[]{status});
if (status.Equals("UNKNOWN_ERROR")) throw ErrorFactory.h("DirectionsException", "{0}: A directions request could not be processed due to a server error. The request may succeed if you try again.", new object[]{status});
}
public string GetHelpText() {
return "";
}
internal RequestContext Context = null;
public DirectionsTool(){
}
internal static string ToolName = "direction";
}
}
