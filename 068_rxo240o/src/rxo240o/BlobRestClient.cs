using System;
using System.Text;
using EvdeFenADO;
#pragma warning disable 1591
namespace rxo240o{
internal class BlobRestClient: NUD, iRQ, iPg, i {

	private long appendedBlockCount;
	private bool autoAddBlocks;
	private bool encodeBlockIds;
	private bool includeSnapshots;
	private bool includeSoftDeleted;
	private bool includeUncommittedBlobs;
	private int leaseBreakPeriod;
	private bool listWithMetadata;
	private int maxResults;
	private bool sendMetadata;
	private bool sendMetadataOnCopy;
	private bool sendMetadataOnPutBlockList;
	private bool sendMetadataOnSnapshot;
	private long simpleUploadLimit;
	private bool storePrefixList;
	private bool useSsl;
	private SfU reservedItems = new SfU();
	private SfU blobs = new SfU();
	private SfU blockList = new SfU();
	private SfU containers = new SfU();
	private SfU metadata = new SfU();
	private SfU pageRanges = new SfU();
	private SfU extraQueryParams = new SfU();
	private TextBuffer accessKey = new TextBuffer();
	private TextBuffer account = new TextBuffer();
	private TextBuffer apiVersion = new TextBuffer();
	private hZQ blobData = new hZQ();
	private TextBuffer delimiter = new TextBuffer();
	private TextBuffer blobMarker = new TextBuffer();
	private TextBuffer blockListSeparator = new TextBuffer();
	private TextBuffer container = new TextBuffer();
	private TextBuffer containerMarker = new TextBuffer();
	private TextBuffer copyId = new TextBuffer();
	private TextBuffer copyProgress = new TextBuffer();
	private TextBuffer copySourceUrl = new TextBuffer();
	private TextBuffer copyStatus = new TextBuffer();
	private TextBuffer copyStatusDesc = new TextBuffer();
	private TextBuffer endpoint = new TextBuffer();
	private TextBuffer ifMatch = new TextBuffer();
	private TextBuffer leaseId = new TextBuffer();
	private TextBuffer dateFormat = new TextBuffer();
	private TextBuffer prefix = new TextBuffer();
	private TextList prefixes = new TextList();
	private NRM authenticator;
	private TextBuffer previousSnapshot = new TextBuffer();
	private TextBuffer sharedAccessSignature = new TextBuffer();
	private Nxv tokenProvider;
	private TextBuffer snapshot = new TextBuffer();
	private TextBuffer authorization = new TextBuffer();
	private TextBuffer otherHeaders = new TextBuffer();
	private iRQ listener = null;
	private TextBuffer uploadBlob = new TextBuffer();
	public BlobRestClient(object owner, object context) : 	base(owner, context){
		if (owner is iRQ){
			listener = (iRQ)owner;
		}
		authenticator = new NRM(context);
		tokenProvider = new Nxv(null, context, this);
		tokenProvider.j("", "", "");
		Reset();
	}
	private void Reset() {
		appendedBlockCount = -1L;
		autoAddBlocks = true;
		encodeBlockIds = true;
		P = 104857600;
		includeSnapshots = false;
		includeSoftDeleted = false;
		includeUncommittedBlobs = false;
		leaseBreakPeriod = -1;
		listWithMetadata = false;
		maxResults = -1;
		prefixes.o();
		eoy = true;
		sendMetadata = false;
		sendMetadataOnCopy = false;
		sendMetadataOnPutBlockList = false;
		sendMetadataOnSnapshot = false;
		simpleUploadLimit = 268435456L;
		storePrefixList = false;
		useSsl = true;
		accessKey.G();
		reservedItems.Clear();
		account.G();
		apiVersion.p("2019-12-12");
		blobs.Clear();
		blobData.k();
		delimiter.G();
		blobMarker.G();
		blockList.Clear();
		blockListSeparator.p(",");
		container.G();
		containers.Clear();
		containerMarker.G();
		copyId.G();
		copyProgress.G();
		copySourceUrl.G();
		copyStatus.G();
		copyStatusDesc.G();
		dateFormat.G();
		endpoint.p(".core.windows.net");
		ifMatch.G();
		leaseId.G();
		metadata.Clear();
		uploadBlob.G();
		prefix.G();
		previousSnapshot.G();
		pageRanges.Clear();
		extraQueryParams.Clear();
		sharedAccessSignature.G();
		snapshot.G();
		authorization.G();
		otherHeaders.G();
		tokenProvider.j("", "", "");
	}
	public void k(string value){
		accessKey.p(value);
	}

	public void t(string value){
		account.p(value);
	}

	public string X(){
		return apiVersion.m();
	}

	public void d(string value){
		apiVersion.p(value);
	}

	public void c(string value){
		authorization.p(value);
	}

	public SfU E(){
		return blobs;
	}

	public void L(byte[] value){
		blobData.V(value);
	}

	public void G(string value){
		delimiter.p(value);
	}

	public string n(){
		return blobMarker.m();
	}

	/// <summary>
	/// All '/' characters are removed from the container name.
	/// </summary>
	public void y(string value){
		container.p(value);
		container.k("/", "");
		container.q();
	}

	public string u(){
		return containerMarker.m();
	}

	public string V() {
		return endpoint.m();
	}

	/// <summary>
	/// Surrounding whitespace and one trailing '/' are removed; an empty value restores the default
	/// endpoint suffix.
	/// </summary>
	public void V(string value) {
		endpoint.p(value);
		endpoint.n();
		if (endpoint.d() == 0) {
			endpoint.p(".core.windows.net");
		} else if (endpoint.Rd("/")) {
			endpoint.a(0, endpoint.d() - 1);
		}
	}

	private int GetMaxResults() {
		return maxResults;
	}

	/// <summary>
	/// -1 means no maxresults parameter is sent; otherwise 1-5000.
	/// </summary>
	private void SetMaxResults(int value) {
		if ((value != -1 && value < 1) || value > 5000) {
			throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-5000 (inclusive).");
		}
		maxResults = value;
	}

	public string m(){
		return prefix.m();
	}

	public void H(string value){
		prefix.p(value);
	}

	public void o(string value){
		eok.p(value);
	}

	public string c(){
		return sharedAccessSignature.m();
	}

	public long q() {
		return simpleUploadLimit;
	}

	/// <summary>
	/// Accepts -1 through 5 GiB; -1 means always upload in a single request.
	/// </summary>
	public void s(long value) {
		if (value < -1L || value > 5368709120L) {
			throw new ComponentException(202, "Invalid SimpleUploadLimit value.");
		}
		simpleUploadLimit = value;
	}

	public bool k() {
		return storePrefixList;
	}

	public void p(bool value) {
		storePrefixList = value;
	}

	public override void AJ(){
		base.AJ();
		Reset();
	}

