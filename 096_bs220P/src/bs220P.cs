/*
 * Wraps streams for byte-level reading and writing, and implements a cache element that serves
 * script output from a cache file or records fresh output into one. Ctx adapts a Stream. CtI
 * collects written bytes in memory and writes them to a file through the run's "file.service" when
 * closed. Ctj tees every write to a target and to a CtI. CtP parses the element's attributes,
 * checks in LS whether the cache file is still valid, and either replays it or installs a Ctj so
 * the output is captured. D later commits the captured file, but only on success.
 */
using System;
using System.IO;
using bs220P;

namespace bs220P
{
	public class Ctx
	{
		protected internal Stream C = null;

		internal Ctx(Stream stream)
		{
			C = stream;
		}
		internal Ctx()
			: this(new MemoryStream())
		{
		}

		/// <summary>
		/// Reports whether the wrapped stream can seek.
		/// </summary>
		public virtual bool p()
		{
			bool canSeek = C.CanSeek;
			return(canSeek);
		}

		/// <summary>
		/// Returns how many bytes remain between Position and Length.
		/// </summary>
		public virtual int j()
		{
			// A remainder larger than int.MaxValue bytes is reported as int.MaxValue.
			int remaining = (int)Math.Min(C.Length - C.Position, (long)int.MaxValue);
			return(remaining);
		}

		/// <summary>
		/// Seeks relative to the current position and returns the distance actually moved, which
		/// can differ from offset if the stream clamps the seek.
		/// </summary>
		public virtual long E(long offset)
		{
			long before = C.Position;
			long after = C.Seek(offset, SeekOrigin.Current);
			long moved = after - before;
			return(moved);
		}

		public virtual int B()
		{
			int value = C.ReadByte();
			return(value);
		}

		/// <summary>
		/// Fills as much of buffer as one read supplies; like q, it returns -1 at end of stream.
		/// </summary>
		public virtual int I(byte[] buffer)
		{
			int read = q(buffer, 0, buffer.Length);
			return(read);
		}

		/// <summary>
		/// Maps a zero-byte read to -1, so callers loop `while (read != -1)` rather than testing
		/// for 0. With count 0 this also returns -1.
		/// </summary>
		public virtual int q(byte[] buffer, int offset, int count)
		{
			int read = C.Read(buffer, offset, count);
			int result = (read == 0)?-1:read;
			return(result);
		}

		/// <summary>
		/// Converts the text with Cxg.a and writes the resulting bytes.
		/// </summary>
		public virtual void PF(string text)
		{
			PF(Cxg.a(text));
		}

		/// <summary>
		/// The integer overloads write only the low byte: for example, 0x141 is written as 0x41.
		/// </summary>
		public virtual void PF(int value) {C.WriteByte((byte)value);}
		public virtual void PF(long value) {C.WriteByte((byte)value);}
		public virtual void PF(char value) {C.WriteByte((byte)value);}
		public virtual void n(byte[] buffer, int offset, int count) {C.Write(buffer, offset, count);}
		public virtual void PF(byte[] buffer) {n(buffer, 0, buffer.Length);}

		/// <summary>
		/// Returns a copy of the contents only when the wrapped stream is a MemoryStream; for any
		/// other stream it returns null.
		/// </summary>
		public virtual byte[] O()
		{
			byte[] bytes = (C is MemoryStream)?((MemoryStream)C).ToArray():null;
			return(bytes);
		}

		public virtual void Pb()
		{
			bool isNull = C == null;
			if (!isNull)
			{
				C.Close();
			}
		}

		public virtual void PL()
		{
			C.Flush();
		}

		/// <summary>
		/// Both conversions keep null as null, so a null Stream becomes a null Ctx and back.
		/// </summary>
		public static implicit operator Ctx(Stream stream)
		{
			Ctx wrapper = (stream == null)?null:new Ctx(stream);
			return(wrapper);
		}
		public static implicit operator Stream(Ctx wrapper)
		{
			Stream stream = (wrapper != null)?wrapper.C:null;
			return(stream);
		}
	}

	/// <summary>
	/// Collects written bytes in a CfL instead of the base MemoryStream and writes them to fileName
	/// only when Pb is called, so nothing reaches the file until close.
	/// </summary>
	sealed class CtI : Ctx
	{
		CfL buffer = null;
		string alternateFileName = null;
		/// <summary>
		/// The constructor sets this to false, and Pb skips the file write when it is true.
		/// </summary>
		bool alternate = true;
		ScriptRun context = null;
		string fileName = null;

