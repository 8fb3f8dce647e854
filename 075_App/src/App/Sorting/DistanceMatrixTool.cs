/*
 * Validates origins and destinations plus optional mode, avoid, units and language, builds a
 * Distance Matrix URL, performs a GET and reads the XML reply. CheckDistanceStatus throws on known
 * failure codes before any result is read. Each row of the reply matches one origin against every
 * destination element. One output row is written per pair, holding both addresses and the duration
 * and distance texts.
 */
using System;
using System.Data.SqlTypes;
namespace App.Sorting {
class DistanceMatrixTool : HttpMethods, IRequestHandler {
public void Execute(RequestContext context) {
if (FeatureChecker.B()) {
FeatureChecker.kL(context, null);
}
ahm = context;
HttpRequest request = new HttpRequest(context.EW());
// The scope wraps the request before its URL is set. The URL is assigned only after every
// parameter has passed validation, so a validation error throws before the GET.
RequestScope scope = new RequestScope(request);
TextBuilder url = new TextBuilder();
// Build the request url
url.bb("http://maps.googleapis.com/maps/api/distancematrix/xml?sensor=false");
// Get the required parameters: origins and destinations
if (!FeatureChecker.tG(context.ES("origins")) && !FeatureChecker.tG(context.ES("destinations"))) {
url.bb("&origins=");
url.bb(FeatureChecker.tq(context.ES("origins")));
url.bb("&destinations=");
url.bb(FeatureChecker.tq(context.ES("destinations")));
}
else {
// required parameter origins or destinations not found in the input table
throw ErrorFactory.h("DistanceException", "The origins and the destinations must be specified.", new object[]{});
}
// Set the travel mode (optional)
string mode = context.ES("mode");
// Mode is appended only when it is given; without it, the URL carries no mode parameter.
if (!FeatureChecker.tG(mode)) {
if (!FeatureChecker.gS(mode, "Driving") && !FeatureChecker.gS(mode, "Walking") && !FeatureChecker.gS(mode, "BICYCLING")) {
throw new GoogleApiException("Mode should be set to one of these values: DRIVING, WALKING and BICYCLING");
}
url.bb("&mode=");
url.bb(FeatureChecker.tq(mode.ToLower()));
}
// Set avoid (optional)
string avoid = context.ES("avoid");
if (!FeatureChecker.tG(avoid)) {
if (!FeatureChecker.gS(avoid, "TOLLS") && !FeatureChecker.gS(avoid, "HIGHWAYS")) {
throw new GoogleApiException("Avoid should be set to one of these values: TOLLS, HIGHWAYS");
}
url.bb("&avoid=");
// Unlike the directions tool, avoid is sent without lowercasing.
url.bb(FeatureChecker.tq(avoid));
}
//Set units (optional)
string units = context.ES("units");
if (!FeatureChecker.tG(units)) {
// METRICS and METRIC both become metric and IMPERIAL becomes imperial, so the value sent is always
// one of these two words.
if (!FeatureChecker.gS(units, "METRICS") && !FeatureChecker.gS(units, "METRIC") && !FeatureChecker.gS(units, "IMPERIAL")) {
throw new GoogleApiException("Units should be set to one of these values: METRICS, IMPERIAL");
}
url.bb("&units=");
url.bb(FeatureChecker.gS(units, "IMPERIAL") ? "imperial" : "metric");
}
// Set Language (optional)
if (!FeatureChecker.tG(context.ES("language"))) {
url.bb("&language=");
// Language is appended as given, without lowercasing.
url.bb(FeatureChecker.tq(context.ES("language")));
}
request.EI(url.ToString());
string response;
response = new HttpTransport().h(scope, "GET");
// Instantiate the XPath Helper
FeedReader reader = new FeedReader(context, response);
// A failure status throws before the loops run, so no rows are written.
CheckDistanceStatus(reader.j("/DistanceMatrixResponse/status", null));
int rowCount = reader.L("/DistanceMatrixResponse/row");
for (int row = 1; row <= rowCount; row++) {
int elementCount = reader.L("/DistanceMatrixResponse/row[" + row + "]/element");
for (int element = 1; element <= elementCount; element++) {
// origin_address is indexed by row and destination_address by element, so row 2, element 3 pairs
// the second origin with the third destination.
string originAddress = reader.j("/DistanceMatrixResponse/origin_address[" + row + "]", null);
string destinationAddress = reader.j("/DistanceMatrixResponse/destination_address[" + element + "]", null);
// Add origin_address to the list
context.uG("origin_address", originAddress);
// Add destination_address to the list
context.uG("destination_address", destinationAddress);
// Add duration
context.uG("duration", reader.j("/DistanceMatrixResponse/row[" + row + "]/element[" + element + "]/duration/text", null));
// Add distance
context.uG("distance", reader.j("/DistanceMatrixResponse/row[" + row + "]/element[" + element + "]/distance/text", null));
// One row is written per origin and destination pair; a reply with 2 rows of 3 elements gives 6
// rows.
context.ua("Distance of " + originAddress + " to " + destinationAddress, null);
}
}
}
/// <summary>
/// As in the directions check, any status not listed returns normally. This list has no NOT_FOUND
/// or ZERO_RESULTS entries.
/// </summary>
public void CheckDistanceStatus(string status) {
if (status.Equals("MAX_ELEMENTS_EXCEEDED")) throw ErrorFactory.h("DistanceException", "{0}: The directions from the given origins and destinations exceeds the per query limit.", new object[]{status});
if (status.Equals("INVALID_REQUEST")) throw ErrorFactory.h("DistanceException", "{0}: The request is invalid.", new object[]{status});
if (status.Equals("OVER_QUERY_LIMIT")) throw ErrorFactory.h("DistanceException", "{0}: The service has received too many requests from your application within the allowed time period.", new object[]{status});
if (status.Equals("REQUEST_DENIED")) throw ErrorFactory.h("DistanceException", "{0}: The service denied use of the directions service by your application.", new object[]{status});
if (status.Equals("UNKNOWN_ERROR")) throw ErrorFactory.h("DistanceException", "{0}: A directions request could not be processed due to a server error. The request may succeed if you try again.", new object[]{status});
}
public string GetHelpText() {
return "";
}
internal RequestContext Context = null;
public DistanceMatrixTool(){
}
internal static string ToolName = "distance";
}
}
