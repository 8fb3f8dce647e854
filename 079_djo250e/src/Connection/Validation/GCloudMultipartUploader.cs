/*
 * Uploads one object to Cloud Storage, either in a single PUT or as a multipart upload that
 * starts, sends numbered parts in parallel, and then completes or aborts. Parts run as jobs in a
 * JobPool. Each job records its ETag in a shared map keyed by part number, and a listener counts
 * finished jobs. Upload polls that count until it reaches the number of parts submitted, then
 * completes when no job failed and aborts otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Threading;
using EvdeFen.Sql;

namespace Connection.Validation
{
	internal sealed class GCloudMultipartUploader
	{
		private readonly SettingsBag settings;

		/// <summary>
		/// Used only by Upload's polling loop while parts finish.
		/// </summary>
		private readonly object syncRoot = new object();

		public GCloudMultipartUploader(SettingsBag settings)
		{
			this.settings = settings;
		}

		public void Upload(string bucketName, string objectName, StreamHandle content)
		{
			// A chunk size of -1 means no multipart upload at all.
			int chunkSize = GetChunkSize(this.settings);
			string text = GetObjectUrl(bucketName, objectName);
			if (chunkSize == -1)
			{
				UploadSingle(this.settings, text, content);
			}
			else
			{
				string uploadId = InitiateUpload(this.settings, text);
				ResultMap<int, string> etags = new ResultMap<int, string>();
				UploadProgressListener listener = new UploadProgressListener();
				// MaxThreads sets the pool size, with 5 as the default.
				JobPool pool = new JobPool((ITransferListener)listener, TextUtil.aS(this.settings.c("MaxThreads"), 5));
				pool.k(true);
				int num = 0;
				try
				{
					byte[] array;
					while (true)
					{
						// A new buffer per part is needed because each queued job keeps its array
						// until it runs.
						array = new byte[chunkSize];
						int num2 = TextUtil.q(content, array);
						if (num2 <= 0)
						{
							break;
						}
						// Only a short read gets a trimmed copy, so a 12 MB stream with 5 MB
						// chunks sends parts of 5, 5 and 2 MB.
						if (num2 != chunkSize)
						{
							byte[] array2 = new byte[num2];
							ArrayCopier.P((Array)array, 0, (Array)array2, 0, num2);
							array = array2;
						}
						// Each part gets its own copy of the settings, built from the shared ones.
						SettingsBag partSettings = new SettingsBag(this.settings);
						ITransferJob job = new UploadPartJob(++num, text, uploadId, array, partSettings, etags);
						pool.d(job);
					}
					// The loop runs at least once. With an empty stream num is 0, so it exits at
					// once and CompleteUpload runs with no parts.
					do
					{
						lock (this.syncRoot)
						{
							TextUtil.bT(this.syncRoot, 20);
						}
					}
					while (listener.GetCompletedCount() < num);
					// Only the last failure is kept, because the listener overwrites its error
					// field.
					Exception e = listener.TakeError();
					if (e == null)
					{
						CompleteUpload(this.settings, text, uploadId, etags);
						return;
					}
					// If the abort itself fails, both errors are wrapped together; otherwise the
					// part error is rethrown.
					try
					{
						AbortUpload(this.settings, text, uploadId);
					}
					catch (Exception abortError)
					{
						throw ErrorWrapper.cj(e, ErrorRecord.FromException(abortError).BuildDefaults());
					}
					throw ErrorWrapper.P(e);
				}
				finally
				{
					pool.k();
				}
			}
		}

		/// <summary>
		/// The setting is in megabytes, read from H, then c, with 5 as the default; 5 gives 5 ×
		/// 1024 × 1024 = 5,242,880 bytes.
		/// </summary>
		private static int GetChunkSize(SettingsBag settings)
		{
			int val = TextUtil.aS(settings.H("ChunkSize"), TextUtil.aS(settings.c("ChunkSize"), 5));
			if (val == -1)
			{
				return -1;
			}
			return val * 1024 * 1024;
		}

		/// <summary>
		/// Every request builder here gets /Error/Code and /Error/Message after two collections are
		/// cleared, plus a bearer header from the token setting.
		/// </summary>
		private static HttpRequestBuilder CreateRequestBuilder(SettingsBag settings)
		{
			settings.t();
			HttpRequestBuilder builder = new HttpRequestBuilder(settings.vY(), (ILogger)settings.vp());
			builder.u().Clear();
			builder.Vk("/Error/Code");
			builder.k().Clear();
			builder.Vj("/Error/Message");
			builder.VR("Bearer " + settings.H("token"));
			return builder;
		}

		private static void UploadSingle(SettingsBag settings, string objectUrl, StreamHandle content)
		{
			HttpRequestBuilder builder = GCloudMultipartUploader.CreateRequestBuilder(settings);
			builder.Rj(objectUrl);
			builder.Vs("application/octet-stream");
			builder.VE(content);
			HttpCall call = new HttpCall(builder);
			GCloudFileStore.Execute(call, "PUT");
		}

		private static string InitiateUpload(SettingsBag settings, string objectUrl)
		{
			InitiateUploadRequest request = new InitiateUploadRequest();
			request.settings = settings;
			request.objectName = objectUrl;
			request.body = new RequestBody();
			RequestExecutor.H(request.settings, new RequestExecutor.RequestAction(request.Send));
			XmlPathReader reader = new XmlPathReader();
			reader.jO(request.body.Q());
			reader.jH("/InitiateMultipartUploadResult/UploadId");
			return reader.WF();
		}

		private static void CompleteUpload(SettingsBag settings, string objectUrl, string uploadId, ResultMap<int, string> etags)
		{
			CompleteUploadRequest request = new CompleteUploadRequest();
			request.settings = settings;
			request.objectName = objectUrl;
			request.uploadId = uploadId;
			XmlBuilder xmlBuilder = new XmlBuilder();
			xmlBuilder.x("CompleteMultipartUpload");
			// Part i is listed with part number i + 1, matching the 1-based numbers that Upload
			// assigns with ++num.
			for (int i = 0; i < etags.k(); i++)
			{
				xmlBuilder.x($"CompleteMultipartUpload/Part[{i}]");
				xmlBuilder.y($"CompleteMultipartUpload/Part[{i}]/PartNumber", TextUtil.jv(i + 1));
				xmlBuilder.y($"CompleteMultipartUpload/Part[{i}]/ETag", etags.N(i + 1));
			}
			request.xml = xmlBuilder.ToString();
			RequestExecutor.H(request.settings, new RequestExecutor.RequestAction(request.Send));
		}

		private static void AbortUpload(SettingsBag settings, string objectUrl, string uploadId)
		{
			AbortUploadRequest request = new AbortUploadRequest();
			request.settings = settings;
			request.objectName = objectUrl;
			request.uploadId = uploadId;
			RequestExecutor.H(request.settings, new RequestExecutor.RequestAction(request.Send));
		}

		/// <summary>
		/// Unlike GCloudFileStore, these URLs put bucket and object directly under the host, and
		/// InitiateUpload reads an XML result from them.
		/// </summary>
		private static string GetObjectUrl(string bucketName, string objectName)
		{
			return "https://storage.googleapis.com/" + TextUtil.jg(bucketName) + "/" + TextUtil.jg(objectName);
		}

		private sealed class UploadPartJob : ITransferJob
		{
			private readonly int partNumber;

			private readonly byte[] data;

			private readonly string objectUrl;

			private readonly string uploadId;

			private readonly SettingsBag settings;

			private readonly ResultMap<int, string> etags;

			public UploadPartJob(int partNumber, string objectUrl, string uploadId, byte[] data, SettingsBag settings, ResultMap<int, string> etags)
			{
				this.partNumber = partNumber;
				this.data = data;
				this.objectUrl = objectUrl;
				this.uploadId = uploadId;
				this.settings = settings;
				this.etags = etags;
			}

			public void Run(TransferContext context)
			{
				PartUploadRunner runner = new PartUploadRunner();
				runner.owner = this;
				// Part 3 of upload U on object URL O is sent to O?partNumber=3&uploadId=U.
				runner.path = this.objectUrl + "?partNumber=" + this.partNumber + "&uploadId=" + this.uploadId;
				RequestExecutor.H(this.settings, new RequestExecutor.RequestAction(runner.Execute));
			}

			public string GetName()
			{
				return "GCloudUploadPartJob-" + this.partNumber;
			}

			private sealed class PartUploadRunner
			{
				public string path;

				public UploadPartJob owner;

				public void Execute()
				{
					HttpRequestBuilder builder = GCloudMultipartUploader.CreateRequestBuilder(this.owner.settings);
					builder.Rj(this.path);
					builder.Vs("application/octet-stream");
					HttpCall call = new HttpCall(builder);
					call.t(this.owner.data);
					GCloudFileStore.Execute(call, "PUT");
					// The etag response header is stored under this part's number in the map
					// shared by all jobs, which CompleteUpload later reads.
					string etag = TextUtil.fC(call.t().x("etag"));
					this.owner.etags.w(this.owner.partNumber, etag);
				}
			}
		}

		private sealed class UploadProgressListener : ITransferListener
		{
			private Exception error;

			private int completed = 0;

			public void OnStarted(TransferContext context)
			{
			}

			public void OnPaused(TransferContext context)
			{
			}

			public void OnResumed(TransferContext context)
			{
			}

			public void OnQueued(TransferContext context, ITransferJob job)
			{
			}

			public void OnCompleted(TransferContext context, ITransferJob job)
			{
				Interlocked.Increment(ref this.completed);
			}

			/// <summary>
			/// A failure still counts as completed so that Upload's wait loop can end.
			/// </summary>
			public void OnFailed(TransferContext context, ITransferJob job, Exception e)
			{
				this.error = e;
				Interlocked.Increment(ref this.completed);
			}

			public void OnMessage(string message)
			{
			}

			public Exception TakeError()
			{
				return this.error;
			}

			public int GetCompletedCount()
			{
				return this.completed;
			}
		}

		private sealed class InitiateUploadRequest
		{
			public RequestBody body;

			public SettingsBag settings;

			public string objectName;

			public void Send()
			{
				this.body.j();
				HttpRequestBuilder builder = GCloudMultipartUploader.CreateRequestBuilder(this.settings);
				builder.Rj(this.objectName + "?uploads");
				HttpCall call = new HttpCall(builder);
				call.F((IRequestSource)this.body);
				GCloudFileStore.Execute(call, "POST");
			}
		}

		private sealed class CompleteUploadRequest
		{
			public string xml;

			public SettingsBag settings;

			public string objectName;

			public string uploadId;

			public void Send()
			{
				HttpRequestBuilder builder = GCloudMultipartUploader.CreateRequestBuilder(this.settings);
				builder.Rj(this.objectName + "?uploadId=" + this.uploadId);
				HttpCall call = new HttpCall(builder);
				call.M(this.xml);
				GCloudFileStore.Execute(call, "POST");
			}
		}

		private sealed class AbortUploadRequest
		{
			public SettingsBag settings;

			public string objectName;

			public string uploadId;

			public void Send()
			{
				HttpRequestBuilder builder = GCloudMultipartUploader.CreateRequestBuilder(this.settings);
				builder.Rj(this.objectName + "?uploadId=" + this.uploadId);
				HttpCall call = new HttpCall(builder);
				GCloudFileStore.Execute(call, "DELETE");
			}
		}
	}
}
