/*
 * Builds a cache element from its attributes and, at run time, either replays a cached feed output
 * or arranges for fresh output to be saved. The constructor validates every attribute and throws
 * CacheException for bad values, unknown names or a parent that NodeRegistry.O.N rejects.
 * ResolveCache runs before the feed's commands: with a key it only builds cacheKey; with a file it
 * asks IsCacheValid, then writes the file back as raw bytes or as text lines, or opens a tee into
 * a new cache file. The finished flag, read through IsFinished, records whether cached contents
 * were used. OnCompleted and ApplyCacheKey act only after ResolveCache has set cacheStream,
 * cacheFile or cacheKey.
 */
using System;
using System.IO;

namespace App.BingAdo
{
    /// <summary>
    /// The cache keyword, which is used to indicate that the commands of a feed
    /// should be skipped because the output has already been
    /// cached and the cache time has not expired.
    /// </summary>
    internal sealed class CacheTag : CacheTagBase
	{
		internal static NamespaceSpec Descriptor = new NamespaceSpec("cache", "mirorel:cache", "api:cache", "arc:cache", new string[]{});

		private TeeStream cacheStream = null;

		private TreeNode node;
		private string name = null;
		private string priority = "default";
		internal long Duration = -1L;
		private ExpressionEvaluator file = null;
		private ExpressionEvaluator dependency = null;
		private ExpressionEvaluator recurseDependency = null;
		private ExpressionEvaluator key = null;
		private ExpressionEvaluator update = null;

		private string cacheFile = null;
		private string table = null;
		private string cacheKey = null;
		public bool preferLines = true;
		private bool finished = false;
		private int format = 0;
		private string scriptPath = null;

		public CacheTag(TreeNode element)
		{		
			node = element;
			name = Descriptor.o(element);
			scriptPath = node.Schema.caq;
			ScriptParser.J(node.GetParent());
			if (NodeRegistry.O.N(node.GetParent().GetLocalName()))
			{
				var attributeList = node.attributes.V();
				while (attributeList.jA())
				{
					var attribute = (IQualifiedNode) attributeList.jU();
					var attributeName = attribute.M();
					string value = attribute.r();
					if (attributeName.Equals("duration"))
					{
						try
						{
							// Duration is read as minutes; any parse failure, including overflow
							// or an empty value, becomes a CacheException naming the value.
							Duration = Int32.Parse(value);
						}
						catch (Exception)
						{
							throw new CacheException(name, "Duration is specifed as number of minutes a feed may be cached before it is refreshed, '" + value + "' does not represent minutes.", node);
						}
					}
					else if (attributeName.Equals("file"))
					{
						file = new ExpressionEvaluator(value, node);
					}
					else if (attributeName.Equals("key"))
					{
						key = new ExpressionEvaluator(value, node);
					}
					else if (attributeName.Equals("update"))
					{
						update = new ExpressionEvaluator(value, node);
					}
					else if (attributeName.Equals("priority"))
					{
						// The value is lowercased first, so any letter case of the listed names is
						// accepted and stored lowercased.
						value = value.ToLower();
						if (!(value.Equals("low") || value.Equals("belownormal") || value.Equals("normal") || value.Equals("abovenormal") || value.Equals("high") || value.Equals("notremoveable") || value.Equals("notremovable")))
						{
							throw new CacheException(name, "Cache priority must be one of the following: Low, BelowNormal, Normal, AboveNormal, High, NotRemovable.", node);
						}
						priority = value;
					}
					else if (attributeName.Equals("dependency"))
					{
						dependency = new ExpressionEvaluator(value, node);
					}
					else if (attributeName.StartsWith("recursedep"))
					{
						recurseDependency = new ExpressionEvaluator(value, node);
					}
					else if (attributeName.Equals("format"))
					{
						value = value.ToLower();
						if (value.Equals("rss"))
						{
							format = 0;
						}
						else
						{
							throw new CacheException(name, "Format must be one of the following: Rss.", node);
						}
					}
					else if (attributeName.Equals("table"))
					{
						table = value;
					}
					else
					{
						throw new CacheException(name, "Unknown attribute " + attributeName + ".", node);
					}
				}
				// A file cache needs an expiry rule: without a duration its validity would rest on
				// dependencies alone, so one of the two must be present.
				if (Duration == -1 && dependency == null && file != null)
				{
					throw new CacheException(GetName(), "The 'duration' (in minutes) or dependency must be specified to use the file cache.", node);
				}
				if (file == null && key == null)
				{
					throw new CacheException(GetName(), "Either a file or a key must be specified to cache contents.", node);
				}
			}
			else
			{
				throw new CacheException(name, "Only results of a script can be cached, " + name + " cannot be a child of " + node.GetParent().GetAlias() + ".", node);
			}
		}