	private NUR BlobAt(hBR prop) {
		int index = prop.w();
		if (index < 0 || index >= blobs.Count) {
			throw new ComponentException(605, "Invalid index.");
		}
		return (NUR)blobs[index];
	}

	protected internal override string Ax(hBR prop){
		int index;
		NUR blob;
		if (prop.E("APIVersion")){
			if (prop.p()){
				return X();
			}
			d(prop.H());
			return "";
		}
		if (prop.E("AppendedBlockCount") && prop.p()) {
			return appendedBlockCount.ToString();
		}
		if (prop.E("AutoAddBlocks")){
			if (prop.p()){
				return autoAddBlocks ? "True" : "False";
			}
			autoAddBlocks = prop.I();
			return "";
		}
		if (prop.E("BlobAccessTier") && prop.p()) {
			return BlobAt(prop).y();
		}
		if (prop.E("BlobAccessTierChanged") && prop.p()) {
			return BlobAt(prop).F();
		}
		if (prop.E("BlobAccessTierInferred") && prop.p()) {
			return BlobAt(prop).q() ? "True" : "False";
		}
		if (prop.E("BlobArchiveStatus") && prop.p()) {
			return BlobAt(prop).k();
		}
		if (prop.E("BlobCacheControl")){
			blob = BlobAt(prop);
			if (prop.p()){
				return blob.X();
			}
			blob.t(prop.H());
			return "";
		}
		if (prop.E("BlobContentLanguage")){
			blob = BlobAt(prop);
			if (prop.p()){
				return blob.H();
			}
			blob.E(prop.H());
			return "";
		}
		if (prop.E("BlobRetentionDaysLeft") && prop.p()) {
			return Convert.ToString(BlobAt(prop).NX());
		}
		if (prop.E("BlobSoftDeleteTime") && prop.p()) {
			return BlobAt(prop).NV();
		}
		if (prop.E("BlockListStringSeparator")){
			if (prop.p()){
				return blockListSeparator.m();
			}
			blockListSeparator.p(prop.H());
			return "";
		}
		if (prop.E("CopyId") && prop.p()) {
			return copyId.m();
		}
		if (prop.E("CopyProgress") && prop.p()) {
			return copyProgress.m();
		}
		if (prop.E("CopyStatus") && prop.p()) {
			return copyStatus.m();
		}
		if (prop.E("CopySourceURL")){
			if (prop.p()){
				return copySourceUrl.m();
			}
			copySourceUrl.p(prop.H());
			return "";
		}
		if (prop.E("CopyStatusDesc") && prop.p()) {
			return copyStatusDesc.m();
		}
		if (prop.E("EncodeBlockIds")){
			if (prop.p()){
				return encodeBlockIds ? "True" : "False";
			}
			encodeBlockIds = prop.I();
			return "";
		}
		if (prop.E("Endpoint")){
			if (prop.p()){
				return V();
			}
			V(prop.H());
			return "";
		}
		if (prop.E("IfMatch")){
			if (prop.p()){
				return ifMatch.m();
			}
			ifMatch.p(prop.H());
			return "";
		}
		if (prop.E("IncludeSnapshots")){
			if (prop.p()){
				return includeSnapshots ? "True" : "False";
			}
			includeSnapshots = prop.I();
			return "";
		}
		if (prop.E("IncludeSoftDeleted")){
			if (prop.p()){
				return includeSoftDeleted ? "True" : "False";
			}
			includeSoftDeleted = prop.I();
			return "";
		}
		if (prop.E("IncludeUncommittedBlobs")){
			if (prop.p()){
				return includeUncommittedBlobs ? "True" : "False";
			}
			includeUncommittedBlobs = prop.I();
			return "";
		}
		if (prop.E("LastStringToSign") && prop.p()) {
			return authenticator.E();
		}
		if (prop.E("LeaseBreakPeriod") && prop.p()) {
			return leaseBreakPeriod.ToString();
		}
		if (prop.E("ListWithMetadata")){
			if (prop.p()){
				return listWithMetadata ? "True" : "False";
			}
			listWithMetadata = prop.I();
			return "";
		}
		if (prop.E("MaxResults")){
			if (prop.p()){
				return GetMaxResults().ToString();
			}
			SetMaxResults(prop.n());
			return "";
		}
		if (prop.E("PageRangeCleared") && prop.p()) {
			index = prop.w();
			if (index < 0 || index >= pageRanges.Count) {
				throw new ComponentException(605, "Invalid index.");
			}
			return ((NRQ)pageRanges[index]).I() ? "True" : "False";
		}
		if (prop.E("Prefix") && prop.p()) {
			index = prop.w();
			if (index < 0 || index >= prefixes.w()) {
				throw new ComponentException(605, "Invalid index.");
			}
			return prefixes.w(index);
		}
		if (prop.E("PrefixCount") && prop.p()) {
			return prefixes.w().ToString();
		}
		if (prop.E("PreviousSnapshot")){
			if (prop.p()){
				return previousSnapshot.m();
			}
			previousSnapshot.p(prop.H());
			return "";
		}
		if (prop.E("SendMetadata")){
			if (prop.p()){
				return sendMetadata ? "True" : "False";
			}
			sendMetadata = prop.I();
			return "";
		}
		if (prop.E("SendMetadataOnCopy")){
			if (prop.p()){
				return sendMetadataOnCopy ? "True" : "False";
			}
			sendMetadataOnCopy = prop.I();
			return "";
		}
		if (prop.E("SendMetadataOnPutBlockList")){
			if (prop.p()){
				return sendMetadataOnPutBlockList ? "True" : "False";
			}
			sendMetadataOnPutBlockList = prop.I();
			return "";
		}
		if (prop.E("SendMetadataOnSnapshot")){
			if (prop.p()){
				return sendMetadataOnSnapshot ? "True" : "False";
			}
			sendMetadataOnSnapshot = prop.I();
			return "";
		}
		if (prop.E("SharedAccessSignature")){
			if (prop.p()){
				return sharedAccessSignature.m();
			}
			sharedAccessSignature.p(prop.H());
			return "";
		}
		if (prop.E("SimpleUploadLimit")){
			if (prop.p()){
				return q().ToString();
			}
			s(prop.E());
			return "";
		}
		if (prop.E("StorePrefixList")){
			if (prop.p()){
				return k() ? "True" : "False";
			}
			p(prop.I());
			return "";
		}
		if (prop.E("DateFormat")){
			if (prop.p()){
				return dateFormat.m();
			}
			dateFormat.p(prop.H());
			return "";
		}
		if (tokenProvider != null && tokenProvider.H(prop)){
			return tokenProvider.F(prop);
		}
		if (prop.E("LogLevel") && !prop.p()){
			tokenProvider.F(prop);
		}
		return base.Ax(prop);
	}

