/*
 * Builds twenty-three XML script texts in memory once per process and serves them by name to
 * callers that ask for one provider's set. The static constructor fills a single provider
 * dictionary under the key YOUTUBE. Sixteen of the .RSD scripts are assembled piece by piece with
 * a StringBuilder, and the sign-in, system and extension scripts are added as single literals.
 * ForProvider, and GetDefault through it, returns a new instance that points at that shared
 * dictionary, or keeps an empty one when the provider is unknown. GetResource, HasResource and
 * GetResourceNames only read the instance's dictionary, and lookups fold the requested name to
 * upper case.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace cg190q
{
  /// <summary>
  /// Holds the built-in script definitions, keyed by upper-case file name. Table scripts end in
  /// ".RSD" and procedure scripts end in ".MIROREL". Instances are created only through ForProvider or
  /// GetDefault, because the constructor is private.
  /// </summary>
  internal class ResourceRegistry 
  {
    /// <summary>
    /// Maps an upper-cased provider name to that provider's dictionary, which maps an upper-case
    /// file name to script text. The static constructor gives it exactly one entry, keyed YOUTUBE,
    /// and no member of this class writes to it afterwards, so ForProvider can only ever match that
    /// key. The inner dictionary is handed to instances by reference rather than copied, so every
    /// registry built for YOUTUBE reads the same object.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> providers;
    /// <summary>
    /// Per-instance lookup table that every read method uses. The initializer gives each new
    /// instance its own empty dictionary. ForProvider replaces it with the shared provider
    /// dictionary when the provider is known, so the empty one is kept only for unknown providers;
    /// there GetResource returns null for every name, HasResource returns false and
    /// GetResourceNames returns a zero-length array.
    /// </summary>
    private Dictionary<string, string> resources = new Dictionary<string, string>();
    /// <summary>
    /// Runs nothing beyond the field initializer, so a new instance holds an empty dictionary until
    /// ForProvider assigns the shared one. Because ForProvider creates the instance before deciding
    /// whether the provider is known, the empty dictionary is what an unknown provider ends up
    /// with.
    /// </summary>
    private ResourceRegistry()
    {

    }

    /// <summary>
    /// Runs once, before the first use of any static member and before any instance is created, and
    /// builds all twenty-three scripts up front. Dictionary.Add throws ArgumentException on a
    /// duplicate key. Inside a static constructor that exception surfaces as
    /// TypeInitializationException on every later use of the type, which makes the whole registry
    /// unusable for the rest of the process. Any key added here must therefore differ from every
    /// key already present.
    /// </summary>
    static ResourceRegistry()
    {
      // Holds the single provider entry once this constructor finishes. ForProvider reads it with
      // ContainsKey and the indexer and never adds to it, so callers cannot register further
      // providers through this class.
      providers = new Dictionary<string, Dictionary<string, string>>();
      // This local has the same name as the instance field but is a separate variable. All the Add
      // calls below go into it, and it becomes the dictionary stored under YOUTUBE.
      Dictionary<string, string> resources = new Dictionary<string, string>();
      // The dictionary is registered before it is filled. This works because providers stores a
      // reference to the same object, so every script added later is visible through providers.
      // ToUpper uses the current culture here, and ForProvider folds its argument with the same
      // call, so both sides produce the key the same way.
      providers.Add("YouTube".ToUpper(), resources);
      {
        // Each script sits in its own brace block so the name sb can be declared again in the next
        // block without a clash. Each builder is used for one script only: ToString copies its
        // text into the dictionary and the builder is then dropped.
        StringBuilder sb = null;
        sb = new StringBuilder();
        // StringBuilder.Append adds no separator, so the pieces join directly into one long line
        // with no newlines. The tabs and spaces at the start of each literal are what keep
        // neighbouring elements apart. The outer element declares the mirorel prefix that every
        // mirorel element in the script relies on.
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // The info element carries the table's title and description attributes and encloses all
        // column and parameter declarations up to its closing tag. The title, Activities, is the
        // same word that forms the start of the dictionary key added at the end of this block.
        sb.Append("	<mirorel:info title=\"Activities\" description=\"Query YouTube Activities. An Activity resource contains information about an action that a particular Channel, or User, has taken on YouTube.\">");
        // Id is the only Activities column marked key and the only one with no other:xpath
        // attribute. Every other attr in this script names its source field through other:xpath.
        sb.Append("			<attr   name=\"Id\"                                      xs:type=\"string\"    key=\"true\"                                                                 desc=\"The Id that YouTube uses to uniquely identify the activity.\"                                                                                                                                                                />");
        // other:filter takes values such as optional, single, searchspecific, conditional and
        // unsupported across these scripts. In Activities only PublishedAt, marked optional, and
        // ChannelId, marked single, carry one among the attr columns.
        sb.Append("		    <attr   name=\"PublishedAt\"                             xs:type=\"datetime\"  other:xpath=\"snippet_publishedAt\"     other:filter=\"optional\"              desc=\"The date and time that the activity occurred. The value is in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\"                                                                                                                    />");
        // ChannelId pairs other:filter single with other:internalname channelId. Here the internal
        // name differs from the column name only in the case of its first letter, as with id,
        // videoId and playlistId elsewhere. Other scripts rename outright: Hl for Language, q for
        // SearchTerms and regionCode for Region.
        sb.Append("		<attr   name=\"ChannelId\"                               xs:type=\"string\"    other:xpath=\"snippet_channelId\"   other:internalname=\"channelId\"          other:filter=\"single\"          desc=\"The Id that YouTube uses to uniquely identify the channel associated with the activity.\"                                                                                                                                    />");
        sb.Append("		<attr   name=\"Title\"                                   xs:type=\"string\"    other:xpath=\"snippet_title\"                                                desc=\"The title of the resource primarily associated with the activity.\"                                                                                                                                                          />");
        sb.Append("		<attr   name=\"Description\"                             xs:type=\"string\"    other:xpath=\"snippet_description\"                                          desc=\"The description of the resource primarily associated with the activity.\"                                                                                                                                                    />");
        sb.Append("		<attr   name=\"ChannelTitle\"                            xs:type=\"string\"    other:xpath=\"snippet_channelTitle\"                                         desc=\"Channel title for the channel responsible for this activity.\"                                                                                                                                                               />");
        sb.Append("		<attr   name=\"Type\"                                    xs:type=\"string\"    other:xpath=\"snippet_type\"                                                 desc=\"The type of activity that the resource describes. Valid values: bulletin, channelItem, comment (not currently returned), favorite, like, playlistItem, recommendation, social, subscription, and upload.\"                   />");
        sb.Append("		<attr   name=\"GroupId\"                                 xs:type=\"string\"    other:xpath=\"snippet_groupId\"                                              desc=\"The group Id associated with the activity.\"                                                                                                                                                                                 />");
        // Column names in this script follow the xpath with its first group dropped and the
        // remaining segments joined in Pascal case. For example, snippet_thumbnails_default_url
        // becomes ThumbnailsDefaultUrl, and contentDetails_upload_videoId becomes UploadVideoId.
        sb.Append("		<attr   name=\"ThumbnailsDefaultUrl\"                    xs:type=\"string\"    other:xpath=\"snippet_thumbnails_default_url\"                               desc=\"The URL of the default image thumbnail.\"                                                                                                                                                                                    />");
        // From here the contentDetails columns come in groups, one group per kind of activity:
        // upload, like, favorite, comment, subscription, playlistItem, recommendation, bulletin,
        // social and channelItem. Each xpath names that kind right after its first segment, so a
        // new kind can be added as another run of attr lines in the same pattern.
        sb.Append("		<attr   name=\"UploadVideoId\"                           xs:type=\"string\"    other:xpath=\"contentDetails_upload_videoId\"                                desc=\"The Id that YouTube uses to uniquely identify the uploaded video.\"                                                                                                                                                          />");
        sb.Append("		<attr   name=\"LikeResourceIdKind\"                      xs:type=\"string\"    other:xpath=\"contentDetails_like_resourceId_kind\"                          desc=\"The type of the resource that received a positive (like) rating. \"                                                                                                                                                          />");
        sb.Append("		<attr   name=\"LikeResourceIdVideoId\"                   xs:type=\"string\"    other:xpath=\"contentDetails_like_resourceId_videoId\"                       desc=\"The Id that YouTube uses to uniquely identify the video, if the rated resource is a video. This column is only present if the ResourceIdKind is youtube#video.\"                                                             />");
        sb.Append("		<attr   name=\"FavoriteResourceIdKind\"                  xs:type=\"string\"    other:xpath=\"contentDetails_favorite_resourceId_kind\"                      desc=\"The type of the YouTube entity marked as a favorite. \"                                                                                                                                                                      />");
        sb.Append("		<attr   name=\"FavoriteResourceIdVideoId\"               xs:type=\"string\"    other:xpath=\"contentDetails_favorite_resourceId_videoId\"                   desc=\"The Id that YouTube uses to uniquely identify the favorite video.\"                                                                                                                                                          />");
        sb.Append("		<attr   name=\"CommentResourceIdKind\"                   xs:type=\"string\"    other:xpath=\"contentDetails_comment_resourceId_kind\"                       desc=\"The comment on the API resource.\"                                                                                                                                                                                           />");
        sb.Append("		<attr   name=\"CommentResourceIdVideoId\"                xs:type=\"string\"    other:xpath=\"contentDetails_comment_resourceId_videoId\"                    desc=\"The Id that YouTube uses to uniquely identify the video associated with a comment.\"                                                                                                                                         />");
        sb.Append("		<attr   name=\"CommentResourceIdChannelId\"              xs:type=\"string\"    other:xpath=\"contentDetails_comment_resourceId_channelId\"                  desc=\"The Id that YouTube uses to uniquely identify the channel associated with a comment.\"                                                                                                                                       />");
        sb.Append("		<attr   name=\"SubscriptionResourceIdKind\"              xs:type=\"string\"    other:xpath=\"contentDetails_subscription_resourceId_kind\"                  desc=\"The type of the subscription. A subscription is a channel that a user subscribed to. \"                                                                                                                                      />");
        sb.Append("		<attr   name=\"SubscriptionResourceIdChannelId\"         xs:type=\"string\"    other:xpath=\"contentDetails_subscription_resourceId_channelId\"             desc=\"The Id that YouTube uses to uniquely identify the channel that the user subscribed to. \"                                                                                                                                    />");
        sb.Append("		<attr   name=\"PlaylistItemResourceIdKind\"              xs:type=\"string\"    other:xpath=\"contentDetails_playlistItem_resourceId_kind\"                  desc=\"The type of the playlist item.  \"                                                                                                                                                                                          />");
        sb.Append("		<attr   name=\"PlaylistItemResourceIdVideoId\"           xs:type=\"string\"    other:xpath=\"contentDetails_playlistItem_resourceId_videoId\"               desc=\"The Id that YouTube uses to uniquely identify the video that was added to the playlist. \"                                                                                                                                   />");
        sb.Append("		<attr   name=\"PlaylistItemPlaylistId\"                  xs:type=\"string\"    other:xpath=\"contentDetails_playlistItem_playlistId\"                       desc=\"The value that YouTube uses to uniquely identify the playlist.\"                                                                                                                                                             />");
        sb.Append("		<attr   name=\"PlaylistItemPlaylistItemId\"              xs:type=\"string\"    other:xpath=\"contentDetails_playlistItem_playlistItemId\"                   desc=\"The value that YouTube uses to uniquely identify the item in the playlist.\"                                                                                                                                                 />");
        sb.Append("		<attr   name=\"RecommendationResourceIdKind\"            xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_resourceId_kind\"                desc=\"The type of the recommendation.  \"                                                                                                                                                                                          />");
        sb.Append("		<attr   name=\"RecommendationResourceIdVideoId\"         xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_resourceId_videoId\"             desc=\"The Id that YouTube uses to uniquely identify the video, if the recommended resource is a video. \"                                                                                                                          />");
        sb.Append("		<attr   name=\"RecommendationResourceIdChannelId\"       xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_resourceId_channelId\"           desc=\"The Id that YouTube uses to uniquely identify the channel, if the recommended resource is a channel. \"                                                                                                                      />");
        sb.Append("		<attr   name=\"RecommendationReason\"                    xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_reason\"                         desc=\"The reason that the YouTube entity was recommended to the user. Valid values for this column : unspecified, videoFavorited, videoLiked, and videoWatched.\"                                                                  />");
        sb.Append("		<attr   name=\"RecommendationSeedResourceIdKind\"        xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_seedResourceId_kind\"            desc=\"The type of the YouTube entity that caused the recommendation. \"                                                                                                                                                            />");
        sb.Append("		<attr   name=\"RecommendationSeedResourceIdVideoId\"     xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_seedResourceId_videoId\"         desc=\"The Id that YouTube uses to uniquely identify the video, if the recommendation was caused by a particular video. \"                                                                                                          />");
        sb.Append("		<attr   name=\"RecommendationSeedResourceIdChannelId\"   xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_seedResourceId_channelId\"       desc=\"The Id that YouTube uses to uniquely identify the channel, if the recommendation was caused by a particular channel. \"                                                                                                      />");
        sb.Append("		<attr   name=\"RecommendationSeedResourceIdPlaylistId\"  xs:type=\"string\"    other:xpath=\"contentDetails_recommendation_seedResourceId_playlistId\"      desc=\"The Id that YouTube uses to uniquely identify the playlist, if the recommendation was caused by a particular playlist. \"                                                                                                    />");
        sb.Append("		<attr   name=\"BulletinResourceIdKind\"                  xs:type=\"string\"    other:xpath=\"contentDetails_bulletin_resourceId_kind\"                      desc=\"The type of channel bulletin post. \"                                                                                                                                                                                        />");
        sb.Append("		<attr   name=\"BulletinResourceIdVideoId\"               xs:type=\"string\"    other:xpath=\"contentDetails_bulletin_resourceId_videoId\"                   desc=\"The Id that YouTube uses to uniquely identify the video featured in a bulletin post, if the post refers to a video. \"                                                                                                       />");
        sb.Append("		<attr   name=\"BulletinResourceIdChannelId\"             xs:type=\"string\"    other:xpath=\"contentDetails_bulletin_resourceId_channelId\"                 desc=\"The Id that YouTube uses to uniquely identify the channel featured in a bulletin post, if the post refers to a channel. \"                                                                                                   />");
        sb.Append("		<attr   name=\"BulletinResourceIdPlaylistId\"            xs:type=\"string\"    other:xpath=\"contentDetails_bulletin_resourceId_playlistId\"                desc=\"The Id that YouTube uses to uniquely identify the playlist featured in a bulletin post, if the post refers to a playlist. \"                                                                                                 />");
        sb.Append("		<attr   name=\"SocialType\"                              xs:type=\"string\"    other:xpath=\"contentDetails_social_type\"                                   desc=\"The name of the social network post. Valid values for this column: facebook, googlePlus, twitter, and unspecified. \"                                                                                                        />");
        sb.Append("		<attr   name=\"SocialResourceIdKind\"                    xs:type=\"string\"    other:xpath=\"contentDetails_social_resourceId_kind\"                        desc=\"The type of the social network post. \"                                                                                                                                                                                      />");
        sb.Append("		<attr   name=\"SocialResourceIdVideoId\"                 xs:type=\"string\"    other:xpath=\"contentDetails_social_resourceId_videoId\"                     desc=\"The Id that YouTube uses to uniquely identify the video featured in a social network post, if the post refers to a video. \"                                                                                                 />");
        sb.Append("		<attr   name=\"SocialResourceIdChannelId\"               xs:type=\"string\"    other:xpath=\"ContentDetails_social_resourceID_channelId\"                   desc=\"The Id that YouTube uses to uniquely identify the channel featured in a social network post, if the post refers to a channel. \"                                                                                             />");
        sb.Append("		<attr   name=\"SocialResourceIdPlaylistId\"              xs:type=\"string\"    other:xpath=\"ContentDetails_social_resourceID_playlistId\"                  desc=\"The Id that YouTube uses to uniquely identify the playlist featured in a social network post. \"                                                                                                                             />");
        sb.Append("		<attr   name=\"SocialAuthor\"                            xs:type=\"string\"    other:xpath=\"ContentDetails_social_author\"                                 desc=\"The author of the social network post.\"                                                                                                                                                                                     />");
        sb.Append("		<attr   name=\"SocialReferenceUrl\"                      xs:type=\"string\"    other:xpath=\"ContentDetails_social_referenceUrl\"                           desc=\"The URL of the social network post.\"                                                                                                                                                                                        />");
        sb.Append("		<attr   name=\"SocialImageUrl\"                          xs:type=\"string\"    other:xpath=\"ContentDetails_social_imageUrl\"                               desc=\"An image of the author of the post.\"                                                                                                                                                                                        />");
        sb.Append("		<attr   name=\"ChannelItemResourceId\"                   xs:type=\"string\"    other:xpath=\"ContentDetails_channelItem_resourceId\"                       desc=\"The Id of the YouTube entity that was added to the channel. \"                                                                                                                                                               />");
        // Region is declared with an input element rather than attr, the only one in Activities.
        // It carries other:filter optional, other:mirrortooutput true and the internal name
        // regionCode. Inputs carry no xs:type here, unlike the attr columns above.
        sb.Append("				<input name=\"Region\"                             other:filter=\"optional\"     other:mirrortooutput=\"true\"  other:internalname=\"regionCode\" description=\"Instructs the API to filter by region. The parameter value is an ISO 3166-1 alpha-2 country code.\"                                                                                                                          />");
        // Closes the info element. The elements after it set script attributes and make the call
        // rather than declaring columns.
        sb.Append("			</mirorel:info>");
        // elementmap /json/ followed by relativexpath items gives the prefix /json/items. The
        // other:aggregate paths in other scripts, such as /json/items/contentDetails/playlists,
        // start with the same prefix. Every select-style script in this file sets these two
        // attributes to the same values.
        sb.Append("		<mirorel:set attr=\"elementmap\"           	value=\"/json/\"  />");
        // relativexpath sits at a different indentation from elementmap only because of the
        // literal's leading whitespace. The stored order is elementmap first, then relativexpath,
        // and that order is the same in every select-style script here.
        sb.Append("	<mirorel:set attr=\"relativexpath\"         value=\"items\"   />");
        // A nested mirorel:script element with method GET wraps the call. The outer script element
        // stays open until after it, so the finished text ends with two closing script tags, here
        // appended as two separate literals.
        sb.Append("		<mirorel:script method=\"GET\">");
        // The call names the operation youtubeadoSelect and binds its output to out. The same
        // nested script, call and push appear in every .RSD script built in this constructor
        // except Sys_Connect. As a result, the select scripts differ from one another only in
        // whitespace and in their info sections.
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        // push item out names the variable that the enclosing call declared with output. If either
        // name is changed, the other must change with it.
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script>");
        sb.Append("	</mirorel:script>");
        // The key is the title in upper case followed by .RSD. GetResource upper-cases its
        // argument before looking it up, so activities.rsd or Activities.Rsd also reach this
        // entry. Because Add throws on duplicates, a copied block must get a fresh key.
        resources.Add("ACTIVITIES.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // Captions is the first table here whose columns use the references attribute. It is built
        // with the same StringBuilder pattern as Activities, and its closing tags are joined into
        // one literal further down.
        sb.Append("	<mirorel:info title=\"Captions\" 		description=\"Query YouTube Captions. A Caption resource represents a YouTube caption track.\">");
        // Captions' Id carries other:filter optional as well as key. Like the other Id columns in
        // this file, it has no other:xpath.
        sb.Append("			<attr  name=\"Id\"                      xs:type=\"string\"      key=\"true\"                            other:filter=\"optional\"                             desc=\"The Id that YouTube uses to uniquely identify the caption track.\"                                                                                                                                                                                                                                                                                                                                                                                                                                                                    />");
        // references Videos.ID points at the Id column of the Videos script built last among the
        // tables. The table part keeps the mixed case of that script's title attribute, not the
        // upper-case form used for dictionary keys. VideoId is the only Captions attr filtered
        // single, with internal name videoId.
        sb.Append("		<attr  name=\"VideoId\"                 xs:type=\"string\"      other:xpath=\"snippet_videoId\"  other:internalname=\"videoId\"       other:filter=\"single\" references=\"Videos.ID\"      desc=\"The Id that YouTube uses to uniquely identify the video associated with the caption track.\"                                                                                                                                                                                                                                                                                                                                                                                                                                          />");
        // LastUpdated is typed datetime. Across this file the xs:type values are string, datetime,
        // boolean, integer and long, and every datetime column reads an ISO 8601 value according
        // to its description.
        sb.Append("		<attr  name=\"LastUpdated\"             xs:type=\"datetime\"    other:xpath=\"snippet_lastUpdated\"                                    desc=\"The date and time when the caption track was last updated. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\"                                                                                                                                                                                                                                                                                       />");
        sb.Append("		<attr  name=\"TrackKind\"               xs:type=\"string\"      other:xpath=\"snippet_trackKind\"                                      desc=\"The type of the caption track. Valid values for this column: ASR (a caption track generated using automatic speech recognition); Forced (a caption track that plays when no other track is selected in the player. For example, a video that shows aliens speaking in an alien language might have a forced caption track to only show subtitles for the alien language); standard (a regular caption track. This is the default value).\"                                                                                            />");
        sb.Append("		<attr  name=\"Language\"                xs:type=\"string\"      other:xpath=\"snippet_language\"                                       desc=\"The language of the caption track. The column value is a BCP-47 language tag.\"                                                                                                                                                                                                                                                                                                                                                                                                                                                       />");
        sb.Append("		<attr  name=\"Name\"                    xs:type=\"string\"      other:xpath=\"snippet_name\"                                           desc=\"The name of the caption track. The name is intended to be visible to the user as an option during playback.\"                                                                                                                                                                                                                                                                                                                                                                 />");
        sb.Append("		<attr  name=\"AudioTrackType\"          xs:type=\"string\"      other:xpath=\"snippet_audioTrackType\"                                 desc=\"The type of audio track associated with the caption track. Valid values for this column: commentary (the caption track corresponds to an alternate audio track that includes commentary, such as director commentary); descriptive (the caption track corresponds to an alternate audio track that includes additional descriptive audio); primary (the caption track corresponds to the primary audio track for the video, which is the audio track normally associated with the video); unknown (this is the default value).\"      />");
        // IsCC through IsAutoSynced are the Captions columns typed boolean. Each reads a snippet_
        // field whose name matches the column with its first letter lower-cased, for example
        // snippet_isCC for IsCC.
        sb.Append("		<attr  name=\"IsCC\"                    xs:type=\"boolean\"     other:xpath=\"snippet_isCC\"                                           desc=\"Indicates whether the track contains closed captions for the deaf and hard of hearing. The default value is false.\"                                                                                                                                                                                                                                                                                                                                                                                                                  />");
        sb.Append("		<attr  name=\"IsLarge\"                 xs:type=\"boolean\"     other:xpath=\"snippet_isLarge\"                                        desc=\"Indicates whether the caption track uses large text for the vision-impaired. The default value is false.\"                                                                                                                                                                                                                       />");
        sb.Append("		<attr  name=\"IsEasyReader\"            xs:type=\"boolean\"     other:xpath=\"snippet_isEasyReader\"                                   desc=\"Indicates whether the caption track is formatted for easy reader, meaning it is at a third-grade level for language learners. The default value is false.\"                                                                                                                                                                                                                                                                                                                                                                           />");
        sb.Append("		<attr  name=\"IsDraft\"                 xs:type=\"boolean\"     other:xpath=\"snippet_isDraft\"                                        desc=\"Indicates whether the caption track is a draft. If the value is true, then the track is not publicly visible. The default value is false.\"                                                                                                                                                                                                                                                                                                                                                                                           />");
        sb.Append("		<attr  name=\"IsAutoSynced\"            xs:type=\"boolean\"     other:xpath=\"snippet_isAutoSynced\"                                   desc=\"Indicates whether YouTube synchronized the caption track to the audio track in the video. The value will be true if a sync was explicitly requested when the caption track was uploaded. If the value is false, YouTube uses the time codes in the uploaded caption track to determine when to display captions.\"                                                                                                              />");
        sb.Append("		<attr  name=\"Status\"                  xs:type=\"string\"      other:xpath=\"snippet_status\"                                         desc=\"The status of the caption track. Valid values for this column: failed, serving, syncing.\"                                                                                                                                                                                                                                                                                                                                                                                                                                            />");
        sb.Append("		<attr  name=\"FailureReason\"           xs:type=\"string\"      other:xpath=\"snippet_failureReason\"                                  desc=\"The reason that YouTube failed to process the caption track. Valid values: processingFailed (YouTube failed to process the uploaded caption track); unknownFormat (the format of the caption track was not recognized); unsupportedFormat (the format of the caption track is not supported).\"                                                                                                                                                                                                                                       />");
        // Captions declares no input elements, so its info section holds only attr columns. It
        // then goes straight to the elementmap and relativexpath settings.
        sb.Append("					</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\" />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"  />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        // Both closing script tags are appended in one literal here, where Activities used two
        // Append calls. Because Append only concatenates, the stored text is the same apart from
        // whitespace.
        sb.Append("	</mirorel:script></mirorel:script>");
        // The key CAPTIONS.RSD follows the same title-plus-suffix rule. It must stay unique among
        // all keys added in this constructor.
        resources.Add("CAPTIONS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"Channels\" description=\"Query YouTube Channels.\">");
        // Channels' Id is filtered single with internal name id as well as key. The long run of
        // spaces after the closing slash lies between elements, so it adds only whitespace to the
        // stored script.
        sb.Append("			<attr   name=\"Id\"                         xs:type=\"string\"   other:filter=\"single\"  other:internalname=\"id\"       key=\"true\"                                                                          desc=\"The Id that YouTube uses to uniquely identify the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                 />                                                                                                                                                                                                                                             ");
        // columnsize gives a size for a string column. Title is 30, and Description on the next
        // line is 1000, which matches the maximum length its own description states.
        sb.Append("				<attr   name=\"Title\"                      xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_title\"                   columnsize=\"30\"     desc=\"The title of the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                                                  />                                                                                                                                                                                                                 ");
        sb.Append("		<attr   name=\"Description\"                xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_description\"             columnsize=\"1000\"   desc=\"The description of the channel. The value of the column has a maximum length of 1000 characters.\"                                                                                                                                                                                                                                                                                                                           />");
        // PublishedAt and SearchTerms are the two Channels columns filtered searchspecific. Every
        // other Channels column with an other:xpath is marked unsupported.
        sb.Append("		<attr   name=\"PublishedAt\"                xs:type=\"datetime\" other:filter=\"searchspecific\"                  other:xpath=\"snippet_publishedAt\"                                 desc=\"The date and time that the channel was created. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\"                                                                                                                                                                                                                                                                                                                                                        />");
        sb.Append("		<attr   name=\"ThumbnailsDefaultUrl\"       xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_thumbnails_default_url\"                      desc=\"The URL of the default image thumbnail.\"                                                                                                                                                                                                                                                                                                                                                                                                                                    />");
        sb.Append("		<attr   name=\"DefaultLanguage\"            xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_defaultLanguage\"                             desc=\"This column is confidential to trusted testers.\"                                                                                                                                                                                                                                                                                                                                                                                                                            />");
        sb.Append("		<attr   name=\"LiveBroadcastContent\"       xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_liveBroadcastContent\"                        desc=\"An indication of whether a video or channel resource has live broadcast content.\"                                                                                                                                                                                                                                                                                                                                                                                           />");
        sb.Append("		<attr   name=\"LocalizedTitle\"             xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_localized_title\"                             desc=\"This column is confidential to trusted testers. The localized video title.\"                                                                                                                                                                                                                                                                                                                                                                                                 />                                                                                                                                                            ");
        sb.Append("        		<attr   name=\"LocalizedDescription\"       xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_localized_description\"                       desc=\"This column is confidential to trusted testers. The localized video description.\"                                                                                                                                                                                                                                                                                                                                                                                           />");
        // This literal carries two attr elements, Country and ViewCount. Since Append only
        // concatenates, where one Append ends and the next begins has no effect on the stored
        // text, and the columns keep the order in which they appear across the calls.
        sb.Append("		<attr   name=\"Country\"                    xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"snippet_country\"                                     desc=\"The country with which the channel is associated. \"                                                                                                                                                                                                                                                                                                                                                                                                                         />                                                                                                                                                                                                                                 <attr   name=\"ViewCount\"                  xs:type=\"long\"     other:filter=\"unsupported\"                     other:xpath=\"statistics_viewCount\"                                desc=\"The number of times the channel has been viewed.\"                                                                                                                                                                                                                                                          />");
        sb.Append("		<attr   name=\"CommentCount\"               xs:type=\"long\"     other:filter=\"unsupported\"                     other:xpath=\"statistics_commentCount\"                             desc=\"The number of comments for the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                                    />");
        sb.Append("		<attr   name=\"SubscriberCount\"            xs:type=\"long\"     other:filter=\"unsupported\"                     other:xpath=\"statistics_subscriberCount\"                          desc=\"The number of subscribers that the channel has.\"                                                                                                                                                                                                                                                                                                                                                                                                                            />");
        sb.Append("		<attr   name=\"HiddenSubscriberCount\"      xs:type=\"boolean\"  other:filter=\"unsupported\"                     other:xpath=\"statistics_hiddenSubscriberCount\"                    desc=\"Indicates whether the subscriber count of the channel is publicly visible.\"                                                                                                                                                                                                                                                                                                                                                                                 />");
        // The statistics_ columns ViewCount, CommentCount, SubscriberCount and VideoCount are
        // typed long, while HiddenSubscriberCount is boolean. This literal also carries
        // RelatedPlaylistsLikes after VideoCount.
        sb.Append("		<attr   name=\"VideoCount\"                 xs:type=\"long\"     other:filter=\"unsupported\"                     other:xpath=\"statistics_videoCount\"                               desc=\"The number of videos uploaded to the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                              />   		<attr   name=\"RelatedPlaylistsLikes\"      xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"contentDetails_relatedPlaylists_likes\"               desc=\"The Id of the playlist that contains the liked videos of the channel.\"                                                                                                                                                                                                                                                                                                                      />");
        sb.Append("		<attr   name=\"RelatedPlaylistsFavorites\"  xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"contentDetails_relatedPlaylists_favorites\"           desc=\"The Id of the playlist that contains the favorite videos of the channel.\"                                                                                                                                                                                                                                                                                    />");
        sb.Append("		<attr   name=\"RelatedPlaylistsUploads\"    xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"contentDetails_relatedPlaylists_uploads\"             desc=\"The Id of the playlist that contains the uploaded videos of the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                   />                                                                                          desc=\"The Id of the watch later playlist for the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                        />");
        sb.Append("		<attr   name=\"GooglePlusUserId\"           xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"contentDetails_googlePlusUserId\"                     desc=\"The GooglePlusUserId object identifies the Google+ profile Id associated with this channel.\"                                                                                                                                                                                                                                                                                                                                               />");
        sb.Append("		<attr   name=\"PrivacyStatus\"              xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"status_privacyStatus\"                                desc=\"Privacy status of the channel. Valid values for this column: private, public, unlisted.\"                                                                                                                                                                                                                                                                                                                                                                                    />");
        sb.Append("		<attr   name=\"IsLinked\"                   xs:type=\"boolean\"  other:filter=\"unsupported\"                     other:xpath=\"status_isLinked\"                                     desc=\"Indicates whether the channel data identifies a user who is already linked to either a YouTube username or a Google+ account. A user who has one of these links already has a public YouTube identity, which is a prerequisite for several actions, such as uploading videos.\"                                                                                                                                                                                               />");
        sb.Append("		<attr   name=\"LongUploadsStatus\"          xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"status_longUploadsStatus\"                            desc=\"Indicates whether the channel is eligible to upload videos that are more than 15 minutes long. This column is only returned if the channel owner authorized the API request. See the YouTube Help Center for more information about this feature.\"                                                                                                                                                                                                                           />");
        // The brandingSettings columns read three-level xpaths such as
        // brandingSettings_channel_keywords. The column name keeps only the last segment, so this
        // one is Keywords, unlike the Activities names that keep every segment after the first
        // group.
        sb.Append("		<attr   name=\"Keywords\"                   xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_keywords\"                   desc=\"Keywords associated with your channel. The value is a space-separated list of strings.\"                                                                                                                                                                                                                                                                                                                                                                                      />");
        sb.Append("		<attr   name=\"DefaultTab\"                 xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_defaultTab\"                 desc=\"The content tab that users should display by default when viewers arrive at your channel page.\"                                                                                                                                                                                                                                                                                                                                                                              />");
        sb.Append("		<attr   name=\"TrackingAnalyticsAccountId\" xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_trackingAnalyticsAccountId\" desc=\"The Id for a Google Analytics account that you want to use to track and measure traffic to your channel.\"                                                                                                                                                                                                                                                                                                                                                                    />");
        sb.Append("		<attr   name=\"ModerateComments\"           xs:type=\"boolean\"  other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_moderateComments\"           desc=\"This setting determines whether user-submitted comments left on the channel page need to be approved by the channel owner to be publicly visible. The default value is false.\"                                                                                                                                                                                                                                                                                               />");
        sb.Append("		<attr   name=\"ShowRelatedChannels\"        xs:type=\"boolean\"  other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_showRelatedChannels\"        desc=\"This setting indicates whether YouTube should show an algorithmically generated list of related channels on your channel page.\"                                                                                                                                                                                                                                                                                                                                              />");
        sb.Append("		<attr   name=\"ShowBrowseView\"             xs:type=\"boolean\"  other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_showBrowseView\"             desc=\"This setting indicates whether the channel page should display content in a browse or feed view. For example, the browse view might display separate sections for uploaded videos, playlists, and liked videos. The feed view, on the other hand, displays the activity feed of the channel.\"                                                                                                                                                                                />");
        sb.Append("		<attr   name=\"FeaturedChannelsTitle\"      xs:type=\"string\"   other:filter=\"unsupported\"                     other:xpath=\"brandingSettings_channel_featuredChannelsTitle\"     columnsize=\"30\" desc=\"The title that displays above the featured channels module. The title has a maximum length of 30 characters.\"                                                                                                                                                                                                                                                                                                                                                                />");
        // SearchTerms is the only Channels attr besides Id without an other:xpath. It carries
        // internal name q, filter searchspecific and other:mirrortooutput true.
        sb.Append("		<attr   name=\"SearchTerms\"                xs:type=\"string\"   other:filter=\"searchspecific\"  other:mirrortooutput=\"true\"    other:internalname=\"q\"                                   desc=\"The SearchTerms parameter specifies the query term to search for.\"                                                                                                                                                                                                                                                                                                                                                                                                          />");
        // One literal holds several input elements separated by XML comments that label their
        // groups; those comments are stored as part of the script text. ManagedByMe and
        // OnBehalfOfContentOwner are the only elements in this file filtered conditional.
        // ForUsername has no internal name.
        sb.Append("		        <!-- Channel Specific Filters-->    <input  name=\"CategoryId\"                other:filter=\"single\"   other:internalname=\"categoryId\"  desc=\"The Id of the associated YouTube guide category.\"                                                                                                                                                                                                                                                                                                                                                                                                                           />    <input  name=\"ForUsername\"               other:filter=\"optional\"                          desc=\"The username associated with the channel. \"                                                                                                                                                                                                                                                                                                                                                                                                                                 />    <input  name=\"Language\"                  other:filter=\"optional\" other:internalname=\"Hl\"  desc=\"Retrieve localized resource metadata for a specific application language that the YouTube website supports.\"                                                                                                                                                                                                                                                                                                                                                                />    <input  name=\"Language\"                  other:filter=\"optional\" other:internalname=\"Hl\"  desc=\"Retrieve localized resource metadata for a specific application language that the YouTube website supports.\"                                                                                                                                                                                                                                                                                                                                                                />        <!-- Conten parners specific -->    <input  name=\"ManagedByMe\"              other:filter=\"conditional\" other:internalname=\"managedByMe\"             desc=\"This parameter is intended exclusively for YouTube content partners. Set this parameter's value to true to instruct the API to only return channels managed by the content owner that the onBehalfOfContentOwner parameter specifies. The user must be authenticated as a CMS account linked to the specified content owner and onBehalfOfContentOwner must be provided.\" />    <input  name=\"OnBehalfOfContentOwner\"   other:filter=\"conditional\" other:internalname=\"onBehalfOfContentOwner\"  desc=\"This parameter is intended exclusively for YouTube content partners. The onBehalfOfContentOwner parameter indicates that the request's authorization credentials identify a YouTube CMS user who is acting on behalf of the content owner specified in the parameter value. This parameter is intended for YouTube content partners that own and manage many different YouTube channels. It allows content owners to authenticate once and get access to all their video and channel data, without having to provide authentication credentials for each individual channel. The CMS account that the user authenticates with must be linked to the specified YouTube content owner.\"/>            <!-- Searching Filters-->    <input  name=\"ChannelId\"        other:filter=\"searchspecific\" other:internalname=\"channelId\"      desc=\"The Id that YouTube uses to uniquely identify a channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                   />");
        // Region through Relevance are all filtered searchspecific. SafeSearch, Rating and
        // Relevance carry no other:internalname, and none of these inputs has an xs:type.
        sb.Append("		<input  name=\"Region\"           other:filter=\"searchspecific\" other:internalname=\"RegionCode\"     desc=\"The country associated with the channel.\"                                                                                                                                                                                                                                                                                                                                                                                                                                 />");
        sb.Append("		<input  name=\"SafeSearch\"       other:filter=\"searchspecific\"                                     desc=\"Indicates whether the search results should include restricted content as well as standard content. Acceptable values: moderate, none, or strict.\"                                                                                                                                                                                                                                                                                                                          />");
        sb.Append("		<input  name=\"Rating\"           other:filter=\"searchspecific\"                                     desc=\"Resources are sorted from highest to lowest rating.\"                                                                                                                                                                                                                                                                                                                                                                                                                        />");
        sb.Append("		<input  name=\"Relevance\"        other:filter=\"searchspecific\"                                     desc=\"Resources are sorted based on their relevance to the search query. This is the default value for this parameter.\"                                                                                                                                                                                                                                                                                                                                                           />");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set  attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set  attr=\"relativexpath\"            value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under CHANNELS.RSD. The other scripts' references to Channels.ID use the title
        // Channels, not this key.
        resources.Add("CHANNELS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        // This literal has a trailing space after the root start tag, which only adds whitespace
        // before the info element. Otherwise the root matches every other script's root element.
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\"> ");
        sb.Append("	<mirorel:info title=\"ChannelSections\" description=\"Query YouTube ChannelSections. A ChannelSection contains information about a set of Videos that a Channel has chosen to feature.\">");
        // Id is filtered single with internal name id. Together with ChannelId below, this gives
        // ChannelSections two single-filter columns.
        sb.Append("		  <attr   name=\"Id\"                      xs:type=\"string\"   key=\"true\"                 other:internalname=\"id\"            other:filter=\"single\"                                                             desc=\"The Id that YouTube uses to uniquely identify the channel section.\"                                                                                                                                                                                                                                                                                         />");
        sb.Append("		  <attr   name=\"Type\"                    xs:type=\"string\"   other:xpath=\"snippet_type\"                                                                           desc=\"The type of the channel section.\"                                                                                                                                                                                                                                                                                                                           />");
        sb.Append("		  <attr   name=\"Style\"                   xs:type=\"string\"   other:xpath=\"snippet_style\"                                                                          desc=\"The format in which the channel section displays.\"                                                                                                                                                                                                                                                                                                          />");
        // ChannelId references Channels.ID, is filtered single and is passed under the internal
        // name channelId. It follows the same pattern as the ChannelId filter in Activities and
        // PlayLists.
        sb.Append("		  <attr   name=\"ChannelId\"               xs:type=\"string\"   other:xpath=\"snippet_channelId\"   other:internalname=\"channelId\"      other:filter=\"single\"     references=\"Channels.ID\" desc=\"The Id that YouTube uses to uniquely identify the channel.\"                                                                                                                                                                                                 />");
        sb.Append("		  <attr   name=\"Title\"                   xs:type=\"string\"   other:xpath=\"snippet_title\"               columnsize=\"100\"                                           desc=\"The title of the section.\"                                                                                                                                                                                                                                                                                                                                  />");
        // Position is typed integer. Title on the line above carries columnsize 100.
        sb.Append("		  <attr   name=\"Position\"                xs:type=\"integer\"  other:xpath=\"snippet_position\"                                                                       desc=\"The position of the section on the channel page.\"                                                                                                                                                                                                                                                                                                           />");
        sb.Append("		  <attr   name=\"DefaultLanguage\"         xs:type=\"string\"   other:xpath=\"snippet_defaultLanguage\"                                                                desc=\"The language of the text in the Title column.\"                                                                                                                                                                                                                                                                                                      />");
        sb.Append("		  <attr   name=\"LocalizedTitle\"          xs:type=\"string\"   other:xpath=\"snippet_localized_title\"                                                                desc=\"The localized channel section title.\"                                                                                                                                                                                                                                                                                                                       />");
        // PlaylistsAggregate has both other:xpath and other:aggregate. The aggregate path
        // /json/items/contentDetails/playlists spells with slashes the same field names that the
        // xpath joins with underscores, and starts from the /json/items prefix set by elementmap
        // and relativexpath. Every column with other:aggregate in this file has a name ending in
        // Aggregate.
        sb.Append("		  <attr   name=\"PlaylistsAggregate\"      xs:type=\"string\"   other:xpath=\"contentDetails_playlists\"    other:aggregate=\"/json/items/contentDetails/playlists\"     desc=\"A list of one or more playlist Ids that are featured in a channel section. You must specify a list of playlist Ids if the type of the ChannelSection is either singlePlaylist or multiplePlaylists, and this column should not be specified for other types of sections. If the type is singlePlaylist, this list must specify exactly one playlist Id.\"    />");
        // ChannelsAggregate follows the same pattern as PlaylistsAggregate, with the aggregate
        // path ending in channels instead of playlists.
        sb.Append("		  <attr   name=\"ChannelsAggregate\"       xs:type=\"string\"   other:xpath=\"contentDetails_channels\"     other:aggregate=\"/json/items/contentDetails/channels\"      desc=\"A list of one or more channel Ids that are featured in a channel section. You must specify a list of channel Ids if the Type of the ChannelSection is multipleChannels, and this column should not be specified for other types of sections. You cannot include your own channel in the list.\"                                                              />");
        // Language as an optional input with internal name Hl recurs in Channels, PlayLists,
        // Regions, VideoAbuseReportReasons and Videos. A change to how this parameter is declared
        // has to be repeated in each of those scripts.
        sb.Append("	    <input  name=\"Language\"                other:internalname=\"Hl\"                       other:filter=\"optional\"    desc=\"Retrieve localized resource metadata for a specific application language that the YouTube website supports.\"                                                                                                                                                                            />");
        sb.Append("      <input  name=\"OnBehalfOfContentOwner\"  other:internalname=\"onBehalfOfContentOwner\"   other:filter=\"optional\"    desc=\"This parameter is intended exclusively for YouTube content partners.\"                                                                                                                                                                                                                                                                                       />");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under CHANNELSECTIONS.RSD. Upper-casing turns the mixed-case title
        // ChannelSections into a key with no case distinctions left.
        resources.Add("CHANNELSECTIONS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"Comments\" description=\"Query YouTube Comments.\">");
        // Comments' Id is filtered single with internal name id, as is ParentId further down.
        // These are the only Comments attr columns with a filter; the one optional filter in the
        // script is on the TextFormat input.
        sb.Append("			<attr   name=\"Id\"                           xs:type=\"string\"    key=\"true\"                           other:internalname=\"id\"     other:filter=\"single\"     desc=\"The Id that YouTube uses to uniquely identify the comment.\"/>");
        // ChannelId and VideoId carry references, to Channels.ID and Videos.ID, but no filter or
        // internal name. They are read from snippet_channelId and snippet_videoId.
        sb.Append("		<attr   name=\"ChannelId\"       			        xs:type=\"string\"    other:xpath=\"snippet_channelId\"                     references=\"Channels.ID\"    desc=\"The Id of the YouTube channel associated with the comment. If the comment is a video comment, then this column identifies the channel of the video, and the VideoId column identifies the video. If the comment is a channel comment, then this column identifies the channel that the comment is about.\"/>");
        sb.Append("		<attr   name=\"VideoId\"       				        xs:type=\"string\"    other:xpath=\"snippet_videoId\"                       references=\"Videos.ID\"      desc=\"The Id of the video that the comment refers to. \" />");
        // The \t escapes inside this literal produce tab characters between attributes, just like
        // the raw tabs in neighbouring literals. Either way they are only whitespace inside the
        // start tag.
        sb.Append("		<attr   name=\"TextDisplay\"      \t\t\t      xs:type=\"string\"    other:xpath=\"snippet_textDisplay\"                                               desc=\"The text of the comment. The text can be retrieved in either plaintext or HTML. The TextFormat pseudo column specifies the desired text format.\" />");
        sb.Append("		<attr   name=\"TextOriginal\"    \t\t\t        xs:type=\"string\"    other:xpath=\"snippet_textOriginal\"                                              desc=\"The original, raw text of the comment as it was initially posted or last updated. The original text is only returned if it is accessible to the authenticated user, which is only guaranteed if the user is the author of the comment.\" />");
        sb.Append("		<attr   name=\"ParentId\"         		        xs:type=\"string\"    other:xpath=\"snippet_parentId\"     other:internalname=\"parentId\"           other:filter=\"single\" desc=\"The unique Id of the parent comment. This column value is only set if the comment was submitted as a reply to another comment.\" />");
        sb.Append("		<attr   name=\"AuthorDisplayName\"            xs:type=\"string\"    other:xpath=\"snippet_authorDisplayName\"                                         desc=\"The display name of the user who posted the comment.\"       />");
        sb.Append("		<attr   name=\"AuthorProfileImageUrl\"        xs:type=\"string\"    other:xpath=\"snippet_authorProfileImageUrl\"                                     desc=\"The URL for the avatar of the user who posted the comment.\" />");
        sb.Append("		<attr   name=\"AuthorChannelUrl\"             xs:type=\"string\"    other:xpath=\"snippet_authorChannelUrl\"                                          desc=\"The URL of the YouTube channel of the comment author, if available.\" />");
        // AuthorChannelIdValue reads snippet_authorChannelId_value. The final _value segment shows
        // the value comes from a field nested one level below authorChannelId.
        sb.Append("		<attr   name=\"AuthorChannelIdValue\"         xs:type=\"string\"    other:xpath=\"snippet_authorChannelId_value\"                                     desc=\"The Id of the YouTube channel of the comment author, if available.\"  />");
        sb.Append("		<attr   name=\"AuthorGoogleplusProfileUrl\"   xs:type=\"string\"    other:xpath=\"snippet_authorGoogleplusProfileUrl\"                                desc=\"The URL of the Google+ profile of the comment author, if available.\" />");
        sb.Append("		<attr   name=\"CanRate\"                      xs:type=\"boolean\"   other:xpath=\"snippet_canRate\"                                                   desc=\"This setting indicates whether the current viewer can rate the comment.\" />");
        sb.Append("		<attr   name=\"ViewerRating\"                 xs:type=\"string\"    other:xpath=\"snippet_viewerRating\"                                              desc=\"The rating the viewer has given to this comment. Valid values for this column: like, none. Note that this column does not currently identify dislike ratings. The column value is like if the viewer has rated the comment positively. The value is none in all other cases, including the user having given the comment a negative rating or not having rated the comment. \" />");
        // LikeCount is typed integer here, while the Videos counts are typed long. Each script
        // declares its own types, so matching values across tables may be typed differently.
        sb.Append("		<attr   name=\"LikeCount\"                    xs:type=\"integer\"   other:xpath=\"snippet_likeCount\"                                                 desc=\"The total number of likes (positive ratings) the comment has received.\"  />");
        sb.Append("		<attr   name=\"ModerationStatus\"             xs:type=\"string\"    other:xpath=\"snippet_moderationStatus\"                                          desc=\"The moderation status of the comment. This value is only returned if the API request was authorized by the owner of the channel or the video on which the requested comments were made. In addition, note that this value is not set if the query filtered on the Id column. Valid values: heldForReview, likelySpam, published, rejected.\"  />");
        sb.Append("		<attr   name=\"PublishedAt\"                  xs:type=\"datetime\"  other:xpath=\"snippet_publishedAt\"                                               desc=\"The date and time when the comment was orignally published. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        sb.Append("		<attr   name=\"UpdatedAt\"                    xs:type=\"datetime\"  other:xpath=\"snippet_updatedAt\"                                                 desc=\"The date and time when the comment was last updated. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        // TextFormat is an optional input passed as textFormat. It is the only Comments input.
        sb.Append("				<input  name=\"TextFormat\" other:filter=\"optional\"  other:internalname=\"textFormat\"  desc=\"This parameter indicates whether the API should return comments formatted as HTML or as plaintext.\"/>");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	value=\"/json/\" />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\" />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under COMMENTS.RSD. It is separate from COMMENTTHREADS.RSD below, since the two
        // keys differ.
        resources.Add("COMMENTS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"CommentThreads\" description=\"Query YouTube CommentThreads. A CommentThread record contains information about a YouTube comment thread, a top-level comment and replies, if any exist, to that comment.\">");
        // CommentThreads' Id is filtered single with internal name id. ChannelId and VideoId on
        // the next two lines are also single, each with its own internal name and a references
        // attribute.
        sb.Append("			<attr name=\"Id\"                                     xs:type=\"string\"    key=\"true\"                            other:filter=\"single\"     other:internalname=\"id\"        desc=\"The Id that YouTube uses to uniquely identify the comment thread.\"/>");
        sb.Append("		<attr name=\"ChannelId\"   \t\t\t\t\t\t                xs:type=\"string\"    other:xpath=\"snippet_channelId\"       other:filter=\"single\"     other:internalname=\"channelId\" references=\"Channels.ID\"              desc=\"The YouTube channel that is associated with the comments in the thread. The VideoId column identifies the video. If the comments are about a video, then the value identifies the channel that uploaded the video. If the comments refer to the channel itself, the VideoId column will not have a value.\" />");
        sb.Append("		<attr name=\"VideoId\"            \t\t\t\t            xs:type=\"string\"    other:xpath=\"snippet_videoId\"         other:filter=\"single\"     other:internalname=\"videoId\"   references=\"Videos.ID\"                desc=\"The Id of the video that the comments refer to, if any. If this column is not present or does not have a value, then the thread applies to the channel and not to a specific video.\" />");
        // The TopComment columns read from under snippet_topLevelComment. Most replace the nested
        // snippet_topLevelComment_snippet_ prefix with TopComment, for example
        // snippet_topLevelComment_snippet_textDisplay becomes TopCommentTextDisplay. PublishedAt
        // and UpdatedAt on the next lines keep bare names even though they read the same nested
        // snippet.
        sb.Append("		<attr name=\"TopCommentId\"       \t\t\t\t\t          xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_id\"                                                desc=\"The Id of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"PublishedAt\"                            xs:type=\"datetime\"  other:xpath=\"snippet_topLevelComment_snippet_publishedAt\"                               desc=\"The publish date of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"UpdatedAt\"                              xs:type=\"datetime\"  other:xpath=\"snippet_topLevelComment_snippet_updatedAt\"                                 desc=\"The last update date of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentChannelId\" \t\t\t\t            xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_channelId\"                                 desc=\"The Id of the channel associated with the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentVideoId\"     \t\t\t\t          xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_videoId\"                                   desc=\"The Id of the video associated with the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentTextDisplay\" \t\t\t\t          xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_textDisplay\"                               desc=\"The display text of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentTextOriginal\"\t\t\t\t          xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_textOriginal\"                              desc=\"The original text of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentParentId\"    \t\t\t\t          xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_parentId\"                                  desc=\"The Id of the parent of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentAuthorDisplayName\"            xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_authorDisplayName\"                         desc=\"The display name of the author of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentAuthorChannelIdValue\"         xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_authorChannelId_value\"                     desc=\"The Id of the channel of the author of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentCanRate\"           \t\t        xs:type=\"boolean\"   other:xpath=\"snippet_topLevelComment_snippet_canRate\"                                   desc=\"Whether the current user can rate the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentViewerRating\"       \t\t      xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_viewerRating\"                              desc=\"The viewer rating of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentLikeCount\"          \t\t      xs:type=\"integer\"   other:xpath=\"snippet_topLevelComment_snippet_likeCount\"                                 desc=\"The like count of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"TopCommentModerationStatus\"             xs:type=\"string\"    other:xpath=\"snippet_topLevelComment_snippet_moderationStatus\"                          desc=\"The moderation status of the top-level comment of the thread. \" />");
        sb.Append("		<attr name=\"CanReply\"                               xs:type=\"boolean\"   other:xpath=\"snippet_canReply\"                                                          desc=\"This setting indicates whether the current viewer can reply to the thread.\" />");
        // TotalReplyCount is typed integer and reads snippet_totalReplyCount directly, not through
        // topLevelComment.
        sb.Append("		<attr name=\"TotalReplyCount\"                        xs:type=\"integer\"   other:xpath=\"snippet_totalReplyCount\"                                                   desc=\"The total number of replies that have been submitted in response to the top-level comment.\" />");
        sb.Append("		<attr name=\"IsPublic\"                               xs:type=\"boolean\"   other:xpath=\"snippet_isPublic\"                                                          desc=\"This setting indicates whether the thread, including all of its comments and comment replies, is visible to all YouTube users.\" />");
        // The aggregate path /json/items/replies/comments points at the replies list, while the
        // xpath replies_comments_snippet goes one level further, to snippet.
        sb.Append("		<attr name=\"CommentsAggregate\"                      xs:type=\"string\"    other:xpath=\"replies_comments_snippet\"  other:aggregate=\"/json/items/replies/comments\"  desc=\"A list of one or more replies to the top-level comment. \"  />");
        // AllThreadsRelatedToChannelId is an input filtered single; ModerationStatus and
        // TextFormat below are optional. Each is passed under an internal name that lower-cases
        // the first letter.
        sb.Append("				<input name=\"AllThreadsRelatedToChannelId\"   other:filter=\"single\"    other:internalname=\"allThreadsRelatedToChannelId\"   desc=\"Instructs the API to return all comment threads associated with the specified channel.\"/>");
        sb.Append("		<input name=\"ModerationStatus\"               other:filter=\"optional\"  other:internalname=\"moderationStatus\"   desc=\"Set this parameter to limit the returned comment threads to a particular moderation state.\"/>");
        sb.Append("		<input name=\"TextFormat\"                     other:filter=\"optional\"  other:internalname=\"textFormat\"   desc=\"Set the value of this parameter to HTML or plainText.\"/>");
        sb.Append("							</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"         value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under COMMENTTHREADS.RSD, the last script whose inputs include TextFormat.
        resources.Add("COMMENTTHREADS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"GuideCategories\" description=\"Query YouTube GuideCategories. A GuideCategory resource identifies a category that YouTube algorithmically assigns based on a content of a channel or other indicators, such as the popularity of the channel.\">");
        // GuideCategories' Id is filtered single with internal name id. ChannelId on the next line
        // references Channels.ID but has no filter.
        sb.Append("			<attr   name=\"Id\"           xs:type=\"string\"  key=\"true\"        other:internalname=\"id\"                 other:filter=\"single\"                                               desc=\"The Id that YouTube uses to uniquely identify the guide category.\"/>");
        sb.Append("				<attr   name=\"ChannelId\"    xs:type=\"string\"\tother:xpath=\"snippet_channelId\"     references=\"Channels.ID\"                      desc=\"The Id that YouTube uses to uniquely identify the channel publishing the guide category.\" />");
        sb.Append("		<attr   name=\"Title\"        xs:type=\"string\"  other:xpath=\"snippet_title\"                                                       desc=\"The title of the category.\" />");
        // Region is an attr here rather than an input as in Activities. It has no xpath, a single
        // filter, internal name regionCode, other:mirrortooutput and columnsize 2. It is the only
        // element in this file with other:default, set to US.
        sb.Append("		<attr   name=\"Region\"       xs:type=\"string\"  other:internalname=\"regionCode\"  other:filter=\"single\" other:mirrortooutput=\"true\"  columnsize=\"2\" other:default=\"US\"  desc=\"Instructs the API to return the list of guide categories available in the specified country.\" />");
        // Language here is declared with other:int_columnname Hl, where other scripts use
        // other:internalname Hl. It also declares an xs:type and no other:filter.
        sb.Append("				<input  name=\"Language\"     xs:type=\"string\"  other:int_columnname=\"Hl\"                                                         desc=\"The hl parameter specifies the language that will be used for text values in the API response. The default value is en-US.\" />");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           \t  value=\"/json/\" />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"  />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script>");
        sb.Append("	</mirorel:script>");
        // Stored under GUIDECATEGORIES.RSD. Videos' CategoryId refers to this table through
        // references GuideCategories.ID.
        resources.Add("GUIDECATEGORIES.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // The title is Languages while the description names the i18nLanguages resource. The
        // dictionary key follows the title.
        sb.Append("	<mirorel:info title=\"Languages\" description=\"Query YouTube i18nLanguages. An i18nLanguage resource identifies an application language that the YouTube website supports. The application language can also be referred to as a UI language.\">");
        // None of the three Languages columns has an other:filter or an internal name, and the
        // script declares no inputs, so its info holds only Id, Language and Name.
        sb.Append("			<attr name=\"Id\"\t        xs:type=\"string\"  key=\"true\"                  desc=\"The Id that YouTube uses to uniquely identify the i18n language.\"/>");
        // Language reads snippet_hl, so here the column name does not follow the xpath segment.
        // The \t escapes before the closing slash add only whitespace.
        sb.Append("				<attr name=\"Language\"   xs:type=\"string\"  other:xpath=\"snippet_hl\"    desc=\"A BCP-47 code that uniquely identifies a language.\" \t\t  />");
        sb.Append("		<attr name=\"Name\"       xs:type=\"string\"  other:xpath=\"snippet_name\"  desc=\"The name of the language as it is written in that language.\" />");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"              value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script>");
        sb.Append("	</mirorel:script>");
        // Stored under LANGUAGES.RSD. The two closing script tags are appended separately, as in
        // Activities.
        resources.Add("LANGUAGES.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // The title PlayListItems becomes the key PLAYLISTITEMS.RSD once upper-cased, so the
        // capital L in the title has no effect on lookup.
        sb.Append("	<mirorel:info title=\"PlayListItems\" description=\"Query YouTube PlayListItems. A PlayListItem resource identifies another YouTube entity, such as a Video, that is included in a PlayList. In addition, the PlayListItem record contains details about how that entity is used in that PlayList. \">");
        // Id is filtered single with internal name id. PlaylistId further down is the script's
        // only other filtered column.
        sb.Append("			<attr name=\"Id\"                       xs:type=\"string\"    key=\"true\"   other:filter=\"single\"  other:internalname=\"id\"                                        desc=\"The Id that YouTube uses to uniquely identify the playlist item.\"/>");
        sb.Append("		<attr name=\"PublishedAt\"              xs:type=\"datetime\"  other:xpath=\"snippet_publishedAt\"                                           desc=\"The date and time that the item was added to the playlist. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        sb.Append("		<attr name=\"ChannelId\"                xs:type=\"string\"    other:xpath=\"snippet_channelId\"                 references=\"Channels.ID\"    desc=\"The Id that YouTube uses to uniquely identify the user that added the item to the playlist.\" />");
        sb.Append("		<attr name=\"Title\"                    xs:type=\"string\"    other:xpath=\"snippet_title\"                                                 desc=\"The title of the item.\" \t     />");
        sb.Append("		<attr name=\"Description\"              xs:type=\"string\"    other:xpath=\"snippet_description\"                                           desc=\"The description of the item.\" />");
        sb.Append("		<attr name=\"ThumbnailsDefaultUrl\"     xs:type=\"string\"    other:xpath=\"snippet_thumbnails_default_url\"                                desc=\"The URL of the item.\" \t\t />");
        sb.Append("		<attr name=\"ChannelTitle\"             xs:type=\"string\"    other:xpath=\"snippet_channelTitle\"                                          desc=\"The channel title of the channel that the playlist item belongs to.\"  />");
        // PlaylistId is filtered single, passed as playlistId, and references PlayLists.ID, the Id
        // column of the next script.
        sb.Append("		<attr name=\"PlaylistId\"               xs:type=\"string\"    other:xpath=\"snippet_playlistId\" other:filter=\"single\" other:internalname=\"playlistId\" references=\"PlayLists.ID\"   desc=\"The Id that YouTube uses to uniquely identify the playlist that the playlist item is in.\" />");
        sb.Append("		<attr name=\"Position\"                 xs:type=\"string\"    other:xpath=\"snippet_position\"                                              desc=\"The order in which the item appears in the playlist. The value uses a zero-based index, so the first item has a position of 0, the second item has a position of 1, and so forth.\" />");
        sb.Append("		<attr name=\"ResourceIdKind\"           xs:type=\"string\"    other:xpath=\"snippet_resourceId_kind\"                                       desc=\"The kind, or type, of the referred resource.\" />");
        // ResourceIdVideoId and VideoId on the next line both reference Videos.ID. They read
        // different fields, snippet_resourceId_videoId and contentDetails_videoId.
        sb.Append("		<attr name=\"ResourceIdVideoId\"        xs:type=\"string\"    other:xpath=\"snippet_resourceId_videoId\"        references=\"Videos.ID\"      desc=\"If the ResourceIdKind value of the column is youtube#video, then this column will be present and its value will contain the Id that YouTube uses to uniquely identify the video in the playlist.\" />");
        sb.Append("		<attr name=\"VideoId\"                  xs:type=\"string\"    other:xpath=\"contentDetails_videoId\"            references=\"Videos.ID\"      desc=\"The Id that YouTube uses to uniquely identify a video. To retrieve the video resource, set the Id column to this value.\" />");
        sb.Append("		<attr name=\"Note\"                     xs:type=\"string\"    other:xpath=\"contentDetails_note\"                                           desc=\"A user-generated note for this item.\" />");
        sb.Append("		<attr name=\"PrivacyStatus\"            xs:type=\"string\"    other:xpath=\"status_privacyStatus\"                                          desc=\"The privacy status of the playlist item. \" />");
        // The only PlayListItems input is OnBehalfOfContentOwner, optional and passed under the
        // same name with a lower-case first letter.
        sb.Append("		    <input name=\"OnBehalfOfContentOwner\" other:filter=\"optional\"  other:internalname=\"onBehalfOfContentOwner\" desc=\"This parameter is intended exclusively for YouTube content partners.\"/>");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\" />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"  />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under PLAYLISTITEMS.RSD. It differs from PLAYLISTS.RSD only by the word ITEMS, so
        // the two are easily confused when editing.
        resources.Add("PLAYLISTITEMS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"PlayLists\" description=\"Query YouTube PlayLists. A PlayList is a collection of videos that can be viewed sequentially and shared with other users. \">");
        // PlayLists' Id is filtered single with internal name id. PublishedAt on the next line is
        // also filtered single, where Activities marked its PublishedAt optional and Channels and
        // Videos marked theirs searchspecific.
        sb.Append("			<attr name=\"Id\"                               xs:type=\"string\"    key=\"true\"                         other:internalname=\"id\"   other:filter=\"single\"   desc=\"The Id that YouTube uses to uniquely identify the playlist.\"/>");
        sb.Append("		<attr name=\"PublishedAt\"                      xs:type=\"datetime\"  other:xpath=\"snippet_publishedAt\"     other:filter=\"single\"   desc=\"The date and time that the playlist was created. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        // ChannelId is filtered single, passed as channelId, and references Channels.ID.
        sb.Append("		<attr name=\"ChannelId\"                        xs:type=\"string\"    other:xpath=\"snippet_channelId\"    other:internalname=\"channelId\"   other:filter=\"single\"   references=\"Channels.ID\"                      desc=\"The Id that YouTube uses to uniquely identify the channel that published the playlist.\" />");
        sb.Append("		<attr name=\"Title\"                            xs:type=\"string\"    other:xpath=\"snippet_title\"                                   desc=\"The title of the playlist.\" \t\t />");
        sb.Append("		<attr name=\"Description\"                      xs:type=\"string\"    other:xpath=\"snippet_description\"                             desc=\"The description of the playlist.\" />");
        sb.Append("		<attr name=\"ThumbnailsDefaultUrl\"             xs:type=\"string\"    other:xpath=\"snippet_thumbnails_default_url\"                  desc=\"The URL of the image.\" \t\t\t />");
        sb.Append("		<attr name=\"ChannelTitle\"                     xs:type=\"string\"    other:xpath=\"snippet_channelTitle\"                            desc=\"Channel title of the channel that the video belongs to.\" />");
        sb.Append("		<attr name=\"DefaultLanguage\"                  xs:type=\"string\"    other:xpath=\"snippet_defaultLanguage\"                         desc=\"This column is confidential to trusted testers. The language of the text in the Title and Description columns.\" />");
        sb.Append("		<attr name=\"LocalizedTitle\"                   xs:type=\"string\"    other:xpath=\"snippet_localized_title\"                         desc=\"This column is confidential to trusted testers. The localized playlist title.\"       />");
        sb.Append("		<attr name=\"LocalizedDescription\"             xs:type=\"string\"    other:xpath=\"snippet_localized_description\"                   desc=\"This column is confidential to trusted testers. The localized playlist description.\" />");
        sb.Append("		<attr name=\"PrivacyStatus\"                    xs:type=\"string\"    other:xpath=\"status_privacyStatus\"                            desc=\"The privacy status of the playlist. Valid values for this column: private, public, unlisted.\" />");
        // VideoCount is typed integer and reads contentDetails_itemCount, so its name does not
        // follow the xpath.
        sb.Append("		<attr name=\"VideoCount\"                       xs:type=\"integer\"   other:xpath=\"contentDetails_itemCount\"                        desc=\"The number of videos in the playlist.\" />");
        sb.Append("		<attr name=\"EmbedHtml\"                        xs:type=\"string\"    other:xpath=\"player_embedHtml\"                                desc=\"An iframe tag that embeds a player that will play the playlist.\" />");
        // SearchTerms has no xpath and is passed as q with filter searchspecific and
        // other:mirrortooutput, the same as in Channels and Videos.
        sb.Append("		<attr name=\"SearchTerms\"                      xs:type=\"string\"    other:internalname=\"q\"       other:filter=\"searchspecific\"    other:mirrortooutput=\"true\"                   desc=\"The SearchTerms parameter specifies the query term to search for.\" />");
        // Every PlayLists input carries other:mirrortooutput true. Language and both OnBehalfOf
        // inputs are optional, and the remaining inputs from ForContentOwner to Rating are
        // searchspecific.
        sb.Append("		    <input name=\"Language\"                       other:filter=\"optional\"        other:internalname=\"Hl\"                           other:mirrortooutput=\"true\"   desc=\"A value of hl instructs the API to retrieve localized resource metadata for a specific application language that the YouTube supports.\" />");
        sb.Append("	  <input name=\"OnBehalfOfContentOwner\"         other:filter=\"optional\"        other:internalname=\"onBehalfOfContentOwner\"       other:mirrortooutput=\"true\"   desc=\"This parameter is intended exclusively for YouTube content partners.\"/>");
        sb.Append("		<input name=\"OnBehalfOfContentOwnerChannel\"  other:filter=\"optional\"        other:internalname=\"onBehalfOfContentOwnerChannel\"other:mirrortooutput=\"true\"   desc=\"Specifies the YouTube channel Id of the channel to which a video is being added.\"/>");
        sb.Append("		<input name=\"ForContentOwner\"                other:filter=\"searchspecific\"  other:internalname=\"forContentOwner\"              other:mirrortooutput=\"true\"   desc=\"Restricts the search to only retrieve playlists owned by the content owner specified by the OnBehalfOfContentOwner column.\"/>");
        sb.Append("		<input name=\"Region\"                         other:filter=\"searchspecific\"  other:internalname=\"regionCode\"                   other:mirrortooutput=\"true\"   desc=\"Instructs the API to return search results for the specified country.\" />");
        sb.Append("		<input name=\"SafeSearch\"                     other:filter=\"searchspecific\"  other:internalname=\"safeSearch\"                   other:mirrortooutput=\"true\"   desc=\"Indicates whether the search results should include restricted content as well as standard content. Valid values: moderate, none, or strict.\"/>");
        sb.Append("		<input name=\"Rating\"                         other:filter=\"searchspecific\"                                                    other:mirrortooutput=\"true\"   desc=\"Specifies that playlists are sorted from highest to lowest rating.\"/>");
        // The \t escapes put a run of tab characters before the closing info tag. Like all
        // indentation in these literals, it is whitespace only.
        sb.Append("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\" />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"  />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under PLAYLISTS.RSD. References to PlayLists.ID from PlayListItems use the title
        // PlayLists, not this key.
        resources.Add("PLAYLISTS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"Regions\" description=\"Query YouTube i18nRegions. An i18nRegion resource identifies a geographic area that a YouTube user can select as the preferred content region. The content region can also be referred to as a content locale.\">");
        // Regions' Id is key with no filter. Country reads snippet_gl with columnsize 2, and Name
        // reads snippet_name.
        sb.Append("			<attr   name=\"Id\"        xs:type=\"string\"  key=\"true\"                                desc=\"The Id that YouTube uses to uniquely identify the i18n region.\"/>");
        sb.Append("				<attr   name=\"Country\"   xs:type=\"string\"  other:xpath=\"snippet_gl\"  columnsize=\"2\"  desc=\"The two-letter ISO country code that identifies the region.\" />");
        sb.Append("		<attr   name=\"Name\"      xs:type=\"string\"  other:xpath=\"snippet_name\"                desc=\"The name of the region.\" \t\t\t\t\t\t\t\t\t />");
        // Language is the only Regions input, optional and passed as Hl, following the same
        // pattern as in ChannelSections.
        sb.Append("				<input  name=\"Language\"  other:internalname=\"Hl\" other:filter=\"optional\"             desc=\"The hl parameter specifies the language that should be used for text values in the API response. The default value is en_US.\" />");
        sb.Append("			</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under REGIONS.RSD.
        resources.Add("REGIONS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"Subscriptions\" description=\"Query YouTube User Subscriptions. A Subscription notifies a User when new Videos are added to a Channel, or when another user takes one of several actions on YouTube, such as uploading a Video, rating a Video, or commenting on a Video.\">");
        // Subscriptions' Id is filtered single with internal name id. ChannelId further down is
        // the only other filtered column.
        sb.Append("			<attr   name=\"Id\"                                 xs:type=\"string\"      key=\"true\"    other:filter=\"single\"   other:internalname=\"id\"                                    desc=\"The Id that YouTube uses to uniquely identify the subscription.\"/>");
        sb.Append("		<attr   name=\"PublishedAt\"                        xs:type=\"datetime\"    other:xpath=\"snippet_publishedAt\"                                         desc=\"The date and time that the subscription was created. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        sb.Append("		<attr   name=\"ChannelTitle\"                       xs:type=\"string\"      other:xpath=\"snippet_channelTitle\"                                        desc=\"The title of the channel that the subscription belongs to.\" />");
        sb.Append("		<attr   name=\"Title\"                              xs:type=\"string\"      other:xpath=\"snippet_title\"                                               desc=\"The title of the subscription.\" \t\t\t\t\t\t\t   />");
        sb.Append("		<attr   name=\"Description\"                        xs:type=\"string\"      other:xpath=\"snippet_description\"                                         desc=\"The details of the subscription.\" \t\t\t\t\t\t   />");
        sb.Append("		<attr   name=\"ResourceIdKind\"                     xs:type=\"string\"      other:xpath=\"snippet_resourceId_kind\"                                     desc=\"The type of the API resource. \"    />");
        // ResourceIdChannelId and ChannelId both reference Channels.ID. Only ChannelId is filtered
        // single and passed as channelId.
        sb.Append("		<attr   name=\"ResourceIdChannelId\"                xs:type=\"string\"      other:xpath=\"snippet_resourceId_channelId\"      references=\"Channels.ID\"  desc=\"The value that YouTube uses to uniquely identify the channel that the user subscribed to.\" />");
        sb.Append("		<attr   name=\"ChannelId\"                          xs:type=\"string\"      other:filter=\"single\" other:internalname=\"channelId\"   other:xpath=\"snippet_channelId\"                 references=\"Channels.ID\"  desc=\"The Id that YouTube uses to uniquely identify the channel of the subscriber. \" />");
        sb.Append("		<attr   name=\"ThumbnailsDefaultUrl\"               xs:type=\"string\"      other:xpath=\"snippet_thumbnails_default_url\"                              desc=\"The URL of the default image.\" />");
        sb.Append("		<attr   name=\"TotalItemCount\"                     xs:type=\"integer\"     other:xpath=\"contentDetails_totalItemCount\"                               desc=\"The approximate number of items that the subscription points to.\"             />");
        sb.Append("		<attr   name=\"NewItemCount\"                       xs:type=\"integer\"     other:xpath=\"contentDetails_newItemCount\"                                 desc=\"The number of new items in the subscription since its content was last read.\" />");
        sb.Append("		<attr   name=\"ActivityType\"                       xs:type=\"string\"      other:xpath=\"contentDetails_activityType\"                                 desc=\"The type of activity this subscription is for. Valid values: all, uploads.\"   />");
        // The subscriberSnippet_ columns replace that group with the prefix Subscriber. For
        // example, subscriberSnippet_title becomes SubscriberTitle, and
        // subscriberSnippet_thumbnails_default_url becomes SubscriberThumbnailsDefaultUrl.
        sb.Append("		<attr   name=\"SubscriberTitle\"                    xs:type=\"string\"      other:xpath=\"subscriberSnippet_title\"                                     desc=\"The title of the channel of the subscriber.\" \t  />");
        sb.Append("		<attr   name=\"SubscriberDescription\"              xs:type=\"string\"      other:xpath=\"subscriberSnippet_description\"                               desc=\"The description of the channel of the subscriber.\" />");
        sb.Append("		<attr   name=\"SubscriberChannelId\"                xs:type=\"string\"      other:xpath=\"subscriberSnippet_channelId\"                                 desc=\"The Id that YouTube assigns to uniquely identify the channel of the subscriber.\" />");
        sb.Append("		<attr   name=\"SubscriberThumbnailsDefaultUrl\"     xs:type=\"string\"      other:xpath=\"subscriberSnippet_thumbnails_default_url\"                    desc=\"The URL of the default image.\" \t />");
        // MySubscribers is the one Subscriptions input filtered single; every other input is
        // optional. All of them carry other:mirrortooutput true.
        sb.Append("				<input  name=\"MySubscribers\"                  other:filter=\"single\"          other:internalname=\"mySubscribers\"                 other:mirrortooutput=\"true\"    desc=\"Set this value of this parameter to true to retrieve a feed of the subscribers of the authenticated user.\"/>");
        sb.Append("		<input  name=\"ForChannelId\"                   other:filter=\"optional\"        other:internalname=\"forChannelId\"                  other:mirrortooutput=\"true\"    desc=\"The ForChannelId column specifies a comma-separated list of channel Ids.\"/>");
        sb.Append("		<input  name=\"OnBehalfOfContentOwner\"         other:filter=\"optional\"        other:internalname=\"onBehalfOfContentOwner\"        other:mirrortooutput=\"true\"    desc=\"This column is intended exclusively for YouTube content partners.\"/>");
        sb.Append("		<input  name=\"OnBehalfOfContentOwnerChannel\"  other:filter=\"optional\"        other:internalname=\"onBehalfOfContentOwnerChannel\" other:mirrortooutput=\"true\"    desc=\"Specifies the YouTube ChannelId of the channel to which a video is being added.\"/>");
        // Alphabetical, Relevance and Unread are separate optional inputs, each passed under its
        // own lower-cased internal name.
        sb.Append("			<input  name=\"Alphabetical\"                   other:filter=\"optional\"        other:internalname=\"alphabetical\"                  other:mirrortooutput=\"true\"    desc=\"Sort alphabetically\"/>");
        sb.Append("		<input  name=\"Relevance\"                      other:filter=\"optional\"        other:internalname=\"relevance\"                     other:mirrortooutput=\"true\"    desc=\"Sort by relevance.\"/>");
        sb.Append("		<input  name=\"Unread\"                         other:filter=\"optional\"        other:internalname=\"unread\"                        other:mirrortooutput=\"true\"    desc=\"Sort by order of activity.\"/>");
        sb.Append("					</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under SUBSCRIPTIONS.RSD.
        resources.Add("SUBSCRIPTIONS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // Sys_Connect's info element is empty: no columns and no inputs.
        sb.Append("  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">");
        // Instead of the nested GET script and select call, this script makes one call to
        // youtubeadoTestConnection with no output and no push, so it declares no result variable.
        // It also sets no elementmap or relativexpath.
        sb.Append("  </mirorel:info>    <mirorel:call op=\"youtubeadoTestConnection\"/>");
        sb.Append("  </mirorel:script>");
        // Stored under SYS_CONNECT.RSD. Its key ends in .RSD like the query tables, even though
        // the script only makes a connection-test call.
        resources.Add("SYS_CONNECT.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        // The \t escapes between title and description are whitespace inside the info start tag.
        sb.Append("	<mirorel:info title=\"VideoAbuseReportReasons\" \t\tdescription=\"Query YouTube VideoAbuseReportReasons. A VideoAbuseReportReason resource contains information about a reason that a Video would be flagged for containing abusive content.\">");
        sb.Append("			<attr name=\"Id\"                           xs:type=\"string\"  key=\"true\"                                                                                      desc=\"The Id that YouTube uses to identify the reason. \"/>");
        sb.Append("		<attr name=\"Label\"                        xs:type=\"string\"  other:xpath=\"snippet_label\"                                                                     desc=\"The label text for the reason.\" />");
        // SecondaryReasonsAggregate reads snippet_secondaryReasons and aggregates
        // /json/items/snippet/secondaryReasons, again spelling the same path once with underscores
        // and once with slashes.
        sb.Append("		<attr name=\"SecondaryReasonsAggregate\"    xs:type=\"string\"  other:xpath=\"snippet_secondaryReasons\"  other:aggregate=\"/json/items/snippet/secondaryReasons\"  desc=\"A list of secondary reasons associated with the reason, if any available. There might be 0 or more.\" />");
        // Language is optional, passed as Hl and marked other:mirrortooutput, which the Regions
        // Language input does not carry.
        sb.Append("				<input name=\"Language\"                other:filter=\"optional\" other:internalname=\"Hl\"   other:mirrortooutput=\"true\"   desc=\"The hl parameter specifies the language that should be used for text values in the API response. The default value is en_US.\" />");
        sb.Append("	</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under VIDEOABUSEREPORTREASONS.RSD, the longest key in the dictionary.
        resources.Add("VIDEOABUSEREPORTREASONS.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"VideoCategories\" \t\tdescription=\"Query YouTube VideoCategories. A VideoCategory resource identifies a category that has been or could be associated with uploaded Videos.\">");
        // VideoCategories' Id is filtered single with internal name id. ChannelId below is also
        // single and references Channels.ID.
        sb.Append("			<attr name=\"Id\"           xs:type=\"string\"    key=\"true\" other:filter=\"single\"        other:internalname=\"id\"                                                desc=\"The unique identifier for the video category. \"/>");
        sb.Append("		<attr name=\"ChannelId\"    xs:type=\"string\"    other:xpath=\"snippet_channelId\"     references=\"Channels.ID\"   other:filter=\"single\"    desc=\"The YouTube channel that created the video category.\" />");
        sb.Append("		<attr name=\"Title\"        xs:type=\"string\"    other:xpath=\"snippet_title\"                                                             desc=\"The title of the video category.\" />");
        sb.Append("		<attr name=\"Assignable\"   xs:type=\"boolean\"   other:xpath=\"snippet_assignable\"                                                        desc=\"Indicates whether videos can be associated with the category.\" />");
        // Region has no xpath and carries a single filter, other:mirrortooutput and columnsize 2,
        // as in GuideCategories, but no other:default.
        sb.Append("		<attr name=\"Region\"       xs:type=\"string\"    other:internalname=\"regionCode\"   other:internalname=\"regionCode\" other:filter=\"single\"  other:mirrortooutput=\"true\"   columnsize=\"2\"            desc=\"The country from which to retrieve video categories. \" />");
        // Language is an input with an xs:type, internal name Hl and other:mirrortooutput, and no
        // other:filter.
        sb.Append("	   \t  <input name=\"Language\"    xs:type=\"string\"    other:internalname=\"Hl\"    other:mirrortooutput=\"true\"                                   desc=\"Specifies the language that should be used for text values in the API response. The default value is en_US.\"/>");
        sb.Append("		</mirorel:info>");
        sb.Append("		<mirorel:set attr=\"elementmap\"           	  value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"           value=\"items\"   />");
        sb.Append("		<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script>");
        sb.Append("	</mirorel:script>");
        // Stored under VIDEOCATEGORIES.RSD. The two closing script tags are appended separately.
        resources.Add("VIDEOCATEGORIES.RSD", sb.ToString());
      }
      {
        StringBuilder sb = null;
        sb = new StringBuilder();
        sb.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">");
        sb.Append("	<mirorel:info title=\"Videos\" description=\"Query YouTube Videos.\">");
        // Videos' Id is filtered single with internal name id. ChannelId below is single too;
        // PublishedAt and SearchTerms are searchspecific, and every other Videos attr column is
        // unsupported.
        sb.Append("		<attr name=\"Id\"                   xs:type=\"string\"    other:filter=\"single\"      key=\"true\" other:internalname=\"id\"                                                                  desc=\"The Id that YouTube uses to uniquely identify the video.\"/>");
        // ChannelId references Channels.ID and reads snippet_channelId. It has no internal name,
        // unlike the filtered ChannelId columns in ChannelSections and PlayLists.
        sb.Append("		<attr name=\"ChannelId\"            xs:type=\"string\"    other:filter=\"single\"      references=\"Channels.ID\"                    other:xpath=\"snippet_channelId\"                        desc=\"The Id that YouTube uses to uniquely identify the channel that the video was uploaded to.\" />");
        // CategoryId references GuideCategories.ID. This literal also carries the Title attr,
        // which has columnsize 100.
        sb.Append("		<attr name=\"CategoryId\"           xs:type=\"string\"    other:filter=\"unsupported\" references=\"GuideCategories.ID\"             other:xpath=\"snippet_categoryId\"                       desc=\"The YouTube video category associated with the video.\"     />    <attr name=\"Title\"                xs:type=\"string\"    other:filter=\"unsupported\"  columnsize=\"100\"                           other:xpath=\"snippet_title\"                            desc=\"The title of the video.\"       />");
        sb.Append("		<attr name=\"ChannelTitle\"         xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_channelTitle\"                     desc=\"Channel title for the channel that the video belongs to.\" />");
        sb.Append("		<attr name=\"PublishedAt\"          xs:type=\"datetime\"  other:filter=\"searchspecific\"                                          other:xpath=\"snippet_publishedAt\"                      desc=\"The date and time that the video was published. Note that this time might be different than the time that the video was uploaded. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sZ) format.\" />");
        sb.Append("		<attr name=\"Description\"          xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_description\"                      desc=\"The description of the video.\" />");
        sb.Append("		<attr name=\"Duration\"             xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_duration\"                  desc=\"The length of the video. The property value is an ISO 8601 duration.\" />");
        // ViewCount, LikeCount, DislikeCount and CommentCount are typed long and read statistics_
        // fields.
        sb.Append("		<attr name=\"ViewCount\"            xs:type=\"long\"      other:filter=\"unsupported\"                                             other:xpath=\"statistics_viewCount\"                     desc=\"The number of times the video has been viewed.\" \t\t\t\t\t    />");
        sb.Append("		<attr name=\"LikeCount\"            xs:type=\"long\"      other:filter=\"unsupported\"                                             other:xpath=\"statistics_likeCount\"                     desc=\"The number of users who have indicated that they liked the video.\"    />");
        sb.Append("		<attr name=\"DislikeCount\"         xs:type=\"long\"      other:filter=\"unsupported\"                                             other:xpath=\"statistics_dislikeCount\"                  desc=\"The number of users who have indicated that they disliked the video.\" />");
        sb.Append("		<attr name=\"CommentCount\"         xs:type=\"long\"      other:filter=\"unsupported\"                                             other:xpath=\"statistics_commentCount\"                  desc=\"The number of comments for the video.\" \t\t\t\t\t\t\t\t/>");
        // This literal carries three attr elements: EmbedHtml, PublicStatsViewable and
        // TagsAggregate. TagsAggregate has no other:xpath, only other:aggregate
        // /json/items/snippet/tags, with columnsize 500.
        sb.Append("		<attr name=\"EmbedHtml\"            xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"player_embedHtml\"                         desc=\"An iframe tag that embeds a player that will play the video.\"         />    <attr name=\"PublicStatsViewable\"  xs:type=\"boolean\"   other:filter=\"unsupported\"                                             other:xpath=\"status_publicStatsViewable\"               desc=\"This value indicates whether the extended video statistics on the watch page are publicly viewable. By default, those statistics are viewable, and statistics like the viewcount and ratings will still be publicly visible even if this value is set to false.\" />    <attr name=\"TagsAggregate\"        xs:type=\"string\"    other:filter=\"unsupported\"                     columnsize=\"500\"        other:aggregate=\"/json/items/snippet/tags\"             desc=\"A list of keyword tags associated with the video.\"        />");
        sb.Append("		<attr name=\"LiveBroadcastContent\" xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_liveBroadcastContent\"             desc=\"Indicates if the video is an upcoming/active live broadcast. A value of none indicates the video is not an upcoming/active live broadcast. Valid values for this column: live, none, upcoming.\" />");
        sb.Append("		<attr name=\"Dimension\"            xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_dimension\"                 desc=\"Indicates whether the video is available in 3D or in 2D.\" />");
        sb.Append("		<attr name=\"Definition\"           xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_definition\"                desc=\"Indicates whether the video is available in high definition HD or only in standard definition. Valid values for this column: hd,sd.\" />");
        sb.Append("		<attr name=\"Caption\"              xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_caption\"                   desc=\"Indicates whether captions are available for the video. Valid values for this column: false, true.\" />");
        // LicensedContent is followed in the same literal by AllowedAggregate and
        // BlockedAggregate. Both use only other:aggregate, with paths under
        // /json/items/contentDetails/regionRestriction, and columnsize 500.
        sb.Append("		<attr name=\"LicensedContent\"      xs:type=\"boolean\"   other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_licensedContent\"           desc=\"Indicates whether the video represents licensed content, which means that the content was uploaded to a channel linked to a YouTube content partner and then claimed by that partner.\" />                <attr name=\"AllowedAggregate\"     xs:type=\"string\"    other:filter=\"unsupported\"                     columnsize=\"500\"        other:aggregate=\"/json/items/contentDetails/regionRestriction/allowed\" desc=\"A list of region codes that identify countries where the video is viewable.\"        />                <attr name=\"BlockedAggregate\"     xs:type=\"string\"    other:filter=\"unsupported\"                     columnsize=\"500\"        other:aggregate=\"/json/items/contentDetails/regionRestriction/blocked\" desc=\"A list of region codes that identify countries where the video is blocked.\"        />");
        sb.Append("		<attr name=\"Projection\"           xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"contentDetails_projection\"                desc=\"Specifies the projection format of the video. Valid values: 360, rectangular.\" /> ");
        sb.Append("		<attr name=\"PrivacyStatus\" \t\t    xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"status_privacyStatus\"                     desc=\"The privacy status of the playlist. Valid values: private, public, unlisted.\"  />");
        sb.Append("		<attr name=\"License\" \t\t\t        xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"status_license\"                           desc=\"The license. Valid values: creativeCommon, youtube.\"      />");
        sb.Append("		<attr name=\"Embeddable\" \t\t      xs:type=\"boolean\"   other:filter=\"unsupported\"                                             other:xpath=\"status_embeddable\"                        desc=\"This value indicates whether the video can be embedded on another website.\" />  ");
        sb.Append("		<attr name=\"ThumbnailsDefaultUrl\" xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_thumbnails_default_url\"           desc=\"The URL of the default image.\" />    <attr name=\"DefaultLanguage\"      xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_defaultLanguage\"                  desc=\"This column is confidential to trusted testers. The language of the text in the Title and Description columns.\"  />");
        sb.Append("		<attr name=\"DefaultAudioLanguage\" xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"snippet_defaultAudioLanguage\"             desc=\"The default_audio_language column specifies the language spoken in the default audio track of the video.\" />");
        sb.Append("		<attr name=\"UploadStatus\" \t\t    xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"status_uploadStatus\"                      desc=\"The status of the uploaded video. Valid values for this column: deleted, failed, processed, rejected, uploaded.\" />");
        sb.Append("		<attr name=\"FailureReason\" \t\t    xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"status_failureReason\"                     desc=\"This value explains why a video failed to upload. This column only has a value if the UploadStatus column indicates that the upload failed. Valid values for this column: codec, conversion, emptyFile, invalidFile, tooSmall, uploadAborted.\" />");
        sb.Append("		<attr name=\"RejectionReason\" \t    xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"status_rejectionReason\"                   desc=\"This value explains why YouTube rejected an uploaded video. This column only has a value if the UploadStatus column indicates that the upload was rejected. Valid values for this column: claim, copyright, duplicate, inappropriate, length, termsOfUse, trademark, uploaderAccountClosed, uploaderAccountSuspended.\" />");
        sb.Append("		<attr name=\"LocationDescription\"  xs:type=\"string\"    other:filter=\"unsupported\"                                             other:xpath=\"recordingDetails_locationDescription\"     desc=\"The text description of the location where the video was recorded.\"           />");
        // RecordingDate is typed datetime and reads recordingDetails_recordingDate, the only
        // recordingDetails column besides LocationDescription.
        sb.Append("		<attr name=\"RecordingDate\"        xs:type=\"datetime\"  other:filter=\"unsupported\"                                             other:xpath=\"recordingDetails_recordingDate\"           desc=\"The date and time when the video was recorded. The value is specified in ISO 8601 (YYYY-MM-DDThh:mm:ss.sssZ) format.\" />");
        // SearchTerms is passed as q, is searchspecific and carries other:mirrortooutput. The XML
        // comment and the SafeSearch input that follow in this literal begin the search inputs,
        // and the comment is stored as part of the script text.
        sb.Append("		<attr name=\"SearchTerms\"          xs:type=\"string\"    other:filter=\"searchspecific\"    other:mirrortooutput=\"true\" other:internalname=\"q\"                                      desc=\"The query term to search for.\" />            <!-- Search Specific Fields -->    <input  name=\"SafeSearch\"        other:filter=\"searchspecific\"   desc=\"Indicates whether the search results should include restricted content as well as standard content. Acceptable values: moderate, none, or strict.\"/>");
        // RelatedToVideoId and VideoDuration are searchspecific inputs with no internal name.
        sb.Append("		<input  name=\"RelatedToVideoId\"  other:filter=\"searchspecific\"   desc=\"Retrieves a list of videos that are related to the video that the column value identifies. \"/>    <input  name=\"VideoDuration\"     other:filter=\"searchspecific\"   desc=\"Filters video search results based on their duration. Acceptable values: any, long, medium or short.\"/>");
        // Chart and MyRating are the only inputs in any table script with a values attribute,
        // listing mostPopular and like,dislike. Both are filtered single. ForMine is optional, and
        // Region here is searchspecific with internal name RegionCode.
        sb.Append("		<input  name=\"VideoCategoryId\" \t other:filter=\"searchspecific\"   desc=\"The videoCategoryId parameter identifies the video category for which the chart should be retrieved.\"/>    <input  name=\"Region\" \t\t\t     other:filter=\"searchspecific\"   other:internalname=\"RegionCode\" desc=\"Instructs the API to select a video chart available in the specified region. This column can only be used in conjunction with the chart column. The parameter value is an ISO 3166-1 alpha-2 country code.\" />    <input  name=\"ForMine\"                        other:filter=\"optional\"  other:internalname=\"forMine\"       desc=\"Restricts the search to only retrieve videos owned by the authenticated user. It is false by default. \"/>        <!-- Table Specific Fields -->    <input  name=\"Chart\"                          other:filter=\"single\"    other:internalname=\"chart\"    values=\"mostPopular\"  desc=\"This parameter can only be used in a properly authorized request. Set this parameter's value to like or dislike to instruct the API to only return videos liked or disliked by the authenticated user.\"/>    <input  name=\"MyRating\"                       other:filter=\"single\"    other:internalname=\"myRating\" values=\"like,dislike\" desc=\"The rating of the authenticated user. Acceptable values: like or dislike.\"/>");
        // Language, ForContentOwner and OnBehalfOfContentOwner are optional and each is passed
        // under its own internal name. They close the Videos inputs before the info element ends.
        sb.Append("		<input  name=\"Language\"                       other:filter=\"optional\"  other:internalname=\"Hl\"                             desc=\"Retrieve localized resource metadata for a specific application language that the YouTube website supports.\" />");
        sb.Append("		<input  name=\"ForContentOwner\"                other:filter=\"optional\"  other:internalname=\"forContentOwner\"                desc=\"Restricts the search to only retrieve videos owned by the content owner specified by the OnBehalfOfContentOwner parameter.\"/>");
        sb.Append("		<input  name=\"OnBehalfOfContentOwner\"         other:filter=\"optional\"  other:internalname=\"onBehalfOfContentOwner\"         desc=\"This parameter is intended exclusively for YouTube content partners.\"/>");
        sb.Append("					</mirorel:info>");
        // A \t escape between attr and value is whitespace only. The value /json/ matches every
        // other script.
        sb.Append("	<mirorel:set attr=\"elementmap\" \t    value=\"/json/\"  />");
        sb.Append("	<mirorel:set attr=\"relativexpath\"   value=\"items\"   />");
        sb.Append("	<mirorel:script method=\"GET\">");
        sb.Append("		<mirorel:call op=\"youtubeadoSelect\" output=\"out\">");
        sb.Append("			<mirorel:push item=\"out\"/>");
        sb.Append("		</mirorel:call>");
        sb.Append("	</mirorel:script></mirorel:script>");
        // Stored under VIDEOS.RSD, the last StringBuilder-built script. The references Videos.ID
        // in Captions, Comments, CommentThreads and PlayListItems name this table by its title.
        resources.Add("VIDEOS.RSD", sb.ToString());
      }
      // The sign-in procedures are stored as single literals and keyed with ".MIROREL". This one sets
      // grant_type to CODE and operation to googleauthGetOAuthAccessToken before calling
      // youtubeadoOAuth.
      resources.Add("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"GetOAuthAccessToken\" description=\"Obtains the OAuth access token to be used for authentication with various Google services.\">    <input name=\"AuthMode\"       desc=\"The type of authentication mode to use.\" values=\"APP, WEB\" default=\"WEB\" required=\"true\"/>    <input name=\"Verifier\"       desc=\"The verifier code returned by Google after permission for the app to connect has been granted.  WEB AuthMode only.\" />    <input name=\"Scope\"          desc=\"The scope of access to Google APIs.  By default, access to all APIs used by this data provider will be specified.\" default=\"https://www.googleapis.com/auth/youtube.force-ssl https://www.googleapis.com/auth/youtube https://www.googleapis.com/auth/youtube.readonly https://www.googleapis.com/auth/youtube.upload https://www.googleapis.com/auth/youtubepartner-channel-audit\" required=\"true\"/>    <input name=\"CallbackURL\"    desc=\"This field determines where the response is sent. The value of this parameter must exactly match one of the values registered in the APIs Console, including the HTTP or HTTPS schemes, capitalization, and trailing forward slash ('/').\" />    <input name=\"ApprovalPrompt\" desc=\"This field indicates if the user should be re-prompted for consent. The default is AUTO, so a given user should only see the consent page for a given set of scopes the first time through the sequence. If set to FORCE, then the user sees a consent page even if they have previously given consent to your application for a given set of scopes.\" values=\"AUTO,FORCE\" default=\"AUTO\" required=\"true\"/>    <input name=\"AccessType\"     desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" Values=\"ONLINE,OFFLINE\" default=\"OFFLINE\" required=\"true\" />    <input name=\"State\"          desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to Google authorization server and back. Uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />    <output name=\"OAuthAccessToken\"  desc='The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>    <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>      </mirorel:info>  <mirorel:set attr=\"grant_type\" value=\"CODE\" />  <mirorel:set attr=\"operation\" value=\"googleauthGetOAuthAccessToken\" />  <mirorel:call op=\"youtubeadoOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <mirorel:push item=\"toout\" />  </mirorel:call>\t</mirorel:script>");
      // Sets response_type CODE where the token procedures set grant_type, and names
      // googleauthGetOAuthAuthorizationURL as the operation. It declares a single output, URL, and
      // no AuthMode or Verifier input. It calls the same youtubeadoOAuth operation with out toout
      // and ignoreprefix ggl and pushes toout. ApprovalPrompt and AccessType list accepted values
      // and defaults and are marked required.
      resources.Add("GETOAUTHAUTHORIZATIONURL.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"GetOAuthAuthorizationURL\" description=\"Obtains the OAuth authorization URL used for authentication with various Google services.\">      <input name=\"Scope\"          desc=\"The scope of access to Google APIs.  By default, access to all APIs used by this data provider will be specified.\" default=\"https://www.googleapis.com/auth/youtube.force-ssl https://www.googleapis.com/auth/youtube https://www.googleapis.com/auth/youtube.readonly https://www.googleapis.com/auth/youtube.upload https://www.googleapis.com/auth/youtubepartner-channel-audit\" required=\"true\"/>    <input name=\"CallbackURL\"    desc=\"This field determines where the response is sent. The value of this parameter must exactly match one of the values registered in the APIs Console, including the HTTP or HTTPS schemes, case, and trailing forward slash ('/').\" />    <input name=\"ApprovalPrompt\" desc=\"This field indicates if the user should be re-prompted for consent. The default is AUTO, so a given user should only see the consent page for a given set of scopes the first time through the sequence. If the value is FORCE, then the user sees a consent page even if they have previously given consent to your application for a given set of scopes.\" values=\"AUTO,FORCE\" default=\"AUTO\" required=\"true\"/>    <input name=\"AccessType\"     desc=\"This field indicates if your application needs to access a Google API when the user is not present at the browser. This parameter defaults to ONLINE. If your application needs to refresh access tokens when the user is not present at the browser, then use OFFLINE. This will result in your application obtaining a refresh token the first time your application exchanges an authorization code for a user.\" Values=\"ONLINE,OFFLINE\" default=\"OFFLINE\" required=\"true\" />    <input name=\"State\"          desc=\"This field indicates any state that may be useful to your application upon receipt of the response. Your application receives the same value it sent, as this parameter makes a round-trip to the Google authorization server and back. Possible uses include redirecting the user to the correct resource in your site, using nonces, and mitigating cross-site request forgery.\" />    <output name=\"URL\"           desc='The URL to complete user authentication.'/>      </mirorel:info>  <mirorel:set attr=\"response_type\" value=\"CODE\" />  <mirorel:set attr=\"Operation\" value=\"googleauthGetOAuthAuthorizationURL\" />  <mirorel:call op=\"youtubeadoOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <mirorel:push item=\"toout\" />  </mirorel:call>\t</mirorel:script>");
      // This procedure differs from GETOAUTHACCESSTOKEN.MIROREL only in setting grant_type to REFRESH
      // and in requiring OAuthRefreshToken as input.
      resources.Add("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Obtains the OAuth access token to be used for authentication with various Google services.\">    <input name=\"OAuthRefreshToken\"  desc=\"The refresh token returned from the original authorization code exchange.\" required='true' />    <output name=\"OAuthAccessToken\"    desc='The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"OAuthRefreshToken\"    desc='The authentication token returned from Google. This can be used in subsequent calls to other operations for this particular service.'/>    <output name=\"ExpiresIn\"    desc='The remaining lifetime on the access token.'/>  </mirorel:info>  <mirorel:set attr=\"grant_type\" value=\"REFRESH\" />  <mirorel:set attr=\"Operation\" value=\"googleauthGetOAuthAccessToken\" />  <mirorel:call op=\"youtubeadoOAuth\" out=\"toout\" ignoreprefix=\"ggl\">    <mirorel:push item=\"toout\" />  </mirorel:call>\t</mirorel:script>");
      // The SYS_ procedures mark their info other:ishidden true, leave description empty, and end
      // with a bare push naming an operation instead of a call. This one and
      // SYS_INSTALLTRIALLICENSE both push coreInstallLicense and both require FileLocation. They
      // differ in whether a ProductKey or a Name and Email is supplied.
      resources.Add("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      // Pushes coreClearMetadataCache. CacheType lists All, Tables, Views, TableColumns,
      // Procedures and ProcedureParameters as values, and neither CacheType nor Name is marked
      // required.
      resources.Add("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />    <input name=\"Name\" desc=\"The table or procedure name.\"/>  </mirorel:info>  <mirorel:push op=\"coreClearMetadataCache\"/></mirorel:script>");
      // All three inputs are marked required, written as required ="true". XML allows whitespace
      // around the equals sign, so this spacing parses the same as the other scripts.
      resources.Add("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>  </mirorel:info>  <mirorel:push op=\"coreInstallLicense\"/></mirorel:script>");
      // Keyed with .RSD although it is added among the procedures as one literal. Its info is
      // marked other:isinternal and declares the single column NextPageToken with columnsize 255
      // and other:extension api_call. The script has no call or push.
      resources.Add("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />  </mirorel:info></mirorel:script>");
    }

    /// <summary>
    /// Returns the script text for a name, or null when the name is null, empty or not a key. The
    /// name is folded with ToUpperInvariant, so activities.rsd, Activities.Rsd and ACTIVITIES.RSD
    /// all reach the ACTIVITIES.RSD entry; this works only because every stored key is already
    /// upper case. Nothing is trimmed, so a name with surrounding spaces is not found.
    /// </summary>
    public string GetResource(string name)
    {
      // Stays null on every path that does not find a key, so null is the only not-found signal
      // callers get. No exception is thrown for a missing name.
      string result = null;
      // Keeps ToUpperInvariant from being called on null, which would throw
      // NullReferenceException. An empty name is rejected as well; no key in the dictionary is
      // empty.
      if (!string.IsNullOrEmpty(name))
      {
        // The invariant culture gives the same mapping whatever the current culture is, so
        // videos.rsd becomes VIDEOS.RSD on any machine. ForProvider, by contrast, folds with the
        // current culture.
        string text = name.ToUpperInvariant();
        // The check keeps the indexer from throwing KeyNotFoundException for an unknown name. The
        // key is looked up twice: once by ContainsKey and once by the indexer.
        if (this.resources.ContainsKey(text))
          result = resources[text];
      }
      // Returns the stored string itself. With the YouTube set, GetResource("Videos.rsd") returns
      // the text built in the last StringBuilder block.
      return result;
    }

    /// <summary>
    /// True exactly when GetResource finds a key, because every value stored by the static
    /// constructor is a non-null string. It inherits the same case folding, so
    /// HasResource("sys_connect.rsd") is true, and it returns false for null or empty names and for
    /// every name on an unknown-provider registry.
    /// </summary>
    public bool HasResource(string name)
    {
      bool exists = GetResource(name) != null;
      return exists;
    }

    /// <summary>
    /// Copies the keys into a new array sized to the dictionary's count, so callers may change the
    /// array without touching the registry. The order is the dictionary's enumeration order, which
    /// Dictionary does not promise. For GetDefault the result has 23 names: 17 ending in .RSD and 6
    /// ending in .MIROREL. An unknown-provider registry yields a zero-length array.
    /// </summary>
    public string[] GetResourceNames()
    {
      // The enumerator walks the live key collection. Nothing in this class changes the dictionary
      // after the static constructor, so MoveNext does not meet a modified collection, which would
      // make it throw InvalidOperationException.
      IEnumerator<string> keys = resources.Keys.GetEnumerator();
      // Sized from Count before enumerating. Because the key count equals Count, index ends at
      // exactly Count and never writes past the array's end.
      string[] names = new string[resources.Count];
      int index = 0;
      // Each pass stores the current key and then advances index, so with three keys the slots 0,
      // 1 and 2 are filled in enumeration order.
      while (keys.MoveNext())
        names[index++] = keys.Current;
      // Every slot is filled by the loop, so the returned array contains no null entries.
      return names;
    }
    /// <summary>
    /// Shortcut for ForProvider with the name YouTube, the one provider the static constructor
    /// registers. Its result therefore always holds all 23 scripts, and each call returns a new
    /// instance that shares the same dictionary.
    /// </summary>
    public static ResourceRegistry GetDefault()
    {
      ResourceRegistry registry = ResourceRegistry.ForProvider("YouTube");
      return registry;
    }

    /// <summary>
    /// Returns a new instance on every call, even for the same provider, but all instances for a
    /// known provider share the one dictionary stored in providers. The name is folded with
    /// culture-sensitive ToUpper, so youtube and YOUTUBE both match. Any other name yields an
    /// instance whose lookups all miss. A null provider throws NullReferenceException at ToUpper,
    /// before any instance is made.
    /// </summary>
    public static ResourceRegistry ForProvider(string provider)
    {
      // Uses the same culture-sensitive ToUpper as the static constructor, so the argument and the
      // stored key are folded the same way under any culture.
      string key = provider.ToUpper();
      // Created before the provider is checked, with its own empty dictionary from the field
      // initializer. The private constructor can be reached here because this method is a member
      // of the class.
      ResourceRegistry registry = new ResourceRegistry();
      // The check keeps the indexer from throwing KeyNotFoundException. An unknown provider
      // therefore falls through with the empty dictionary instead of raising an error.
      if (providers.ContainsKey(key))
        registry.resources = ResourceRegistry.providers[key];
      // The returned instance is never null, so callers test HasResource, or GetResource for null,
      // to tell a known provider from an unknown one.
      return registry;
    }
  }
}