		public CtI(string file, ScriptRun owner)
		{
			alternate = false;
			buffer = new CfL();
			context = owner;
			fileName = file;
		}

		public string q()
		{
			string file = fileName;
			return(file);
		}

		public string n()
		{
			string file = alternateFileName;
			return(file);
		}

		public void p(string file)
		{
			fileName = file;
		}

		public void j(string file)
		{
			alternateFileName = file;
		}

		/// <summary>
		/// Opens fileName for writing through the run's file service, writes every buffered byte,
		/// then closes it. A ProviderException is rethrown as IOException carrying e.H(). With
		/// fileName null, nothing is written.
		/// </summary>
		public override void Pb()
		{
			byte[] bytes = buffer.B();
			if (!alternate && fileName != null)
			{
				FileService service = (FileService)context.yR("file.service");
				Ctx output;
				try
				{
					output = (Ctx)service.em(fileName, "wf", true);
					output.n(bytes, 0, bytes.Length);
					output.Pb();
				}
				catch (ProviderException e)
				{
					throw new IOException(e.H());
				}
			}
		}

		public override void PF(byte[] bytes)
		{
			buffer.H(bytes);
		}

		public override void PF(int value)
		{
			buffer.p(value);
		}
	}

	/// <summary>
	/// Writes each call to target first and then to cache, so cache problems cannot reorder or
	/// delay the real output.
	/// </summary>
	sealed class Ctj : Ctx
	{
		ScriptRun context = null;
		/// <summary>
		/// When true, a failed cache write is logged through the run and swallowed, so the target
		/// keeps receiving output; when false, the exception propagates.
		/// </summary>
		public bool S = true;
		Ctx target = null;
		CtI cache = null;

		public Ctj(Ctx output, CtI cacheStream, ScriptRun owner)
		{
			target = output;
			cache = cacheStream;
			context = owner;
		}

		/// <summary>
		/// Fields are nulled after closing, so a second Pb or a later write does not touch closed
		/// streams.
		/// </summary>
		public override void Pb()
		{
			if (target != null)
			{
				target.Pb();
				target = null;
			}
			if (cache != null)
			{
				cache.Pb();
				cache = null;
			}
		}

		/// <summary>
		/// Closes only the cache, which makes CtI write its buffered bytes to the file. Pb still
		/// closes target later.
		/// </summary>
		public void M()
		{
			if (cache != null)
			{
				cache.Pb();
				cache = null;
			}
		}

		public CtI O()
		{
			CtI current = cache;
			return(current);
		}

		public override void PL()
		{
			if (target != null)
			{
				target.PL();
			}
			if (cache != null)
			{
				cache.PL();
			}
		}

		/// <summary>
		/// target and cache receive the same bytes, so the cache file ends up holding exactly what
		/// was sent to the output, minus any writes that failed while S was true.
		/// </summary>
		public override void PF(byte[] bytes)
		{
			if (target != null)
			{
				target.PF(bytes);
			}
			if (cache != null)
			{
				if (S)
				{
					try
					{
						cache.PF(bytes);
					}
					catch (System.Exception e)
					{
						context.v.H("Could not write to cache stream.", e);
					}
				}
				else
				{
					cache.PF(bytes);
				}
			}
		}

		public override void PF(int value)
		{
			if (target != null)
			{
				target.PF(value);
			}
			if (cache != null)
			{
				if (S)
				{
					try
					{
						cache.PF(value);
					}
					catch (System.Exception e)
					{
						context.v.H("Could not write to cache stream.", e);
					}
				}
				else
				{
					cache.PF(value);
				}
			}
		}
	}

	/// <summary>
	/// Handles the cache element: LS runs before the body to serve or prepare the cache, and D runs
	/// afterwards to commit it.
	/// </summary>
	sealed class CtP : CtB
	{
		ScriptElement element;
		string name = null;
		Ctj cacheWriter = null;
		string priority = "default";
		/// <summary>
		/// Cache lifetime in minutes; -1 means no duration was given. A parsed "-1" is
		/// indistinguishable from the unset value.
		/// </summary>
		internal long cgz = -1;
		CfI fileExpr = null;
		CfI dependencyExpr = null;
		CfI recurseExpr = null;
		CfI keyExpr = null;
		CfI updateExpr = null;
		string cacheFile = null;
		string table = null;
		string cacheKey = null;
		/// <summary>
		/// True selects buffered replay through WriteCacheToBuffer; false streams straight to the
		/// output and enables capture through Ctj.
		/// </summary>
		public bool j = true;
		/// <summary>
		/// Set once cached content has been delivered; V and T read it to decide whether the body's
		/// result still needs storing.
		/// </summary>
		bool served = false;
		int format = 0;
		string sourceFile = null;