	public void ex(string id, int type){
		vH(id, "Id must be specified when calling this method.");
		if (type < 0 || type > 2){
			throw new ComponentException(202, "BlockListType must be 0, 1, or 2.");
		}
		NUA block = new NUA();
		block.c(id);
		block.H(type);
		blockList.Add(block);
	}

	/// <summary>
	/// With CopySourceURL set, that URL is the source and only the destination is resolved.
	/// Otherwise the source URL is built from Container and SrcBlob, always over https, plus any
	/// Snapshot. Returns the copy id only while the copy is still pending.
	/// </summary>
	public string b(string srcBlob, string destBlob, string destContainer) {
		if (copySourceUrl.d() == 0) {
			CheckContainer();
			y(srcBlob, "SrcBlob must be specified when calling this method.", true);
		} else if (container.d() == 0 && X(destContainer) == 0) {
			throw new ComponentException(202, "The destination container must be specified using the Container property or DestContainer when CopySourceURL is set.");
		}

		y(destBlob, "DestBlob must be specified when calling this method.", true);
		TextBuffer url = new TextBuffer();
		if (copySourceUrl.d() > 0) {
			j("x-ms-copy-source", copySourceUrl.m());
		} else {
			// The source URL is forced to https for this call only; UseSsl is restored even when
			// building fails.
			bool savedUseSsl = useSsl;
			useSsl = true;
			try {
				BuildUrl(container.m(), srcBlob, url);
			} finally {
				useSsl = savedUseSsl;
			}

			if (snapshot.d() > 0) {
				url.y(url.Rp('?') == -1 ? "?snapshot=" : "&snapshot=");
				url.qk(snapshot.m());
			}

			j("x-ms-copy-source", url.m());
		}

		B.p(X(destContainer) > 0 ? destContainer : container.m());
		B.q();
		BuildUrl(B.m(), destBlob, url);
		n("x-ms-lease-id", leaseId.m());
		if (sendMetadataOnCopy) {
			AddMetadataHeaders(metadata);
		}

		// Without an If-Match condition, "If-None-Match: *" makes the write fail when the
		// destination already exists.
		if (base.C) {
			n("If-Match", ifMatch.m());
		} else {
			j("If-None-Match", "*");
		}

		G(url.m(), 5, "");
		ReadCopyStatus();
		return copyStatus.Rq("pending") ? copyId.m() : "";
	}

	/// <summary>
	/// blobType 0 is a block blob, 1 a page blob and 2 an append blob. Page blob sizes must be
	/// multiples of 512, e.g. 1024 is accepted and 1000 is rejected. A SimpleUploadLimit of -1
	/// forces a single request capped at 5 GiB (5368709120 bytes).
	/// </summary>
	public void d(string blob, int blobType, long pageBlobSize) {
		CheckContainer();
		y(blob, "Blob must be specified when calling this method.", true);
		if (blobType < 0 || blobType > 2) {
			throw new ComponentException(202, "BlobType must be 0, 1, or 2.");
		}

		if (blobType == 1 && (pageBlobSize < 0L || pageBlobSize % 512L != 0L)) {
			throw new ComponentException(202, "When creating a page blob, PageBlobSize must be greater than or equal to 0, and a multiple of 512.");
		}

		long dataSize = 0L;
		if (blobType == 0) {
			YX();
			dataSize = Jt(blobData);
			if (simpleUploadLimit == -1L && dataSize > 5368709120L) {
				TextBuffer message = new TextBuffer();
				message.p("When performing a direct upload,  upload data size cannot be greater than ");
				message.H(5L);
				message.y(" GB.");
				throw new ComponentException(202, message.m());
			}

			// A non-zero eom means an interrupted block upload exists, so it is resumed instead of
			// starting over.
			if (eom > 0L) {
				UploadBlocks(blob, dataSize);
				return;
			}
		}

		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		BlobTypeName(blobType, B);
		j("x-ms-blob-type", B.m());
		n("x-ms-lease-id", leaseId.m());
		if (blobType == 1) {
			y("x-ms-blob-content-length", pageBlobSize);
		}

		if (sendMetadata) {
			AddMetadataHeaders(metadata);
		}

		if (base.C) {
			n("If-Match", ifMatch.m());
		} else {
			j("If-None-Match", "*");
		}

		if (blobType == 0) {
			// Data up to SimpleUploadLimit (256 MiB by default) goes in one request. Larger data
			// first creates the blob empty, then uploads it in blocks.
			if (dataSize <= simpleUploadLimit || simpleUploadLimit == -1L) {
				UploadData(url.m(), true);
			} else {
				G(url.m(), 5, "");
				UploadBlocks(blob, dataSize);
			}
		} else {
			G(url.m(), 5, "");
		}
	}

	public void I() {
		CheckContainer();
		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), "", url);
		this.vP("restype", "container");
		if (sendMetadata) {
			AddMetadataHeaders(metadata);
		}

