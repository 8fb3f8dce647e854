using System;
using System.Data;

namespace rto220B {
/// <summary>
/// Deletes one status by id. Any failure, whether a missing id or a service error, is rethrown as
/// OperationException built from the original exception.
/// </summary>
internal class StatusDeleteOperation : OperationBase, ITwitterOperation {
    public void tD(OperationContext request) {
        l = request;
        try {
            DestroyStatus(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void DestroyStatus(NamedValueItem settings)
    {
        n();
        V("id");
        // The id goes into both the URL path and the parameter list. The same b("id") value is
        // used for each, so the two always match.
        String url = "https://api.twitter.com/1.1/statuses/destroy/" + b("id") + ".json";
        OrderedNameMap parameters = new OrderedNameMap();
        parameters.P("id", b("id"));

        // trim_user is read from the request (l.WD), not through b(). It is sent only when true,
        // so the service default applies otherwise.
        bool trimUser = TextHelpers.vx(l.WD("trim_user"), false);
        if (trimUser)
        {
            parameters.P("trim_user", trimUser.ToString());
        }

        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);

        String json = this.n(eng, conn, settings, "POST", url, parameters);

		// The response is parsed from the "/json" root as a single result, with no per-row
		// callback.
		V(json, "/json", eng.U());
    }
    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}
}
/// <summary>
/// Reads the home timeline page by page. Because it implements IResponseRowHandler, k is called for each parsed row.
/// </summary>
internal class StatusHomeTimelineOperation : OperationBase, ITwitterOperation, IResponseRowHandler {
    public void tD(OperationContext request) {
        l = request;
        try {
            GetHomeTimeline(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void GetHomeTimeline(NamedValueItem settings)
    {
        n();
        String url = "https://api.twitter.com/1.1/statuses/home_timeline.json";

        bool trimUser = TextHelpers.vx(l.WD("trim_user"), false);
        bool includeEntities = TextHelpers.vx(b("include_entities"), false);

        OrderedNameMap parameters = new OrderedNameMap();

        // min_id maps to since_id and bounds the page from below. It may be combined with either
        // upper bound.
        if (!TextHelpers.lk(b("min_id")))
        {
            parameters.P("since_id", b("min_id"));
        }
        // A nextpagetoken from the previous page wins over a caller-given max_id. When both are
        // set, max_id is ignored.
        if(!TextHelpers.lk(b("nextpagetoken")))
        {
            parameters.P("max_id", b("nextpagetoken"));
        }
        else if(!TextHelpers.lk(b("max_id")))
        {
            parameters.P("max_id", b("max_id"));
        }

        // include_retweets defaults to true, so include_rts is sent only to turn retweets off.
        if (!TextHelpers.vx(b("include_retweets"), true))
        {
            parameters.P("include_rts", "false");
        }
        // Setting include_entities also turns on exclude_replies and contributor_details. All
        // three are tied to that one flag.
        if (includeEntities)
        {
            parameters.P("exclude_replies", "true");
            parameters.P("contributor_details", "true");
            parameters.P("include_entities", "true");
        }
        if (trimUser)
        {
            parameters.P("trim_user", "true");
        }

        //get extended tweets only.
        parameters.P("tweet_mode", "extended");

        //ÂâçÂõû„Å®Âêå‰∏ÄÊñáÂ≠óÂâäÈô§Ê©üËÉΩ„ÇíÂà©Áî®„Åô„Çã„Åü„ÇÅÊúÄÂ§ßÂÄ§„ÇíÊåá„ÅôByÊñáÂ≠óÂàó
        parameters.P("count", "200");

        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);

        // GET request. The parameter list is passed on to n() together with the URL.
        String json = this.n(eng, conn, settings, "GET", url, parameters);

		// H is given this as the row handler, so k runs for every status in the response array.
		H(json, "/json", eng.U(), this);
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}

    /// <summary>
    /// Stores "nextpage" as the row's id minus one, so the next request's max_id excludes this
    /// status. Example: id 1000 gives nextpage 999. A missing or non-numeric id becomes 0, giving
    /// -1. The last row handled sets the token that is used.
    /// </summary>
    public void k(OperationContext row)
    {
        String lastID = row.WI().Jo("nextpage", string.Concat(TextHelpers.vv(row.WI().WA("id"), (long)0) - (long)1));
        row.Wx();
    }
    public void s(paJ<NamedValueItem> items) {

    }
}
/// <summary>
/// Reads the mentions timeline. It uses the same since_id and max_id paging rules as the home
/// timeline, with k producing the next-page token.
/// </summary>
internal class StatusMentionsOperation : OperationBase, ITwitterOperation, IResponseRowHandler {
    public void tD(OperationContext request) {
        l = request;
        try {
            GetMentionsTimeline(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void GetMentionsTimeline(NamedValueItem settings)
    {
        n();
        String url = "https://api.twitter.com/1.1/statuses/mentions_timeline.json";

        // trim_user and include_entities default to the string "false" and are always sent, unlike
        // the home timeline, which sends them only when true.
        String trimUser = TextHelpers.vD(l.WD("trim_user"), "false");
        String includeEntities = TextHelpers.vD(l.WD("include_entities"), "false");

        OrderedNameMap parameters = new OrderedNameMap();

        if (!TextHelpers.lk(b("min_id")))
        {
            parameters.P("since_id", b("min_id"));
        }
        if (!TextHelpers.lk(b("nextpagetoken")))
        {
            parameters.P("max_id", b("nextpagetoken"));
        }
        else if (!TextHelpers.lk(b("max_id")))
        {
            parameters.P("max_id", b("max_id"));
        }

        parameters.P("include_entities", includeEntities);
        parameters.P("trim_user", trimUser);
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");

        //ÂâçÂõû„Å®Âêå‰∏ÄÊñáÂ≠óÂâäÈô§Ê©üËÉΩ„ÇíÂà©Áî®„Åô„Çã„Åü„ÇÅÊúÄÂ§ßÂÄ§„ÇíÊåá„ÅôByÊñáÂ≠óÂàó
        parameters.P("count", "200");

        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);

        String json = this.n(eng, conn, settings, "GET", url, parameters);

		H(json, "/json", eng.U(), this);
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}

    public void k(OperationContext row)
    {
        row.WI().Jo("nextpage", string.Concat(TextHelpers.vv(row.WI().WA("id"), (long)0) - (long)1));
        row.Wx();
    }

    public void s(paJ<NamedValueItem> items)
    {
    }
}
/// <summary>
/// Reposts the status given by id. Only trim_user and tweet_mode are sent; the id travels in the
/// URL path.
/// </summary>
internal class StatusRetweetOperation : OperationBase, ITwitterOperation {
    public void tD(OperationContext request) {
        l = request;
        try {
            Retweet(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void Retweet(NamedValueItem settings)
    {
        n();
        V("id");
        String trimUser = TextHelpers.vD(l.WD("trim_user"), "false");
        String url = "https://api.twitter.com/1.1/statuses/retweet/"+b("id")+".json";
        OrderedNameMap parameters = new OrderedNameMap();
        parameters.P("trim_user", trimUser);
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");
        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);
        String json = this.n(eng, conn, settings, "POST", url, parameters);

		V(json, "/json", eng.U());
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}
}
/// <summary>
/// Lists the reposts of one status.
/// </summary>
internal class StatusRetweetsIdOperation : OperationBase, ITwitterOperation {
    public void tD(OperationContext request) {
        l = request;
        try {
             GetRetweets(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void GetRetweets(NamedValueItem settings)
    {
        n();
        V("id");
        String trimUser = TextHelpers.vD(l.WD("trim_user"), "false");
        String url = "https://api.twitter.com/1.1/statuses/retweets/" + b("id") + ".json";
        OrderedNameMap parameters = new OrderedNameMap();
        // count is forwarded only when the caller supplies it, so the service default applies
        // otherwise.
        if (!TextHelpers.lk(b("count")))
        {
            parameters.P("count", b("count"));
        }
        parameters.P("trim_user", trimUser);
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");
        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);
        String json = this.n(eng, conn, settings, "GET", url, parameters);

		V(json, "/json", eng.U());
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}
}
/// <summary>
/// Reads the caller's statuses that others have reposted. Paging is the same as in the timelines,
/// with k producing the next-page token.
/// </summary>
internal class StatusRetweetsOfMeOperation : OperationBase, ITwitterOperation, IResponseRowHandler {
    public void tD(OperationContext request) {
        l = request;
        try {
            GetRetweetsOfMe(l.WW());

        }catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void GetRetweetsOfMe(NamedValueItem settings)
    {
        n();

        String trimUser = TextHelpers.vD(l.WD("trim_user"), "false");

        String url = "https://api.twitter.com/1.1/statuses/retweets_of_me.json";

        OrderedNameMap parameters = new OrderedNameMap();

        if (!TextHelpers.lk(b("min_id")))
        {
            parameters.P("since_id", b("min_id"));
        }
        if (!TextHelpers.lk(b("nextpagetoken")))
        {
            parameters.P("max_id", b("nextpagetoken"));
        }
        else if (!TextHelpers.lk(b("max_id")))
        {
            parameters.P("max_id", b("max_id"));
        }

        // b("include_entities") is compared with Equals directly, so this relies on b returning a
        // non-null value. Only the exact lowercase "true" is forwarded.
        String includeEnt = b("include_entities");
        if (includeEnt.Equals("true"))
        {
            parameters.P("include_entities", includeEnt);
        }

        parameters.P("trim_user", trimUser);
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");

        // ÊúÄÂ§ßÂÄ§„ÅÆ100„ÇíÊåáÂÆö
        parameters.P("count", "100");

        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);

        String json = this.n(eng, conn, settings, "GET", url, parameters);

		H(json, "/json", eng.U(), this);
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}

    public void k(OperationContext row)
    {
        // Same rule as the home timeline: the next page's max_id is the last row's id minus one.
        String lastID = row.WI().Jo("nextpage", string.Concat(TextHelpers.vv(row.WI().WA("id"), (long)0) - (long)1));
        row.Wx();
    }

    public void s(paJ<NamedValueItem> items)
    {

    }
}
/// <summary>
/// Shows a single status by id. trim_user and include_entities are always sent and default to
/// "false".
/// </summary>
internal class StatusShowOperation : OperationBase, ITwitterOperation {
    public void tD(OperationContext request) {
        l = request;
        try {
             ShowStatus(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void ShowStatus(NamedValueItem settings)
    {
        n();
        V("id");
        String trimUser = TextHelpers.vD(l.WD("trim_user"), "false");
        String includeEntities = TextHelpers.vD(l.WD("include_entities"), "false");
        String id = b("id");
        String url = "https://api.twitter.com/1.1/statuses/show/"+id+".json";
        OrderedNameMap parameters = new OrderedNameMap();
        parameters.P("trim_user", trimUser);
        parameters.P("include_entities", includeEntities);
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");
        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);
        String json = this.n(eng, conn, settings, "GET", url, parameters);
        V(json, "/json", eng.U());
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}
}
/// <summary>
/// Posts a status with optional reply target, location, place and up to four media attachments.
/// </summary>
internal class StatusUpdateOperation : OperationBase, ITwitterOperation {
    public void tD(OperationContext request) {
        l = request;
        try {
            UpdateStatus(l.WW());
        }
        catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void UpdateStatus(NamedValueItem settings)
    {
        n();
        V("text");

        // „Éü„É•„Éº„Éà„Ç¢„Ç´„Ç¶„É≥„Éà
        bool trimUser = TextHelpers.vx(l.WD("trim_user"), false);

        // „ÉÑ„Ç§„Éº„ÉàÊäïÁ®øÊôÇ„ÅÆÂ∫ßÊ®ôÊÉÖÂ†±Ë°®Á§∫ÂèØÂê¶
        bool displayCoordinates = TextHelpers.vx(b("display_coordinates"), false);


        // Âá¶ÁêÜÂÖà„ÅÆURL
        String url = "https://api.twitter.com/1.1/statuses/update.json";

        // „Éë„É©„É°„Éº„Çø
        OrderedNameMap parameters = new OrderedNameMap();

        // „ÉÑ„Ç§„Éº„Éà
        parameters.P("status", b("text"));

        // Ëøî‰ø°ÂÖà„ÉÑ„Ç§„Éº„ÉàID
        String irsI = b("in_reply_to_status_id");
        // Optional fields are added only when non-empty, so blank inputs never reach the service.
        if (!TextHelpers.lk(irsI))
        {
            parameters.P("in_reply_to_status_id", irsI);
        }

        // Á∑ØÂ∫¶
        String lat = l.WD("lat");
        // lat and long come from the request (l.WD) rather than b(). Each is sent on its own if
        // present.
        if(!TextHelpers.lk(lat))
        {
            parameters.P("lat", lat);
        }

        // ÁµåÂ∫¶
        String lng = l.WD("long");
        if(!TextHelpers.lk(lng))
        {
            parameters.P("long", lng);
        }

        // Â†¥ÊâÄ
        String placeI = b("place_id");
        if(!TextHelpers.lk(placeI))
        {
            parameters.P("place_id", placeI);
        }

        // „ÉÑ„Ç§„Éº„ÉàÊäïÁ®øÊôÇ„ÅÆÂ∫ßÊ®ôÊÉÖÂ†±Ë°®Á§∫ÂèØÂê¶
        if (displayCoordinates)
        {
            parameters.P("display_coordinates", displayCoordinates.ToString());
        }

        // „Éü„É•„Éº„Éà„Ç¢„Ç´„Ç¶„É≥„Éà
        if (trimUser)
        {
            parameters.P("trim_user", trimUser.ToString());
        }

        // Ê∑ª‰ªò„É°„Éá„Ç£„Ç¢ID
        String mediaIds = b("MediaId");

        // Ê∑ª‰ªò„É°„Éá„Ç£„Ç¢Path
        String filePath = b("MediaFilePath");

        // ÊúÄÂ§ßÊ∑ª‰ªòÊï∞4‰ª∂„ÇíË∂Ö„Åà„Çã„Å®„Ç®„É©„Éºthrow
        if(TextHelpers.TY(TextHelpers.vD(filePath, ""), ",").Length >= 5
          || TextHelpers.TY(TextHelpers.vD(mediaIds, ""), ",").Length >= 5){
            // Counts comma-separated entries in each list separately. Five or more in either list
            // is rejected before anything is uploaded. Null lists count as empty through vD.
            throw ErrorMessages.b("500", "You may include up to 4 photos or 1 animated GIF or 1 video in a Tweet!");
        }

        //Ê∑ª‰ªò„É°„Éá„Ç£„Ç¢Path„ÅåÊú™ÂÖ•Âäõ„Åß„Å™„ÅÑÊôÇ
        if(!TextHelpers.lk(filePath)) {

            //Ê∑ª‰ªò„É°„Éá„Ç£„Ç¢„Çí„ÉÑ„Ç§„Éº„Éà„Å´Ê¥ªÁî®„Åô„Çã„Çπ„ÉÜ„É¨„Çπ„Éù„Çπ„ÇíÁîüÊàê
            l.lA("MediaFilePath", filePath);
            // The media path is first written back into the request, because the upload step below
            // reads its inputs from l.WI().
            TextHelpers.Cx(l.WW(), l.WI(), false);
            // The upload result holds its ids as MediaId#1 through MediaId#n. Wc("MediaId") gives
            // n, and only the first result row is read.
            NamedValueItem[] visions = l.Nv(new UploadMediaOperation(), l.WI(), null);
            // „ÉÑ„Ç§„Éº„Éà„Å´Ê∑ª‰ªò„Åô„ÇãÊúÄÂ§ß„É°„Éá„Ç£„Ç¢ÊùøÊï∞4Ê∫ñÊã†„ÅßÈ†ÜÁï™„Å´MediaId„ÅÆÂÄ§„ÇíÂèñ„ÇäÂá∫„Åô
            for (int cnt = 1; cnt <= visions[0].Wc("MediaId"); cnt++)
            {

                //ÊúÄÂàù„ÅÆÊ∑ª‰ªò
                if(TextHelpers.lk(mediaIds)){

                    // With no caller-given ids, the first uploaded id starts the list. Later ids,
                    // or all of them when the caller already gave some, are appended after a
                    // comma. Example: "11" plus uploads 22 and 33 gives "11,22,33".
                    mediaIds = visions[0].WA("MediaId#" + cnt.ToString());
                }
                //Ë§áÊï∞Ê∑ª‰ªò
                else{

                    mediaIds += ",";
                    mediaIds += visions[0].WA("MediaId#" + cnt.ToString());
                }
            }
        }
        // media_ids is sent only when at least one id exists, whether given by the caller or
        // uploaded.
        if (mediaIds != null && !mediaIds.Equals(""))
        {
            parameters.P("media_ids", mediaIds);
        }

        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);

        String json = this.n(eng, conn, settings, "POST", url, parameters);

		V(json, "/json", eng.U());
    }

    public String tp()
    {
		String SelectQuery = "";
		return SelectQuery;
	}
}
/// <summary>
/// Reads a user's timeline. Either user_id or screen_name is required, and both may be sent
/// together.
/// </summary>
internal class StatusUserTimelineOperation : OperationBase, ITwitterOperation, IResponseRowHandler {
    public void tD(OperationContext request) {
        l = request;
        try {
            GetUserTimeline(l.WW());

        }catch (Exception ex) {
            throw new OperationException(TextHelpers.JA(ex));
        }
    }


    private void GetUserTimeline(NamedValueItem settings)
    {
        n();

        bool trimUser = TextHelpers.vx(l.WD("trim_user"), false);

        bool includeRetweets = TextHelpers.vx(b("include_retweets"), true);

        String url = "https://api.twitter.com/1.1/statuses/user_timeline.json";

        String uId = l.WD("user_id");
        String sN = l.WD("screen_name");
        // The check happens before any parameters are built, so a request with neither field never
        // reaches the service.
        if(TextHelpers.lk(uId) && TextHelpers.lk(sN)){
            throw ErrorMessages.b("Status User Timeline", "The user_id or screen_name must be specified.");
        }

        OrderedNameMap parameters = new OrderedNameMap();
        if (!TextHelpers.lk(uId))
        {
            parameters.P("user_id", uId);
        }
        if (!TextHelpers.lk(sN))
        {
            parameters.P("screen_name", sN);
        }
        if(!TextHelpers.lk(b("min_id"))){

            parameters.P("since_id", b("min_id"));
        }

        if(!TextHelpers.lk(b("nextpagetoken"))){

            parameters.P("max_id", b("nextpagetoken"));
        }
        else if(!TextHelpers.lk(b("max_id"))){

            parameters.P("max_id", b("max_id"));
        }

        if (!includeRetweets)
        {
            parameters.P("include_rts", "false");
        }

        if (trimUser)
        {
            parameters.P("trim_user", trimUser.ToString());
        }
        //get extended tweets only.
        parameters.P("tweet_mode", "extended");

        //ÂâçÂõû„Å®Âêå‰∏ÄÊñáÂ≠óÂâäÈô§Ê©üËÉΩ„ÇíÂà©Áî®„Åô„Çã„Åü„ÇÅÊúÄÂ§ßÂÄ§„ÇíÊåá„ÅôByÊñáÂ≠óÂàó
        parameters.P("count", "200");
        RequestSettings conn = new RequestSettings(settings);
        HttpRequestClient eng = new HttpRequestClient(conn);
        String json = this.n(eng, conn, settings, "GET", url, parameters);

		H(json, "/json", eng.U(), this);
    }

    public String tp() {
		String SelectQuery = "";
		return SelectQuery;
	}

    /// <summary>
    /// Next-page token rule as above: last row's id minus one.
    /// </summary>
    public void k(OperationContext row)
    {
        String lastID = row.WI().Jo("nextpage", string.Concat(TextHelpers.vv(row.WI().WA("id"), (long)0) - (long)1));
        row.Wx();
    }

    public void s(paJ<NamedValueItem> items) {

    }
}
}