		internal static CQR v = new CQR("cache", "mirorel:cache", "api:cache", "arc:cache");

		public CtP(ScriptElement source)
		{
			element = source;
			name = v.I(source);
			sourceFile = element.d.clw;
			CQY.H(element.H());
			// The parent element's kind must be accepted by CgY.crh; otherwise construction fails.
			if (!CgY.crh.k(element.H().B()))
			{
				throw new Cts(name, "Only results of a script can be cached, " + name + " cannot be a child of " + element.H().I() + ".", element);
			}
			CxY attributes = element.A.H();
			while (attributes.Jb())
			{
				ScriptAttribute attribute = (ScriptAttribute)attributes.Jo();
				string attrName = attribute.q();
				string attrValue = attribute.s();
				if (attrName.Equals("duration"))
				{
					try
					{
						cgz = Int32.Parse(attrValue);
					}
					catch (System.Exception)
					{
						throw new Cts(name, "Duration is specifed as number of minutes a feed may be cached before it is refreshed, '" + attrValue + "' does not represent minutes.", element);
					}
				}
				else if (attrName.Equals("file"))
				{
					fileExpr = new CfI(attrValue, element);
				}
				else if (attrName.Equals("key"))
				{
					keyExpr = new CfI(attrValue, element);
				}
				else if (attrName.Equals("update"))
				{
					updateExpr = new CfI(attrValue, element);
				}
				else if (attrName.Equals("priority"))
				{
					// Priority values are lowercased before checking, so the check ignores case
					// and stores the lowercase value.
					attrValue = attrValue.ToLower();
					// The value was lowercased, so the check is case-insensitive; the spelling
					// "notremoveable" is accepted as well as "notremovable".
					if (!attrValue.Equals("low") && !attrValue.Equals("belownormal") && !attrValue.Equals("normal") && !attrValue.Equals("abovenormal") && !attrValue.Equals("high") && !attrValue.Equals("notremoveable") && !attrValue.Equals("notremovable"))
					{
						throw new Cts(name, "Cache priority must be one of the following: Low, BelowNormal, Normal, AboveNormal, High, NotRemovable.", element);
					}
					priority = attrValue;
				}
				else if (attrName.Equals("dependency"))
				{
					dependencyExpr = new CfI(attrValue, element);
				}
				else if (attrName.StartsWith("recursedep"))
				{
					recurseExpr = new CfI(attrValue, element);
				}
				else if (attrName.Equals("format"))
				{
					attrValue = attrValue.ToLower();
					if (!attrValue.Equals("rss"))
					{
						throw new Cts(name, "Format must be one of the following: Rss.", element);
					}
					format = 0;
				}
				else if (attrName.Equals("table"))
				{
					table = attrValue;
				}
				else
				{
					throw new Cts(name, "Unknown attribute " + attrName + ".", element);
				}
			}
			// A file cache needs either a duration or a dependency list to decide freshness; a key
			// cache needs neither.
			if (cgz == -1 && dependencyExpr == null && fileExpr != null)
			{
				throw new Cts(this.Po(), "The 'duration' (in minutes) or dependency must be specified to use the file cache.", element);
			}
			if ((fileExpr == null) && (keyExpr == null))
			{
				throw new Cts(this.Po(), "Either a file or a key must be specified to cache contents.", element);
			}
		}

