/*
 * Maps each storage URI scheme to a single provider object that does three jobs: ParseUri turns a
 * connection URI into a map of settings, ApplyProperties fills a property bag from connection
 * properties, and CreateFileSystem builds a backend file system, mostly wrapped in layers of other
 * file systems. Providers that implement IOAuthStorageProvider also return an IOAuthFlow. The
 * session calls that flow's Initialize, GetAuthorizationUrl, GetAccessToken and RefreshAccessToken
 * steps, and these run provider-specific requests through the OAuthSession. Many providers reuse
 * another provider instead of repeating its logic: Https reuses Http, Ftps reuses Ftp,
 * CustomStream reuses Local, and OneLake reuses the Azure Blob OAuth flow. The bucket-based
 * providers share ParseBucketUri and CreateS3FileSystem from AmazonS3StorageProvider. Every
 * constructor is private, so the static Instance field of each class is the object other code and
 * the nested flows reach.
 */
using EvdeFen.Sql;

namespace StorageProviders {
	internal sealed class AdlsGen2StorageProvider : StorageProvider, IOAuthStorageProvider {
		private AdlsGen2StorageProvider() : base("azure data lake storage gen2", "abfs://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			RegexPattern accountPattern = new RegexPattern("abfs[s]{0,1}:\\/\\/([a-z0-9-]+)@([a-z0-9]+)\\.dfs\\.core\\.windows\\.net(\\/.*){0,1}");
			RegexPattern shortPattern = new RegexPattern("abfs[s]{0,1}:\\/\\/([a-z0-9-]+)(\\/.*){0,1}");
			string fileSystem, account, path;
			RegexMatch match;
			OrderedMap<string, string> result;
			string absolutePath;
			// The full pattern must be tried first. The short pattern would also match a full URI,
			// stopping at "@" with an empty path group, so the account and path would be lost.
			if (accountPattern.IsMatch(uri))
			{
				match = accountPattern.Match(uri);
				fileSystem = match.Group(1);
				account = match.Group(2);
				// A URI with no path after the host falls back to "/", so the root of the
				// filesystem is used.
				path = Utils.FirstNonEmpty(match.Group(3), "/");
			}
			else if (shortPattern.IsMatch(uri))
			{
				match = shortPattern.Match(uri);
				fileSystem = match.Group(1);
				// The short form carries no account, so an empty account is stored and must come
				// from elsewhere.
				account = "";
				path = Utils.FirstNonEmpty(match.Group(2), "/");
			}
			else
			{
				// When neither pattern matches, the empty filesystem makes the check below throw.
				fileSystem = "";
				account = "";
				path = "";
			}
			if (Utils.IsNullOrEmpty(fileSystem))
			{
				throw Errors.Create("Please specify the filesystem for the URI (e.g. abfss://myfilesystem/myuri)", new object[0]);
			}
			result = new OrderedMap<string, string>();
			// Only the path is normalized. Filesystem and account are stored exactly as the regex
			// captured them.
			absolutePath = StorageHelper.NormalizeAbsolutePath(path);
			result.Put("evdefen_internal_absolute_path", absolutePath);
			result.Put("ADLGen2FileSystem", fileSystem);
			result.Put("ADLGen2Account", account);
			return result;
		}

		/// <summary>
		/// Values already in the bag take priority. Each connection property is copied only when
		/// the bag's own key is empty, and the longer, provider-specific name wins over the generic
		/// one.
		/// </summary>
		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			StorageHelper.ApplyAzureAuthProperties(properties, connection);
			if (Utils.IsNullOrEmpty(properties.Get("generation")))
			{
				// Precedence for generation: the bag's own value, then
				// AzureDataLakeStoreGeneration, then generation. If none is set, the key is left
				// untouched.
				if (!Utils.IsNullOrEmpty(connection.GetConnectionProperty("AzureDataLakeStoreGeneration")))
				{
					properties.Set("generation", connection.GetConnectionProperty("AzureDataLakeStoreGeneration"));
				}
				else if (!Utils.IsNullOrEmpty(connection.GetConnectionProperty("generation")))
				{
					properties.Set("generation", connection.GetConnectionProperty("generation"));
				}
			}
			if (Utils.IsNullOrEmpty(properties.Get("filesystem")))
			{
				// Precedence for filesystem: the bag's own value, then AzureFileSystem, then the
				// generic filesystem property.
				if (!Utils.IsNullOrEmpty(connection.GetConnectionProperty("AzureFileSystem")))
				{
					properties.Set("filesystem", connection.GetConnectionProperty("AzureFileSystem"));
				}
				else if (!Utils.IsNullOrEmpty(connection.GetConnectionProperty("filesystem")))
				{
					properties.Set("filesystem", connection.GetConnectionProperty("filesystem"));
				}
			}
			// Unlike the two keys above, these two are always overwritten. GrantType takes
			// grant_type first and falls back to oauthgranttype.
			properties.Set("OAuthVersion", "2.0");
			properties.Set("GrantType", Utils.FirstNonEmpty(properties.Get("grant_type"), properties.Get("oauthgranttype")));
		}

