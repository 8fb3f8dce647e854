/*
 * Holds static lookup tables that turn one EndpointKind value into everything needed to call and
 * page through a remote REST API. The lookups cover the request URL, where the records sit in the
 * JSON reply, an extra path piece, the paging and limit query parameter names, the page size, a
 * related kind and the name of the properties member. Each method is its own switch over the same
 * kind, so a caller asks each lookup in turn with one kind and combines the answers. No method
 * reads another's result. Kinds a switch does not list fall to that method's own default, and the
 * defaults differ: "", "/json", 100, null, "property" or kind 0. The only shared state is the
 * public static arrays of error paths and object type names, which the static constructor fills
 * once.
 */
namespace HubSpotConnector
{
	internal partial class HubSpotEndpoints
	{
		/// <summary>
		/// Paths into an error reply body where a message text may be found. The static constructor
		/// sets three of them. The field is public and not readonly, so other code can still
		/// replace the array.
		/// </summary>
		public static string[] ErrorMessagePaths;
		/// <summary>
		/// Paths where an error type value may be found. The first entry is the same text as the
		/// only entry of ErrorTypeOnlyPaths.
		/// </summary>
		public static string[] ErrorTypePaths;
		public static string[] ErrorTypeOnlyPaths;
		/// <summary>
		/// Error type values that mark a reply as rate limited. The static constructor sets exactly
		/// one value.
		/// </summary>
		public static string[] RateLimitErrorTypes;
		/// <summary>
		/// Lowercase object type names, 19 in all. The first six are the same six names held in
		/// AnalyticsObjectTypes.
		/// </summary>
		public static string[] ContentObjectTypes;
		public static string[] AnalyticsObjectTypes;