		public void ApplyCacheKey(OutputWriter writer, MessageList messages)
		{
			if (finished || (cacheFile == null && cacheKey == null))
			{
				return;
			}
			try
			{
				if (cacheFile != null)
				{
					DependencyTracker.i(writer, messages, cacheFile);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Writes the cached contents when the cache is valid,
		/// or opens a cache file to receive the new output.
		/// </summary> 
		public void ResolveCache(OutputWriter writer)
		{
			// preferLines becomes false only when the script path ends in ".rst" or ".aspx" and
			// writer.h() is not null; for example "page.aspx" with a non-null writer.h() gives
			// byte copying and a tee on a miss, while "feed.xml" keeps text lines and opens no
			// cache file on a miss.
			if (!(scriptPath == null || (!scriptPath.EndsWith(".rst") && !scriptPath.EndsWith(".aspx")) || writer.h() == null))
			{
				preferLines = false;
			}
			if (key != null)
			{
				// A key skips the file path entirely: no validity check or writing happens here,
				// only the combined key string is built.
				cacheKey = PathHelper.L() + "_" + key.i(writer);
			}
			else
			{
				string fileName = file.i(writer);
				cacheFile = PathHelper.fx(writer, fileName);
				var fileService = (FileService) writer.KX("file.service");
				// A one-element array lets IsCacheValid hand back the cache file's modified time
				// for CanUseCache.
				long[] modified = {0};
				if (IsCacheValid(writer, modified, fileService))
				{
					bool useCache = CanUseCache(writer, fileName, modified[0]);
					if (useCache)
					{
						if (preferLines)
						{
							WriteCachedLines(writer, fileService);
						}
						else
						{
							WriteCachedOutput(writer, fileService);
						}
					}
					else
					{
						// A valid cache that may not be used still marks the tag finished, so
						// IsFinished reports true.
						finished = true;
					}
				}
				else
				{
					if (!preferLines)
					{
						try
						{
							// The tee sends later output both to writer.h() and to the cache file;
							// if opening fails, the error is logged and output goes on uncached.
							var cacheWriter = new CacheFileWriter(cacheFile, writer);
							var tee = new TeeStream(writer.h(), cacheWriter, writer);
							cacheStream = tee;
							writer.Kl(tee);
						}
						catch (Exception ex)
						{
							writer.cdf.P("Could not open the cache file " + cacheFile + ".", ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks whether the cache file is still valid, comparing its modified time with the
		/// script file, the duration and the last modified times of all the specified dependencies.
		/// </summary>
		private bool IsCacheValid(OutputWriter writer, long[] modified, FileService fileService)
		{
			// An update expression equal to "true" forces a refresh before any file times are
			// read.
			if (update != null)
			{
				var forceUpdate = update.i(writer);
				if (StringUtil.t(forceUpdate, "true"))
				{
					return false;
				}
			}
			try
			{
				// A missing or unreadable cache file counts as invalid rather than an error.
				modified[0] = fileService.gS(cacheFile);
			}
			catch (Exception)
			{
				return false;
			}
			var scriptInfo = new FileInfoReader(scriptPath);
			// A script modified at or after the cache file invalidates it, so edited scripts never
			// serve stale output.
			if (scriptInfo.X() >= modified[0])
			{
				return false;
			}
			if (dependency != null)
			{
				var dependencies = dependency.i(writer);
				if (KeywordParser.Ly(dependencies))
				{
					throw new MirorelException(GetName(), "The dependency list should not be empty.");
				}
				// The recursive flag applies only when recurseDependency is set and
				// KeywordParser.LO accepts its value.
				return !AnyDependencyModified(modified[0], dependencies, (recurseDependency != null && KeywordParser.LO(recurseDependency.i(writer), false)), fileService);
			}
			else
			{
				// Times are in milliseconds: Duration 5 allows 300000 ms, so a cache written
				// 200000 ms ago is valid, while one written 400000 ms ago, or stamped in the
				// future, is not.
				return ((modified[0] <= Clock.s()) && (Clock.s() - modified[0]) < Duration * 60 * 1000);
			}
		}

		private bool AnyDependencyModified(long since, string dependencies, bool recurse, FileService fileService)
		{
			// Dependencies are a comma-separated list; the first modified path ends the scan with
			// true.
			MessageList paths = PathHelper.fv(dependencies, ",");
			for (int index = 0; index < paths.D(); index++)
			{
				var path = (string) paths.c(index);
				try
				{
					if (fileService is FileSystemService)
					{
						if (IsModifiedSince(since, path, recurse, (FileSystemService) fileService))
						{
							return true;
						}
					}
					else
					{
						if (recurse)
						{
							// This exception is caught just below and rethrown wrapped, like any
							// other failure on a dependency path.
							throw new MirorelException(GetName(), "File service does not support Recurse Dependency mode. " + fileService);
						}
						if (fileService.gS(path) > since)
						{
							return true;
						}
					}
				}
				catch (Exception ex)
				{
					throw new MirorelException(GetName(), "Could not check the last modified time for the dependency: " + path + ". The error was " + ExceptionFormatter.s(ex));
				}
			}
			return false;
		}

		private bool IsModifiedSince(long since, string path, bool recurse, FileSystemService fileSystem)
		{
			if (fileSystem.gS(path) > since)
			{
				return true;
			}
			// A path is newer if it or any file directly inside it changed after since;
			// subdirectories are entered only when recurse is true. For example, dir/sub/a.txt
			// changed after since counts only with recurse, while dir/b.txt always counts.
			if (KeywordParser.LX(fileSystem.SY(path, ""), "dir"))
			{
				var entries = fileSystem.Rm(path, "*", "");
				for (int index = 0; entries != null && index < entries.Length; index++)
				{
					var entryPath = entries[index].o;
					if (KeywordParser.LX(fileSystem.SY(entryPath, ""), "dir"))
					{
						if (recurse && IsModifiedSince(since, entryPath, recurse, fileSystem))
						{
							return true;
						}
					}
					else
					{
						if (fileSystem.gS(entryPath) > since)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Print the file cache contents, then return.
		/// </summary>
		private void WriteCachedOutput(OutputWriter writer, FileService fileService)
		{
			WrappedStream stream = null;
			try
			{
				// Reads go in 200 KB chunks; ReadBuffer returns -1 at end of stream.
				var buffer = new byte[204800];
				stream = (WrappedStream) fileService.RO(cacheFile, "r", false);
				var count = 0;
				while ((count = stream.ReadBuffer(buffer)) != -1)
				{
					writer.h().WriteRange(buffer, 0, count);
				}
				// Any exception leaves finished false, so the cached bytes already written stay in
				// the output but the tag is not reported as finished.
				finished = true;
			}
			catch (Exception)
			{
				// Invalid Cache.
			}
			finally
			{
                if (stream != null) {
                    try {
                        stream.Close();
                    } catch(Exception) {}
                }
			}
		}

		/// <summary>
		/// Write the file cache contents as text through a line writer, then return.
		/// </summary>
		private void WriteCachedLines(OutputWriter writer, FileService fileService)
		{
			WrappedStream stream = null;
			var lineWriter = new LineWriter(writer);
			try
			{
				var buffer = new byte[204800];
				stream = (WrappedStream) fileService.RO(cacheFile, "r", false);
				var count = 0;
				// All bytes are gathered first so the text is decoded in one piece instead of
				// splitting characters across chunk boundaries.
				var collected = new MemoryStream();
				while ((count = stream.ReadBuffer(buffer)) != -1)
				{
					collected.Write(buffer, 0, count);
				}
				if (collected.Length > 0)
				{
					// GetBuffer can be longer than the data, so the length is limited to
					// collected.Length; an empty file writes nothing but still sets finished.
					lineWriter.D(TextCodec.GetStringDefault(collected.GetBuffer(), 0, (int) collected.Length));
				}
				finished = true;
			}
			catch (Exception)
			{
				// Invalid Cache
			}
			finally
			{
				if (stream != null)
				{
					try
					{
						stream.Close();
					}
					catch (Exception) {}
				}
			}
		}

		private bool CanUseCache(OutputWriter writer, string fileName, long modified)
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Returns whether the cached contents have been used.
		/// </summary>
		public bool IsFinished()
		{
			bool result = finished;
			return result;
		}

		/// <summary>
		/// Closes the cache writer once the output completed without an error.
		/// </summary>
		public void OnCompleted(OutputWriter writer, Exception error)
		{
			try
			{
				// Nothing happens when no tee was opened or the output failed; errors here are
				// logged, not thrown.
				if (cacheStream != null && error == null)
				{
					cacheStream.RemainingLength();
				}
			}
			catch (Exception ex)
			{
				writer.cdf.P("Could not write to the cache.", ex);
			}
		}

		/// <summary>
		/// Return text indentifying the MIROREL input source, such as for error messages
		/// </summary>
		public string GetName()
		{
			string result = name;
			return result;
		}

		/// <summary>
		/// Compile the keyword.
		/// </summary>
		public void Process(KeyWordBase keyword)
		{
			// Only an ElementVisitor reaches Compile, which always throws; any other keyword
			// receives the name through h.
			if (keyword is ElementVisitor)
			{
				Compile((ElementVisitor) keyword);
			}
			else
			{
				keyword.h(GetName());
			}
		}

		private void Compile(ElementVisitor visitor)
		{
			throw new MirorelException(GetName(), "MIRORELCacheKeyWord only should be compiled via MIRORELRootKeyWord.");
		}

		public string ProcessToString(KeyWordBase keyword)
		{
			string result;
			if (keyword is ElementVisitor)
			{
				result = CompileToString((ElementVisitor) keyword);
			}
			else
			{
				keyword.h(GetName());
				result = null;
			}
			return result;
		}

		private string CompileToString(ElementVisitor visitor)
		{
			string result, output;

			if (!(node == null))
			{
				// The visitor gets the node first when one is present; eH is called after M builds
				// the result from the tag's settings.
				visitor.u(node).eS();
			}
			result = visitor.M("MIRORELCacheKeyWord", new object[] { GetName(), Duration, file, key, priority, dependency, recurseDependency, format, table, update, "getFileBeingParsed()" });
			visitor.eH();
			output = result;
			return output;
		}

		/// <summary>
		/// This is provided as a method for keywords that really are not
		/// keywords, so cache can hook into the API but not the compiler. 
		/// </summary>
		public void SetScriptPath(string path)
		{
			scriptPath = path;
		}

	}
}