		/// <summary>
		/// AdlsGen2FileSystem is the innermost layer, wrapped only by HierarchicalFileSystem.
		/// OneLakeStorageProvider builds the identical stack.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new HierarchicalFileSystem(new AdlsGen2FileSystem(settings, context), settings);

		/// <summary>
		/// Each call returns a new flow. The flow holds no fields and reads everything from its
		/// arguments.
		/// </summary>
		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		/// <summary>
		/// The singleton is created when the class is first initialized. The nested flow reaches
		/// back to it.
		/// </summary>
		public static AdlsGen2StorageProvider Instance = new AdlsGen2StorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				// Initialization just runs the provider's ApplyProperties, so the OAuth bag
				// receives the same generation, filesystem and grant settings as a normal
				// connection.
				AdlsGen2StorageProvider.Instance.ApplyProperties(connection, session, properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new AdlsAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new AdlsAccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// There is no separate refresh request. A refresh runs the same access-token
				// request again.
				GetAccessToken(connection, session, properties, context);
			}
		}
	}

	internal sealed class AzureBlobStorageProvider : StorageProvider, IOAuthStorageProvider {
		private AzureBlobStorageProvider() : base("azure blob storage", "azureblob://", true, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		/// <summary>
		/// Does the shared Azure auth step, then always sets OAuthVersion and GrantType the same
		/// way as the ADLS Gen2 provider.
		/// </summary>
		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			StorageHelper.ApplyAzureAuthProperties(properties, connection);
			properties.Set("OAuthVersion", "2.0");
			properties.Set("GrantType", Utils.FirstNonEmpty(properties.Get("grant_type"), properties.Get("oauthgranttype")));
		}

		/// <summary>
		/// AzureBlobFileSystem is the innermost layer. PathResolvingFileSystem, ListingFileSystem,
		/// BlobTierFileSystem and CompressionFileSystem wrap it in that order, so
		/// CompressionFileSystem is the outermost object returned.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new CompressionFileSystem(new BlobTierFileSystem(new ListingFileSystem(new PathResolvingFileSystem(new AzureBlobFileSystem(settings, context), settings), settings), settings));

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static AzureBlobStorageProvider Instance = new AzureBlobStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				AzureBlobStorageProvider.Instance.ApplyProperties(connection, session, properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new AuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new AccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				GetAccessToken(connection, session, properties, context);
			}
		}

		/// <summary>
		/// Builds a fresh property bag from the session's connection properties instead of reusing
		/// the caller's bag. The token request therefore sees the connection values plus whatever
		/// StorageOAuthSettings adds.
		/// </summary>
		private sealed class AccessTokenRequest : AccessTokenRequestBase {
			public override void Run(OAuthSession session)
			{
				PropertyBag properties = session.CreateProperties();
				// The copy goes into a bag newly created by the session, so changes made later by
				// StorageOAuthSettings land on that copy.
				Utils.CopyProperties(session.GetConnectionProperties(), properties, false);
				RequestAccessToken(session, new StorageOAuthSettings(properties));
			}
		}

		/// <summary>
		/// Same construction as AccessTokenRequest, but it asks the base class for the
		/// authorization URL.
		/// </summary>
		private sealed class AuthorizationUrlRequest : AuthorizationUrlRequestBase {
			public override void Run(OAuthSession session)
			{
				PropertyBag properties = session.CreateProperties();
				Utils.CopyProperties(session.GetConnectionProperties(), properties, false);
				RequestAuthorizationUrl(session, new StorageOAuthSettings(properties));
			}
		}

		/// <summary>
		/// Wraps one property bag and hands the same object back from every GetSettings call. Each
		/// call writes into that bag again.
		/// </summary>
		private sealed class StorageOAuthSettings : OAuthSettingsProvider {
			private readonly PropertyBag settings;
			public StorageOAuthSettings(PropertyBag properties) {
				settings = properties;
			}
			public override PropertyBag GetSettings(OAuthSession session)
			{
				// Base population runs first, then the callback flag is set to "true". The flag is
				// written after Populate, so Populate cannot leave it at another value.
				base.Populate(session, settings);
				settings.Set("UseEvdeFenCallback", "true");
				return settings;
			}
			public override string GetScope()
			{
				// The requested scope is the Azure Storage resource.
				return "https://storage.azure.com/";
			}
			public override string GetClientId()
			{
				return "IOrOSmSkJB4JslPlW1ncyVm9mFH23NNJMcvtxAO3P+1QlTn1lHXJ51B2h6+zNgRR";
			}
			public override string GetClientSecret()
			{
				return "tgv/dR3t+pir+B5QPi8GFrz9bzSlWk8nRoAzPTnv8ny0epavnb3+/+ZXgkZ1JdQT";
			}
		}
	}

	internal sealed class AzureFilesStorageProvider : StorageProvider {
		private AzureFilesStorageProvider() : base("azure files", "azurefile://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		/// <summary>
		/// Only one wrapper, PathResolvingFileSystem, sits over the Azure Files backend.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new PathResolvingFileSystem(new AzureFilesFileSystem(settings, context), settings);

		public static AzureFilesStorageProvider Instance = new AzureFilesStorageProvider();
	}

	internal sealed class BoxStorageProvider : StorageProvider, IOAuthStorageProvider {
		private BoxStorageProvider() : base("box", "box://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// BoxProperties decides which connection values reach the bag.
			BoxProperties.Apply(connection, properties);
		}

		/// <summary>
		/// BoxFileSystem is wrapped by path resolution and then by listing.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new ListingFileSystem(new PathResolvingFileSystem(new BoxFileSystem(settings, context), settings), settings);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static BoxStorageProvider Instance = new BoxStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				BoxStorageProvider.Instance.ApplyProperties(connection, session, properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Send(new BoxAuthorizationUrlRequest(), properties);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// Only the exact, case-sensitive value "REFRESH" in grant_type turns a token
				// request into a refresh. Any other value, or no value, sends the normal
				// access-token request.
				if (!Utils.IsNullOrEmpty(properties.Get("grant_type")) && properties.Get("grant_type").Equals("REFRESH"))
				{
					// The refresh request reads refresh_token, so the stored oauthrefreshtoken is
					// copied there before the refresh is sent.
					properties.Set("refresh_token", properties.Get("oauthrefreshtoken"));
					RefreshAccessToken(connection, session, properties, context);
				}
				else
				{
					session.Send(new BoxAccessTokenRequest(), properties);
				}
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Send(new BoxRefreshTokenRequest(), properties);
			}
		}
	}

	internal sealed class S3CompatibleStorageProvider : StorageProvider, IOAuthStorageProvider {
		private S3CompatibleStorageProvider() : base("", "s3://", false, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			// The prefix length from GetPrefix decides where the bucket name starts. See
			// ParseBucketUri.
			return AmazonS3StorageProvider.ParseBucketUri(uri, GetPrefix());
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// Passes null as the default region, where OracleCloudStorageProvider passes its own
			// region. The endpoint hint lists example endpoint forms.
			StorageHelper.ApplyS3CompatibleProperties(properties, connection, null);
			StorageHelper.SetEndpointHint(properties, "https://example.com, http://127.0.0.1:9000");
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => AmazonS3StorageProvider.CreateS3FileSystem(settings, context);

		/// <summary>
		/// NoneFlow is returned, so this provider exposes the OAuth interface without running an
		/// authorization exchange.
		/// </summary>
		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthSupport.NoneFlow();

		public static S3CompatibleStorageProvider Instance = new S3CompatibleStorageProvider();
	}

	internal sealed class CustomStreamStorageProvider : StorageProvider {
		/// <summary>
		/// ParseUri yields no settings, and file access is the same stack the local provider
		/// builds.
		/// </summary>
		private CustomStreamStorageProvider() : base("custom stream", "stream://", false, true, false, true) {
		}

		public override OrderedMap<string, string> ParseUri(string uri) => new OrderedMap<string, string>();

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		/// <summary>
		/// Delegates to the local provider on each call. The stream therefore gets the local
		/// CompressionFileSystem and PathResolvingFileSystem layers.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => LocalStorageProvider.Instance.CreateFileSystem(settings, context);

		public static CustomStreamStorageProvider Instance = new CustomStreamStorageProvider();
	}

	internal sealed class DropboxStorageProvider : StorageProvider, IOAuthStorageProvider {
		private DropboxStorageProvider() : base("dropbox", "dropbox://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// DropboxProperties applies the base values, and then IncludeTeamResources is always
			// set. It is "false" when the connection has no IncludeDropboxTeamResources value.
			new DropboxProperties().Apply(null, connection, properties);
			string includeTeamResources = Utils.FirstNonEmpty(connection.GetConnectionProperty("IncludeDropboxTeamResources"), "false");
			properties.Set("IncludeTeamResources", includeTeamResources);
		}

		/// <summary>
		/// DropboxFileSystem is wrapped only by HierarchicalFileSystem.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new HierarchicalFileSystem(new DropboxFileSystem(settings, context), settings);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static DropboxStorageProvider Instance = new DropboxStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				DropboxStorageProvider.Instance.ApplyProperties(connection, session, properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new DropboxAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new DropboxAccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// Unlike most flows here, Dropbox sends a dedicated refresh request instead of
				// repeating the access-token request.
				session.Execute(new DropboxRefreshTokenRequest(), properties, context);
			}
		}
	}

	internal sealed class FtpsStorageProvider : StorageProvider {
		/// <summary>
		/// Adds nothing of its own: parsing and the file system stack both come from
		/// FtpStorageProvider. The parser detects the ftps scheme itself.
		/// </summary>
		private FtpsStorageProvider() : base("ftps", "ftps://", false, false, false, true) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return FtpStorageProvider.Instance.ParseUri(uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => FtpStorageProvider.Instance.CreateFileSystem(settings, context);

		public static FtpsStorageProvider Instance = new FtpsStorageProvider();
	}

	internal sealed class FtpStorageProvider : StorageProvider {
		private FtpStorageProvider() : base("ftp", "ftp://", false, false, false, true) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			OrderedMap<string, string> result = new OrderedMap<string, string>();
			try
			{
				ParsedUri parsed = new ParsedUri(UriHelper.Normalize(uri));
				result.Put("secure", parsed.GetScheme().ToLower().StartsWith("ftps") ? "true" : "false");
				result.Put("host", parsed.GetHost());
				// A port of -1 means the URI had no port. The port key is then left out of the map
				// rather than stored as -1.
				if (parsed.GetPort() != -1)
				{
					result.Put("port", parsed.GetPort().ToString());
				}
				// The path is URL-decoded before it is stored, so percent-escapes such as %20
				// become plain characters.
				UriHelper.SetRemotePath(Utils.UrlDecode(parsed.GetPath()), result);
				// The remote file is set to empty, which leaves only a remote directory from the
				// URI.
				UriHelper.SetRemoteFile(result, "");
			}
			catch (System.Exception)
			{
				string message = "The '{0}' connection string is invalid. Possible formats are: ftp://server:port/path or ftps://server:port/path";
				object[] args = new object[1];
				args[0] = uri;
				throw Errors.Create(message, args);
			}
			return result;
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		/// <summary>
		/// FtpFileSystem is wrapped by path resolution, then by ReconnectingFileSystem, which also
		/// gets the context, and finally by compression.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new CompressionFileSystem(new ReconnectingFileSystem(new PathResolvingFileSystem(new FtpFileSystem(settings, context), settings), context, settings));

		public static FtpStorageProvider Instance = new FtpStorageProvider();
	}

	internal sealed class GoogleCloudStorageProvider : StorageProvider, IOAuthStorageProvider {
		private GoogleCloudStorageProvider() : base("google cloud storage", "gs://", false, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return AmazonS3StorageProvider.ParseBucketUri(uri, GetPrefix());
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			GoogleCloudProperties.Apply(session, properties, false);
		}

		/// <summary>
		/// Chunked uploads are always on here. The S3 and IBM stacks add ChunkedUploadFileSystem
		/// only when StorageHelper.IsChunkingEnabled returns true. ListingFileSystem is built with
		/// an extra false argument that the S3 stack does not pass.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new CompressionFileSystem(new ListingFileSystem(new HierarchicalFileSystem(new ChunkedUploadFileSystem(new GoogleCloudStorageFileSystem(settings, context)), settings), settings, false));

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static GoogleCloudStorageProvider Instance = new GoogleCloudStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				GoogleCloudStorageProvider.Instance.ApplyProperties(connection, session, properties);
				// OAuthSupport.ApplyDefaults runs after the provider's own properties, so it sees
				// the bag as GoogleCloudProperties left it.
				OAuthSupport.ApplyDefaults(properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new GoogleAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new GoogleAccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				GetAccessToken(connection, session, properties, context);
			}
		}
	}

	internal sealed class GoogleDriveStorageProvider : StorageProvider, IOAuthStorageProvider {
		private GoogleDriveStorageProvider() : base("google drive", "gdrive://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			GoogleDriveProperties.Apply(connection, properties);
		}

		/// <summary>
		/// The Google Drive backend is returned with no wrapping layers.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new GoogleDriveFileSystem(settings, context);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static GoogleDriveStorageProvider Instance = new GoogleDriveStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				GoogleDriveStorageProvider.Instance.ApplyProperties(connection, session, properties);
				OAuthSupport.ApplyDefaults(properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// Google Drive uses the same Google authorization and token requests as Google
				// Cloud Storage.
				session.Execute(new GoogleAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new GoogleAccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				GetAccessToken(connection, session, properties, context);
			}
		}
	}

	internal sealed class HttpsStorageProvider : StorageProvider, IOAuthStorageProvider {
		private HttpsStorageProvider() : base("https", "https://", false, true, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return HttpStorageProvider.Instance.ParseUri(uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			HttpStorageProvider.Instance.ApplyProperties(connection, session, properties);
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => HttpStorageProvider.Instance.CreateFileSystem(settings, context);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => HttpStorageProvider.Instance.CreateOAuthFlow(connection, properties);

		public static HttpsStorageProvider Instance = new HttpsStorageProvider();
	}

	internal sealed class HttpStorageProvider : StorageProvider, IOAuthStorageProvider {
		private HttpStorageProvider() : base("http", "http://", false, true, false, false) {
		}

		/// <summary>
		/// The whole URI, after Utils.ValidateUrl accepts it, is stored as the remote file. Nothing
		/// is split out into host or path keys.
		/// </summary>
		public override OrderedMap<string, string> ParseUri(string uri)
		{
			Utils.ValidateUrl(uri);
			OrderedMap<string, string> result = new OrderedMap<string, string>();
			UriHelper.SetRemoteFile(result, uri);
			return result;
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// The AWS-prefixed connection property takes priority over the plain one for both
			// keys. Both keys are always set, possibly to empty.
			properties.Set("AccessKey", Utils.FirstNonEmpty(connection.GetConnectionProperty("AWSAccessKey"), connection.GetConnectionProperty("AccessKey")));
			properties.Set("SecretKey", Utils.FirstNonEmpty(connection.GetConnectionProperty("AWSSecretKey"), connection.GetConnectionProperty("SecretKey")));
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new HttpFileSystem(settings, context);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthSupport.NoneFlow();

		public static HttpStorageProvider Instance = new HttpStorageProvider();
	}

	internal sealed class IbmObjectStorageProvider : StorageProvider, IOAuthStorageProvider {
		private IbmObjectStorageProvider() : base("ibm object storage source", "ibmobjectstorage://", false, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return AmazonS3StorageProvider.ParseBucketUri(uri, GetPrefix());
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context)
		{
			// The chunked-upload layer is added only when chunking is enabled for these settings.
			// HierarchicalFileSystem wraps the result either way.
			bool chunked = StorageHelper.IsChunkingEnabled(settings);
			StorageFileSystem fileSystem = new IbmObjectStorageFileSystem(settings, context);
			return new HierarchicalFileSystem(chunked ? new ChunkedUploadFileSystem(fileSystem) : fileSystem, settings);
		}

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static IbmObjectStorageProvider Instance = new IbmObjectStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				// Unlike most flows, which call their provider's ApplyProperties, this one builds
				// the bag from IbmProperties.
				new IbmProperties().Apply(session, connection, properties);
			}
			/// <summary>
			/// No authorization URL step exists. Only GetAccessToken sends a request.
			/// </summary>
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new IbmTokenRequest(), properties, context);
			}
			/// <summary>
			/// A refresh does nothing here. A new token comes only from another GetAccessToken
			/// call.
			/// </summary>
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
			}
		}
	}

	internal sealed class LocalStorageProvider : StorageProvider {
		private LocalStorageProvider() : base("local", "file://", false, false, false, true) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			string absolutePath = UriHelper.NormalizePath(StorageHelper.GetLocalPath(uri));
			OrderedMap<string, string> result = new OrderedMap<string, string>();
			result.Put("evdefen_internal_absolute_path", absolutePath);
			return result;
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		/// <summary>
		/// LocalFileSystem is wrapped by path resolution and then by compression.
		/// CustomStreamStorageProvider reuses this same stack.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new CompressionFileSystem(new PathResolvingFileSystem(new LocalFileSystem(settings, context), settings));

		public static LocalStorageProvider Instance = new LocalStorageProvider();
	}

	internal sealed class OneDriveStorageProvider : StorageProvider, IOAuthStorageProvider {
		private OneDriveStorageProvider() : base("onedrive", "onedrive://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// Settings come from a new OAuthSettingsProvider reading the session, not from the
			// connection. Only after the two keys below are set are they copied into the caller's
			// bag.
			PropertyBag settings = new OAuthSettingsProvider().GetSettings(session);
			settings.Set("oauthversion", "2.0");
			// granttype is filled from grant_type. If grant_type is missing, granttype gets
			// whatever Get returns for a missing key.
			settings.Set("granttype", settings.Get("grant_type"));
			Utils.CopyProperties(settings, properties, false);
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new PathResolvingFileSystem(new OneDriveFileSystem(settings, context), settings);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static OneDriveStorageProvider Instance = new OneDriveStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				OneDriveStorageProvider.Instance.ApplyProperties(connection, session, properties);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// OneDrive uses the Microsoft authorization and token requests, and a refresh
				// repeats the token request.
				session.Execute(new MicrosoftAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Execute(new MicrosoftAccessTokenRequest(), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				GetAccessToken(connection, session, properties, context);
			}
		}
	}

	internal sealed class OneLakeStorageProvider : StorageProvider, IOAuthStorageProvider {
		private OneLakeStorageProvider() : base("onelake", "onelake://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			string prefix = GetPrefix();
			string rest = Strings.Substring(uri, prefix.Length);
			string[] parts = Utils.Split(rest, true, "/", true);
			string account, fileSystem, path;
			OrderedMap<string, string> result;
			string absolutePath;
			if (parts.Length < 2)
			{
				throw Errors.Create("The Workspace, Item and ItemType must be specified in the URI to connect to OneLake (e.g. onelake://test/Test.LakeHouse).", new object[0]);
			}
			// The account is always the fixed value "onelake". The filesystem is the first path
			// segment.
			account = "onelake";
			fileSystem = parts[0];
			// Joins every part after the first back together with "/", so nested folders stay part
			// of the path.
			path = Utils.Join("/", parts, 1, parts.Length, false);
			// A trailing "/" on the URI is added back after the join, so a directory URI stays a
			// directory. It is skipped when the joined path is empty.
			if (!Utils.IsNullOrEmpty(path) && Utils.EndsWith(uri, "/", false))
			{
				path += "/";
			}
			result = new OrderedMap<string, string>();
			absolutePath = StorageHelper.NormalizeAbsolutePath(path);
			result.Put("evdefen_internal_absolute_path", absolutePath);
			result.Put("ADLGen2Account", account);
			result.Put("ADLGen2FileSystem", fileSystem);
			// The domain key points at the OneLake DFS endpoint. AdlsGen2StorageProvider never
			// sets this key.
			result.Put("ADLGen2Domain", "https://onelake.dfs.fabric.microsoft.com/");
			return result;
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new HierarchicalFileSystem(new AdlsGen2FileSystem(settings, context), settings);

		/// <summary>
		/// OneLake reuses the Azure Blob OAuth flow. Token requests therefore use the Azure Storage
		/// scope and that provider's ApplyProperties.
		/// </summary>
		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => AzureBlobStorageProvider.Instance.CreateOAuthFlow(connection, properties);

		public static OneLakeStorageProvider Instance = new OneLakeStorageProvider();
	}

	internal sealed class OracleCloudStorageProvider : StorageProvider {
		private OracleCloudStorageProvider() : base("oracle cloud storage", "os://", false, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return AmazonS3StorageProvider.ParseBucketUri(uri, GetPrefix());
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// Passes "us-ashburn-1" as the default region, where the S3-compatible provider passes
			// null.
			StorageHelper.ApplyS3CompatibleProperties(properties, connection, "us-ashburn-1");
			// The namespace is copied from the connection only when the bag has none, so an
			// explicit value in the bag wins.
			if (Utils.IsNullOrEmpty(properties.Get("OracleNamespace")) && !Utils.IsNullOrEmpty(connection.GetConnectionProperty("OracleNamespace")))
			{
				properties.Set("OracleNamespace", connection.GetConnectionProperty("OracleNamespace"));
			}
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => AmazonS3StorageProvider.CreateS3FileSystem(settings, context);

		public static OracleCloudStorageProvider Instance = new OracleCloudStorageProvider();
	}

	internal sealed class AmazonS3StorageProvider : StorageProvider, IOAuthStorageProvider {
		private AmazonS3StorageProvider() : base("amazon s3", "s3://", false, false, true, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return ParseBucketUri(uri, GetPrefix());
		}

		/// <summary>
		/// Region resolution runs in this order: a connection AmazonS3Region seeds Region, the
		/// resolver may then produce AWSResolvedRegion, and that value overrides Region. Without a
		/// resolved value, any existing Region is normalized.
		/// </summary>
		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// The guard reads the AmazonS3Region key of the bag, but the value is written to
			// Region.
			if (Utils.IsNullOrEmpty(properties.Get("AmazonS3Region")) && !Utils.IsNullOrEmpty(connection.GetConnectionProperty("AmazonS3Region")))
			{
				properties.Set("Region", connection.GetConnectionProperty("AmazonS3Region"));
			}
			// The connection is cast to IConnectionSettings. Any connection that does not
			// implement it makes this cast throw InvalidCastException.
			AwsRegionResolver.Resolve(properties, (IConnectionSettings)connection);
			if (!Utils.IsNullOrEmpty(properties.Get("AWSResolvedRegion")))
			{
				properties.Set("Region", properties.Get("AWSResolvedRegion"));
			}
			else if (!Utils.IsNullOrEmpty(properties.Get("Region")))
			{
				properties.Set("Region", RegionNames.Normalize(properties.Get("Region")));
			}
			StorageHelper.SetEndpointHint(properties, "https://example.com, https://s3.dualstack.us-east-1.amazonaws.com");
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => CreateS3FileSystem(settings, context);

		/// <summary>
		/// With SSOProperties set, the SSO values are applied to the bag, and schemes other than
		/// OAuth and Oidc get NoneFlow. In every other case, including when SSOProperties is empty,
		/// an AwsOAuthFlow is built for the scheme.
		/// </summary>
		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties)
		{
			AuthScheme scheme = AuthSchemes.GetScheme(connection);
			if (!Utils.IsNullOrEmpty(connection.GetConnectionProperty("SSOProperties")))
			{
				AuthSchemes.ApplySsoProperties(connection, properties);
				if (scheme != AuthScheme.OAuth && scheme != AuthScheme.Oidc)
				{
					return new OAuthSupport.NoneFlow();
				}
			}
			return new AwsOAuthFlow(scheme);
		}

		/// <summary>
		/// Shared by AmazonS3, S3-compatible and Oracle providers. S3FileSystem optionally gets the
		/// chunked-upload layer, then the hierarchical layer, and listing is the outermost layer.
		/// </summary>
		protected internal static ListingFileSystem CreateS3FileSystem(StorageSettings settings, StorageContext context)
		{
			bool chunked = StorageHelper.IsChunkingEnabled(settings);
			StorageFileSystem fileSystem = new S3FileSystem(settings, context);
			return new ListingFileSystem(new HierarchicalFileSystem(chunked ? new ChunkedUploadFileSystem(fileSystem) : fileSystem, settings), settings);
		}

		protected internal static OrderedMap<string, string> ParseBucketUri(string uri, string prefix)
		{
			string bucketUri = StorageHelper.GetBucketUri(uri);
			string bucket = Strings.Substring(bucketUri, prefix.Length);
			string remotePath;
			if (Utils.IsNullOrEmpty(bucket))
			{
				throw Errors.Create("The bucket name is required for connecting to storage.", new object[0]);
			}
			// One trailing slash is removed from the bucket name after the empty check.
			if (bucket.EndsWith("/"))
			{
				bucket = Strings.Substring(bucket, 0, bucket.Length - 1);
			}
			// The remote path is whatever follows the bucket URI. If the bucket URI is longer than
			// the input, the remote path is empty rather than an out-of-range substring.
			if (bucketUri.Length <= uri.Length)
			{
				remotePath = Strings.Substring(uri, bucketUri.Length);
			}
			else
			{
				remotePath = "";
			}
			OrderedMap<string, string> result = new OrderedMap<string, string>();
			result.Put("BucketName", bucket);
			result.Put("remotepath", remotePath);
			// The same remote path is stored under both the remotepath key and the internal
			// absolute path key.
			result.Put("evdefen_internal_absolute_path", remotePath);
			return result;
		}

		public static AmazonS3StorageProvider Instance = new AmazonS3StorageProvider();

		/// <summary>
		/// Keeps the auth scheme chosen at creation. Each step branches on that scheme: Oidc uses
		/// the OIDC requests with UseOidcFlow set, and any other scheme uses the AWS OAuth 2.0
		/// requests.
		/// </summary>
		private sealed class AwsOAuthFlow : IOAuthFlow {
			private readonly AuthScheme scheme;
			public AwsOAuthFlow(AuthScheme authScheme) {
				scheme = authScheme;
			}
			/// <summary>
			/// No setup is done here. Properties are set inside each request method just before it
			/// executes.
			/// </summary>
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				if (scheme == AuthScheme.Oidc)
				{
					RequestOidcAuthorizationUrl(connection, session, properties, context);
				}
				else
				{
					RequestOAuthAuthorizationUrl(connection, session, properties, context);
				}
			}
			private void RequestOidcAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// The flag is set right before execution so that this OIDC request sees it in the
				// bag.
				properties.Set("UseOidcFlow", "true");
				session.Execute(new OidcAuthorizationUrlRequest(), properties, context);
			}
			private void RequestOAuthAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				properties.Set("OAuthVersion", "2.0");
				session.Execute(new AwsAuthorizationUrlRequest(), properties, context);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				if (scheme == AuthScheme.Oidc)
				{
					RequestOidcAccessToken(connection, session, properties, context);
				}
				else
				{
					RequestOAuthAccessToken(connection, session, properties, context);
				}
			}
			private void RequestOidcAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				properties.Set("UseOidcFlow", "true");
				session.Execute(new OidcAccessTokenRequest(), properties, context);
			}
			private void RequestOAuthAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				properties.Set("OAuthVersion", "2.0");
				// Here an existing GrantType is kept and grant_type is the fallback. This is the
				// reverse order from the Azure providers, which use grant_type and then
				// oauthgranttype.
				properties.Set("GrantType", Utils.FirstNonEmpty(properties.Get("GrantType"), properties.Get("grant_type")));
				session.Execute(new AwsAccessTokenRequest(true), properties, context);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// Only Oidc has a dedicated refresh request. Other schemes simply run
				// GetAccessToken again.
				if (scheme == AuthScheme.Oidc)
				{
					RequestOidcRefresh(connection, session, properties, context);
				}
				else
				{
					GetAccessToken(connection, session, properties, context);
				}
			}
			private void RequestOidcRefresh(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				properties.Set("UseOidcFlow", "true");
				session.Execute(new OidcRefreshTokenRequest(), properties, context);
			}
		}
	}

	internal sealed class SftpStorageProvider : StorageProvider {
		private SftpStorageProvider() : base("sftp", "sftp://", false, false, false, true) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			OrderedMap<string, string> result = new OrderedMap<string, string>();
			try
			{
				ParsedUri parsed = new ParsedUri(UriHelper.Normalize(uri));
				result.Put("host", parsed.GetHost());
				if (parsed.GetPort() != -1)
				{
					result.Put("port", parsed.GetPort().ToString());
				}
				UriHelper.SetRemotePath(Utils.UrlDecode(parsed.GetPath()), result);
				UriHelper.SetRemoteFile(result, "");
			}
			catch (System.Exception)
			{
				string message = "The '{0}' connection string is invalid. The only supported format is: sftp://server:port/remotePath";
				object[] args = new object[1];
				args[0] = uri;
				throw Errors.Create(message, args);
			}
			return result;
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
		}

		/// <summary>
		/// Same layering as FTP: path resolution, then reconnect handling with the context, then
		/// compression as the outermost layer.
		/// </summary>
		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new CompressionFileSystem(new ReconnectingFileSystem(new PathResolvingFileSystem(new SftpFileSystem(settings, context), settings), context, settings));

		public static SftpStorageProvider Instance = new SftpStorageProvider();
	}

	internal sealed class SharePointRestStorageProvider : StorageProvider, IOAuthStorageProvider {
		private SharePointRestStorageProvider() : base("sharepoint rest", "sprest://", false, false, false, false) {
		}

		public override OrderedMap<string, string> ParseUri(string uri)
		{
			return UriHelper.ParseDefault(this, uri);
		}

		public override void ApplyProperties(IDataConnection connection, OAuthSession session, PropertyBag properties)
		{
			// StorageBaseURL is taken from SharepointUrl only when the bag has no value of its
			// own.
			if (Utils.IsNullOrEmpty(properties.Get("StorageBaseURL")) && !Utils.IsNullOrEmpty(connection.GetConnectionProperty("SharepointUrl")))
			{
				properties.Set("StorageBaseURL", connection.GetConnectionProperty("SharepointUrl"));
			}
			StorageHelper.SetEndpointHint(properties, "https://subdomain.sharepoint.com");
		}

		protected internal override StorageFileSystem CreateFileSystem(StorageSettings settings, StorageContext context) => new PathResolvingFileSystem(new SharePointRestFileSystem(settings, context), settings);

		public IOAuthFlow CreateOAuthFlow(IDataConnection connection, PropertyBag properties) => new OAuthFlow();

		public static SharePointRestStorageProvider Instance = new SharePointRestStorageProvider();

		private sealed class OAuthFlow : IOAuthFlow {
			public void Initialize(IDataConnection connection, OAuthSession session, PropertyBag properties)
			{
				// The same steps as OneDriveStorageProvider.ApplyProperties, done in the flow
				// instead, because this provider's ApplyProperties only handles the base URL and
				// endpoint hint.
				PropertyBag settings = new OAuthSettingsProvider().GetSettings(session);
				settings.Set("oauthversion", "2.0");
				settings.Set("granttype", settings.Get("grant_type"));
				Utils.CopyProperties(settings, properties, false);
			}
			public void GetAuthorizationUrl(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				// Like Box, these requests go through session.Send without the OAuthContext, using
				// request types nested in SharePointRestFileSystem.
				session.Send(new SharePointRestFileSystem.AuthorizationUrlRequest(), properties);
			}
			public void GetAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				session.Send(new SharePointRestFileSystem.AccessTokenRequest(), properties);
			}
			public void RefreshAccessToken(IDataConnection connection, OAuthSession session, PropertyBag properties, OAuthContext context)
			{
				GetAccessToken(connection, session, properties, context);
			}
		}
	}
}
