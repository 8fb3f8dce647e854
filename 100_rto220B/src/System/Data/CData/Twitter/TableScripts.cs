/*
 * Builds one in-memory catalogue of XML schema scripts describing each Twitter table and stored
 * procedure, and hands out read-only views of it by provider name. The static constructor fills a
 * two-level dictionary. The outer key is the upper-cased provider name and the inner key the
 * upper-cased script name, and each value is the full script text, joined by string concatenation
 * from private helpers such as Column, UserColumns and Operation. GetForProvider and GetDefault
 * return an instance whose scripts field points at the matching inner dictionary, and GetScript,
 * HasScript and GetScriptNames read only from that field. Both GetScript and GetForProvider
 * upper-case the caller's text before looking it up, so lookups ignore case.
 */
using System.Collections.Generic;

namespace System.Data.CData.Twitter {
	/// <summary>
	/// Holds the schema scripts of the tables and stored procedures, grouped by provider.
	/// </summary>
	internal class TableScripts {
		/// <summary>
		/// Every script starts with this header and ends with ScriptFooter, so the mirorel prefix is
		/// declared on the root element of each script. The trailing space keeps the header apart
		/// from the next element.
		/// </summary>
		private const string ScriptHeader = "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"> ";
		/// <summary>
		/// Closes the root element that ScriptHeader opens. Every entry in the static constructor
		/// ends its concatenation with it, so each stored value is a single root element holding
		/// the info block and any method blocks. Anything appended after the footer would sit
		/// outside that root.
		/// </summary>
		private const string ScriptFooter = "</mirorel:script>";
		/// <summary>
		/// Shared text for the NextPageToken input. NextPageTokenInput is its only user, so every
		/// table that offers paging shows exactly this description, and editing it here changes all
		/// of them at once.
		/// </summary>
		private const string NextPageTokenDesc = "An identifier to retrieve the next page of results. Specify only if an error occurs during the original request. Make sure any criteria specified in the original request are still specified when using the NextPageToken.";
		/// <summary>
		/// A complete input element rather than a fragment, with its own trailing space, so it can
		/// be dropped straight into a concatenation. It declares a boolean Include_Entities input
		/// defaulting to false. DirectMessages, Favorites, Mentions, Retweets and Tweets each
		/// append it somewhere after their Min_ID and Max_ID inputs.
		/// </summary>
		private const string IncludeEntitiesInput = "<input name=\"Include_Entities\" description=\"Boolean indicating whether or not to include entities such as URLs, hashtags, and user mentions in the response.\" default=\"false\" xs:type=\"boolean\" /> ";
		/// <summary>
		/// Two input elements, LookUpUsers and MaxUserLookup, joined into one constant. Only the
		/// Followers and Following scripts append it, right after their NextPageToken input. Both
		/// pieces end in a space, so the joined text keeps the same separation the helper methods
		/// use.
		/// </summary>
		private const string UserLookupInputs =
			"<input name=\"LookUpUsers\" description=\"A boolean indicating if you would like to additionally look up details about the user Ids returned. Normally only Ids will be returned from Twitter, but additional requests can be made to Twitter to retrieve user details.\" default=true/> " +
			"<input name=\"MaxUserLookup\" description=\"The maximum number of users to perform a lookup on. Each user lookup is limited to a maximum of 100 Ids per request.\" default=100/> ";
		/// <summary>
		/// Description for the Follow_Request_Sent column built by UserColumns. Following,
		/// ListMembers, ListSubscribers and Users pass this constant, while Followers passes its
		/// own literal with nearly the same wording, so a change here does not reach the Followers
		/// script.
		/// </summary>
		private const string FollowRequestSentDesc = "If the user is a protected user, this column indicates if the authenticated user has sent a request to follow them.";
		/// <summary>
		/// Shared description for the Possibly_Sensitive column of Retweets, Tweets and
		/// TweetStream, so all three stay worded alike.
		/// </summary>
		private const string PossiblySensitiveDesc = "This field is available only when a tweet contains a link. The meaning of the field does not pertain to the tweet content itself, but instead it is an indicator that the URL contained in the tweet may contain content or media identified as sensitive content.";
		/// <summary>
		/// Starts in lower case because every use puts a format word in front of it. Retweets and
		/// Tweets use "An XML " + ContributorsDesc and TweetStream uses "A JSON " +
		/// ContributorsDesc, giving a full sentence such as "An XML collection of user objects
		/// ...".
		/// </summary>
		private const string ContributorsDesc = "collection of user objects (usually only one) indicating users who contributed to the authorship of the tweet, on behalf of the official tweet author.";

		/// <summary>
		/// The outer key is the upper-cased provider name, the inner key the upper-cased script
		/// name such as TWEETS.RSD, and the value the complete script text. Only the static
		/// constructor writes to it, and it fills a single provider, TWITTER.
		/// </summary>
		private static Dictionary<string, Dictionary<string, string>> providers;
		/// <summary>
		/// The script map this instance reads. It starts as an empty dictionary, and GetForProvider
		/// replaces it with the provider's inner dictionary from providers when one is found.
		/// Instances for the same provider therefore share one dictionary rather than holding
		/// copies.
		/// </summary>
		private Dictionary<string, string> scripts = new Dictionary<string, string>();

		/// <summary>
		/// Private, so instances come only from GetForProvider or GetDefault, the only places that
		/// attach a provider's script map to the scripts field.
		/// </summary>
		private TableScripts() {
		}

