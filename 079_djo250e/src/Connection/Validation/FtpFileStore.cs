/*
 * Exposes an FTP server as an IFileSystem over one FtpConnection built from the same settings.
 * Paths from RemoteEntry are made absolute or resolved against the value the connection returns
 * from ND(). Directories are created by first probing upward for the deepest part that already
 * exists, which uses directory listings. The probe puts connection values back in a finally block,
 * so it leaves no changed state behind.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Resources;

namespace Connection.Validation
{
	internal sealed class FtpFileStore : FileSystemBase, IFileSystem
	{
		private readonly FtpConnection connection;

		private readonly SettingsBag settings;

		private readonly TransferMonitor monitor;

		internal FtpFileStore(SettingsBag settings, TransferMonitor monitor)
		{
			this.settings = settings;
			this.monitor = monitor;
			this.connection = new FtpConnection(settings);
		}

		public void ReadFile(RemoteEntry path)
		{
			FtpHelper.y((FtpHelper.IFtpHostContext)this.connection, this.monitor, path);
		}

		public RemoteEntryList GetDirectoryListing(RemoteEntry path)
		{
			return this.ListDirectory(path, false);
		}

		/// <summary>
		/// With peekSafe false, a failure whose text contains any IgnoredErrors entry yields the
		/// initial empty list, so a missing directory lists as empty. With peekSafe true, every
		/// failure is rethrown.
		/// </summary>
		private RemoteEntryList ListDirectory(RemoteEntry path, bool peekSafe)
		{
			RemoteEntryList dirList = ResultFactory.i(this.settings);
			try
			{
				dirList = FtpHelper.w(this.connection, this.settings, this.monitor, path.N());
			}
			catch (Exception e)
			{
				TextUtil.rp(e);
				if (peekSafe)
				{
					throw ErrorWrapper.P(e);
				}
				string text = TextUtil.rY(e);
				foreach (string text2 in IgnoredErrors)
				{
					if (!text.Contains(text2))
					{
						continue;
					}
					return dirList;
				}
				throw ErrorWrapper.P(e);
			}
			return dirList;
		}

		public void Close()
		{
			if (this.monitor != null)
			{
				this.monitor.B();
			}
			try
			{
				this.connection.rU();
			}
			catch (FtpCommandException ex)
			{
				TextUtil.rt(ex);
			}
		}

		/// <summary>
		/// Two independent calls are tried, and each failure is passed to ResultFactory.M. The
		/// result is true if at least one call completed without throwing.
		/// </summary>
		public bool DeleteFile(RemoteEntry path)
		{
			string name = this.GetAbsolutePath(path);
			bool result = false;
			try
			{
				this.connection.ND(name);
				result = true;
			}
			catch (Exception e)
			{
				TextUtil.rp(e);
				ResultFactory.M(this.settings.vp(), e);
			}
			bool result2 = false;
			try
			{
				this.connection.Nf(name);
				result2 = true;
			}
			catch (Exception e)
			{
				TextUtil.rp(e);
				ResultFactory.M(this.settings.vp(), e);
			}
			return ((!result) ? false : true) || ((!result2) ? false : true);
		}

		/// <summary>
		/// Always throws; this store offers no move.
		/// </summary>
		public void MoveFile(RemoteEntry path, RemoteEntry destination)
		{
			throw ErrorFactory.M();
		}

		/// <summary>
		/// Always throws; this store offers no copy.
		/// </summary>
		public void CopyFile(RemoteEntry path, RemoteEntry destination)
		{
			throw ErrorFactory.a();
		}

		public void WriteFile(RemoteEntry path, StreamHandle content)
		{
			try
			{
				string relativeName = path.N();
				// The parent part is the name up to its last "/", so "a/b/f.txt" needs "a/b" to
				// exist before the upload starts.
				this.CreateDirectories(StringSlicer.v(relativeName, 0, relativeName.LastIndexOf("/")));
				this.connection.jm(this.GetAbsolutePath(path));
				this.connection.ReadStream(content);
				this.connection.rh();
			}
			catch (Exception e)
			{
				TextUtil.rp(e);
				ResultFactory.M(this.settings.vp(), e);
				throw ErrorWrapper.P(e);
			}
		}

		public void Dispose2()
		{
			if (this.monitor != null)
			{
				this.monitor.P();
			}
			try
			{
				this.connection.Dispose();
			}
			catch (FtpCommandException ex)
			{
				TextUtil.rt(ex);
			}
		}

		/// <summary>
		/// "a/b" becomes "/a/b". Empty text and text that already starts with "/" are returned
		/// unchanged.
		/// </summary>
		private string GetAbsolutePath(RemoteEntry path)
		{
			string text = path.N();
			if (!TextUtil.jY(text) && !text.StartsWith("/"))
			{
				text = "/" + text;
			}
			return text;
		}

		/// <summary>
		/// A relative path is joined to the connection's ND() value, with "/" used when that value
		/// is empty. Slashes are added at the front and back as needed, so base "home/u" and "f"
		/// give "/home/u/f".
		/// </summary>
		private string ResolvePath(string path)
		{
			string text;
			if (path.StartsWith("/"))
			{
				text = path;
			}
			else
			{
				text = this.connection.ND();
				text = ((!TextUtil.jY(text)) ? text : "/");
				text = ((!text.StartsWith("/")) ? "/" : "") + text + (text.EndsWith("/") ? "" : "/");
				text += path;
			}
			return text;
		}

		/// <summary>
		/// Lists the parent of the resolved path and compares each entry name with the last segment
		/// using TextUtil.au. A path ending in "/" has an empty last segment and counts as existing
		/// once the parent listing succeeds. Protocol and command errors leave the result false.
		/// </summary>
		private bool Exists(string path)
		{
			string text = this.connection.ND();
			string text2 = this.connection.hi();
			bool result = false;
			try
			{
				path = this.ResolvePath(path);
				int num = path.LastIndexOf("/");
				RemoteEntry parent = new RemoteEntry(this.settings.O(), StringSlicer.v(path, 0, num));
				this.connection.jm("");
				RemoteEntryList dirList = this.ListDirectory(parent, true);
				string text3 = StringSlicer.i(path, num + 1);
				if (TextUtil.jY(text3))
				{
					result = true;
				}
				else
				{
					using (ItemEnumerator<RemoteEntry> enumerator = dirList.k())
					{
						while (enumerator.MoveNext())
						{
							string name = enumerator.Current.F();
							if (!TextUtil.au(name, text3))
							{
								continue;
							}
							result = true;
							break;
						}
					}
				}
			}
			catch (ProtocolException)
			{
			}
			catch (FtpCommandException ex)
			{
				TextUtil.rt(ex);
			}
			finally
			{
				// Passes the two values saved before the probe back to the connection, using "/"
				// and "" in place of empty values.
				this.connection.jp((!TextUtil.jY(text)) ? text : "/");
				this.connection.jm((!TextUtil.jY(text2)) ? text2 : "");
			}
			return result;
		}

		/// <summary>
		/// The folder is normalized to "/x/y/" form before the existing prefix is found. Segments
		/// after that prefix go to connection.Nt one at a time, parent first, through a builder
		/// seeded with the prefix.
		/// </summary>
		private void CreateDirectories(string path)
		{
			path = this.ResolvePath(path);
			string folder = (path.StartsWith("/") ? "" : "/") + path + (path.EndsWith("/") ? "" : "/");
			string text = this.FindExistingParent(folder);
			if (!TextUtil.jY(text))
			{
				folder = TextUtil.Ez(folder, text, "");
				if (TextUtil.jY(folder))
				{
					return;
				}
			}
			string[] array = TextUtil.Ea(folder, true, "/");
			PathBuilder pathBuilder = new PathBuilder(text);
			foreach (string value in array)
			{
				string name = pathBuilder.mE("/").mE(value).ToString();
				this.connection.Nt(name);
			}
		}

		/// <summary>
		/// Starts with the whole path and cuts it at its last "/" after each failed Exists check.
		/// An empty remainder is probed as "/". The method returns "" when no slash is left to cut
		/// at.
		/// </summary>
		private string FindExistingParent(string path)
		{
			int length = path.Length;
			while (true)
			{
				path = StringSlicer.v(path, 0, length);
				if (this.Exists(TextUtil.jY(path) ? "/" : path))
				{
					break;
				}
				if ((length = path.LastIndexOf("/")) == -1)
				{
					return "";
				}
			}
			return path;
		}

		/// <summary>
		/// Substrings matched against error text in ListDirectory.
		/// </summary>
		private static string[] IgnoredErrors = new string[3] { "Failed to change directory", "directory not found", "No such file or directory" };
	}
}