		G(url.m(), 5, "");
	}

	/// <summary>
	/// With Snapshot set only that snapshot is deleted and DeleteAction is ignored. Otherwise 1
	/// deletes only the snapshots and 2 deletes the blob together with its snapshots.
	/// </summary>
	public void eO(string blob, int deleteAction) {
		CheckContainer();
		y(blob, "Blob must be specified when calling this method.", true);
		if (snapshot.d() == 0 && (deleteAction < 0 || deleteAction > 2)) {
			throw new ComponentException(202, "DeleteAction must be 0, 1, or 2.");
		}

		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		n("x-ms-lease-id", leaseId.m());
		n("If-Match", ifMatch.m());
		if (snapshot.d() > 0) {
			this.vP("snapshot", snapshot.m());
		} else if (deleteAction >= 1) {
			j("x-ms-delete-snapshots", deleteAction == 1 ? "only" : "include");
		}

		G(url.m(), 6, "");
	}

	public void s() {
		CheckContainer();
		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), "", url);
		this.vP("restype", "container");
		n("x-ms-lease-id", leaseId.m());
		n("If-Match", ifMatch.m());
		G(url.m(), 6, "");
	}

	/// <summary>
	/// Downloads the blob into BlobData. Download state is reset in the finally block even if the
	/// request fails.
	/// </summary>
	public void F(string blob) {
		CheckContainer();
		y(blob, "Blob must be specified when calling this method.", true);
		TextBuffer url = new TextBuffer();
		TextBuffer range = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		this.vK("snapshot", snapshot.m());
		n("x-ms-lease-id", leaseId.m());
		n("If-Match", ifMatch.m());
		Js(range);
		n("x-ms-range", range.m());
		try {
			Jo(true);
			Jd(true);
			s(url.m(), 1, "", false);
		} finally {
			Yb();
		}

		w(blobData, true);
	}

	/// <summary>
	/// Reads properties and metadata into a single-entry Blobs list. The lease id is sent only for
	/// the base blob, not for a snapshot.
	/// </summary>
	public void z(string blob) {
		CheckContainer();
		y(blob, "Blob must be specified when calling this method.", true);
		n("If-Match", ifMatch.m());
		if (snapshot.d() == 0) {
			n("x-ms-lease-id", leaseId.m());
		}

		NUR info = new NUR();
		w(blob, snapshot.m(), info);
		ReadCopyStatus();
		appendedBlockCount = E(Fg("x-ms-blob-committed-block-count"));
		blobs.Clear();
		blobs.Add(info);
		metadata.Clear();
		ReadMetadata(metadata);
		Q(info.NE(), info.u(), info.Nm(), info.Nt(), info.V(), info.Ns(), info.Ny(), info.Nu(), info.NF(), info.NH(), info.Nq(), info.Nk());
		for (int index = 0; index < metadata.Count; index++) {
			NUZ item = (NUZ)metadata[index];
			MQ(container.m(), info.NE(), info.Nt(), item.r(), item.y());
		}
	}

	/// <summary>
	/// Lease actions are 0 acquire, 1 renew, 2 change, 3 release and 4 break. Acquire takes a
	/// duration of 15-60 s or -1 for infinite; break takes a period of 0-60 s or -1 for the service
	/// default. An empty blob name applies the lease to the container.
	/// </summary>
	public void n(string blob, int leaseAction, string newLeaseId, int duration) {
		if (leaseAction < 0 || leaseAction > 4){
			throw new ComponentException(202, "LeaseAction must be 0, 1, 2, 3, or 4.");
		}

		if (leaseAction >= 1 && leaseAction <= 3 && leaseId.d() == 0) {
			throw new ComponentException(202, "The LeaseId property must be set before calling this method with a LeaseAction of 1, 2, or 3.");
		}

		if (leaseAction == 2 && X(newLeaseId) == 0) {
			throw new ComponentException(202, "When LeaseAction is 2, NewLeaseId must be specified.");
		}

		if (leaseAction == 0 && duration != -1 && (duration < 15 || duration > 60)) {
			throw new ComponentException(202, "When LeaseAction is 0, Duration must be -1 (infinite), or a number of seconds in the range 15 to 60.");
		}

		if (leaseAction == 4 && duration != -1 && (duration < 0 || duration > 60)) {
			throw new ComponentException(202, "When LeaseAction is 4, Duration must be -1 (unspecified), or a number of seconds in the range 0 to 60.");
		}

		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		this.vP("comp", "lease");
		LeaseActionName(leaseAction, B);
		j("x-ms-lease-action", B.m());
		if (X(blob) == 0) {
			this.vP("restype", "container");
		} else {
			n("If-Match", ifMatch.m());
		}

		if (leaseAction >= 1 && leaseAction <= 3) {
			j("x-ms-lease-id", leaseId.m());
		}

		if (leaseAction == 0 || leaseAction == 2) {
			n("x-ms-proposed-lease-id", newLeaseId);
		}

		if (leaseAction == 0) {
			s("x-ms-lease-duration", duration);
		}

		if (leaseAction == 4 && duration != -1) {
			s("x-ms-lease-break-period", duration);
		}

		G(url.m(), 5, "");
		// LeaseId follows the result: it is set from the response for acquire and renew, set to
		// the new id for change and cleared for release. LeaseBreakPeriod holds the remaining time
		// only after a break and -1 otherwise.
		if (leaseAction <= 1) {
			leaseId.p(Fg("x-ms-lease-id"));
		} else if (leaseAction == 2) {
			leaseId.p(newLeaseId);
		} else if (leaseAction == 3) {
			leaseId.G();
		}

		leaseBreakPeriod = leaseAction == 4 ? b(Fg("x-ms-lease-time")) : -1;
	}

	/// <summary>
	/// Lists blobs. With a non-empty marker and the append flag D set, a page is added to the
	/// earlier results, so repeating calls until NextMarker is empty collects every page. The
	/// prefix list is kept across pages only when StorePrefixList is set.
	/// </summary>
	public void G() {
		CheckContainer();
		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), "", url);
		this.vP("restype", "container");
		this.vP("comp", "list");
		this.vK("marker", blobMarker.m());
		this.vK("prefix", prefix.m());
		this.vK("delimiter", delimiter.m());
		n((maxResults > 0), "maxresults", maxResults);
		TextList include = new TextList();
		if (includeSoftDeleted) {
			include.p("deleted");
		}

		if (listWithMetadata) {
			include.p("metadata");
		}

		if (includeSnapshots) {
			include.p("snapshots");
		}

		if (includeUncommittedBlobs) {
			include.p("uncommittedblobs");
		}

		H(include, ",", B);
		this.vK("include", B.m());
		G(url.m(), 1, "");
		if (!this.D || blobMarker.d() == 0) {
			blobs.Clear();
		}

		if (!storePrefixList || blobMarker.d() == 0) {
			prefixes.o();
		}

		ParseBlobList();
		// A missing NextMarker clears the marker so the next call starts again from the first
		// page.
		if (!j("/EnumerationResults/NextMarker", blobMarker)){
			blobMarker.G();
		}
	}

	/// <summary>
	/// Lists containers page by page; the marker handling is the same as for blob listing.
	/// </summary>
	public void t() {
		TextBuffer url = new TextBuffer();
		BuildUrl("", "", url);
		this.vP("comp", "list");
		this.vK("marker", containerMarker.m());
		this.vK("prefix", prefix.m());
		n((maxResults > 0), "maxresults", maxResults);
		E(listWithMetadata, "include", "metadata");
		G(url.m(), 1, "");
		if (!this.D || containerMarker.d() == 0) {
			containers.Clear();
		}

		ParseContainerList();
		if (!j("/EnumerationResults/NextMarker", containerMarker)) {
			containerMarker.G();
		}
	}

	public string eT(string blob, string blockId) {
		CheckContainer();
		y(blob, "BlockBlob must be specified when calling this method.", true);
		vH(blockId, "BlockId must be specified when calling this method.");
		PutBlock(blob, blockId, B, null);
		return B.m();
	}

	/// <summary>
	/// Commits a block list. Existing properties and metadata are read first so the commit keeps
	/// them. A failure to read them is ignored, which lets the blob be created when it does not
	/// exist yet.
	/// </summary>
	public void eB(string blob, string blockListText) {
		CheckContainer();
		y(blob, "BlockBlob must be specified when calling this method.", true);
		try{
			if (!eov) {
				eov = true;
				YG();
			}

			TextBuffer savedHeaders = new TextBuffer();
			NUR info = new NUR();
			SfU existingMetadata = new SfU();
			n("If-Match", ifMatch.m());
			// OtherHeaders is cleared for the property read so custom headers go only with the
			// commit, and it is restored afterwards.
			savedHeaders.Rz(otherHeaders);
			otherHeaders.G();
			try {
				w(blob, "", info);
				ReadMetadata(existingMetadata);
			} catch (System.Exception){
			}
			otherHeaders.Rz(savedHeaders);
			// A blob that was found but is not type 0 (block blob) is rejected before any block
			// list is sent.
			if (X(info.NE()) > 0 && info.Nm() != 0){
				throw new ComponentException(604, "The specified blob is not a block blob.");
			}
			ParseBlockList(blockListText);
			TextBuffer url = new TextBuffer();
			BuildUrl(container.m(), blob, url);
			this.vP("comp", "blocklist");
			// The ETag just read is used as If-Match when present, so the commit fails if the blob
			// changed between the read and the commit.
			n("If-Match", X(info.NF()) > 0 ? info.NF() : ifMatch.m());
			AddMetadataHeaders(sendMetadataOnPutBlockList ? metadata : existingMetadata);
			if (info.Nq()) {
				n("x-ms-lease-id", leaseId.m());
			}

			// Standard content headers are copied from the existing blob only when the caller
			// supplied no x-ms-blob-* headers, because the commit would otherwise reset them.
			if (!otherHeaders.qy("x-ms-blob-")){
				n("x-ms-blob-cache-control", info.X());
				n("x-ms-blob-content-disposition", info.E());
				n("x-ms-blob-content-encoding", info.t());
				n("x-ms-blob-content-language", info.H());
				n("x-ms-blob-content-md5", info.m());
				n("x-ms-blob-content-type", info.Ns());
			}
			base.c();
			epg.j("BlockList", "");
			TextBuffer typeName = new TextBuffer();
			for (int index = 0; index < blockList.Count; index++) {
				NUA block = (NUA)blockList[index];
				BlockListTypeName(block.y(), false, typeName);
				// Ids in the list are stored raw and encoded here when EncodeBlockIds is set,
				// matching the encoding used by PutBlock.
				if (encodeBlockIds){
					block.I(B);
					E(typeName.m(), B.m());
				} else {
					E(typeName.m(), block.u());
				}
			}
			epg.Jk();
			epg.JF();
			G(url.m(), 5, epg.F());
		} finally{
			eov = false;
			this.xl();
		}
	}

	/// <summary>
	/// Names lacking the x-ms-meta- prefix get it, so "owner" is sent as "x-ms-meta-owner".
	/// </summary>
	private void AddMetadataHeaders(SfU items){
		TextBuffer name = new TextBuffer();
		for (int index = 0; index < items.Count; index++) {
			NUZ item = (NUZ)items[index];
			name.p(item.r());
			if (!name.RH("x-ms-meta-")){
				name.p("x-ms-meta-");
				name.y(item.r());
			}
			j(name.m(), item.y());
		}
	}

	private void BuildUrl(string containerName, string blobName, TextBuffer url) {
		if (account.d() == 0) {
			throw new ComponentException(603, "Account must be set.");
		}

		url.p(useSsl ? "https://" : "http://");
		url.y(account.m());
		url.y(".blob");
		url.y(endpoint.m());
		url.V('/');
		if (X(containerName) > 0) {
			url.y(containerName);
			if (X(blobName) > 0) {
				url.V('/');
				NRM.s(blobName, url);
			}
		}

		AppendSas(url);
	}

	/// <summary>
	/// Items split on BlockListStringSeparator (',' by default) must start with "C:", "U:" or "L:"
	/// followed by an id, e.g. "C:b1,U:b2". An empty string keeps the current block list unchanged.
	/// </summary>
	private void ParseBlockList(string list) {
		if (X(list) == 0){
			return;
		}
		TextList items = new TextList();
		c(list, blockListSeparator.m(), items, false, false, true);
		if (items.w() == 0){
			throw new ComponentException(202, "Malformed block list string.");
		}
		blockList.Clear();
		for (int index = 0; index < items.w(); index++) {
			string item = items.w(index);
			int type;
			if (L("C:", item, 2) == 0) {
				type = 0;
			} else if (L("U:", item, 2) == 0) {
				type = 1;
			} else if (L("L:", item, 2) == 0){
				type = 2;
			} else {
				throw new ComponentException(202, "Malformed block list string; each item must begin with \"C:\", \"U:\", or \"L:\".");
			}
			if (X(item) <= 2){
				throw new ComponentException(202, "Malformed block string; each item must include a block Id.");
			}
			ex(hBA.dL(item, 2), type);
		}
	}

	private string FormatDate(string value, string format, TextBuffer targetFormat) {
		if (targetFormat.d() == 0 || value.Length == 0){
			return value;
		}
		SfO date = new SfO(value, format);
		return date.V(targetFormat.m());
	}

	protected internal void w(string blob, string snapshotId, NUR info) {
		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		this.vK("snapshot", snapshotId);
		G(url.m(), 3, "");
		ReadBlobProperties(blob, snapshotId, info);
	}

	private int ParseBlobType(string value) {
		if (y(value, "AppendBlob") == 0) {
			return 2;
		}
		if (y(value, "PageBlob") == 0) {
			return 1;
		}
		return 0;
	}

	private void BlobTypeName(int blobType, TextBuffer result) {
		switch (blobType) {
			case 2:
				result.p("AppendBlob");
				break;
			case 1:
				result.p("PageBlob");
				break;
			default:
				result.p("BlockBlob");
				break;
		}

	}

	private void BlockListTypeName(int type, bool forQuery, TextBuffer result) {
		switch (type) {
			case 2:
				result.p(forQuery ? "all" : "Latest");
				break;
			case 1:
				result.p(forQuery ? "uncommitted" : "Uncommitted");
				break;
			default:
				result.p(forQuery ? "committed" : "Committed");
				break;
		}

	}

	private void LeaseActionName(int leaseAction, TextBuffer result) {
		switch (leaseAction) {
			case 4:
				result.p("break");
				break;
			case 3:
				result.p("release");
				break;
			case 2:
				result.p("change");
				break;
			case 1:
				result.p("renew");
				break;
			default:
				result.p("acquire");
				break;
		}

	}

	private int ParseLeaseState(string value) {
		if (y(value, "broken") == 0) {
			return 4;
		}
		if (y(value, "breaking") == 0) {
			return 3;
		}
		if (y(value, "expired") == 0) {
			return 2;
		}
		if (y(value, "leased") == 0) {
			return 1;
		}
		return 0;
	}

	private int ParsePublicAccess(string value) {
		if (y(value, "container") == 0) {
			return 2;
		}
		if (y(value, "blob") == 0) {
			return 1;
		}
		return 0;
	}

	private void ReadBlobProperties(string blobName, string snapshotId, NUR info){
		info.s();
		info.o(Fg("x-ms-access-tier"));
		info.q(Fg("x-ms-access-tier-change-time"));
		info.d(X("true", Fg("x-ms-access-tier-inferred")) == 0);
		info.u(Fg("x-ms-archive-status"));
		info.t(Fg("Cache-Control"));
		info.j(container.m());
		info.I(Fg("Content-Disposition"));
		info.G(Fg("Content-Encoding"));
		info.E(Fg("Content-Language"));
		info.k(E(Fg("Content-Length")));
		info.r(Fg("Content-MD5"));
		info.n(Fg("Content-Type"));
		info.F(Fg("x-ms-creation-time"));
		info.c(Fg("ETag"));
		info.qo(X("locked", Fg("x-ms-lease-status")) == 0);
		info.qq(X("infinite", Fg("x-ms-lease-duration")) == 0);
		info.qd(ParseLeaseState(Fg("x-ms-lease-state")));
		info.qW(FormatDate(Fg("Last-Modified"), "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'", dateFormat));
		info.qP(blobName);
		info.qu(snapshotId);
		info.qI(ParseBlobType(Fg("x-ms-blob-type")));
		if (info.Nm() == 1) {
			info.ql(E(Fg("x-ms-blob-sequence-number")));
		}
	}

	private void ParseBlobList() {
		TextBuffer containerName = new TextBuffer();
		if (!L("/EnumerationResults", "ContainerName", containerName)){
			containerName.Rz(container);
		}

		base.c("/EnumerationResults/Blobs");
		int count = this.p();
		TextBuffer path = new TextBuffer();
		for (int index = 1; index <= count; index++) {
			s("/EnumerationResults/Blobs", index);
			if (y("Blob", base.n()) == 0) {
				path.p(base.q());
				NUR info = new NUR();
				info.j(containerName.m());
				if (V(path.m(), "/Properties/AccessTier")){
					info.o(base.G());
				}
				if (V(path.m(), "/Properties/AccessTierChangeTime")) {
					info.q(base.G());
				}
				if (V(path.m(), "/Properties/AccessTierInferred")) {
					info.d(base.E());
				}
				if (V(path.m(), "/Properties/ArchiveStatus")) {
					info.u(base.G());
				}
				if (V(path.m(), "/Properties/Cache-Control")) {
					info.t(base.G());
				}
				if (V(path.m(), "/Properties/Content-Disposition")) {
					info.I(base.G());
				}
				if (V(path.m(), "/Properties/Content-Encoding")) {
					info.G(base.G());
				}
				if (V(path.m(), "/Properties/Content-Language")) {
					info.E(base.G());
				}
				if (V(path.m(), "/Properties/Content-Length")) {
					info.k(base.u());
				}
				if (V(path.m(), "/Properties/Content-MD5")) {
					info.r(base.G());
				}
				if (V(path.m(), "/Properties/Content-Type")) {
					info.n(base.G());
				}
				if (V(path.m(), "/Properties/Creation-Time")) {
					info.F(base.G());
				}
				if (V(path.m(), "/Properties/Etag")) {
					info.c(base.G());
				}
				if (V(path.m(), "/Properties/LeaseStatus")) {
					info.qo(y("locked", base.G()) == 0);
				}
				if (V(path.m(), "/Properties/LeaseDuration")) {
					info.qq(y("infinite", base.G()) == 0);
				}
				if (V(path.m(), "/Properties/LeaseState")) {
					info.qd(ParseLeaseState(base.G()));
				}
				if (V(path.m(), "/Properties/RemainingRetentionDays")) {
					info.qM(w());
				}
				if (V(path.m(), "/Properties/Last-Modified")) {
					info.qW(FormatDate(base.G(), "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'", dateFormat));
				}
				if (V(path.m(), "/Name")) {
					info.qP(base.G());
				}
				if (V(path.m(), "/Properties/x-ms-blob-sequence-number")) {
					info.ql(base.u());
				}
				if (V(path.m(), "/Snapshot")) {
					info.qu(base.G());
				}
				if (V(path.m(), "/Deleted")) {
					info.qt(base.E());
				}
				if (V(path.m(), "/Properties/DeletedTime")) {
					info.qj(base.G());
				}
				if (V(path.m(), "/Properties/BlobType")) {
					info.qI(ParseBlobType(base.G()));
				}
				blobs.Add(info);
				Q(info.NE(), info.u(), info.Nm(), info.Nt(), info.V(), info.Ns(), info.Ny(), info.Nu(), info.NF(), info.NH(), info.Nq(), info.Nk());
				// Metadata entries named x-ms-invalid-name are skipped instead of being reported.
				if (listWithMetadata && V(path.m(), "/Metadata") && this.p() > 0) {
					path.p(base.q());
					int metadataCount = this.p();
					for (int item = 1; item <= metadataCount; item++) {
						s(path.m(), item);
						if (y("x-ms-invalid-name", base.n()) != 0) {
							MQ(info.u(), info.NE(), info.Nt(), base.n(), base.G());
						}
					}
				}
			} else if (y("BlobPrefix", base.n()) == 0) {
				F("/EnumerationResults/Blobs", index, "/Name");
				if (storePrefixList) {
					prefixes.p(base.G());
				}
				gg(base.G());
			}
		}
	}

	private void ParseContainerList() {
		base.c("/EnumerationResults/Containers");
		int count = this.p();
		TextBuffer path = new TextBuffer();
		for (int index = 1; index <= count; index++) {
			s("/EnumerationResults/Containers", index);
			path.p(base.q());
			NUx info = new NUx();
			if (V(path.m(), "/Properties/Etag")) {
				info.k(base.G());
			}

			if (V(path.m(), "/Properties/HasImmutabilityPolicy")) {
				info.L(base.E());
			}

			if (V(path.m(), "/Properties/HasLegalHold")) {
				info.X(base.E());
			}

			if (V(path.m(), "/Properties/LeaseStatus")) {
				info.E(y("locked", base.G()) == 0);
			}

			if (V(path.m(), "/Properties/LeaseDuration")) {
				info.u(y("infinite", base.G()) == 0);
			}

			if (V(path.m(), "/Properties/LeaseState")){
				info.V(ParseLeaseState(base.G()));
			}
			if (V(path.m(), "/Properties/Last-Modified")){
				info.w(FormatDate(base.G(), "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'", dateFormat));
			}
			if (V(path.m(), "/Name")){
				info.n(base.G());
			}
			if (V(path.m(), "/Properties/PublicAccess")){
				info.y(ParsePublicAccess(base.G()));
			}
			containers.Add(info);
			Z(info.a(), info.t(), info.p(), info.L(), info.s());
			if (listWithMetadata && V(path.m(), "/Metadata") && this.p() > 0){
				path.p(base.q());
				int metadataCount = this.p();
				for (int item = 1; item <= metadataCount; item++) {
					s(path.m(), item);
					if (y("x-ms-invalid-name", base.n()) != 0) {
						MQ(info.a(), "", "", base.n(), base.G());
					}
				}
			}
		}
	}

	private void ReadCopyStatus() {
		copyId.p(Fg("x-ms-copy-id"));
		copyProgress.p(Fg("x-ms-copy-progress"));
		copyStatus.p(Fg("x-ms-copy-status"));
		copyStatusDesc.p(Fg("x-ms-copy-status-description"));
	}

	/// <summary>
	/// Keeps only x-ms-meta-* response headers and drops the 10-character prefix, e.g.
	/// "x-ms-meta-owner" becomes "owner".
	/// </summary>
	private void ReadMetadata(SfU items){
		TextBuffer name = new TextBuffer();
		SfU headers = Dy();
		for (int index = 0; index < headers.Count; index++) {
			SeY header = (SeY)headers[index];
			name.p(header.I());
			if (name.RH("x-ms-meta-")){
				name.Ry(10);
				NUZ item = new NUZ();
				item.I(name.m());
				item.F(header.V());
				items.Add(item);
			}
		}
	}

	/// <summary>
	/// With data present, that chunk is sent directly; otherwise BlobData is sent. With
	/// AutoAddBlocks on, the raw id is queued as type 1 (uncommitted) for the next commit.
	/// </summary>
	private void PutBlock(string blob, string blockId, TextBuffer encodedId, hZQ data) {
		TextBuffer url = new TextBuffer();
		BuildUrl(container.m(), blob, url);
		this.vP("comp", "block");
		encodedId.G();
		if (encodeBlockIds) {
			encodedId.t(blockId, X(blockId));
		} else {
			encodedId.p(blockId);
		}

		this.vP("blockid", encodedId.m());
		n("x-ms-lease-id", leaseId.m());
		if (data != null) {
			MK(url.m(), 5, data.u(), data.c(), false);
		} else {
			UploadData(url.m(), false);
		}

		if (autoAddBlocks) {
			ex(blockId, 1);
		}
	}

	/// <summary>
	/// Large or streamed data may be spooled to a temp file, which is always deleted afterwards,
	/// and its real size replaces the in-memory estimate.
	/// </summary>
	private void UploadData(string url, bool allowTempFile) {
		YX();
		TextBuffer tempFile = new TextBuffer();
		bool tempCreated = false;
		long size = Jt(blobData);
		if (allowTempFile && (size > 0L || eos != null) && Yw()) {
			JV(tempFile);
			E(tempFile.m(), true, blobData, eos);
			tempCreated = true;
			size = Jb(tempFile.m());
		}

		bool sendFromMemory = JX(tempFile.m());
		try {
			Jp(size);
			if (sendFromMemory) {
				MK(url, 5, blobData.u(), blobData.c(), false);
			} else {
				authenticator.j(size);
				G(url, 5, "");
			}
		} finally {
			Yn();
			if (tempCreated) {
				Jw(tempFile.m());
			}
		}
	}

	/// <summary>
	/// Uploads the remainder of the data as blocks, then commits the block list. eom holds the
	/// bytes already uploaded; a value of 0 clears any earlier block list so a fresh upload does
	/// not commit stale ids. eom is reset to 0 only after a successful commit, so a failed upload
	/// can resume from the same offset.
	/// </summary>
	private void UploadBlocks(string blob, long size) {
		TextBuffer tempFile = new TextBuffer();
		bool tempCreated = false;
		bool savedSendMetadata = sendMetadataOnPutBlockList;
		bool savedEncodeBlockIds = encodeBlockIds;
		try {
			eov = true;
			YG();
			if (eom < size){
				if (eom == 0L) {
					blockList.Clear();
				}

				if ((size > 0L || eos != null) && Yw()){
					JV(tempFile);
					E(tempFile.m(), true, blobData, eos);
					tempCreated = true;
					size = Jb(tempFile.m());
				}
				uploadBlob.p(blob);
				u(size, blobData, tempFile.m());
			}

			// The commit uses the SendMetadata setting of the upload instead of
			// SendMetadataOnPutBlockList; the original value is restored in the finally block.
			sendMetadataOnPutBlockList = sendMetadata;
			encodeBlockIds = true;
			eB(blob, "");
			eom = 0L;
		} finally {
			sendMetadataOnPutBlockList = savedSendMetadata;
			encodeBlockIds = savedEncodeBlockIds;
			eov = false;
			uploadBlob.G();
			if (tempCreated) {
				Jw(tempFile.m());
			}

			this.xl();
		}
	}

	private void CheckContainer() {
		if (container.d() == 0) {
			throw new ComponentException(604, "The Container property must be set before calling this method.");
		}
	}

	/// <summary>
	/// Called once per chunk. Auto-add and id encoding are forced on so each generated block id
	/// lands in the list committed by UploadBlocks, whatever the user settings are.
	/// </summary>
	protected internal override void eU(hZQ data, long offset){
		bool savedAutoAddBlocks = autoAddBlocks;
		bool savedEncodeBlockIds = encodeBlockIds;
		autoAddBlocks = encodeBlockIds = true;
		try{
			TextBuffer blockId = new TextBuffer();
			Fa(blockId);
			PutBlock(uploadBlob.m(), blockId.m(), B, data);
			eom += data.c();
		} finally {
			autoAddBlocks = savedAutoAddBlocks;
			encodeBlockIds = savedEncodeBlockIds;
		}
	}

	private void AddExtraQueryParams(bool skipExisting) {
		for (int index = 0; index < extraQueryParams.Count; index++) {
			NOM param = (NOM)extraQueryParams[index];
			if (!skipExisting || !this.vg(eou, param.y())) {
				this.vP(param.y(), param.V());
			}
		}
	}

	private void AppendSas(TextBuffer url) {
		if (X(c()) <= 0) {
			return;
		}
		TextBuffer sas = new TextBuffer();
		sas.p(c());
		int position = sas.Rp('?');
		if (position > -1) {
			sas.Ry(position + 1);
		}

		position = url.Rp('?');
		if (position == -1) {
			url.y("?");
		} else {
			url.y("&");
		}

		url.y(sas.m());
	}

	/// <summary>
	/// Splits any query already in the URL into parameters and rebuilds the query from the
	/// parameter list. A pair whose "=" is the first character is dropped; a pair with no "=" or
	/// with "=" last is kept with an empty value. Example: "a?x=1&amp;y" gives x=1 and y with an
	/// empty value.
	/// </summary>
	private void BuildRequestUrl(string url, TextBuffer result) {
		result.p(url);
		result.E();
		int queryStart = result.Rp('?');
		if (queryStart > -1) {
			TextList pairs = new TextList();
			q(result.qf(queryStart + 1), "&", pairs);
			result.a(0, queryStart);
			TextBuffer name = new TextBuffer();
			TextBuffer value = new TextBuffer();
			for (int index = 0; index < pairs.w(); index++) {
				name.p(pairs.w(index));
				int equals = name.Rp('=');
				if (equals >= 0 && equals < name.d() - 1){
					if (equals <= 0){
						continue;
					}
					value.p(name.qf(equals + 1));
					value.Ku();
					name.a(0, equals);
				} else {
					value.G();
				}
				this.vP(name.m(), value.m());
			}
		}
		for (int index = 0; index < eou.Count; index++) {
			NOM param = (NOM)eou[index];
			result.V(index > 0 ? '&' : '?');
			result.qk(param.y());
			result.V('=');
			result.qk(param.V());
		}
	}

	/// <summary>
	/// OtherHeaders is read as CRLF-separated "Name: value" lines; a line without a colon continues
	/// the previous header, joined with one space. A continuation line before any header is
	/// ignored.
	/// </summary>
	private void AddRequestHeaders() {
		TextBuffer line = new TextBuffer();
		j("x-ms-version", apiVersion.m());
		hZh reader = new hZh();
		NOJ header = null;
		reader.F(otherHeaders.m(), "\r\n");
		reader.F(true);
		while (reader.q()) {
			line.p(reader.t());
			int colon = line.Rp(':');
			if (colon >= 0){
				header = new NOJ();
				header.F(line.m(), colon);
				line.qH(colon + 1);
				line.n();
				header.L(line.m());
				eot.Add(header);
			} else if (header != null){
				line.n();
				header.V(" ");
				header.V(line.m());
			}
		}
	}

	/// <summary>
	/// Precedence: an explicit Authorization value, then a non-empty token, and only then a
	/// shared-key signature built from Account and AccessKey.
	/// </summary>
	private void SetAuthorization(int method, string url) {
		if (authorization.d() != 0) {
			base.OP(authorization.m());
			return;
		}
		if (X(tokenProvider.c()) > 0){
			base.OP(tokenProvider.c());
		} else {
			TextBuffer methodName = new TextBuffer();
			TextBuffer signature = new TextBuffer();
			d(method, methodName);
			authenticator.y(account.m(), accessKey.m());
			authenticator.r(methodName.m(), url, eou, eot, signature);
			base.OP(signature.m());
		}
	}

	private void SetHeaderText() {
		TextBuffer text = new TextBuffer();
		for (int index = 0; index < eot.Count; index++) {
			NOM header = (NOM)eot[index];
			text.y(header.y());
			text.y(": ");
			text.y(header.V());
			text.y("\r\n");
		}
		base.OY(text.m());
	}

	/// <summary>
	/// Runs every request: extra query params and the URL's own query string are merged into the
	/// parameter list before headers are built, so the signature covers the same parameters that
	/// are sent. A negative length means "send the whole array".
	/// </summary>
	protected internal override void MK(string url, int method, byte[] data, int length, bool flag){
		if (length < 0) {
			length = data.Length;
		}
		// A token is refreshed here only when neither an explicit Authorization value nor an
		// account key is set, so those two always take precedence over the token provider.
		if (tokenProvider.r() && tokenProvider.L() && authorization.d() == 0 && accessKey.d() == 0) {
			tokenProvider.j(false);
			base.OP(tokenProvider.c());
		}
		try {
			TextBuffer requestUrl = new TextBuffer();
			AddExtraQueryParams(false);
			BuildRequestUrl(url, requestUrl);
			AddRequestHeaders();
			if (length > 0) {
				authenticator.j(length);
			}
			// Signing must follow BuildRequestUrl and AddRequestHeaders: the shared-key signature
			// is computed over the final parameter list and header list, so adding either
			// afterwards would invalidate it.
			SetAuthorization(method, requestUrl.m());
			SetHeaderText();
			base.Jp(requestUrl.m());
			o(data, 0, length);
			I(method, flag);
		} finally {
			// While a block upload or block-list commit is in progress the state reset is skipped,
			// so per-call settings survive across the many requests of one upload.
			if (!eov) {
				YG();
			}
			YE();
			this.xl();
		}
	}

	protected internal override void xl(){
		base.xl();
		base.OP("");
		base.Oh("");
		base.OY("");
		base.xZ("");
	}

	/// <summary>
	/// Only responses carrying x-ms-error-code are raised. Authentication failures map to code 603
	/// and all other errors to 600.
	/// </summary>
	protected internal override void xv() {
		string errorCode = Fg("x-ms-error-code");
		if (X(errorCode) <= 0) {
			return;
		}
		TextBuffer message = new TextBuffer();
		try {
			message.F("Server Error [%s]: ", new object[] { errorCode });
			message.y(Jt(yt()));
		} catch (System.Exception){
		}
		if (message.d() > 0){
			if (message.qy("AuthenticationFailed")){
				throw new ComponentException(603, message.m());
			}
			throw new ComponentException(600, message.m());
		}
	}

	/// <summary>
	/// If the error body cannot be parsed nothing is thrown here.
	/// </summary>
	protected internal override void Ol(TextBuffer response) {
		TextBuffer message = new TextBuffer();
		base.t();
		try{
			eph.L(response.m());
			eph.z();
			base.c("/Error/Code");
			message.F("Server Error [%s]", new object[] { base.G() });
			if (base.H("/Error/Message")){
				message.y(": ");
				message.y(base.G());
			}
			if (base.H("/Error/Reason")){
				message.y(" (Reason: ");
				message.y(base.G());
				message.V(')');
			}
			if (base.H("/Error/HeaderName")){
				message.y(" (HeaderName: ");
				message.y(base.G());
				message.V(')');
			}
			if (base.H("/Error/QueryParameterName")){
				message.y(" (QueryParameterName: ");
				message.y(base.G());
				message.V(')');
			}
		} catch (System.Exception){
			return;
		}
		if (message.qy("AuthenticationFailed")){
			throw new ComponentException(603, message.m());
		}
		throw new ComponentException(600, message.m());
	}

	public void Q(string blobName, string containerName, int blobType, string snapshotId, long length, string info1, string info2, string info3, string info4, bool flag1, bool flag2, int state){
		if (listener != null){
			listener.Q(blobName, containerName, blobType, snapshotId, length, info1, info2, info3, info4, flag1, flag2, state);
		}
	}

	public void NW(string name, int value1, int value2) {
		if (listener != null) {
			listener.NW(name, value1, value2);
		}
	}

	public void Z(string containerName, string info1, string info2, bool flag, int state) {
		if (listener != null) {
			listener.Z(containerName, info1, info2, flag, state);
		}
	}
	public override void NC(int value1, int value2, bool[] flags){
		if (listener != null) {
			listener.NC(value1, value2, flags);
		}
	}

	public void MQ(string containerName, string blobName, string snapshotId, string name, string value) {
		if (listener != null) {
			listener.MQ(containerName, blobName, snapshotId, name, value);
		}
	}

	public void gg(string prefixName) {
		if (listener != null) {
			listener.gg(prefixName);
		}
	}
}
}