		/// <summary>
		/// Runs once before the first use of the class and builds every script up front, one
		/// concatenated string per name. Most .RSD entries follow the same order: ScriptHeader, an
		/// info element listing attr columns and input parameters, one method block per supported
		/// verb from Operation or Rejected, then ScriptFooter. The helpers it calls are static and
		/// touch no instance state. Assigning through the indexer means a second assignment to the
		/// same key quietly replaces the first script.
		/// </summary>
		static TableScripts() {
			// Created here and never replaced, so this single dictionary is what every
			// TableScripts instance ends up reading through GetForProvider.
			providers = new Dictionary<string, Dictionary<string, string>>();
			// Inner map for the one provider; every script assignment below adds to it.
			Dictionary<string, string> twitter = new Dictionary<string, string>();
			// Stored under the upper-cased name TWITTER, which matches the key GetForProvider
			// builds from the "Twitter" passed by GetDefault. Any provider key added here must be
			// upper case, because GetForProvider upper-cases the caller's text before the lookup.
			providers["Twitter".ToUpper()] = twitter;

			// AccountSettings is query-only. Its Screen_Name key is declared by hand with
			// columnsize 50. Every other column goes through Column and so is marked readonly, and
			// the only method block is GET, mapped to twitterAccountSettings. Trend_Location is
			// the one column with extra attributes: it is flagged as an aggregate with
			// relativexpath /trend_location.
			twitter["ACCOUNTSETTINGS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"AccountSettings\" description=\"Query account settings about the currently authenticated user.\"> " +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"50\" desc=\"The screen name of the currently authenticated user.\" /> " +
				Column("Always_Use_Https", "boolean", "A boolean indicating if the user has specified in their user settings to always use HTTPS URLs.") +
				Column("Discoverable_By_Email", "boolean", "A boolean indicating if the user can be found by email. This can be enabled in the 'let others find me by my email address' check box.") +
				Column("Discoverable_By_Mobile", "boolean", "A boolean indicating if the user can be found by their mobile number.") +
				Column("Geo_Enabled", "boolean", "A boolean indicating if the user has enabled adding locations to their tweets.") +
				Column("Language", "string", "The default language code for the user. For example: en.") +
				Column("Protected", "boolean", "A boolean indicating if the user has selected the Protect My Tweets setting.") +
				Column("Show_All_Inline_Media", "boolean", "A boolean indicating if the user has enabled all media to be displayed in tweets.") +
				Column("Sleep_Time_Enabled", "boolean", "A boolean indicating if the user has selected to turn off updates during certain hours if they have added a mobile phone to their account.") +
				Column("Sleep_Time_Start_Time", "string", "The start time for the range when Twitter updates will not be submitted to the user's mobile phone.") +
				Column("Sleep_Time_End_Time", "string", "An ending time for the range when Twitter updates will not be submitted to the user's mobile phone.") +
				Column("Time_Zone_Name", "string", "The name of the time zone the user is located in.") +
				Column("Time_Zone_TZInfo_Name", "string", "A more specific location for the time zone the user is located in.") +
				Column("Time_Zone_Utc_Offset", "int", "The Coordinated Universal Time offset in seconds from GMT.") +
				Column("Trend_Location", "string", "other:isaggregate=\"true\" other:relativexpath=\"/trend_location\" ", "An XML aggregate of trending locations for the user.") +
				"</mirorel:info> " +
				Operation("GET", "twitterAccountSettings") +
				ScriptFooter;

			// DirectMessages maps most columns to nested paths through relativexpath; for example,
			// Text maps to /message_create/message_data/text. Most columns and the NextPageToken
			// input carry references="", while Sender_Id and Recipient_ID reference Users.ID. The
			// " column" suffix given to IdRangeInputs yields "The Min_Id column must be a valid
			// number but does not need to be a valid direct message Id." The method blocks come in
			// the order GET, a rejected MERGE, POST and DELETE.
			twitter["DIRECTMESSAGES.RSD"] = ScriptHeader +
				"<mirorel:info title=\"DirectMessages\" description=\"Send direct messages and query messages sent and received by the authenticated user.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" references=\"\" columnsize=\"100\" desc=\"The Id of the direct message.\" /> " +
				Column("Created_At", "datetime", "references=\"\" other:relativexpath=\"/created_timestamp\" ", "When the direct message was made.") +
				Column("Text", "string", "references=\"\" other:relativexpath=\"/message_create/message_data/text\" ", "The text of the direct message.") +
				Column("Sender_Id", "string", "references=\"Users.ID\" other:relativexpath=\"/message_create/sender_id\" ", "The Id for the sender of the message.") +
				Column("Source_App_Id", "string", "references=\"\" other:relativexpath=\"/message_create/source_app_id\" ", "The name for the sender of the message.") +
				Column("Recipient_ID", "string", "references=\"Users.ID\" other:relativexpath=\"/message_create/target/recipient_id\" ", "The Id for the recipient of the message.") +
				Column("User_Mentions", "string", "references=\"\" other:isaggregate=\"true\" other:relativexpath=\"/message_create/message_data/entities/user_mentions\" columnsize=\"5000\" ", "Mentions of other users in the tweet, returned as an XML aggregate.") +
				Column("URLs", "string", "references=\"\" other:isaggregate=\"true\" other:relativexpath=\"/message_create/message_data/entities/urls\" columnsize=\"5000\" ", "URLs in the tweet, returned as an XML aggregate.") +
				Column("Hashtags", "string", "references=\"\" other:isaggregate=\"true\" other:relativexpath=\"/message_create/message_data/entities/hashtags\" columnsize=\"5000\" ", "Hashtags in the tweet, returned as an XML aggregate.") +
				Column("Attachment_Id", "string", "references=\"\" other:relativexpath=\"/message_create/message_data/attachment/media/id_str\" columnsize=\"5000\" ", "Identifier of the media attached to the message.") +
				Column("Attachment_Url", "string", "references=\"\" other:relativexpath=\"/message_create/message_data/attachment/media/expanded_url\" columnsize=\"5000\" ", "Url of the media attached to the message.") +
				Column("Attachment_Type", "string", "references=\"\" other:relativexpath=\"/message_create/message_data/attachment/media/type\" columnsize=\"5000\" ", "Type of media attached to the message.") +
				NextPageTokenInput("references=\"\" ") +
				IdRangeInputs("direct messages", "direct message", " column") +
				"<input name=\"MediaId\" description=\"The media Ids to associate with the tweet.\" /> " +
				"<input name=\"MediaFilePath\" description=\"The media file path to associate with the tweet.\" /> " +
				IncludeEntitiesInput +
				"</mirorel:info> " +
				Operation("GET", "twitterDirectMessageList") +
				Rejected("Direct messages that have been sent may not be updated.") +
				Operation("POST", "twitterDirectMessageSend") +
				Operation("DELETE", "twitterDirectMessageDestroy") +
				ScriptFooter;

			// Favorites pairs each column with an other:outputname value. ID maps to id_str,
			// IDLong to id, Text to full_text and the From_User_ columns to user_ names; columns
			// without a mapped name pass an empty outputname. The ID key is writable, and its
			// description says it names a tweet to retweet on insert. EntityColumns gets the same
			// empty outputname and references prefix, and places it before the aggregate
			// attributes. Blocks: GET, a rejected MERGE, POST and DELETE.
			twitter["FAVORITES.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Favorites\" description=\"Create, delete, and query a list of favorite tweets of the authenticated user and allow the user to favorite new tweets or remove existing favorites.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"false\" key=\"true\" other:outputname=\"id_str\" references=\"\" columnsize=\"30\" desc=\"The Id of the status update or tweet. Set this value when inserting to retweet an existing tweet.\" /> " +
				"<attr name=\"IDLong\" xs:type=\"long\" readonly=\"false\" required=\"false\" other:outputname=\"id\" references=\"\" desc=\"The long type Id of the status update or tweet.\" /> " +
				Column("Created_At", "datetime", "other:outputname=\"\" references=\"\" ", "When the tweet was made.") +
				"<attr name=\"Text\" xs:type=\"string\" readonly=\"false\" required=\"false\" other:outputname=\"full_text\" references=\"\" desc=\"The text of the tweet.\"/> " +
				Column("Source", "string", "other:outputname=\"\" references=\"\" ", "Source of the tweet.") +
				Column("Favorited", "boolean", "other:outputname=\"\" references=\"\" ", "Boolean indicating if this tweet has been favorited.") +
				Column("Retweet_Count", "integer", "other:outputname=\"\" references=\"\" ", "The number of times the tweet has been retweeted.") +
				Column("From_User_Id", "string", "other:outputname=\"user_id\" references=\"Users.ID\" ", "Id of the user who made the tweet.") +
				Column("From_User", "string", "other:outputname=\"user_screen_name\" references=\"Users.Screen_Name\" ", "Screen name of the user who made the tweet.") +
				Column("From_User_Name", "string", "other:outputname=\"user_name\" references=\"Users.Name\" ", "Name of the user who made the tweet.") +
				Column("From_User_Lang", "string", "other:outputname=\"user_lang\" references=\"\" ", "Language code the from user is using.") +
				Column("From_User_Profile_URL", "string", "other:outputname=\"user_url\" references=\"\" ", "URL to the user who made the tweet.") +
				Column("From_User_Profile_Image_URL", "string", "other:outputname=\"user_profile_image_url\" references=\"\" ", "URL to the profile image for the from user.") +
				Column("From_User_Location", "string", "other:outputname=\"user_location\" references=\"\" ", "The location of the user.") +
				Column("To_User_Id", "string", "other:outputname=\"\" references=\"Users.ID\" ", "Id of the user whom the tweet was sent to.") +
				Column("To_User_Screen_Name", "string", "other:outputname=\"\" references=\"Users.Screen_Name\" ", "Screen name of the user whom the tweet was sent to.") +
				EntityColumns("other:outputname=\"\" references=\"\" ") +
				NextPageTokenInput("other:outputname=\"\" references=\"\" ") +
				IdRangeInputs("tweets", "tweet", "") +
				IncludeEntitiesInput +
				"</mirorel:info> " +
				Operation("GET", "twitterFavoritesGet") +
				Rejected("Updates cannot be performed on tweets.") +
				Operation("POST", "twitterFavoritesCreate") +
				Operation("DELETE", "twitterFavoritesDestroy") +
				ScriptFooter;

			// Followers has one GET block, mapped to twitterUserFollowers. User_Id and Screen_Name
			// are marked required and appwizard. Followers_Of_User_Id and Followers_Of_Screen_Name
			// are writable, required and reflectvalue, and their descriptions point users to the
			// WHERE clause. UserColumns gives all twenty user columns references="" and receives a
			// literal Follow_Request_Sent description in place of FollowRequestSentDesc.
			twitter["FOLLOWERS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Followers\" description=\"Query a list of users following the current Twitter account.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" references=\"\" columnsize=\"30\" desc=\"The Id of the user.\" /> " +
				Column("Name", "string", "references=\"Users.Name\" ", "The name of the user.") +
				"<attr name=\"User_Id\" xs:type=\"string\" readonly=\"true\" required=\"true\" references=\"Users.ID\" desc=\"The Id of the user.\" other:appwizard=\"true\"/> " +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"true\" required=\"true\" references=\"Users.Screen_Name\" desc=\"The screen name of the user.\" other:appwizard=\"true\"/> " +
				"<attr name=\"Followers_Of_User_Id\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.ID\" other:reflectvalue=\"true\" desc=\"Use this in the WHERE clause to retrieve the users a specific user is following other than the authenticated user.\"/> " +
				"<attr name=\"Followers_Of_Screen_Name\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.Screen_Name\" other:reflectvalue=\"true\" desc=\"Use this in the WHERE clause to retrieve the users a specific user is following other than the authenticated user.\"/> " +
				UserColumns("references=\"\" ", "If the user is a protected user, indicates if the authenticated user has sent a request to follow them.") +
				NextPageTokenInput("references=\"\" ") +
				UserLookupInputs +
				"</mirorel:info> " +
				Operation("GET", "twitterUserFollowers") +
				ScriptFooter;

			// Following differs from Followers in being writable. ID, User_Id and Screen_Name have
			// readonly false, and besides GET it carries POST to twitterUserFollow and DELETE to
			// twitterUserUnfollow. Its rejected MERGE block sits between POST and DELETE. The
			// filter columns are named Following_User_Id and Following_Screen_Name, and the
			// Follow_Request_Sent text comes from FollowRequestSentDesc.
			twitter["FOLLOWING.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Following\" description=\"Create, delete, and query a list of users that the current Twitter account is following, otherwise known as friends.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"false\" key=\"true\" references=\"\" columnsize=\"30\" desc=\"The Id of the user.\" /> " +
				Column("Name", "string", "references=\"Users.Name\" ", "The name of the user.") +
				"<attr name=\"User_Id\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.ID\" desc=\"The Id of the user.\" other:appwizard=\"true\"/> " +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.Screen_Name\" desc=\"The screen name of the user.\" other:appwizard=\"true\"/> " +
				"<attr name=\"Following_User_Id\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.ID\" other:reflectvalue=\"true\" desc=\"Use this in the WHERE clause to retrieve the users a specific user is following other than the authenticated user.\"/> " +
				"<attr name=\"Following_Screen_Name\" xs:type=\"string\" readonly=\"false\" required=\"true\" references=\"Users.Screen_Name\" other:reflectvalue=\"true\" desc=\"Use this in the WHERE clause to retrieve the users a specific user is following other than the authenticated user.\"/> " +
				UserColumns("references=\"\" ", FollowRequestSentDesc) +
				NextPageTokenInput("references=\"\" ") +
				UserLookupInputs +
				"</mirorel:info> " +
				Operation("GET", "twitterUserFollowing") +
				Operation("POST", "twitterUserFollow") +
				Rejected("You cannot update information about another user.") +
				Operation("DELETE", "twitterUserUnfollow") +
				ScriptFooter;

			// ListMembers takes the list through its List_Id column, which references Lists.ID, is
			// marked reflectvalue and appwizard, and carries a default value. UserColumns and
			// NextPageTokenInput get an empty extra, so none of the shared user columns here carry
			// a references attribute. The only method block is GET, mapped to twitterListMembers.
			twitter["LISTMEMBERS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"ListMembers\" description=\"Query the members of a specified list.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"30\" desc=\"The Id of the user.\" /> " +
				Column("List_Id", "string", "references=\"Lists.ID\" other:reflectvalue=\"true\" default=\"2031945\" other:appwizard=\"true\" ", "The Id of the list. Used to specify the list Id to retrieve tweets from.") +
				Column("Name", "string", "references=\"Users.Name\" ", "The name of the user.") +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"true\" required=\"true\" references=\"Users.Screen_Name\" desc=\"The screen name of the user.\"/> " +
				UserColumns("", FollowRequestSentDesc) +
				NextPageTokenInput("") +
				"</mirorel:info> " +
				Operation("GET", "twitterListMembers") +
				ScriptFooter;

			// Lists uses the three-argument Column for its plain columns, which passes an empty
			// extra. The Owner_ columns add both a references to Users and an outputname of the
			// matching user_ field. The six inputs after NextPageToken pick lists by subscriber,
			// member or owner, and Filter_To_Owned_Lists is the only one typed boolean. GET to
			// twitterListAll is the only method block.
			twitter["LISTS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Lists\" description=\"Query Twitter list information based on a set of criteria.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"100\" desc=\"The Id of the list.\" /> " +
				Column("Name", "string", "The name of the list.") +
				"<attr name=\"Full_Name\" xs:type=\"string\" readonly=\"true\" required=\"true\" desc=\"The full name of the list.\"/> " +
				Column("Slug", "string", "The Slug or name of the list.") +
				Column("Description", "string", "A description of the list.") +
				Column("Subscriber_Count", "integer", "The number of subscribers to the list.") +
				Column("Member_Count", "integer", "The number of members in the list.") +
				Column("Created_At", "datetime", "When the list was created.") +
				Column("Following", "boolean", "Boolean indicating if the authenticated user is following the list.") +
				Column("Mode", "string", "What mode the list is set to.") +
				Column("Owner_Id", "string", "references=\"Users.ID\" other:outputname=\"user_id\" ", "User Id for the owner of the list.") +
				Column("Owner_Name", "string", "references=\"Users.Name\" other:outputname=\"user_name\" ", "Name for the owner of the list.") +
				Column("Owner_Screen_Name", "string", "references=\"Users.Screen_Name\" other:outputname=\"user_screen_name\" ", "Screen name for the owner of the list.") +
				NextPageTokenInput("") +
				"<input name=\"Subscriber_Id\" description=\"Used to retrieve lists the specified User_Id is subscribed to.\" other:appwizard=\"true\"/> " +
				"<input name=\"Subscriber_Screen_Name\" description=\"Used to retrieve lists the specified User_Screen_Name is subscribed to.\" other:appwizard=\"true\"/> " +
				"<input name=\"Member_Id\" description=\"Used to retrieve lists the specified User_Id is a member of.\" other:appwizard=\"true\"/> " +
				"<input name=\"Member_Screen_Name\" description=\"Used to retrieve lists the specified User_Screen_Name is a member of.\" other:appwizard=\"true\"/> " +
				"<input name=\"Owner_User_Id\" description=\"Alternative method of specifying a list. Use this with a Slug to specify a list without the List_Id.\" other:appwizard=\"true\"/> " +
				"<input name=\"Filter_To_Owned_Lists\" xs:type=\"boolean\" description=\"When set to true or 1 , will return just lists the authenticating user owns, and the user represented by user_id or screen_name is a member of.\" other:appwizard=\"true\" /> " +
				"</mirorel:info> " +
				Operation("GET", "twitterListAll") +
				ScriptFooter;

			// ListSubscribers has the same shape as ListMembers. It has a read-only ID key, a
			// List_Id column with the same references, default, reflectvalue and appwizard
			// attributes in a different order, and UserColumns with no extra. Its single GET block
			// maps to twitterListSubscribers.
			twitter["LISTSUBSCRIBERS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"ListSubscribers\" description=\"Query the subscribers to a specified list.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"30\" desc=\"The Id of the user.\" /> " +
				Column("List_Id", "string", "references=\"Lists.ID\" default=\"2031945\" other:reflectvalue=\"true\" other:appwizard=\"true\" ", "Used to specify the list Id to retrieve tweets from.") +
				Column("Name", "string", "references=\"Users.Name\" ", "The name of the user.") +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"true\" required=\"true\" references=\"Users.Screen_Name\" desc=\"The screen name of the user.\"/> " +
				UserColumns("", FollowRequestSentDesc) +
				NextPageTokenInput("") +
				"</mirorel:info> " +
				Operation("GET", "twitterListSubscribers") +
				ScriptFooter;

			// Mentions is query-only, with GET mapped to twitterStatusMentions. Its read-only ID
			// key maps through outputname to id_str, IDLong to id and Text to full_text. Its user
			// columns are named User_ rather than From_User_ and reference Users.ID, Users.Name
			// and Users.Screen_Name. Besides the shared Min_ID, Max_ID and Include_Entities
			// inputs, it adds Include_Retweets with a default of true.
			twitter["MENTIONS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Mentions\" description=\"Query the most recent mentions (tweet containing @username) for the authenticating user.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" other:outputname=\"id_str\" columnsize=\"100\" desc=\"The Id of the status update or tweet. Set this value when inserting to instead retweet an existing tweet.\" /> " +
				"<attr name=\"IDLong\" xs:type=\"long\" readonly=\"false\" key=\"false\" other:outputname=\"id\" desc=\"The long type Id of the status update or tweet.\" /> " +
				Column("Created_At", "datetime", "When the tweet was made.") +
				Column("Text", "string", "other:outputname=\"full_text\" ", "The text of the tweet.") +
				Column("Source", "string", "Source of the tweet.") +
				Column("Favorited", "boolean", "Boolean indicating if this tweet has been favorited.") +
				Column("Favorite_Count", "integer", "The approximate number of times this tweet has been favorited.") +
				Column("Retweet_Count", "integer", "The number of times the tweet has been retweeted.") +
				Column("Retweeted_Status_Id", "string", "Id of the tweet which was retweeted by this one. Empty if the current tweet is not a retweet.") +
				Column("User_Id", "string", "references=\"Users.ID\" ", "Id of the user who made the tweet.") +
				Column("User_Name", "string", "references=\"Users.Name\" ", "Name of the user who made the tweet.") +
				Column("User_Screen_Name", "string", "references=\"Users.Screen_Name\" ", "Screen name of the user who made the tweet.") +
				Column("User_Location", "string", "Location of the user who made the tweet.") +
				Column("User_Profile_URL", "string", "URL to the profile of the user who made the tweet.") +
				Column("User_Profile_Image_URL", "string", "URL to the user's profile image.") +
				EntityColumns("") +
				NextPageTokenInput("") +
				IdRangeInputs("tweets", "tweet", "") +
				IncludeEntitiesInput +
				"<input name=\"Include_Retweets\" description=\"Boolean indicating whether or not to include retweets in the result set.\" default=\"true\" xs:type=\"boolean\" /> " +
				"</mirorel:info> " +
				Operation("GET", "twitterStatusMentions") +
				ScriptFooter;

			// Retweets declares IDLong through Column, so here that column is read-only, unlike
			// the hand-written IDLong of Favorites and Mentions. Text alone is declared by hand
			// with readonly false. The Contributors column gets the "An XML " prefix plus
			// aggregate and relativexpath attributes. IdRangeInputs is called with retweets and
			// retweet, so its text reads "only retweets that are equal to or newer". GET to
			// twitterStatusRetweetsOfMe is the only method block.
			twitter["RETWEETS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Retweets\" description=\"Query a list of retweets of the authenticated user.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" other:outputname=\"id_str\" columnsize=\"30\" desc=\"The Id of the status update or tweet.\" /> " +
				Column("IDLong", "long", "other:outputname=\"id\" ", "The long type Id of the status update or tweet.") +
				Column("Created_At", "datetime", "When the tweet was made.") +
				"<attr name=\"Text\" xs:type=\"string\" readonly=\"false\" required=\"false\" other:outputname=\"full_text\" desc=\"The text of the tweet.\"/> " +
				Column("Lang", "string", "Language code the tweet was made in.") +
				Column("Source", "string", "Source of the tweet.") +
				Column("Favorited", "boolean", "Boolean indicating if this tweet has been favorited.") +
				Column("Favorite_Count", "integer", "The approximate number of times this tweet has been favorited.") +
				Column("Retweeted", "boolean", "Boolean indicating if this tweet has been retweeted.") +
				Column("Retweet_Count", "integer", "The number of times the tweet has been retweeted.") +
				Column("Retweeted_Status_Id", "string", "Id of the tweet which was retweeted by this one. Empty if the current tweet is not a retweet.") +
				Column("Truncated", "boolean", "Boolean indicating if this tweet has been truncated.") +
				Column("Filter_Level", "string", "Indicates the maximum value that may be used and still stream this tweet.") +
				Column("Possibly_Sensitive", "string", PossiblySensitiveDesc) +
				Column("Withheld_Copyright", "boolean", "When present and set to true, it indicates that this piece of content has been withheld due to a DMCA complaint.") +
				Column("Withheld_Scope", "string", "When present, this column indicates whether the content being withheld is the status or a user.") +
				Column("Withheld_In_Countries", "string", "A list of uppercase, two-letter country codes of the countries this content is withheld from.") +
				Column("Contributors", "string", "other:isaggregate=\"true\" other:relativexpath=\"/contributors\" columnsize=\"5000\" ", "An XML " + ContributorsDesc) +
				Column("Coordinates_Coordinates", "string", "The geographic coordinates of this tweet (longitude first, then latitude).") +
				Column("Coordinates_Type", "string", "The type of coordinate, if applicable.") +
				Column("Place_Full_Name", "string", "The full name of the location of this tweet (city and state).") +
				Column("Place_Country", "string", "The country of origin of this tweet.") +
				Column("Current_User_Retweet_Id", "string", "Details the tweet Id of the authenticated user's own retweet (if it exists) of this tweet.") +
				Column("Scopes", "string", "A set of key-value pairs indicating the intended contextual delivery of the containing tweet. Currently used by Twitter's promoted products.") +
				Column("In_Reply_To_Status_Id", "string", "Represents the Id of the original status if this tweet is in reply to another.") +
				Column("User_Id", "string", "references=\"Users.ID\" ", "Id of the user who made the tweet. Use this in the WHERE clause to get retweets for a specific user other than the authenticated user.") +
				Column("User_Name", "string", "references=\"Users.Name\" ", "Name of the user who made the tweet.") +
				Column("User_Screen_Name", "string", "references=\"Users.Screen_Name\" ", "Screen name of the user who made the tweet.") +
				Column("User_Location", "string", "Location of the user who made the tweet.") +
				Column("User_Profile_URL", "string", "URL to the user who made the tweet.") +
				Column("User_Profile_Image_Url", "string", "URL to the profile image for the user who made the tweet.") +
				EntityColumns("") +
				NextPageTokenInput("") +
				IdRangeInputs("retweets", "retweet", "") +
				IncludeEntitiesInput +
				"</mirorel:info> " +
				Operation("GET", "twitterStatusRetweetsOfMe") +
				ScriptFooter;

			// Sys_Connect has an empty info element, declares no columns and has no method blocks.
			// Its body is a single call to twitteradoTestConnection, with no output name and no
			// push.
			twitter["SYS_CONNECT.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\"> </mirorel:info> " +
				"<mirorel:call op=\"twitteradoTestConnection\"/> " +
				ScriptFooter;

			// Sys_Indexes declares its columns by hand without Column, so they carry no readonly
			// or required attributes, and only IsUnique and IsPrimary have an xs:type. In place of
			// a call it pushes the result of coreListIndexes directly, and TableName is the input
			// naming the table.
			twitter["SYS_INDEXES.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\"> " +
				"<attr name=\"IndexName\" desc=\"The name of the index.\" /> " +
				"<attr name=\"ColumnName\" desc=\"The name of the column.\" /> " +
				"<attr name=\"CatalogName\" desc=\"The name of the catalog.\" /> " +
				"<attr name=\"SchemaName\" desc=\"The name of the schema.\" /> " +
				"<attr name=\"TableName\" desc=\"The name of the table.\" /> " +
				"<attr name=\"IsUnique\" xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/> " +
				"<attr name=\"IsPrimary\" xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\" /> " +
				"<attr name=\"Type\" desc=\"The type of the column.\" /> " +
				"<attr name=\"SortOrder\" desc=\"The order used in the collation of the index.\" /> " +
				"<input name=\"TableName\" desc=\"The name of the table to list indexes for.\" /> " +
				"</mirorel:info> " +
				"<mirorel:push op=\"coreListIndexes\" />" +
				ScriptFooter;

			// Trends has one GET block, mapped to twitterTrends. Latitude and Longitude are string
			// columns given default values through the extra argument of Column. The ID key's
			// description gives its syntax as Date | #. WoeId is an ordinary read-only column
			// whose description says supplying it avoids an extra request.
			twitter["TRENDS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Trends\" description=\"Query the daily trending topics from Twitter.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"100\" desc=\"A unique Id for the trending topic, denoted by the syntax Date | #\" /> " +
				Column("Date", "datetime", "The date for the trending topic.") +
				Column("Topic", "string", "The name of the trending topic.") +
				Column("WoeId", "string", "A Where on Earth Id for the location the topic is trending. Input this to keep from making an extra request to get the woeId from Twitter each time.") +
				Column("Country", "string", "The country the topic is trending in.") +
				Column("CountryCode", "string", "The country code the topic is trending in.") +
				Column("Latitude", "string", "default=\"40.7142\" ", "The latitude where trends are being searched for.") +
				Column("Longitude", "string", "default=\"-74.0064\" ", "The longitude where trends are being searched for.") +
				Column("Search_Terms", "string", "The search terms you would need to search for this trending topic.") +
				Column("Events", "string", "Any events associated with the topic.") +
				Column("Url", "string", "A URL to the Twitter search for this topic.") +
				Column("Promoted_Content", "string", "Any promoted content that is associated with the topic.") +
				"</mirorel:info> " +
				Operation("GET", "twitterTrends") +
				ScriptFooter;

			// Tweets is the widest table. Its ID key is writable, and IDLong, typed as string, is
			// bound to /id_str through relativexpath. From_User_Id and From_User_Screen_Name add
			// other:filterable. The entity columns are written inline, not through EntityColumns;
			// they add a Media aggregate and list columnsize first. The inputs after
			// Include_Entities cover search, list selection, media and environment options.
			// Blocks: GET to twitterStatusHomeTimeline, a rejected MERGE, POST to
			// twitterStatusUpdate and DELETE to twitterStatusDelete.
			twitter["TWEETS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Tweets\" description=\"Create, delete, and query status updates and tweets from the authenticated user.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"false\" key=\"true\" columnsize=\"30\" desc=\"The Id of the status update or tweet. Set this value when inserting to retweet an existing tweet.\" /> " +
				"<attr name=\"IDLong\" xs:type=\"string\" readonly=\"false\" required=\"false\" other:relativexpath=\"/id_str\" desc=\"The long type Id of the status update or tweet.\" /> " +
				"<attr name=\"SearchTerms\" xs:type=\"string\" readony=\"true\" required=\"false\" other:reflectvalue=\"true\" columnsize=\"200\" other:appwizard=\"true\" description=\"The SearchTerms to search against. This cannot be used with the Screen_Name or User_Id inputs. For more information on using the advanced query operators, see the Twitter API documentation here: https://dev.twitter.com/docs/using-search. Roughly 1500 results can be returned using the SearchTerms.\"/> " +
				Column("Created_At", "datetime", "When the tweet was made.") +
				"<attr name=\"Text\" xs:type=\"string\" readonly=\"false\" required=\"false\" other:outputname=\"full_text\" desc=\"The text of the tweet.\"/> " +
				Column("Lang", "string", "Language code the tweet was made in.") +
				Column("Source", "string", "Source of the tweet.") +
				Column("Favorited", "boolean", "Boolean indicating if this tweet has been favorited.") +
				Column("Favorite_Count", "integer", "The approximate number of times this tweet has been favorited.") +
				Column("Retweeted", "boolean", "Boolean indicating if this tweet has been retweeted.") +
				Column("Retweet_Count", "integer", "The number of times the tweet has been retweeted.") +
				Column("Retweeted_Status_Id", "string", "Id of the tweet which was retweeted by this one. Empty if the current tweet is not a retweet.") +
				Column("Truncated", "boolean", "Boolean indicating if this tweet has been truncated.") +
				Column("Filter_Level", "string", "Indicates the maximum value of the Filter_Level parameter that can be used and still stream this tweet.") +
				Column("Possibly_Sensitive", "string", PossiblySensitiveDesc) +
				Column("Withheld_Copyright", "boolean", "When present and set to true, indicates that this piece of content has been withheld due to a DMCA complaint.") +
				Column("Withheld_Scope", "string", "When present, indicates whether the content being withheld is the status or a user.") +
				Column("Withheld_In_Countries", "string", "A list of uppercase, two-letter country codes this content is withheld from.") +
				Column("Contributors", "string", "other:isaggregate=\"true\" columnsize=\"5000\" other:relativexpath=\"/contributors\" ", "An XML " + ContributorsDesc) +
				Column("Coordinates_Coordinates", "string", "The geographic coordinates of this tweet (longitude first, then latitude).") +
				Column("Coordinates_Type", "string", "The type of coordinate, if applicable.") +
				Column("Place_Full_Name", "string", "The full name of the location of this tweet (city and state).") +
				Column("Place_Country", "string", "The country of origin of this tweet.") +
				Column("Current_User_Retweet_Id", "string", "Details the tweet Id of the authenticated user's own retweet (if it exists) of this tweet.") +
				Column("Scopes", "string", "A set of key-value pairs indicating the intended contextual delivery of the containing tweet. Currently used by Twitter's promoted products.") +
				Column("In_Reply_To_Status_Id", "string", "Represents the Id of the original status if this tweet is in reply to another.") +
				Column("From_User_Id", "string", "references=\"Users.ID\" other:relativexpath=\"/user/id\" other:filterable=\"true\" ", "Id of the user who made the tweet. Use this in the WHERE clause to get tweets for the specified user.") +
				Column("From_User_Screen_Name", "string", "references=\"Users.Screen_Name\" other:relativexpath=\"/user/screen_name\" other:filterable=\"true\" ", "Screen name of the user who made the tweet. Use this in the WHERE clause to get tweets for the specified user.") +
				Column("From_User_Name", "string", "references=\"Users.Name\" other:relativexpath=\"/user/name\" ", "Name of the user who made the tweet.") +
				Column("From_User_Location", "string", "other:relativexpath=\"/user/location\" ", "Location of the user who made the tweet.") +
				Column("From_User_Profile_URL", "string", "other:relativexpath=\"/user/url\" ", "URL to the user who made the tweet. This is not returned when a SearchTerms is specified.") +
				Column("From_User_Profile_Image_Url", "string", "other:relativexpath=\"/user/profile_image_url\" ", "URL to the profile image for the from user.") +
				Column("To_User_Id", "string", "references=\"Users.ID\" ", "Id of the user who made the tweet. Use this in the WHERE clause to get tweets for the specified user.") +
				Column("To_User_Screen_Name", "string", "references=\"Users.Screen_Name\" ", "Screen name of the user who made the tweet.") +
				Column("User_Mentions", "string", "columnsize=\"5000\" other:isaggregate=\"true\" other:relativexpath=\"/entities/user_mentions\" ", "Mentions of other users in the tweet, returned as an XML aggregate.") +
				Column("URLs", "string", "columnsize=\"5000\" other:isaggregate=\"true\" other:relativexpath=\"/entities/urls\" ", "URLs in the tweet, returned as an XML aggregate. If SearchTerms is specified, set Include_Entities=true to retrieve URLs.") +
				Column("Hashtags", "string", "columnsize=\"5000\" other:isaggregate=\"true\" other:relativexpath=\"/entities/hashtags\" ", "Hashtags in the tweet, returned as an XML aggregate. If SearchTerms is specified, set Include_Entities=true to retrieve Hashtags.") +
				Column("Media", "string", "columnsize=\"5000\" other:isaggregate=\"true\" other:relativexpath=\"/entities/media\" ", "Media in the tweet, returned as an XML aggregate. If SearchTerms is specified, set Include_Entities=true to retrieve Media.") +
				NextPageTokenInput("") +
				IdRangeInputs("tweets", "tweet", "") +
				IncludeEntitiesInput +
				"<input name=\"Include_Retweets\" description=\"Boolean indicating whether or not to include retweets in the result set. Only useful when no filters are specified (listing own tweets), From_User_Id, From_User_Screen_Name are specified (listing a user's tweets) or when List_Id is specified (listing the tweets from a list of User ids). Has no effect when used with SearchTerms. By default twitter includes retweets.\" default=\"true\" xs:type=\"boolean\" /> " +
				"<input name=\"Result_Type\" description=\"Indicates the type of results to return when using a SearchTerms. Currently Twitter has only popular and recent results.\" value=\"popular,recent\" other:appwizard=\"true\"/> " +
				"<input name=\"List_Id\" description=\"Used to specify the list Id to retrieve tweets from. This value does not work with SearchTerms, Screen_Name, or User_Id.\" other:appwizard=\"true\"/> " +
				"<input name=\"Slug\" description=\"Alternative method of specifying a list. Use this in with an Owner_User_Id and Owner_Screen_Name to specify a list without a List_Id.\" other:appwizard=\"true\"/> " +
				"<input name=\"Owner_User_Id\" description=\"Alternative method of specifying a list. Use this with a Slug to specify a list without the list Id.\" other:appwizard=\"true\"/> " +
				"<input name=\"Owner_Screen_Name\" description=\"Alternative method of specifying a list. Use this with a Slug to specify a list without the List_Id.\" other:appwizard=\"true\"/> " +
				"<input name=\"Geocode\" description=\"If this parameter is used with a SearchTerms, the query will return tweets from the specified geographical location. The geocode is specified in this manner: Lat,Long,Radius. For example: 37.781157,-122.398720,25mi\" other:appwizard=\"true\"/> " +
				"<input name=\"RetweetId\" description=\"When making a new tweet, specify this value to retweet the specified tweet.\"/> " +
				"<input name=\"MediaId\" description=\"A comma-separated value of media Ids to associate with the tweet. You may include up to 4 photos or 1 animated GIF or 1 video in a tweet.\"/> " +
				"<input name=\"MediaFilePath\" description=\"A comma-separated value of media file paths to associate with the tweet. You may include up to 4 photos or 1 animated GIF or 1 video in a tweet.\"/> " +
				"<input name=\"EnvType\" desc=\"The environment type you want to use.\" default=\"30day\" values=\"30day,fullarchive\" /> " +
				"<input name=\"DevEnvironment\" desc=\"To begin using the new Premium APIs, you need to setup one or more dev environments for the endpoint and connect it to an app.\"/> " +
				"</mirorel:info> " +
				Operation("GET", "twitterStatusHomeTimeline") +
				Rejected("Updates cannot be performed on tweets.") +
				Operation("POST", "twitterStatusUpdate") +
				Operation("DELETE", "twitterStatusDelete") +
				ScriptFooter;

			// TweetStream builds its columns with StreamColumn, so none of them carry readonly or
			// required, and its ID attr has no key attribute. Follow, Track, Language and
			// Locations are attrs limited to the "=" operator through other:supportedoperators;
			// BackfillCount and Filter_Level are inputs with the same limit. Contributors uses the
			// "A JSON " prefix on ContributorsDesc. GET to twitterStatusStreaming is the only
			// method block.
			twitter["TWEETSTREAM.RSD"] = ScriptHeader +
				"<mirorel:info title=\"TweetStream\" description=\"Query public data flowing through Twitter.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" columnsize=\"30\" desc=\"The Id of the status update or tweet. Set this value when inserting to retweet an existing tweet.\" /> " +
				StreamColumn("Created_At", "datetime", "", "When the tweet was made.") +
				StreamColumn("Text", "string", "", "The text of the tweet.") +
				StreamColumn("Lang", "string", "", "Language code the tweet was made in.") +
				StreamColumn("Source", "string", "", "Source of the tweet.") +
				StreamColumn("Favorited", "boolean", "", "Boolean indicating if this tweet has been favorited.") +
				StreamColumn("Favorite_Count", "integer", "", "The approximate number of times this tweet has been favorited.") +
				StreamColumn("Retweeted", "boolean", "", "Boolean indicating if this tweet has been retweeted.") +
				StreamColumn("Retweet_Count", "integer", "", "The number of times the tweet has been retweeted.") +
				StreamColumn("Retweeted_Status_Id", "string", "", "Id of the tweet which was retweeted by this one. Empty if the current tweet is not a retweet.") +
				StreamColumn("Truncated", "boolean", "", "Boolean indicating if this tweet has been truncated.") +
				StreamColumn("Filter_Level", "string", "", "Indicates the maximum value of the Filter_Level parameter that can be used and still stream this tweet.") +
				StreamColumn("Possibly_Sensitive", "string", "", PossiblySensitiveDesc) +
				StreamColumn("Contributors", "string", "other:isaggregate=\"true\" other:relativexpath=\"/contributors\" columnsize=\"5000\" ", "A JSON " + ContributorsDesc) +
				StreamColumn("Coordinates_Coordinates", "string", "", "The geographic coordinates of this tweet (longitude first, then latitude).") +
				StreamColumn("Coordinates_Type", "string", "", "The type of coordinate, if applicable.") +
				StreamColumn("Place_Full_Name", "string", "", "The full name of the location of this tweet (city and state).") +
				StreamColumn("Place_Country", "string", "", "The country of origin of this tweet.") +
				StreamColumn("Current_User_Retweet_Id", "string", "", "Details the tweet Id of the authenticated users own retweet (if it exists) of this tweet.") +
				StreamColumn("In_Reply_To_Status_Id", "string", "", "Represents the Id of the original status if this tweet is in reply to another.") +
				StreamColumn("In_Reply_To_User_Id", "string", "", "Represents the Id of the original user if this tweet is in reply to another.") +
				StreamColumn("From_User_Id", "string", "references=\"Users.ID\" other:relativexpath=\"/user/id\" ", "Id of the user who made the tweet. Use this in the WHERE clause to get tweets for the specified user.") +
				StreamColumn("From_User_Screen_Name", "string", "references=\"Users.Screen_Name\" other:relativexpath=\"/user/screen_name\" ", "Screen name of the user who made the tweet. Use this in the WHERE clause to get tweets for the specified user.") +
				StreamColumn("From_User_Name", "string", "references=\"Users.Name\" other:relativexpath=\"/user/name\" ", "Name of the user who made the tweet.") +
				StreamColumn("From_User_Location", "string", "other:relativexpath=\"/user/location\" ", "Location of the user who made the tweet.") +
				StreamColumn("From_User_Profile_URL", "string", "other:relativexpath=\"/user/url\" ", "URL to the user who made the tweet. This is not returned when a SearchTerms is specified.") +
				StreamColumn("From_User_Profile_Image_Url", "string", "other:relativexpath=\"/user/profile_image_url\" ", "URL to the profile image for the from user.") +
				StreamColumn("User_Mentions", "string", "other:isaggregate=\"true\" other:relativexpath=\"/entities/user_mentions\" columnsize=\"5000\" ", "Mentions of other users in the tweet, returned as an JSON aggregate.") +
				StreamColumn("URLs", "string", "other:isaggregate=\"true\" other:relativexpath=\"/entities/urls\" columnsize=\"5000\" ", "URLs in the tweet, returned as an XML aggregate.") +
				StreamColumn("Hashtags", "string", "other:isaggregate=\"true\" other:relativexpath=\"/entities/hashtags\" columnsize=\"5000\" ", "Hashtags in the tweet, returned as an XML aggregate.") +
				"<attr name=\"Follow\" xs:type=\"string\" description=\"A comma separated list of user IDs, indicating the users whose Tweets should be delivered on the stream. Following protected users is not supported.\" other:supportedoperators=\"=\"/> " +
				"<attr name=\"Track\" xs:type=\"string\" description=\"A comma separated list of phrases which will be used to determine what Tweets will be delivered on the stream.\" other:supportedoperators=\"=\"/> " +
				"<attr name=\"Language\" xs:type=\"string\" description=\"Setting this parameter to a comma-separated list of BCP 47 language identifiers corresponding to any of the languages listed on Twitter&apos;s advanced search page will only return Tweets that have been detected as being written in the specified languages. \" other:supportedoperators=\"=\"/> " +
				"<attr name=\"Locations\" xs:type=\"string\" description=\"A comma separated list of longitude,latitude pairs specifying a set of bounding boxes to filter Tweets by. Only geolocated Tweets falling within the requested bounding boxes will be included unlike the Search API, the location of the user field is not used to filter Tweets.\" other:supportedoperators=\"=\"/> " +
				"<input name=\"BackfillCount\" description=\"When reconnecting to a streaming endpoint, the count parameter may included to attempt to backfill missed messages which occurred during the disconnect period. The supplied value may be an integer from 1 to 150000 or from -1 to -150000. If a positive number is specified, the stream will transition to live values once the backfill has been delivered to the client. If a negative number is specified, the stream will disconnect once the backfill has been delivered to the client.\" other:supportedoperators=\"=\"/> " +
				"<input name=\"Filter_Level\" description=\"Returned amount of tweets. The default value is none, which includes all available Tweets.\" other:supportedoperators=\"=\" values=\"none,low,medium\" default=\"none\"/> " +
				"</mirorel:info> " +
				Operation("GET", "twitterStatusStreaming") +
				ScriptFooter;

			// Users is query-only, with GET mapped to twitterUserLookup. SearchTerms is a
			// read-only column marked reflectvalue and appwizard. Screen_Name is declared by hand
			// with other:filterable and a filterName of screen_name. The twenty shared user
			// columns come from UserColumns with an empty extra, followed by profile and theme
			// columns. The inputs are NextPageToken, User_ID and the Min_ID/Max_ID pair worded for
			// users.
			twitter["USERS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"Users\" description=\"Query a list of users based on the SearchTerms, Id, or Screen_Name.\"> " +
				"<attr name=\"ID\" xs:type=\"string\" readonly=\"true\" key=\"true\" columnsize=\"30\" desc=\"The Id of the user. A comma-separated list of user Ids may be used in the WHERE clause to get data about multiple users.\" /> " +
				Column("SearchTerms", "string", "other:reflectvalue=\"true\" other:appwizard=\"true\" ", "A SearchTerms to use while searching users. This can return up to 1000 results.") +
				Column("Name", "string", "The name of the user.") +
				"<attr name=\"Screen_Name\" xs:type=\"string\" readonly=\"true\" required=\"true\" desc=\"The screen name of the user.\" other:filterable=true other:filterName=\"screen_name\"/> " +
				UserColumns("", FollowRequestSentDesc) +
				Column("Description", "string", "The description of the user.") +
				Column("Url", "string", "A URL to the user page on Twitter.") +
				Column("Default_Profile", "boolean", "Boolean indicating if the user is using the default profile design/theme.") +
				Column("Default_Profile_Image", "boolean", "Boolean indicating if the user is using the default Twitter profile image.") +
				Column("Profile_Background_Color", "string", "Background color for the user's theme.") +
				Column("Profile_Background_Image_Url", "string", "HTTP URL for the user's background image in their theme settings.") +
				Column("Profile_Background_Image_Url_Https", "string", "HTTPS URL for the user's background image in their theme settings.") +
				Column("Profile_Background_Tile", "boolean", "Boolean indicating if the user has used the Tile Background checkbox in their theme settings.") +
				Column("Profile_Image_Url_Https", "string", "HTTPS URL for the user's profile image.") +
				Column("Profile_Link_Color", "string", "Hexadecimal color code for the user's links.") +
				Column("Profile_Sidebar_Border_Color", "string", "The sidebar border color for the user.") +
				Column("Profile_Sidebar_Fill_Color", "string", "The sidebar fill color for the user.") +
				Column("Profile_Text_Color", "string", "The hexadecimal color code for text in the user's settings.") +
				Column("Profile_Use_Background_Image", "string", "Boolean indicating if the user is using the background image.") +
				Column("Show_All_Inline_Media", "string", "Boolean indicating if the user has enabled viewing all in-line media (pictures, videos, etc).") +
				NextPageTokenInput("") +
				"<input name=\"User_ID\" description=\"The Id of the user to return results for. This can be used in the WHERE clause of an SQL statement as a comma-separated list. Only up to 100 user Ids can be submitted per request.\" other:appwizard=\"true\" /> " +
				IdRangeInputs("users", "user", "") +
				"</mirorel:info> " +
				Operation("GET", "twitterUserLookup") +
				ScriptFooter;

			// Files ending in .MIROREL describe stored procedures. They use input and output elements
			// instead of attr, and they set operationname directly rather than going through
			// Operation.
			twitter["GEOSEARCH.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"GeoSearch\" description=\"Run a geo-search against the Twitter service.\"> " +
				"<input name=\"Latitude\" description=\"The latitude to search around. This parameter will be ignored unless it is inside the range -90.0 to 90.0 inclusive. (North is positive.) It will also be ignored if there is not a corresponding Longitude input.\" /> " +
				"<input name=\"Longitude\" description=\"The longitude to search around. The valid ranges for longitude are -180.0 to 180.0 inclusive. (East is positive). This parameter will be ignored if it is outside that range, if it is not a number, if Geo_Enabled is disabled, or if there not a corresponding Latitude input. \" /> " +
				"<input name=\"IP\" description=\"An IP address. Used when attempting to fix geo-location based off of the user.\" /> " +
				"<input name=\"Accuracy\" description=\"A hint on the region in which to search. If a number, then this is a radius in meters, but it can also take a string that is suffixed with ft to specify feet. If this is not passed in, then it is assumed to be 0m. \" /> " +
				"<input name=\"ContainedWithin\" description=\"The place Id that you would like to restrict the search results to. Setting this value means only places within the given place Id will be found.\" /> " +
				"<input name=\"Granularity\" description=\"The minimal granularity of place types to return. Valid values are poi, neighborhood, city, admin, or country. If no granularity is provided for the request, neighborhood is assumed. Setting this to city, for example, will find places that have a type of city, admin, or country. \" /> " +
				"<input name=\"MaxResults\" description=\"A hint as to the number of results to return. This does not guarantee that the number of results returned will equal MaxResults, but instead informs how many nearby results to return.\" /> " +
				"<input name=\"Query\" description=\"Free-form text to match against while executing a geo-based query. This parameter is best suited for finding nearby locations by name. Note that the query must be URL encoded.\" /> " +
				"<output name=\"Id\" desc=\"The place Id.\"/> " +
				"<output name=\"Name\" desc=\"Name of the place.\"/> " +
				"<output name=\"Country\" desc=\"The country name where the coordinates are located.\"/> " +
				"<output name=\"CountryCode\" desc=\"The code for the country.\"/> " +
				"<output name=\"FullName\" desc=\"Full name of the place.\"/> " +
				"<output name=\"Latitude\" desc=\"The latitude of the place.\"/> " +
				"<output name=\"Longitude\" desc=\"The longitude of the place.\"/> " +
				"<output name=\"PlaceType\" desc=\"The type of place (city, neighborhood, etc.)\"/> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationname\" value=\"twitterGeoSearch\"/> " +
				"<mirorel:call op=\"twitteradoOperation\" output=\"out\"> <mirorel:push/> </mirorel:call>" +
				ScriptFooter;

			// GetOAuthAccessToken sets operationname to twitterAuth and calls
			// twitteradoGetAccessToken rather than twitteradoOperation. Inside the call it builds
			// an item named toout: secret_key becomes oauthaccesstokensecret and access_token
			// becomes oauthaccesstoken, each falling back to an empty string through def(''). It
			// then pushes toout. The expiresin field is set to the literal -1, so ExpiresIn is
			// always -1, which the output's description reads as a token that does not expire.
			twitter["GETOAUTHACCESSTOKEN.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"GetOAuthAccessToken\" description=\"Obtains the OAuth access token to be used for authentication with Twitter. If using a Windows application, set AuthMode to APP. If using a Web App, set AuthMode to WEB and specify the AuthToken, AuthKey, and Verifier returned by GetOAuthAuthorizationUrl.\"> " +
				"<input name=\"AuthMode\" description=\"Enter either APP or WEB. The type of authentication mode to use. Set to APP to get authentication tokens via a Windows app (.exe). Set to WEB to get authentication tokens via a Web app.\" default=\"APP\"/> " +
				"<input name=\"AuthToken\" description=\"The authentication token returned by GetOAuthAuthorizationUrl. Required for only the Web AuthMode.\"/> " +
				"<input name=\"AuthKey\" description=\"The AuthKey returned by GetOAuthAuthorizationUrl. Required for only the Web AuthMode.\"/> " +
				"<input name=\"Verifier\" description=\"The verifier token returned by Twitter after using the URL obtained with GetOAuthAuthorizationURL. Required for only the Web AuthMode.\"/> " +
				"<input name=\"State\" desc=\"Any value that you wish to be sent with the callback.\"/> " +
				"<output name=\"OAuthAccessToken\" description=\"The OAuth access token.\"/> " +
				"<output name=\"OAuthAccessTokenSecret\" description=\"The OAuth access token secret.\"/> " +
				"<output name=\"ExpiresIn\" description='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationname\" value=\"twitterAuth\"/> " +
				"<mirorel:call op=\"twitteradoGetAccessToken\" output=\"out\"> " +
				"<mirorel:set attr=\"toout.oauthaccesstokensecret\" value=\"[out.secret_key | def('')]\"/> " +
				"<mirorel:set attr=\"toout.oauthaccesstoken\" value=\"[out.access_token | def('')]\"/> " +
				"<mirorel:set attr=\"toout.expiresin\" value=\"-1\"/> " +
				"<mirorel:push item=\"toout\"/> " +
				"</mirorel:call> " +
				ScriptFooter;

			// GetOAuthAuthorizationURL sets operationname to twitterGetUserAuthorizationURL and
			// calls twitteradoOperation. It then copies the result into toout, renaming token to
			// authtoken, secret_key to authkey and url to url, each defaulting to an empty string.
			// By the descriptions of both scripts, the AuthToken and AuthKey it returns are what
			// GetOAuthAccessToken takes in WEB mode.
			twitter["GETOAUTHAUTHORIZATIONURL.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Gets the authorization URL, AuthToken, and AuthKey from Twitter. Navigate to the authorization URL in an Internet browser. This will return a verifier token that you will need to use as input along with the AuthToken for the GetOAuthAccessToken stored procedure.\"> " +
				"<input name=\"CallbackURL\" desc=\"The URL that Twitter will return to after the user has authorized your app.\"/> " +
				"<input name=\"State\" desc=\"Any value that you wish to be sent with the callback.\"/> " +
				"<output name=\"URL\" desc=\"The URL to be entered into a Web browser to obtain the verifier token and authorize your Twitter app with.\"/> " +
				"<output name=\"AuthToken\" desc=\"A token used as input for the GetOAuthAccessToken stored procedure to verify the request and obtain the OAuth access token.\"/> " +
				"<output name=\"AuthKey\" desc=\"A key used as input for the GetOAuthAccessToken stored procedure to verify the request and obtain the OAuth access token.\"/> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationname\" value=\"twitterGetUserAuthorizationURL\"/> " +
				"<mirorel:call op=\"twitteradoOperation\" output=\"out\"> " +
				"<mirorel:set attr=\"toout.authtoken\" value=\"[out.token | def('')]\"/> " +
				"<mirorel:set attr=\"toout.authkey\" value=\"[out.secret_key | def('')]\"/> " +
				"<mirorel:set attr=\"toout.url\" value=\"[out.url | def('')]\"/> " +
				"<mirorel:push item=\"toout\"/> " +
				"</mirorel:call> " +
				ScriptFooter;

			// GetRemainingRequests sets operationname to twitterRateLimitStatus. It copies five
			// result fields one to one into toout (remaining_requests, reset_time, limit,
			// reset_time_seconds and api_request), each with an empty-string default, before
			// pushing toout. Resources is the only input.
			twitter["GETREMAININGREQUESTS.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"GetRemainingRequests\" description=\"Returns the number of remaining requests that can be made to Twitter and how long until the request limit is reset.\"> " +
				"<input name=\"Resources\" desc=\"A comma-separated list of the resources you want to request rate limit information about. For example: search,users,statuses\" /> " +
				"<output name=\"Remaining_Requests\" desc=\"The number of remaining API requests.\"/> " +
				"<output name=\"Reset_Time\" desc=\"When your available API requests will reset.\"/> " +
				"<output name=\"Reset_Time_Seconds\" desc=\"The time in seconds since 1/1/1970 when your remaining API requests will be reset.\"/> " +
				"<output name=\"Limit\" desc=\"Your limit of total API requests per window. At the moment, each window is 15 minutes.\"/> " +
				"<output name=\"Api_Request\" desc=\"The API request the rate limit information returned goes with.\"/> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationname\" value=\"twitterRateLimitStatus\"/> " +
				"<mirorel:call op=\"twitteradoOperation\" output=\"out\"> " +
				"<mirorel:set attr=\"toout.remaining_requests\" value=\"[out.remaining_requests | def('')]\"/> " +
				"<mirorel:set attr=\"toout.reset_time\" value=\"[out.reset_time | def('')]\"/> " +
				"<mirorel:set attr=\"toout.limit\" value=\"[out.limit | def('')]\"/> " +
				"<mirorel:set attr=\"toout.reset_time_seconds\" value=\"[out.reset_time_seconds | def('')]\"/> " +
				"<mirorel:set attr=\"toout.api_request\" value=\"[out.api_request | def('')]\"/> " +
				"<mirorel:push item=\"toout\"/> " +
				"</mirorel:call> " +
				ScriptFooter;

			// ReverseGeoSearch has the same body as GeoSearch, setting operationname, here to
			// twitterGeoReverseGeocode, calling twitteradoOperation and pushing inside the call
			// with no renaming. Latitude and Longitude are plain inputs here, listed after
			// Accuracy and Granularity.
			twitter["REVERSEGEOSEARCH.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"ReverseGeoSearch\" description=\"Reverse-searches a place based on the specified latitude and longitude.\"> " +
				"<input name=\"Accuracy\" description=\"A hint on the region in which to search. If a number, then this is a radius in meters, but it can also take a string that is suffixed with ft to specify feet. If this is not passed in, then it is assumed to be 0m. \" /> " +
				"<input name=\"Granularity\" description=\"This is the minimal granularity of place types to return. Valid values are poi, neighborhood, city, admin, or country. If no granularity is provided for the request, neighborhood is assumed. Setting this to city, for example, will find places that have a type of city, admin, or country. \" /> " +
				"<input name=\"Latitude\" description=\"The latitude to search around. This parameter will be ignored unless it is inside the range -90.0 to 90.0 inclusive. (North is positive.) It will also be ignored if there is not a corresponding Longitude input.\" /> " +
				"<input name=\"Longitude\" description=\"The longitude to search around. The valid ranges for longitude are -180.0 to  180.0 inclusive. (East is positive.) This parameter will be ignored if it is outside that range, if it is not a number, if Geo_Enabled is disabled, or if there not a corresponding Latitude input.\" /> " +
				"<input name=\"MaxResults\" description=\"A hint as to the number of results to return. This does not guarantee that the number of results returned will equal MaxResults, but instead informs how many nearby results to return.\" /> " +
				"<output name=\"Id\" desc=\"The place Id.\"/> " +
				"<output name=\"Name\" desc=\"Name of the place.\"/> " +
				"<output name=\"Country\" desc=\"The country name where the coordinates are located.\"/> " +
				"<output name=\"CountryCode\" desc=\"The code of the country.\"/> " +
				"<output name=\"FullName\" desc=\"Full name of the place.\"/> " +
				"<output name=\"Latitude\" desc=\"The latitude of the place.\"/> " +
				"<output name=\"Longitude\" desc=\"The longitude of the place.\"/> " +
				"<output name=\"PlaceType\" desc=\"The type of place (i.e., city, neighborhood, etc.)\"/> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationname\" value=\"twitterGeoReverseGeocode\"/> " +
				"<mirorel:call op=\"twitteradoOperation\" output=\"out\"> <mirorel:push/> </mirorel:call>" +
				ScriptFooter;

			// UploadMedia takes one required input, MediaFilePath, and declares one output,
			// MediaId. It sets the operation name UploadMedia, calls twitteradoOperation and
			// pushes the item named toout.
			twitter["UPLOADMEDIA.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"UploadMedia\" description=\"Uploads an image or video.\"> " +
				"<input name=\"MediaFilePath\" description=\"A comma-separated value of media file path to associate with the Tweet. You can include up to 4 photos or 1 animated GIF or 1 video in a Tweet.\" required=\"true\" /> " +
				"<output name=\"MediaId\" description=\"The Ids of the media uploaded.\" /> " +
				"</mirorel:info> " +
				"<mirorel:set attr=\"operationName\" value=\"UploadMedia\" /> " +
				"<mirorel:call op=\"twitteradoOperation\" out=\"toout\"> <mirorel:push item=\"toout\" /> </mirorel:call>" +
				ScriptFooter;

			// SYS_ACTIVATELICENSE is hidden through other:ishidden and has an empty description.
			// Its body pushes coreInstallLicense, with ProductKey and FileLocation as required
			// inputs. SYS_INSTALLTRIALLICENSE pushes the same op with a different set of inputs.
			twitter["SYS_ACTIVATELICENSE.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\"> " +
				"<input name=\"ProductKey\" required =\"true\" desc=\"The product key to be activated.\"/> " +
				"<input name=\"FileLocation\" required =\"true\" desc=\"The location to store the license file.\"/> " +
				"</mirorel:info> " +
				"<mirorel:push op=\"coreInstallLicense\"/>" +
				ScriptFooter;

			// SYS_CLEARMETADATACACHE is hidden and pushes coreClearMetadataCache. CacheType lists
			// its allowed values through the values attribute, and Name takes a table or procedure
			// name.
			twitter["SYS_CLEARMETADATACACHE.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\"> " +
				"<input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" /> " +
				"<input name=\"Name\" desc=\"The table or procedure name.\"/> " +
				"</mirorel:info> " +
				"<mirorel:push op=\"coreClearMetadataCache\"/>" +
				ScriptFooter;

			// SYS_INSTALLTRIALLICENSE shares coreInstallLicense with SYS_ACTIVATELICENSE, but asks
			// for Name, Email and FileLocation, all required, in place of a product key.
			twitter["SYS_INSTALLTRIALLICENSE.MIROREL"] = ScriptHeader +
				"<mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\"> " +
				"<input name=\"Name\" required =\"true\" desc=\"The user name.\"/> " +
				"<input name=\"Email\" required =\"true\" desc=\"The user email address.\"/> " +
				"<input name=\"FileLocation\" required =\"true\" desc=\"The location to store the license file.\"/> " +
				"</mirorel:info> " +
				"<mirorel:push op=\"coreInstallLicense\"/>" +
				ScriptFooter;

			// Keyed with .RSD although it follows the .MIROREL entries. Its position in this
			// constructor has no effect on lookup, since GetScript goes by key alone. The info
			// element is marked other:isinternal and holds a single NextPageToken attr tagged
			// other:extension="api_call"; there are no method blocks or calls.
			twitter["SYS_EXTENSIONCOLUMNS.RSD"] = ScriptHeader +
				"<mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\"> " +
				"<attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" /> " +
				"</mirorel:info>" +
				ScriptFooter;
		}

		/// <summary>
		/// Returns the script with the given file name, or null when there is none.
		/// </summary>
		public string GetScript(string name) {
			// Null and empty names return null before ToUpper is reached, so HasScript answers
			// false for them without throwing.
			if (string.IsNullOrEmpty(name)) {
				return null;
			}
			string script;
			// Upper-cased because every key the static constructor stores is upper case. For
			// example, "tweets.rsd" and "Tweets.Rsd" both become TWEETS.RSD and find the same
			// script. The name must include its extension, since .RSD and .MIROREL entries are
			// stored with it.
			if (scripts.TryGetValue(name.ToUpper(), out script)) {
				return script;
			}
			// Unknown names give null rather than an exception; HasScript relies on this to report
			// a missing script.
			return null;
		}

		public bool HasScript(string name) {
			// Goes through GetScript, so it follows the same rules: it ignores case and answers
			// false for null, empty or unknown names.
			return GetScript(name) != null;
		}

		public string[] GetScriptNames() {
			// Copies the keys into a new array, so changing the returned array leaves the shared
			// dictionary untouched. Names come back in their stored upper-case form with
			// extensions, such as ACCOUNTSETTINGS.RSD, in the dictionary's enumeration order;
			// nothing here sorts them.
			string[] names = new string[scripts.Count];
			scripts.Keys.CopyTo(names, 0);
			return names;
		}

		public static TableScripts GetDefault() {
			// Passes "Twitter", which GetForProvider upper-cases to TWITTER, the only key the
			// static constructor adds to providers.
			return GetForProvider("Twitter");
		}

		public static TableScripts GetForProvider(string provider) {
			// Upper-cased to match the keys in providers. Because ToUpper is called directly on
			// the argument, a null provider throws NullReferenceException before any lookup.
			string key = provider.ToUpper();
			// Each call returns a fresh instance, but the script text it reads is shared.
			TableScripts result = new TableScripts();
			Dictionary<string, string> found;
			// On a hit, the instance's scripts field is pointed at the shared inner dictionary
			// rather than a copy, so every instance for TWITTER sees the same entries.
			if (providers.TryGetValue(key, out found)) {
				result.scripts = found;
			}
			// Returned whether or not the provider matched. For an unknown name such as
			// GetForProvider("Other"), scripts keeps its empty dictionary from the initializer, so
			// GetScript returns null for any name and GetScriptNames returns an empty array.
			return result;
		}

		/// <summary>
		/// Shorthand for a column with no extra attributes: Column("Name", "string", "The name of
		/// the list.") becomes the four-argument form with extra set to "". Because both overloads
		/// take only strings, the argument count alone picks which one runs. A three-argument call
		/// therefore always treats its third argument as the description.
		/// </summary>
		private static string Column(string name, string type, string desc) {
			return Column(name, type, "", desc);
		}

		/// <summary>
		/// Every column built here is read-only and optional, so any writable or required column in
		/// the scripts has to be written out by hand. extra is inserted verbatim between required
		/// and desc, so it must be empty or end with a space, as the extras passed in this file do.
		/// </summary>
		private static string Column(string name, string type, string extra, string desc) {
			// Example: Column("Lang", "string", "x=\"1\" ", "Code.") gives <attr name="Lang"
			// xs:type="string" readonly="true" required="false" x="1" desc="Code."/> followed by a
			// space. Nothing is escaped, so a description containing a double quote would end the
			// desc attribute early.
			return "<attr name=\"" + name + "\" xs:type=\"" + type + "\" readonly=\"true\" required=\"false\" " + extra + "desc=\"" + desc + "\"/> ";
		}

		/// <summary>
		/// Like Column, but without readonly and required; TweetStream is its only user. extra
		/// again goes in verbatim and needs a trailing space when not empty, and most stream
		/// columns pass "".
		/// </summary>
		private static string StreamColumn(string name, string type, string extra, string desc) {
			return "<attr name=\"" + name + "\" xs:type=\"" + type + "\" " + extra + "desc=\"" + desc + "\"/> ";
		}

		/// <summary>
		/// Builds the NextPageToken input with NextPageTokenDesc. Callers pass the same extra they
		/// give their columns, such as references="" in DirectMessages or the empty outputname and
		/// references pair in Favorites; when not empty, it must end with a space.
		/// </summary>
		private static string NextPageTokenInput(string extra) {
			return "<input name=\"NextPageToken\" xs:type=\"string\" readonly=\"true\" required=\"false\" " + extra + "desc=\"" + NextPageTokenDesc + "\"/> ";
		}

		/// <summary>
		/// Produces the Min_ID and Max_ID inputs with descriptions worded for the table. rows is
		/// the plural noun and row the singular. suffix is placed straight after "Min_Id" and
		/// "Max_Id", so a non-empty suffix needs its own leading space.
		/// </summary>
		private static string IdRangeInputs(string rows, string row, string suffix) {
			// Example: DirectMessages passes ("direct messages", "direct message", " column"). The
			// Min_ID text then reads "only direct messages that are equal to or newer than ... The
			// Min_Id column must be a valid number but does not need to be a valid direct message
			// Id."
			return "<input name=\"Min_ID\" desc=\"Specifies the lowest Id to return results for. Ids are stored in increasing numerical order, so specifying this value means that only " + rows + " that are equal to or newer than the creation date of the specified Id will be returned. The Min_Id" + suffix + " must be a valid number but does not need to be a valid " + row + " Id.\"/> " +
				"<input name=\"Max_ID\" desc=\"Specifies the highest Id to return results for. Ids are stored in increasing numerical order, so specifying this value means that only " + rows + " that are equal to or older than the creation date of the specified Id will be returned. The Max_Id" + suffix + " must be a valid number but does not need to be a valid " + row + " Id.\"/> ";
		}

		/// <summary>
		/// Returns the User_Mentions, URLs and Hashtags aggregate columns, each with columnsize
		/// 5000 and a relativexpath under /entities. extra goes in front of the fixed attributes;
		/// for Favorites, the empty outputname and references land before other:isaggregate on all
		/// three.
		/// </summary>
		private static string EntityColumns(string extra) {
			return Column("User_Mentions", "string", extra + "other:isaggregate=\"true\" other:relativexpath=\"/entities/user_mentions\" columnsize=\"5000\" ", "Mentions of other users in the tweet, returned as an XML aggregate.") +
				Column("URLs", "string", extra + "other:isaggregate=\"true\" other:relativexpath=\"/entities/urls\" columnsize=\"5000\" ", "URLs in the tweet, returned as an XML aggregate.") +
				Column("Hashtags", "string", extra + "other:isaggregate=\"true\" other:relativexpath=\"/entities/hashtags\" columnsize=\"5000\" ", "Hashtags in the tweet, returned as an XML aggregate.");
		}

		/// <summary>
		/// Returns the twenty user-profile columns shared by Followers, Following, ListMembers,
		/// ListSubscribers and Users, in a fixed order from Location to Is_Translator. extra goes
		/// to every one of them, which is how Followers and Following give each an empty references
		/// attribute. followRequestSentDesc changes only the description of Follow_Request_Sent.
		/// </summary>
		private static string UserColumns(string extra, string followRequestSentDesc) {
			return Column("Location", "string", extra, "The location of the user.") +
				Column("Profile_URL", "string", extra, "The URL for the user's profile.") +
				Column("Profile_Image_URL", "string", extra, "The URL for the image of the user.") +
				Column("Protected", "boolean", extra, "The privacy flag of the user. If true, then the user's account is private and only their approved followers can read their tweets or see extended information about them.") +
				Column("Lang", "string", extra, "The ISO language code of the user.") +
				Column("Created_At", "datetime", extra, "When the user account was created.") +
				Column("Friends_Count", "integer", extra, "The number of people this user is following.") +
				Column("Followers_Count", "integer", extra, "The number of followers the user has.") +
				Column("Favourites_Count", "integer", extra, "The number of favorites the user has.") +
				Column("Statuses_Count", "integer", extra, "The number of status updates or tweets the user has made.") +
				Column("UTC_Offset", "integer", extra, "The Coordinated Universal Time offset for the user in seconds.") +
				Column("Time_Zone", "string", extra, "The time zone of the user.") +
				Column("Notifications", "boolean", extra, "Boolean indicating if the user has notifications enabled.") +
				Column("Geo_Enabled", "boolean", extra, "Boolean indicating if the user has geo-enabled turned on in their profile.") +
				Column("Verified", "boolean", extra, "Boolean indicating if the user account has been verified.") +
				Column("Following", "boolean", extra, "Boolean indicating if the user is following you.") +
				Column("Contributors_Enabled", "boolean", extra, "Boolean indicating if contributors are enabled for the account. Typically used in multiuser accounts.") +
				Column("Follow_Request_Sent", "boolean", extra, followRequestSentDesc) +
				Column("Listed_Count", "integer", extra, "The number of public lists a user is listed in. -1 if unknown.") +
				Column("Is_Translator", "boolean", extra, "Boolean indicating if the user contributes to translating Twitter in other languages.");
		}

		/// <summary>
		/// Emits one nested script element for a verb. Tables list one block per verb they support,
		/// so adding a verb to a table means adding another Operation or Rejected call to its
		/// concatenation before ScriptFooter.
		/// </summary>
		private static string Operation(string method, string operationName) {
			// Example: Operation("GET", "twitterTrends") yields a script element with method="GET"
			// that sets operationname to twitterTrends, then calls twitteradoOperation with output
			// out and pushes out.
			return "<mirorel:script method=\"" + method + "\"> " +
				"<mirorel:set attr=\"operationname\" value=\"" + operationName + "\"/> " +
				"<mirorel:call op=\"twitteradoOperation\" output=\"out\"> <mirorel:push item=\"out\"/> </mirorel:call> " +
				"</mirorel:script> ";
		}

		/// <summary>
		/// Emits a MERGE block that only throws code 300 with the given message. DirectMessages,
		/// Favorites, Following and Tweets use it to turn updates away while still offering POST
		/// and DELETE.
		/// </summary>
		private static string Rejected(string message) {
			// The message is inserted unescaped into the desc attribute, so it must not contain a
			// double quote.
			return "<mirorel:script method=\"MERGE\"> <mirorel:throw code=300 desc=\"" + message + "\"/> </mirorel:script> ";
		}
	}
}
