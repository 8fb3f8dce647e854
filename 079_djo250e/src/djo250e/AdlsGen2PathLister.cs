using System;

namespace djo250e
{
	internal sealed class AdlsGen2PathLister : IRowSink
	{
		private readonly AdlsGen2Client client;

		private readonly ynO connection;

		private yFF results;

		private readonly string rootPath;

		public AdlsGen2PathLister(AdlsGen2Client client, ynO connection, string rootPath)
		{
			this.client = client;
			this.connection = connection;
			this.rootPath = rootPath;
		}

		public yFF O(string directory)
		{
			this.results = ynF.i(this.connection);
			string continuation = null;
			string fileSystemPath = AdlsGen2Paths.H(this.connection.u("ADLGen2FileSystem"), "", false);
			do
			{
				string url = this.connection.u("ADLGen2Domain") + fileSystemPath + this.BuildQuery(directory, continuation, TextUtil.aW(this.connection.H("IncludeSubDirectories"), false));
				string response;
				try
				{
					response = this.client.x(this.connection, url, "GET", null);
				}
				catch (LO lo)
				{
					bool notFound = TextUtil.au(yw.Md(lo), "404") && TextUtil.Es(TextUtil.rY(lo), "PathNotFound", false);
					if (notFound)
					{
						return ynF.i(this.connection);
					}
					throw;
				}
				continuation = null;
				QzL headers = this.client.y();
				bool hasContinuation = headers != null && headers.ContainsKey("x-ms-continuation");
				if (hasContinuation)
				{
					continuation = (string)headers.x("x-ms-continuation");
				}
				JsonDocumentParser parser = new JsonDocumentParser(this.connection.vj());
				parser.H(this);
				parser.H(response, "/json/paths/");
			}
			while (continuation != null);
			yFF result;
			bool onlyItself = this.results.Yn() == 1 && !this.results.oV(0).P() && TextUtil.au(this.results.oV(0).N(), directory);
			if (onlyItself)
			{
				result = ynF.i(this.connection);
			}
			else
			{
				result = this.results;
			}
			return result;
		}

		private string BuildQuery(string directory, string continuation, bool recursive)
		{
			jjh<wh> query = new jjh<wh>();
			query.Add(new wh("recursive", TextUtil.jr(recursive).ToLower()));
			query.Add(new wh("resource", "filesystem"));
			query.Add(new wh("timeout", "901"));
			bool isRoot = directory.Equals("/");
			if (isRoot)
			{
				directory = "";
			}
			bool hasBoth = !TextUtil.jY(directory) && !TextUtil.jY(continuation);
			if (hasBoth)
			{
				query.Add(new wh("continuation", continuation));
				query.Add(new wh("directory", directory));
			}
			else
			{
				bool hasDirectory = !TextUtil.jY(directory);
				if (hasDirectory)
				{
					query.Add(new wh("directory", AdlsGen2Paths.H(directory)));
				}
				else
				{
					bool hasContinuation = !TextUtil.jY(continuation);
					if (hasContinuation)
					{
						query.Add(new wh("continuation", continuation));
					}
				}
			}
			string result = rQ.jm(query);
			return result;
		}

		public void YI(OperationContext item)
		{
			NamedValues node = item.QU();
			bool isDirectory = TextUtil.aW(node.po("isDirectory"), false);
			string name = node.po("name");
			name = QzS.i(name, this.rootPath.Length);
			name = yMI.e(name);
			string[] segments = TextUtil.Ea(name, true, "/");
			string fileName = segments[segments.Length - 1];
			long modified = this.ParseTime(node.po("lastmodified"));
			long created = this.ParseTime(node.po("creationtime"));
			this.results.Add(new StorageEntry(this.connection.O(), name + (isDirectory ? "/" : ""), fileName, !isDirectory, modified, created));
		}

		private long ParseTime(string value)
		{
			return TextUtil.jY(value) ? -1L : Ln.R(value).jU();
		}
	}
}
