using EvdeFen.Sql;
using System;
using System.IO;

namespace djo250e
{
	internal class AzureBlobFileStore : IFileStore, ry
	{
		private readonly AzureBlobClient client;

		private readonly ynO connection;

		private readonly ResponseHandler handler;

		private object currentSource;

		private long lastByteIndex = 0L;

		private long nextOffset = 0L;

		public AzureBlobFileStore(ynO connection, ResponseHandler handler)
		{
			this.connection = connection;
			this.handler = handler;
			this.client = new AzureBlobClient(connection);
			this.currentSource = connection.vt();
			bool noSource = this.currentSource == null;
			if (noSource)
			{
				this.currentSource = connection.vv();
			}
		}

		public void VW(StorageEntry entry)
		{
			this.ResetIfSourceChanged(false);
			string path = entry.N();
			string container = yMI.q(path, this.connection.N());
			bool noContainer = TextUtil.jY(container);
			if (noContainer)
			{
				throw StorageErrors.F("Could not find Blob container!", new object[0]);
			}
			string blobPath = yMI.e(QzS.i(path, container.Length));
			bool noBlobPath = TextUtil.jY(blobPath);
			if (noBlobPath)
			{
				throw StorageErrors.F("Could not find Blob path!", new object[0]);
			}
			this.handler.L(false);
			this.client.dP(container);
			this.client.e(this.handler);
			bool firstRead = this.lastByteIndex == 0L;
			if (firstRead)
			{
				try
				{
					this.client.PG(blobPath);
				}
				catch (Exception ex)
				{
					TextUtil.rp(ex);
					this.client.S(ex);
				}
				this.lastByteIndex = this.client.od(0) - 1L;
			}
			try
			{
				while (this.nextOffset <= this.lastByteIndex)
				{
					long rangeStart = this.nextOffset;
					long rangeEnd = Math.Min(this.nextOffset + AzureBlobFileStore.RangeSize - 1L, this.lastByteIndex);
					this.client.Pc(string.Concat(new object[]
					{
						rangeStart,
						"-",
						rangeEnd
					}));
					try
					{
						this.client.Pm(blobPath);
					}
					catch (Exception requestError)
					{
						TextUtil.rp(requestError);
						this.client.S(requestError);
					}
					this.nextOffset = rangeEnd + 1L;
				}
			}
			catch (Exception readError)
			{
				this.nextOffset += this.handler.t();
				throw yw.P(readError);
			}
			this.handler.P();
		}

		public yFF VV(StorageEntry entry)
		{
			string path = entry.N();
			bool needsSlash = path.Length > 0 && !path.EndsWith("/");
			if (needsSlash)
			{
				path += "/";
			}
			string container = yMI.q(path, this.connection.N());
			bool noContainer = TextUtil.jY(container);
			if (noContainer)
			{
				throw StorageErrors.F("Could not find Blob container!", new object[0]);
			}
			string prefix = yMI.e(QzS.i(path, container.Length));
			this.client.dP(container);
			this.client.Pk(prefix);
			this.client.R("/");
			this.client.jW("StorePrefixList=true");
			yFF entries = ynF.i(this.connection);
			yFF result;
			try
			{
				while (true)
				{
					try
					{
						this.client.gt();
					}
					catch (Exception ex)
					{
						TextUtil.rp(ex);
						this.client.S(ex);
					}
					int blobCount = this.client.e();
					int prefixCount = TextUtil.aS(this.client.jW("PrefixCount"), 0);
					bool onlyItself = blobCount == 1 && prefixCount == 0 && prefix != null && (this.client.oR(0).Equals(prefix) || (this.client.oR(0) + "/").Equals(prefix));
					if (onlyItself)
					{
						break;
					}
					for (int i = 0; i < blobCount; i++)
					{
						string name = (prefix != null) ? this.client.oR(i).Substring(prefix.Length) : this.client.oR(i);
						bool hasName = !TextUtil.jY(name);
						if (hasName)
						{
							long modified = TextUtil.jY(this.client.ox(i)) ? -1L : Ln.R(this.client.ox(i)).jU();
							long created = TextUtil.jY(this.client.ov(i)) ? -1L : Ln.R(this.client.ov(i)).jU();
							entries.Add(new StorageEntry(this.connection.O(), container + "/" + this.client.oR(i), name, true, modified, created));
						}
					}
					for (int i = 0; i < prefixCount; i++)
					{
						string folder = this.client.jW("Prefix[" + i + "]");
						string relative = (prefix != null) ? QzS.i(folder, prefix.Length) : folder;
						bool endsWithSlash = TextUtil.Ew(relative, "/", false);
						string folderName = endsWithSlash ? QzS.v(relative, 0, relative.Length - 1) : relative;
						bool hasFolderName = folderName != null;
						if (hasFolderName)
						{
							entries.Add(new StorageEntry(this.connection.O(), container + "/" + folder, folderName, false));
						}
					}
					bool lastPage = TextUtil.jY(this.client.w());
					if (lastPage)
					{
						break;
					}
				}
			}
			finally
			{
				this.client.jW("StorePrefixList=false");
			}
			result = entries;
			return result;
		}

