/*
 * Holds a fixed table from lower-case keys to other spellings of the same filter names. Most
 * entries only restore the camel case, as mine to mine or playlistid to playlistId, while a few
 * rename outright: country becomes gl, language becomes hl, region becomes regionCode and
 * searchterms becomes q.
 */
using EvdeFen.Sql;

namespace cg190q
{
    internal class FilterParameterNames
    {
        private ApJ<string, string> parameterNames = null;

        /// <summary>
        /// The constructor is private, so only code inside this class can create an instance. Every
        /// key it adds is all lower case, while each value keeps its own casing, for example
        /// onbehalfofcontentownerchannel to onBehalfOfContentOwnerChannel.
        /// </summary>
        private FilterParameterNames()
        {
            parameterNames = new ApJ<string, string>();
            parameterNames.k("allthreadsrelatedtochannelid", "allThreadsRelatedToChannelId");
            parameterNames.k("categoryid", "categoryId");
            parameterNames.k("channelid", "channelId");
            parameterNames.k("chart", "chart");
            parameterNames.k("country", "gl");
            parameterNames.k("forchannelid", "forChannelId");
            parameterNames.k("forcontentowner", "forContentOwner");
            parameterNames.k("formine", "forMine");
            parameterNames.k("forusername", "forUsername");
            parameterNames.k("home", "home");
            parameterNames.k("language", "hl");
            parameterNames.k("managedbyme", "managedByMe");
            parameterNames.k("mine", "mine");
            parameterNames.k("moderationstatus", "moderationStatus");
            parameterNames.k("myrating", "myRating");
            parameterNames.k("myrecentsubscribers", "myRecentSubscribers");
            parameterNames.k("mysubscribers", "mySubscribers");
            parameterNames.k("onbehalfofcontentowner", "onBehalfOfContentOwner");
            parameterNames.k("onbehalfofcontentownerchannel", "onBehalfOfContentOwnerChannel");
            parameterNames.k("parentid", "parentId");
            parameterNames.k("playlistid", "playlistId");
            parameterNames.k("region", "regionCode");
            parameterNames.k("relatedtovideoid", "relatedToVideoId");
            parameterNames.k("safesearch", "safeSearch");
            parameterNames.k("searchterms", "q");
            parameterNames.k("textformat", "textFormat");
            parameterNames.k("videocategoryid", "videoCategoryId");
            parameterNames.k("videoduration", "videoDuration");
            parameterNames.k("videoid", "videoId");
        }

        private static object syncRoot = new object();
    }
}