		/// <summary>
		/// Writes items to the cache file only when the cache was not served. Failures are ignored,
		/// and a key-only cache stores nothing here.
		/// </summary>
		public void V(ScriptRun context, CgM items)
		{
			if (!served && (cacheFile != null || cacheKey != null))
			{
				try
				{
					if (cacheFile != null)
					{
						CfO.Y(context, items, cacheFile);
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void PrepareKey(ScriptRun context)
		{
		}

		public void LS(ScriptRun context)
		{
			// Streaming mode is chosen only for sources ending in .rst or .aspx when the run has
			// an output stream.
			if ((sourceFile != null) && (sourceFile.EndsWith(".rst") || sourceFile.EndsWith(".aspx")) && (context.Al() != null))
			{
				j = false;
			}
			if (keyExpr != null)
			{
				// The key is prefixed with CBP.n() and "_" before the evaluated key expression.
				cacheKey = CBP.n() + "_" + keyExpr.T(context);
				PrepareKey(context);
			}
			else
			{
				string file = fileExpr.T(context);
				cacheFile = CBP.NN(context, file);
				FileService service = (FileService)context.yR("file.service");
				long[] modified = new long[1];
				if (IsCacheValid(context, modified, service))
				{
					bool accepted = AcceptCache(context, file, modified[0]);
					if (accepted)
					{
						if (j)
						{
							WriteCacheToBuffer(context, service);
						}
						else
						{
							CopyCacheToOutput(context, service);
						}
					}
					else
					{
						served = true;
					}
				}
				else if (!j)
				{
					try
					{
						CtI cacheStream = new CtI(cacheFile, context);
						Ctj writer = new Ctj(context.Al(), cacheStream, context);
						cacheWriter = writer;
						context.yI(writer);
					}
					catch (System.Exception e)
					{
						context.v.H("Could not open the cache file " + cacheFile + ".", e);
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the update expression evaluates to "true", when the cache file's
		/// modified time cannot be read, or when the script source is at least as new as the cache.
		/// Otherwise freshness comes from the dependencies if given, or else from the duration.
		/// modified[0] is an out-parameter for the caller.
		/// </summary>
		private bool IsCacheValid(ScriptRun context, long[] modified, FileService service)
		{
			if (updateExpr != null)
			{
				string update = updateExpr.T(context);
				if (Cxg.V(update, "true"))
				{
					return(false);
				}
			}
			try
			{
				modified[0] = service.LL(cacheFile);
			}
			catch (System.Exception)
			{
				return(false);
			}
			Cgh script = new Cgh(sourceFile);
			if (script.V() >= modified[0])
			{
				return(false);
			}
			if (dependencyExpr != null)
			{
				string dependencies = dependencyExpr.T(context);
				if (WK.hq(dependencies))
				{
					throw new ProviderException(Po(), "The dependency list should not be empty.");
				}
				bool recurse = (recurseExpr != null) && WK.hM(recurseExpr.T(context), false);
				return(!DependencyChanged(modified[0], dependencies, recurse, service));
			}
			else
			{
				// cgz minutes become cgz*60*1000 (cgz is long, so no int overflow). With cgz 5,
				// the limit is 300000: an age of 240000 is valid and 300000 is not. A modified
				// time later than CgD.q() also counts as stale.
				if (modified[0] > CgD.q() || (CgD.q() - modified[0] >= (cgz * 60 * 1000)))
				{
					return(false);
				}
			}
			return(true);
		}

		/// <summary>
		/// Splits the list on commas and returns true at the first entry newer than since. Every
		/// failure, including the unsupported-recursion error thrown inside the try, is rethrown as
		/// a ProviderException naming that entry.
		/// </summary>
		private bool DependencyChanged(long since, string list, bool recurse, FileService service)
		{
			CgM files = CBP.Nx(list, ",");
			int index = 0;
			while (index < files.p())
			{
				string file = (string)files.B(index);
				try
				{
					if (service is CWL)
					{
						if (PathChanged(since, file, recurse, (CWL)service))
						{
							return(true);
						}
					}
					else
					{
						if (recurse)
						{
							throw new ProviderException(Po(), "File service does not support Recurse Dependency mode. " + service.ToString());
						}
						if (service.LL(file) > since)
						{
							return(true);
						}
					}
				}
				catch (System.Exception e)
				{
					throw new ProviderException(Po(), "Could not check the last modified time for the dependency: " + file + ". The error was " + Cse.O(e));
				}
				index++;
			}
			return(false);
		}

		/// <summary>
		/// Checks the path's own time first. For a directory, it then checks each direct file entry
		/// and descends into subdirectories only when recurse is true; without recurse, a
		/// subdirectory's own time is not checked.
		/// </summary>
		private bool PathChanged(long since, string path, bool recurse, CWL service)
		{
			if (service.LL(path) > since)
			{
				return(true);
			}
			if (WK.hR(service.Xy(path, ""), "dir"))
			{
				CBM[] entries;
				entries = service.ey(path, "*", "");
				int index = 0;
				while (entries != null && index < entries.Length)
				{
					string entry = entries[index].q;
					if (WK.hR(service.Xy(entry, ""), "dir"))
					{
						if (recurse && PathChanged(since, entry, recurse, service))
						{
							return(true);
						}
					}
					else
					{
						if (service.LL(entry) > since)
						{
							return(true);
						}
					}
					index++;
				}
			}
			return(false);
		}

		private void CopyCacheToOutput(ScriptRun context, FileService service)
		{
			Ctx input = null;
			try
			{
				// Copies in 204800-byte chunks. Any failure is swallowed and leaves served false,
				// and the input is closed in every case.
				byte[] buffer = new byte[4096 * 50];
				input = (Ctx)service.yZ(cacheFile, "r", false);
				int read;
				while ((read = input.I(buffer)) != -1)
				{
					context.Al().n(buffer, 0, read);
				}
				served = true;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				if (input != null)
				{
					try
					{
						input.Pb();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Reads the whole cache file into memory and hands it to a CBz through CfK.O. GetBuffer
		/// with Length avoids copying but passes only the written bytes. An empty file adds nothing
		/// yet still marks the cache served.
		/// </summary>
		private void WriteCacheToBuffer(ScriptRun context, FileService service)
		{
			Ctx input = null;
			CBz output = new CBz(context);
			try
			{
				byte[] buffer = new byte[4096 * 50];
				input = (Ctx)service.yZ(cacheFile, "r", false);
				int read;
				MemoryStream collected = new MemoryStream();
				while ((read = input.I(buffer)) != -1)
				{
					collected.Write(buffer, 0, read);
				}
				if (collected.Length > 0)
				{
					output.x(CfK.O(collected.GetBuffer(), 0, (int)collected.Length));
				}
				served = true;
			}
			catch (System.Exception)
			{
			}
			finally
			{
				if (input != null)
				{
					try
					{
						input.Pb();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		private bool AcceptCache(ScriptRun context, string file, long modified)
		{
			bool accepted = true;
			return(accepted);
		}

		public bool T()
		{
			bool result = served;
			return(result);
		}

		/// <summary>
		/// The captured cache file is committed only when the body finished without an error;
		/// otherwise the partial capture is never written. Commit failures are logged, not thrown.
		/// </summary>
		public void D(ScriptRun context, System.Exception error)
		{
			try
			{
				if (cacheWriter != null && error == null)
				{
					cacheWriter.M();
				}
			}
			catch (System.Exception e)
			{
				context.v.H("Could not write to the cache.", e);
			}
		}

		public string Po()
		{
			string result = name;
			return(result);
		}

		/// <summary>
		/// A CBg compiler always throws here; any other compiler just gets the element name through
		/// D.
		/// </summary>
		public void Ld(CBQ compiler)
		{
			if ((compiler is CBg))
			{
				CompileRoot((CBg)compiler);
			}
			else
			{
				compiler.D(Po());
			}
		}

		private void CompileRoot(CBg compiler)
		{
			throw new ProviderException(Po(), "MIRORELCacheKeyWord only should be compiled via MIRORELRootKeyWord.");
		}
		
		public string s(CBQ compiler)
		{
			if ((compiler is CBg))
			{
				return(Generate((CBg)compiler));
			}
			compiler.D(Po());
			return(null);
		}

		/// <summary>
		/// Passes every parsed setting to the compiler's code template, together with the literal
		/// text "getFileBeingParsed()".
		/// </summary>
		private string Generate(CBg compiler)
		{
			if (element != null)
				compiler.H(element).g();
			string code = compiler.B("MIRORELCacheKeyWord", Po(), cgz, fileExpr, keyExpr, priority, dependencyExpr, recurseExpr, format, table, updateExpr, "getFileBeingParsed()");
			compiler.x();
			return(code);
		}

		public void f(string file)
		{
			sourceFile = file;
		}
	}
	
	/// <summary>
	/// Wraps each item in a CUh with s(true) and passes it to the handler; with no handler, items
	/// are dropped.
	/// </summary>
	sealed class Cte : RKj
	{
		hD handler = null;

		public Cte(hD target)
		{
			handler = target;
		}

		public void eh(ScriptRun context, CfB item)
		{
			if (handler != null)
			{
				CUh entry = new CUh(item);
				entry.s(true);
				handler.Gh(entry);
			}
		}
	}
}