		public void ro()
		{
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.B();
			}
			try
			{
				this.client.ge();
			}
			catch (Lny ex)
			{
				TextUtil.rt(ex);
			}
		}

		public bool Vj(StorageEntry entry)
		{
			string path = entry.N();
			string container = yMI.q(path, this.connection.N());
			string blobPath = yMI.e(QzS.i(path, container.Length));
			bool result;
			try
			{
				this.client.dP(container);
				try
				{
					this.client.k(blobPath, 0, "", 15);
					this.client.iv(blobPath, 0);
				}
				catch (Exception ex)
				{
					TextUtil.rp(ex);
					this.client.S(ex);
				}
				result = true;
			}
			catch (Exception error)
			{
				ynF.M(this.connection.vp(), error);
				result = false;
			}
			return result;
		}

		public void oT(StorageEntry source, StorageEntry target)
		{
			string sourcePath = source.N();
			string sourceContainer = yMI.q(sourcePath, this.connection.N());
			string sourceBlob = yMI.e(QzS.i(sourcePath, sourceContainer.Length));
			string targetPath = target.N();
			string targetContainer = yMI.q(targetPath, this.connection.N());
			string targetBlob = yMI.e(QzS.i(targetPath, targetContainer.Length));
			this.client.dP(sourceContainer);
			this.client.R("/");
			try
			{
				this.client.F(sourceBlob, targetBlob, targetContainer);
			}
			catch (Exception ex)
			{
				TextUtil.rp(ex);
				this.client.S(ex);
			}
		}

		public void oY(StorageEntry source, StorageEntry target)
		{
			throw StorageErrors.a();
		}

		public void on(StorageEntry entry, QVS content)
		{
			string path = entry.N();
			string container = yMI.q(path, this.connection.N());
			string blobPath = yMI.e(QzS.i(path, container.Length));
			int chunkSize = TextUtil.aS(this.connection.H("ChunkSize"), TextUtil.aS(this.connection.c("ChunkSize"), 64));
			bool singleUpload = chunkSize == -1;
			if (singleUpload)
			{
				AzureBlobClient uploader = new AzureBlobClient(this.connection);
				try
				{
					try
					{
						uploader.dP(container);
						uploader.Yx(true);
						uploader.PW(new BufferedStream(content));
						uploader.Ip(blobPath, 0, 0L);
					}
					catch (Exception ex)
					{
						TextUtil.rp(ex);
						uploader.S(ex);
					}
				}
				finally
				{
					try
					{
						uploader.Dispose();
					}
					catch (Lny disposeError)
					{
						TextUtil.rt(disposeError);
					}
				}
			}
			else
			{
				new AzureBlobUploader(this.connection).F(container, blobPath, content);
			}
		}

		public void IK()
		{
			this.ResetIfSourceChanged(true);
			bool hasHandler = this.handler != null;
			if (hasHandler)
			{
				this.handler.P();
			}
			try
			{
				this.client.Dispose();
			}
			catch (Lny ex)
			{
				TextUtil.rt(ex);
			}
		}

		private void ResetIfSourceChanged(bool force)
		{
			object source = this.connection.vt();
			bool noSource = source == null;
			if (noSource)
			{
				source = this.connection.vv();
			}
			bool reset = force || this.currentSource != source;
			if (reset)
			{
				this.nextOffset = 0L;
				this.lastByteIndex = 0L;
				this.currentSource = source;
			}
		}

		private static long RangeSize = 1048576000L;
	}
}
