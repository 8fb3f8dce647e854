/*
 * Implements a file system over the Google Cloud Storage JSON API for one bucket, and sends each
 * request built here with a bearer token from the "token" setting. Download, Delete and
 * RewriteObject keep their request in currentCall, which Close and Dispose3 reach afterwards,
 * while listing pages use local calls. List follows nextPageToken across pages into an
 * ObjectListVisitor, and MoveObject uses that listing to rewrite each object under a folder.
 * Execute runs the requests and rebuilds errors that carry 401; Upload is handed to
 * GCloudMultipartUploader.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Resources;
using EvdeFen.Sql;

namespace Connection.Validation
{
	internal partial class GCloudFileStore : FileSystemBase, IFileSystem
	{
		private readonly SettingsBag settings;

		private readonly TransferMonitor monitor;

		private readonly string bucketName;

		/// <summary>
		/// Holds only the most recent request from Download, Delete or RewriteObject. It stays null
		/// until one of them runs, which is why Close and Dispose3 check it.
		/// </summary>
		private HttpCall currentCall;

		public GCloudFileStore(SettingsBag settings, TransferMonitor monitor)
		{
			this.settings = settings;
			this.monitor = monitor;
			this.bucketName = settings.u("BucketName");
			JsonNode obj = this.settings.vY();
			string[] array = new string[1] { "/json/error/message" };
			string[] array2 = new string[1] { "/json/error/code" };
			TextUtil.EO(obj, array, array2);
		}

		public void Download(RemoteEntry path)
		{
			// alt=media asks the API for the object's content instead of its metadata.
			string text = "https://storage.googleapis.com/storage/v1/b/" + TextUtil.jg(this.bucketName) + "/o/" + TextUtil.jg(path.N()) + "?alt=media";
			HttpRequestBuilder builder = new HttpRequestBuilder(this.settings.vY(), (ILogger)this.settings.vp());
			this.currentCall = new HttpCall(builder);
			builder.VR("Bearer " + this.settings.H("token"));
			builder.Rf(10000000);
			builder.Rj(text);
			if (this.monitor != null)
			{
				this.monitor.S(builder.iV("GET"));
			}
			this.currentCall.F((IRequestSource)this.monitor);
			GCloudFileStore.Execute(this.currentCall, "GET");
		}

		public RemoteEntryList List(RemoteEntry path)
		{
			string text = path.N();
			// A non-empty path gets a trailing slash so the prefix cannot match sibling names; for
			// example "photos" becomes "photos/" and no longer matches "photos2/x".
			if (text.Length > 0 && !text.EndsWith("/"))
			{
				text += "/";
			}
			string prefix = text;
			GCloudFileStore.ObjectListVisitor dirList = new GCloudFileStore.ObjectListVisitor(this.settings);
			string pageToken = null;
			while (true)
			{
				ParameterList<QueryParameter> parameters = new ParameterList<QueryParameter>();
				parameters.Add(new QueryParameter("prettyPrint", "false"));
				// The fields mask trims each item to the three properties ObjectListVisitor reads,
				// plus the token for the next page. No delimiter is sent, so objects in nested
				// folders are listed too.
				parameters.Add(new QueryParameter("fields", "items(name,updated,timeCreated),nextPageToken"));
				if (!TextUtil.jY(prefix))
				{
					parameters.Add(new QueryParameter("prefix", prefix));
				}
				if (pageToken != null)
				{
					parameters.Add(new QueryParameter("pageToken", pageToken));
				}
				string url = "https://storage.googleapis.com/storage/v1/b/" + TextUtil.jg(this.bucketName) + "/o" + UrlBuilder.jm(parameters);
				// The returned string is the next page token, and the loop repeats until
				// TextUtil.jY holds for it.
				pageToken = GCloudFileStore.FetchListPage(this.settings, url, "/json/items", dirList);
				if (!TextUtil.jY(pageToken))
				{
					continue;
				}
				break;
			}
			return dirList.GetEntries();
		}

		public void Close()
		{
			if (this.monitor != null)
			{
				this.monitor.B();
			}
			if (this.currentCall != null)
			{
				this.currentCall.P();
			}
		}

		public bool Delete(RemoteEntry path)
		{
			try
			{
				string text = "https://storage.googleapis.com/storage/v1/b/" + TextUtil.jg(this.bucketName) + "/o/" + TextUtil.jg(path.N());
				HttpRequestBuilder builder = new HttpRequestBuilder(this.settings.vY(), (ILogger)this.settings.vp());
				this.currentCall = new HttpCall(builder);
				builder.VR("Bearer " + this.settings.H("token"));
				builder.Rj(text);
				if (this.monitor != null)
				{
					this.monitor.S(builder.iV("DELETE"));
				}
				GCloudFileStore.Execute(this.currentCall, "DELETE");
				return ResultFactory.v(this.currentCall.r());
			}
			catch (Exception ex)
			{
				// Any failure is handed to ResultFactory.M with the logger and reported as false
				// instead of thrown.
				ResultFactory.M(this.settings.vp(), ex);
				return false;
			}
		}

		public void MoveObject(RemoteEntry path, RemoteEntry destination)
		{
			// When path.P() holds, every listed entry whose B() is true is rewritten under
			// destination/<folder name>/, keeping its path relative to the source folder.
			if (path.P())
			{
				if (destination.B())
				{
					string text = "The {0} destination path must point to a folder.";
					object[] array = new object[1] { destination.N() };
					throw ErrorFactory.F(text, array);
				}
				RemoteEntryList dirList = this.List(path);
				string text2 = path.N();
				string text3 = TextUtil.EQ(destination.N() + "/" + path.F() + "/", "\\/+", "/");
				using (ItemEnumerator<RemoteEntry> enumerator = dirList.k())
				{
					while (enumerator.MoveNext())
					{
						RemoteEntry item = enumerator.Current;
						if (item.B())
						{
							string name = item.N();
							// For source "a/b" and item "a/b/c.txt", this passes index 3, the
							// length of the source path, to StringSlicer.i.
							string text4 = StringSlicer.i(name, text2.Length);
							string text5 = TextUtil.EQ(text3 + text4, "\\/+", "/");
							this.RewriteObject(item, new RemoteEntry(this.settings.O(), text5, item.F(), true));
						}
					}
				}
			}
			else
			{
				this.RewriteObject(path, new RemoteEntry(this.settings.O(), TextUtil.EQ(destination.N() + "/" + path.F(), "\\/+", "/"), path.F(), true));
			}
		}

		public void CopyObject(RemoteEntry path, RemoteEntry destination)
		{
			throw ErrorFactory.a();
		}

		public void Upload(RemoteEntry path, StreamHandle content)
		{
			new GCloudMultipartUploader(this.settings).Upload(this.bucketName, path.N(), content);
		}

		public void Dispose3()
		{
			if (this.monitor != null)
			{
				this.monitor.P();
			}
			if (this.currentCall != null)
			{
				this.currentCall.g();
			}
		}

		private void RewriteObject(RemoteEntry source, RemoteEntry destination)
		{
			string text = "https://storage.googleapis.com/storage/v1/b/" + TextUtil.jg(this.bucketName) + "/o/" + TextUtil.jg(source.N()) + "/rewriteTo/b/" + TextUtil.jg(this.bucketName) + "/o/" + TextUtil.jg(destination.N());
			HttpRequestBuilder builder = new HttpRequestBuilder(this.settings.vY(), (ILogger)this.settings.vp());
			this.currentCall = new HttpCall(builder);
			builder.VR("Bearer " + this.settings.H("token"));
			builder.Vs("application/json");
			JsonPatchBuilder patch = new JsonPatchBuilder();
			// The POST body pairs the temporaryHold and eventBasedHold paths with false.
			patch.d("/json/temporaryHold", "false", Defaults<Gr>.ajp);
			patch.d("/json/eventBasedHold", "false", Defaults<Gr>.ajp);
			this.currentCall.M(patch.ToString());
			string text2 = null;
			bool done;
			// A rewrite can finish over several calls. Each response carries done and, while the
			// rewrite is unfinished, a rewriteToken that the next request passes back as a query
			// parameter.
			do
			{
				string requestUrl = text;
				if (!TextUtil.jY(text2))
				{
					requestUrl = text + "?rewriteToken=" + TextUtil.jp(text2);
				}
				builder.Rj(requestUrl);
				ResponseBuffer buffer = new ResponseBuffer();
				this.currentCall.w((IResponseSink)buffer);
				GCloudFileStore.Execute(this.currentCall, "POST");
				string responseText = buffer.Q();
				JsonWriter reader = new JsonWriter();
				reader.R(true);
				reader.i(responseText);
				reader.e();
				reader.Eb("/json/done");
				done = TextUtil.aW(TextUtil.JO(reader.T(), true), false);
				// The token is replaced only when the response contains one.
				if (reader.Ep("/json/rewriteToken"))
				{
					reader.Eb("/json/rewriteToken");
					text2 = TextUtil.JO(reader.T(), true);
				}
			}
			while (!done);
		}

		private static string FetchListPage(SettingsBag settings, string url, string itemsPath, ItemVisitor visitor)
		{
			HttpRequestBuilder builder = new HttpRequestBuilder(settings.vY(), (ILogger)settings.vp());
			builder.Rj(url);
			builder.VR("Bearer " + settings.H("token"));
			builder.Vn("application/json");
			builder.Vs("application/json");
			HttpCall call = new HttpCall(builder);
			ResponseBuffer buffer = new ResponseBuffer();
			call.w((IResponseSink)buffer);
			GCloudFileStore.Execute(call, "GET");
			string responseText = buffer.Q();
			// ListResultBuilder is given the nextPageToken path, the items path and the visitor,
			// then parses the response text. List uses the value returned by i() as the next page
			// token.
			ListResultBuilder listBuilder = new ListResultBuilder(settings.vj());
			listBuilder.bb("/json/nextPageToken");
			listBuilder.bI(false);
			listBuilder.e(itemsPath);
			listBuilder.H(visitor);
			listBuilder.R(responseText);
			return listBuilder.i();
		}

		/// <summary>
		/// Sends the call with the given verb. call.g() runs in finally whether the request
		/// succeeds or throws, and a ProtocolException passes through ToProtocolError before it is
		/// rethrown.
		/// </summary>
		public static void Execute(HttpCall call, string method)
		{
			try
			{
				call.N(method);
			}
			catch (ProtocolException val)
			{
				throw GCloudFileStore.ToProtocolError(val);
			}
			finally
			{
				call.g();
			}
		}

		public static ProtocolException ToProtocolError(ProtocolException error)
		{
			// An error whose ErrorWrapper.Md text matches 401, HTTP Unauthorized, is rebuilt from
			// ErrorRecord defaults with the original error passed along; any other error comes
			// back unchanged.
			if (TextUtil.au(ErrorWrapper.Md(error), "401"))
			{
				return ErrorWrapper.S(ErrorRecord.FromException(error).BuildDefaults(), (Exception)error);
			}
			return error;
		}
	}
}