		/// <summary>
		/// Returns the absolute request URL for a kind. Several kinds share one URL and are told
		/// apart only by the other lookups. Some URLs hold named brace placeholders such as {vid}
		/// or {dealid} that must be replaced before a request is sent. Others end in a slash so an
		/// id can be joined straight on. A kind with no case, and kind 0, yields "", so callers
		/// must treat an empty result as no endpoint.
		/// </summary>
		public static string GetEndpointUrl(EndpointKind kind)
		{
			string result = "";
			string returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			// Kind 0 is listed on its own, but it gives the same "" that an unlisted kind gets. It
			// is also what MapObjectType returns when it finds no match.
			case (EndpointKind)0:
			{
				result = "";
				break;
			}
			case (EndpointKind)4:
			{
				result = "https://api.hubapi.com/contacts/v1/contact";
				break;
			}
			// These four kinds share one URL but not every other lookup. GetResourceSuffix gives
			// kind 104 "/form-submissions" and kind 106 "/identity-profiles", while kinds 68 and
			// 133 get no suffix.
			case (EndpointKind)68:
			case (EndpointKind)104:
			case (EndpointKind)106:
			case (EndpointKind)133:
			{
				result = "https://api.hubapi.com/contacts/v1/lists/all/contacts/all";
				break;
			}
			case (EndpointKind)54:
			{
				result = "https://api.hubapi.com/contacts/v1/lists/recently_updated/contacts/recent";
				break;
			}
			case (EndpointKind)55:
			{
				result = "https://api.hubapi.com/companies/v2/companies/recent/created";
				break;
			}
			case (EndpointKind)56:
			{
				result = "https://api.hubapi.com/companies/v2/companies/recent/modified";
				break;
			}
			case (EndpointKind)57:
			{
				result = "https://api.hubapi.com/deals/v1/deal/recent/created";
				break;
			}
			case (EndpointKind)58:
			{
				result = "https://api.hubapi.com/deals/v1/deal/recent/modified";
				break;
			}
			case (EndpointKind)59:
			{
				result = "https://api.hubapi.com/engagements/v1/engagements/recent/modified";
				break;
			}
			case (EndpointKind)97:
			case (EndpointKind)135:
			{
				result = "https://api.hubapi.com/contacts/v1/contact/vids/batch";
				break;
			}
			case (EndpointKind)96:
			{
				// The {vid} placeholder sits in the middle of the path, so it must be replaced
				// rather than appended to.
				result = "https://api.hubapi.com/contacts/v1/contact/vid/{vid}/profile";
				break;
			}
			// The trailing slash lets an id follow directly. Kinds 105 and 107 also have the
			// suffixes "/form-submissions" and "/identity-profiles" in GetResourceSuffix.
			case (EndpointKind)105:
			case (EndpointKind)107:
			case (EndpointKind)134:
			{
				result = "https://api.hubapi.com/contacts/v1/contact/vid/";
				break;
			}
			case (EndpointKind)95:
			{
				result = "https://api.hubapi.com/contacts/v1/contact/emails/batch";
				break;
			}
			case (EndpointKind)156:
			{
				result = "https://api.hubapi.com/contacts/v1/search/query";
				break;
			}
			// Same path as the group above but without the trailing slash, so any id has to be
			// joined with a separator.
			case (EndpointKind)29:
			case (EndpointKind)167:
			{
				result = "https://api.hubapi.com/contacts/v1/contact/vid";
				break;
			}
			case (EndpointKind)168:
			{
				result = "https://api.hubapi.com/contacts/v1/secondary-email";
				break;
			}
			case (EndpointKind)6:
			case (EndpointKind)31:
			case (EndpointKind)67:
			case (EndpointKind)98:
			case (EndpointKind)99:
			case (EndpointKind)170:
			{
				result = "https://api.hubapi.com/contacts/v1/groups";
				break;
			}
			case (EndpointKind)100:
			{
				result = "https://api.hubapi.com/properties/v1/contacts/properties/named";
				break;
			}
			case (EndpointKind)5:
			case (EndpointKind)66:
			{
				result = "https://api.hubapi.com/properties/v1/contacts/properties";
				break;
			}
			case (EndpointKind)30:
			case (EndpointKind)169:
			{
				result = "https://api.hubapi.com/properties/v1/contacts/properties/named";
				break;
			}
			case (EndpointKind)72:
			case (EndpointKind)136:
			case (EndpointKind)137:
			{
				result = "https://api.hubapi.com/deals/v1/deal/paged";
				break;
			}
			case (EndpointKind)10:
			case (EndpointKind)35:
			case (EndpointKind)108:
			case (EndpointKind)174:
			{
				result = "https://api.hubapi.com/deals/v1/deal";
				break;
			}
			case (EndpointKind)11:
			case (EndpointKind)36:
			{
				// Two placeholders, {dealid} and {associationtype}, must both be filled in.
				result = "https://api.hubapi.com/deals/v1/deal/{dealid}/associations/{associationtype}";
				break;
			}
			case (EndpointKind)12:
			case (EndpointKind)37:
			case (EndpointKind)69:
			case (EndpointKind)109:
			case (EndpointKind)175:
			{
				result = "https://api.hubapi.com/deals/v1/pipelines";
				break;
			}
			case (EndpointKind)71:
			{
				result = "https://api.hubapi.com/deals/v1/groups";
				break;
			}
			case (EndpointKind)14:
			{
				result = "https://api.hubapi.com/properties/v1/deals/v1/groups";
				break;
			}
			case (EndpointKind)39:
			case (EndpointKind)110:
			case (EndpointKind)111:
			case (EndpointKind)177:
			{
				result = "https://api.hubapi.com/properties/v1/deals/groups/named";
				break;
			}
			case (EndpointKind)38:
			case (EndpointKind)176:
			{
				result = "https://api.hubapi.com/properties/v1/deals/properties/named";
				break;
			}
			case (EndpointKind)13:
			case (EndpointKind)70:
			case (EndpointKind)112:
			{
				result = "https://api.hubapi.com/properties/v1/deals/properties";
				break;
			}
			case (EndpointKind)101:
			{
				result = "https://api.hubapi.com/contacts/v1/contacts/statistics";
				break;
			}
			case (EndpointKind)102:
			{
				// {listid} must be replaced. GetPagingParameter gives this kind "vidOffset" and
				// GetLimitParameter gives it "count".
				result = "https://api.hubapi.com/contacts/v1/lists/{listid}/contacts/all";
				break;
			}
			case (EndpointKind)103:
			{
				// {associatedcompanyid} must be replaced. This kind pages with "vidOffset", but
				// GetLimitParameter has no case for it and returns null.
				result = "https://api.hubapi.com/companies/v2/companies/{associatedcompanyid}/contacts";
				break;
			}
			case (EndpointKind)19:
			case (EndpointKind)45:
			case (EndpointKind)83:
			case (EndpointKind)130:
			{
				result = "https://api.hubapi.com/automation/v2/workflows";
				break;
			}
			case (EndpointKind)15:
			case (EndpointKind)41:
			case (EndpointKind)119:
			case (EndpointKind)120:
			case (EndpointKind)178:
			{
				result = "https://api.hubapi.com/engagements/v1/engagements";
				break;
			}
			case (EndpointKind)74:
			case (EndpointKind)75:
			{
				result = "https://api.hubapi.com/engagements/v1/engagements/paged";
				break;
			}
			case (EndpointKind)16:
			case (EndpointKind)42:
			case (EndpointKind)78:
			case (EndpointKind)123:
			case (EndpointKind)179:
			{
				result = "https://api.hubapi.com/forms/v2/forms";
				break;
			}
			case (EndpointKind)79:
			{
				// {formguid} must be replaced with the form's identifier.
				result = "https://api.hubapi.com/forms/v2/fields/{formguid}";
				break;
			}
			case (EndpointKind)40:
			case (EndpointKind)117:
			case (EndpointKind)118:
			case (EndpointKind)183:
			{
				result = "https://api.hubapi.com/email/public/v1/subscriptions";
				break;
			}
			case (EndpointKind)73:
			case (EndpointKind)114:
			case (EndpointKind)125:
			{
				result = "https://api.hubapi.com/email/public/v1/campaigns";
				break;
			}
			case (EndpointKind)115:
			case (EndpointKind)116:
			{
				result = "https://api.hubapi.com/email/public/v1/events";
				break;
			}
			case (EndpointKind)61:
			case (EndpointKind)63:
			{
				result = "https://api.hubapi.com/companies/v2/companies/paged";
				break;
			}
			case (EndpointKind)1:
			case (EndpointKind)26:
			case (EndpointKind)91:
			case (EndpointKind)164:
			{
				result = "https://api.hubapi.com/companies/v2/companies";
				break;
			}
			case (EndpointKind)3:
			case (EndpointKind)65:
			{
				result = "https://api.hubapi.com/properties/v2/companies/groups";
				break;
			}
			case (EndpointKind)28:
			case (EndpointKind)93:
			case (EndpointKind)166:
			{
				result = "https://api.hubapi.com/properties/v2/companies/groups/named";
				break;
			}
			case (EndpointKind)2:
			case (EndpointKind)62:
			{
				// Ends with a slash, unlike the "named" property URL for kinds 27, 92 and 165.
				result = "https://api.hubapi.com/companies/v2/properties/";
				break;
			}
			case (EndpointKind)27:
			case (EndpointKind)92:
			case (EndpointKind)165:
			{
				result = "https://api.hubapi.com/companies/v2/properties/named";
				break;
			}
			case (EndpointKind)17:
			case (EndpointKind)43:
			case (EndpointKind)80:
			case (EndpointKind)180:
			{
				result = "https://api.hubapi.com/settings/v1/settings";
				break;
			}
			case (EndpointKind)81:
			{
				result = "https://api.hubapi.com/broadcast/v1/channels/setting/publish/current";
				break;
			}
			case (EndpointKind)126:
			{
				result = "https://api.hubapi.com/broadcast/v1/channels";
				break;
			}
			case (EndpointKind)18:
			case (EndpointKind)44:
			case (EndpointKind)82:
			case (EndpointKind)127:
			{
				result = "https://api.hubapi.com/broadcast/v1/broadcasts";
				break;
			}
			case (EndpointKind)60:
			{
				result = "https://api.hubapi.com/oauth/v1/token";
				break;
			}
			case (EndpointKind)88:
			case (EndpointKind)151:
			{
				result = "https://api.hubapi.com/content/api/v2/blogs";
				break;
			}
			case (EndpointKind)90:
			case (EndpointKind)153:
			{
				result = "https://api.hubapi.com/content/api/v2/blog-posts";
				break;
			}
			case (EndpointKind)94:
			case (EndpointKind)155:
			{
				result = "https://api.hubapi.com/comments/v3/comments";
				break;
			}
			case (EndpointKind)87:
			case (EndpointKind)152:
			{
				result = "https://api.hubapi.com/blogs/v3/blog-authors";
				break;
			}
			case (EndpointKind)89:
			case (EndpointKind)154:
			{
				result = "https://api.hubapi.com/blogs/v3/topics";
				break;
			}
			case (EndpointKind)124:
			case (EndpointKind)160:
			{
				result = "https://api.hubapi.com/content/api/v2/pages";
				break;
			}
			case (EndpointKind)113:
			case (EndpointKind)157:
			{
				result = "https://api.hubapi.com/cos-domains/v1/domains";
				break;
			}
			case (EndpointKind)128:
			case (EndpointKind)161:
			{
				result = "https://api.hubapi.com/content/api/v2/templates";
				break;
			}
			case (EndpointKind)129:
			case (EndpointKind)162:
			{
				result = "https://api.hubapi.com/url-mappings/v3/url-mappings";
				break;
			}
			case (EndpointKind)121:
			case (EndpointKind)158:
			{
				result = "https://api.hubapi.com/filemanager/api/v2/files";
				break;
			}
			case (EndpointKind)122:
			case (EndpointKind)159:
			{
				result = "https://api.hubapi.com/filemanager/api/v2/folders";
				break;
			}
			case (EndpointKind)64:
			{
				result = "https://api.hubapi.com/analytics/v2/views";
				break;
			}
			case (EndpointKind)131:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/paged";
				break;
			}
			case (EndpointKind)20:
			case (EndpointKind)46:
			case (EndpointKind)132:
			case (EndpointKind)181:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/";
				break;
			}
			case (EndpointKind)47:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/batch-delete";
				break;
			}
			case (EndpointKind)139:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/paged";
				break;
			}
			case (EndpointKind)21:
			case (EndpointKind)48:
			case (EndpointKind)140:
			case (EndpointKind)182:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/";
				break;
			}
			case (EndpointKind)49:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/batch-delete";
				break;
			}
			case (EndpointKind)143:
			{
				// Two placeholders, {fromobjectid} and {definitionid}, sit around a fixed path
				// segment.
				result = "https://api.hubapi.com/crm-associations/v1/associations/{fromobjectid}/HUBSPOT_DEFINED/{definitionid}";
				break;
			}
			case (EndpointKind)22:
			{
				result = "https://api.hubapi.com/crm-associations/v1/associations/";
				break;
			}
			case (EndpointKind)50:
			{
				result = "https://api.hubapi.com/crm-associations/v1/associations/delete";
				break;
			}
			case (EndpointKind)23:
			case (EndpointKind)51:
			case (EndpointKind)144:
			case (EndpointKind)145:
			case (EndpointKind)184:
			{
				result = "https://api.hubapi.com/marketing-emails/v1/emails";
				break;
			}
			case (EndpointKind)163:
			{
				// Unlike the named placeholders elsewhere, this URL uses positional slots {0} and
				// {1} in the form string.Format fills. GetJsonRootPath gives this kind
				// "/json/breakdowns" and GetPageSize gives it 500.
				result = "https://api.hubapi.com/analytics/v2/reports/{0}/{1}";
				break;
			}
			case (EndpointKind)84:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets/paged";
				break;
			}
			case (EndpointKind)7:
			case (EndpointKind)32:
			case (EndpointKind)146:
			case (EndpointKind)171:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets";
				break;
			}
			case (EndpointKind)8:
			case (EndpointKind)85:
			{
				result = "https://api.hubapi.com/properties/v2/tickets/properties";
				break;
			}
			case (EndpointKind)33:
			case (EndpointKind)172:
			{
				result = "https://api.hubapi.com/properties/v2/tickets/properties/named";
				break;
			}
			case (EndpointKind)150:
			{
				result = "https://api.hubapi.com/properties/v2/tickets/properties/named";
				break;
			}
			case (EndpointKind)9:
			case (EndpointKind)34:
			case (EndpointKind)86:
			case (EndpointKind)173:
			{
				result = "https://api.hubapi.com/properties/v2/tickets/groups";
				break;
			}
			case (EndpointKind)149:
			{
				result = "https://api.hubapi.com/properties/v2/tickets/groups/named";
				break;
			}
			case (EndpointKind)147:
			{
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets/batch-read";
				break;
			}
			case (EndpointKind)148:
			{
				// {id} must be replaced before use.
				result = "https://api.hubapi.com/automation/v2/workflows/enrollments/contacts/{id}";
				break;
			}
			case (EndpointKind)76:
			{
				result = "https://api.hubapi.com/reports/v2/events";
				break;
			}
			case (EndpointKind)77:
			{
				// Kind 77 also gets the suffix "/values", the paging parameter "after" and the
				// root "/json/results".
				result = "https://api.hubapi.com/form-integrations/v1/submissions/forms/{formguid}";
				break;
			}
			case (EndpointKind)24:
			case (EndpointKind)141:
			{
				result = "https://api.hubapi.com/properties/v2/line_items/properties";
				break;
			}
			case (EndpointKind)52:
			case (EndpointKind)185:
			{
				result = "https://api.hubapi.com/properties/v2/line_items/properties/named";
				break;
			}
			case (EndpointKind)25:
			case (EndpointKind)142:
			{
				result = "https://api.hubapi.com/properties/v2/products/properties";
				break;
			}
			case (EndpointKind)53:
			case (EndpointKind)186:
			{
				result = "https://api.hubapi.com/properties/v2/products/properties/named";
				break;
			}
			}
			// There is no default branch, so any kind without a case returns the initial "".
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns the path inside the parsed reply where the list of records sits. The default
		/// "/json" is the reply root, and it is also the result for every unlisted kind. For
		/// example, kind 61 reads its records from "/json/companies" and kind 72 from
		/// "/json/deals".
		/// </summary>
		public static string GetJsonRootPath(EndpointKind kind)
		{
			string result = "/json";
			string returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			// This set of contact kinds is the same set that GetPagingParameter pages with
			// "vidOffset".
			case (EndpointKind)54:
			case (EndpointKind)68:
			case (EndpointKind)102:
			case (EndpointKind)103:
			case (EndpointKind)104:
			case (EndpointKind)106:
			case (EndpointKind)133:
			case (EndpointKind)156:
			{
				result = "/json/contacts";
				break;
			}
			case (EndpointKind)61:
			case (EndpointKind)63:
			{
				result = "/json/companies";
				break;
			}
			case (EndpointKind)55:
			case (EndpointKind)56:
			case (EndpointKind)57:
			case (EndpointKind)58:
			case (EndpointKind)59:
			case (EndpointKind)74:
			case (EndpointKind)75:
			case (EndpointKind)77:
			{
				result = "/json/results";
				break;
			}
			case (EndpointKind)95:
			case (EndpointKind)97:
			case (EndpointKind)147:
			{
				result = "/json/*";
				break;
			}
			case (EndpointKind)83:
			{
				result = "/json/workflows";
				break;
			}
			// These kinds are listed explicitly but give the same "/json" as the default, so
			// removing this block would not change any result.
			case (EndpointKind)62:
			case (EndpointKind)65:
			case (EndpointKind)66:
			case (EndpointKind)67:
			case (EndpointKind)70:
			case (EndpointKind)71:
			case (EndpointKind)78:
			case (EndpointKind)80:
			case (EndpointKind)81:
			case (EndpointKind)82:
			case (EndpointKind)85:
			case (EndpointKind)86:
			case (EndpointKind)140:
			case (EndpointKind)141:
			case (EndpointKind)146:
			{
				result = "/json";
				break;
			}
			case (EndpointKind)98:
			case (EndpointKind)110:
			{
				result = "/json/properties";
				break;
			}
			case (EndpointKind)118:
			{
				result = "/json/subscriptionStatuses";
				break;
			}
			case (EndpointKind)117:
			{
				result = "/json/subscriptionDefinitions";
				break;
			}
			case (EndpointKind)73:
			case (EndpointKind)125:
			{
				result = "/json/campaigns";
				break;
			}
			case (EndpointKind)115:
			{
				result = "/json/events";
				break;
			}
			case (EndpointKind)84:
			case (EndpointKind)131:
			case (EndpointKind)139:
			case (EndpointKind)151:
			case (EndpointKind)152:
			case (EndpointKind)153:
			case (EndpointKind)154:
			case (EndpointKind)155:
			case (EndpointKind)157:
			case (EndpointKind)158:
			case (EndpointKind)159:
			case (EndpointKind)160:
			case (EndpointKind)161:
			case (EndpointKind)162:
			{
				result = "/json/objects";
				break;
			}
			case (EndpointKind)72:
			case (EndpointKind)136:
			{
				result = "/json/deals";
				break;
			}
			// Kind 144 gets the same "/json/objects" as the large group above. It also has its own
			// page size of 300.
			case (EndpointKind)144:
			{
				result = "/json/objects";
				break;
			}
			case (EndpointKind)163:
			{
				result = "/json/breakdowns";
				break;
			}
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns an extra path piece for a kind, or "" for every kind not listed here. The base
		/// URL comes from GetEndpointUrl.
		/// </summary>
		public static string GetResourceSuffix(EndpointKind kind)
		{
			string result = "";
			string returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			case (EndpointKind)104:
			case (EndpointKind)105:
			{
				result = "/form-submissions";
				break;
			}
			case (EndpointKind)106:
			case (EndpointKind)107:
			{
				result = "/identity-profiles";
				break;
			}
			case (EndpointKind)75:
			{
				result = "/scheduledTasks";
				break;
			}
			case (EndpointKind)77:
			{
				result = "/values";
				break;
			}
			// Kind 76 has a case but no assignment, so it returns "" like an unlisted kind.
			case (EndpointKind)76:
			{
				break;
			}
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns the name of the query parameter that carries the position of the next page.
		/// Contact list kinds use "vidOffset", kind 77 uses "after", and the other listed kinds use
		/// "offset". An empty result means the kind has no paging parameter here.
		/// </summary>
		public static string GetPagingParameter(EndpointKind kind)
		{
			string result = "";
			string returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			// Only kind 77 uses "after". Its root path is "/json/results", the same as kinds 55 to
			// 59, which page with "offset".
			case (EndpointKind)77:
			{
				result = "after";
				break;
			}
			case (EndpointKind)54:
			case (EndpointKind)68:
			case (EndpointKind)102:
			case (EndpointKind)103:
			case (EndpointKind)104:
			case (EndpointKind)106:
			case (EndpointKind)133:
			case (EndpointKind)156:
			{
				result = "vidOffset";
				break;
			}
			case (EndpointKind)55:
			case (EndpointKind)56:
			case (EndpointKind)57:
			case (EndpointKind)58:
			case (EndpointKind)59:
			case (EndpointKind)61:
			case (EndpointKind)63:
			case (EndpointKind)72:
			case (EndpointKind)73:
			case (EndpointKind)74:
			case (EndpointKind)75:
			case (EndpointKind)82:
			case (EndpointKind)84:
			case (EndpointKind)115:
			case (EndpointKind)125:
			case (EndpointKind)131:
			case (EndpointKind)136:
			case (EndpointKind)139:
			case (EndpointKind)143:
			case (EndpointKind)144:
			case (EndpointKind)151:
			case (EndpointKind)152:
			case (EndpointKind)153:
			case (EndpointKind)154:
			case (EndpointKind)155:
			case (EndpointKind)157:
			case (EndpointKind)158:
			case (EndpointKind)159:
			case (EndpointKind)160:
			case (EndpointKind)161:
			case (EndpointKind)162:
			case (EndpointKind)163:
			{
				result = "offset";
				break;
			}
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns how many records to ask for per request, with 100 as the default. The size is
		/// sent under the name from GetLimitParameter. For example, kind 73 gets 1000 under
		/// "limit", and kind 54 gets the default 100 under "count". Kinds whose limit name is null
		/// still get 100 here, but there is then no parameter name to send it under.
		/// </summary>
		public static int GetPageSize(EndpointKind kind)
		{
			int result = 100;
			int returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			// Kinds 55 and 56 get 250 but kinds 57 to 59 keep 100, although all five use "count"
			// and "/json/results".
			case (EndpointKind)55:
			case (EndpointKind)56:
			case (EndpointKind)61:
			case (EndpointKind)72:
			case (EndpointKind)74:
			case (EndpointKind)75:
			{
				result = 250;
				break;
			}
			// Kind 115 shares the 1000 size with kinds 73 and 125, and NormalizeObjectType maps
			// 115 to 73.
			case (EndpointKind)73:
			case (EndpointKind)115:
			case (EndpointKind)125:
			{
				result = 1000;
				break;
			}
			case (EndpointKind)144:
			{
				result = 300;
				break;
			}
			case (EndpointKind)163:
			{
				result = 500;
				break;
			}
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns the query parameter name for the page size, either "count" or "limit". Unlike
		/// the other string lookups here, an unlisted kind gets null, not "", so callers must test
		/// for null. For example, kind 103 has "vidOffset" paging but no case here, so it returns
		/// null.
		/// </summary>
		public static string GetLimitParameter(EndpointKind kind)
		{
			string result;
			EndpointKind selected = kind;
			switch (selected)
			{
			case (EndpointKind)54:
			case (EndpointKind)55:
			case (EndpointKind)56:
			case (EndpointKind)57:
			case (EndpointKind)58:
			case (EndpointKind)59:
			case (EndpointKind)68:
			// Kind 82 is the only kind in the "count" group that pages with "offset" instead of
			// "vidOffset" or being one of kinds 55 to 59.
			case (EndpointKind)82:
			case (EndpointKind)102:
			case (EndpointKind)104:
			case (EndpointKind)106:
			case (EndpointKind)133:
			case (EndpointKind)156:
			{
				result = "count";
				break;
			}
			case (EndpointKind)61:
			case (EndpointKind)72:
			case (EndpointKind)73:
			case (EndpointKind)74:
			case (EndpointKind)75:
			case (EndpointKind)84:
			case (EndpointKind)115:
			case (EndpointKind)125:
			case (EndpointKind)131:
			case (EndpointKind)139:
			case (EndpointKind)143:
			case (EndpointKind)144:
			case (EndpointKind)151:
			case (EndpointKind)152:
			case (EndpointKind)153:
			case (EndpointKind)154:
			case (EndpointKind)155:
			case (EndpointKind)157:
			case (EndpointKind)158:
			case (EndpointKind)159:
			case (EndpointKind)160:
			case (EndpointKind)161:
			case (EndpointKind)162:
			case (EndpointKind)163:
			{
				result = "limit";
				break;
			}
			default:
			{
				result = null;
				break;
			}
			}
			return result;
		}
		/// <summary>
		/// Changes only kind 115, which becomes kind 73. Every other kind, including unknown
		/// values, comes back unchanged. This differs from MapObjectType, which maps 115 to itself.
		/// </summary>
		public static EndpointKind NormalizeObjectType(EndpointKind kind)
		{
			EndpointKind result = kind;
			EndpointKind returnValue;
			EndpointKind selected = kind;
			if (selected == (EndpointKind)115)
			{
				result = (EndpointKind)73;
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Maps a listing kind to a related kind, whose URL is usually the single-record or batch
		/// form of the same object. For example, kind 72 (the paged deal URL) maps to kind 108 (the
		/// plain deal URL). Likewise 61 maps to 91 and 84 maps to 146 in the same way. Unlisted
		/// kinds map to kind 0, whose URL is "", so a result of 0 means no related kind.
		/// </summary>
		public static EndpointKind MapObjectType(EndpointKind kind)
		{
			EndpointKind result = (EndpointKind)0;
			EndpointKind returnValue;
			EndpointKind selected = kind;
			switch (selected)
			{
			// All these contact kinds map to kind 97, the batch-by-vid URL. That includes 97
			// itself, which therefore maps to itself.
			case (EndpointKind)54:
			case (EndpointKind)68:
			case (EndpointKind)95:
			case (EndpointKind)97:
			case (EndpointKind)102:
			case (EndpointKind)103:
			case (EndpointKind)133:
			case (EndpointKind)135:
			{
				result = (EndpointKind)97;
				break;
			}
			case (EndpointKind)61:
			{
				result = (EndpointKind)91;
				break;
			}
			case (EndpointKind)72:
			{
				result = (EndpointKind)108;
				break;
			}
			case (EndpointKind)73:
			case (EndpointKind)125:
			{
				result = (EndpointKind)114;
				break;
			}
			case (EndpointKind)84:
			{
				result = (EndpointKind)146;
				break;
			}
			// This case keeps kind 115 as it is. Without it, 115 would fall through to kind 0.
			case (EndpointKind)115:
			{
				result = (EndpointKind)115;
				break;
			}
			// Kinds 136 and 137 share the same paged deal URL in GetEndpointUrl, so this mapping
			// changes only the kind, not the URL.
			case (EndpointKind)136:
			{
				result = (EndpointKind)137;
				break;
			}
			}
			returnValue = result;
			return returnValue;
		}
		/// <summary>
		/// Returns the name of the reply member that holds a record's properties. The default is
		/// "property", so any kind not listed gets that name.
		/// </summary>
		public static string GetPropertiesKey(EndpointKind kind)
		{
			string result;
			EndpointKind selected = kind;
			switch (selected)
			{
			case (EndpointKind)61:
			case (EndpointKind)72:
			case (EndpointKind)84:
			case (EndpointKind)131:
			case (EndpointKind)132:
			case (EndpointKind)139:
			case (EndpointKind)140:
			case (EndpointKind)146:
			case (EndpointKind)147:
			{
				result = "properties";
				break;
			}
			// Kinds 63 and 136 ask for "propertiesWithHistory". Kind 63 shares its URL and root
			// path with kind 61 but differs here, in page size (100 against 250) and in
			// MapObjectType (0 against 91).
			case (EndpointKind)63:
			case (EndpointKind)136:
			{
				result = "propertiesWithHistory";
				break;
			}
			default:
			{
				result = "property";
				break;
			}
			}
			return result;
		}
		/// <summary>
		/// The static constructor runs once, before any member of the class is first used, and
		/// fills every public array. Each array is built locally and then assigned whole, so a
		/// reader never sees a partly filled array. Because the fields are writable, later code can
		/// still replace them.
		/// </summary>
		static HubSpotEndpoints()
		{
			string[] messagePaths = new string[3];
			messagePaths[0] = "/json/message";
			messagePaths[1] = "/json/validationResults/[]/message";
			messagePaths[2] = "/json/engagement/access_token";
			HubSpotEndpoints.ErrorMessagePaths = messagePaths;
			string[] typePaths = new string[2];
			typePaths[0] = "/json/errortype";
			typePaths[1] = "/json/validationResults/[]/error";
			HubSpotEndpoints.ErrorTypePaths = typePaths;
			string[] typeOnlyPaths = new string[1];
			typeOnlyPaths[0] = "/json/errortype";
			HubSpotEndpoints.ErrorTypeOnlyPaths = typeOnlyPaths;
			string[] rateLimitTypes = new string[1];
			rateLimitTypes[0] = "RATE_LIMIT";
			HubSpotEndpoints.RateLimitErrorTypes = rateLimitTypes;
			// The 19 entries fill indexes 0 to 18. "analyticsviews" at index 6 is in this list but
			// not in AnalyticsObjectTypes, which holds only the six names before it.
			string[] contentTypes = new string[19];
			contentTypes[0] = "analyticsbreakdowns";
			contentTypes[1] = "analyticscontents";
			contentTypes[2] = "analyticseventcompletions";
			contentTypes[3] = "analyticsforms";
			contentTypes[4] = "analyticssessions";
			contentTypes[5] = "analyticssocialassists";
			contentTypes[6] = "analyticsviews";
			contentTypes[7] = "blogs";
			contentTypes[8] = "blogauthors";
			contentTypes[9] = "blogposts";
			contentTypes[10] = "blogtopics";
			contentTypes[11] = "comments";
			contentTypes[12] = "domains";
			contentTypes[13] = "files";
			contentTypes[14] = "folders";
			contentTypes[15] = "pages";
			contentTypes[16] = "templates";
			contentTypes[17] = "urlmappings";
			contentTypes[18] = "marketingemails";
			HubSpotEndpoints.ContentObjectTypes = contentTypes;
			// Holds the same six names, in the same order, as the start of ContentObjectTypes, so
			// any name found here is also found there.
			string[] analyticsTypes = new string[6];
			analyticsTypes[0] = "analyticsbreakdowns";
			analyticsTypes[1] = "analyticscontents";
			analyticsTypes[2] = "analyticseventcompletions";
			analyticsTypes[3] = "analyticsforms";
			analyticsTypes[4] = "analyticssessions";
			analyticsTypes[5] = "analyticssocialassists";
			HubSpotEndpoints.AnalyticsObjectTypes = analyticsTypes;
		}
	}
}
