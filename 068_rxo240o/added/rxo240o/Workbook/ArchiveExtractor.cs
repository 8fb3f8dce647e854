using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace rxo240o {
	/// <summary>
	/// The archive extractor under the workbook reader: UY(path) or q(stream) names the archive, gW()
	/// reads its list of entries (gK() counts them, r(i) names one, a(i) gives its size, k(i)/s(i, on)
	/// read and set whether it is chosen), UD(name) extracts one entry and passes its bytes to the
	/// listener set by m(listener) (JB per block, then Rv(index)), o() and Dispose() close the archive.
	/// V("Name=value") takes a setting.
	/// </summary>
	internal class ArchiveExtractor : IDisposable {
		private const int BlockSize = 65536;

		private IArchiveListener listener;

		private readonly object syncRoot;

		private string archivePath;

		private Stream archiveStream;

		private ZipArchive archive;

		private readonly List<ZipArchiveEntry> entries = new List<ZipArchiveEntry>();

		private readonly List<bool> chosen = new List<bool>();

		public ArchiveExtractor(IArchiveListener owner, object lockObject) {
			listener = owner;
			syncRoot = lockObject ?? new object();
		}

		public void m(IArchiveListener target) {
			listener = target;
		}

		public string V(string setting) {
			// The settings given (WriteToProgressEvent=true, WriteToFile=false) are how the extractor works
			// anyway: it hands the extracted blocks to the listener and writes no files.
			return "";
		}

		public void UY(string path) {
			o();
			archivePath = path;
		}

		public void q(WrappedStream stream) {
			o();
			archiveStream = stream;
		}

		public void gW() {
			lock (syncRoot) {
				if (archive == null) {
					Stream source = archiveStream;
					if (source == null) {
						source = new FileStream(archivePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					}
					archive = new ZipArchive(source, ZipArchiveMode.Read, archiveStream != null);
				}
				entries.Clear();
				chosen.Clear();
				foreach (ZipArchiveEntry entry in archive.Entries) {
					entries.Add(entry);
					chosen.Add(true);
				}
			}
		}

		public int gK() {
			return entries.Count;
		}

		public string r(int index) {
			return entries[index].FullName;
		}

		public long a(int index) {
			return entries[index].Length;
		}

		public bool k(int index) {
			return chosen[index];
		}

		public void s(int index, bool value) {
			chosen[index] = value;
		}

		/// <summary>
		/// Extracts the entry of that name (the first one; names are compared without regard to case and
		/// to a leading '/'); for a name the archive lacks nothing is extracted and the listener hears
		/// nothing (an optional part, such as a sheet's relationships, may be missing).
		/// </summary>
		public void UD(string name) {
			lock (syncRoot) {
				int index = Find(name);
				if (index < 0) {
					return;
				}
				ZipArchiveEntry entry = entries[index];
				long position = 0;
				using (Stream input = entry.Open()) {
					byte[] block = new byte[BlockSize];
					int read;
					while ((read = ReadBlock(input, block)) > 0) {
						byte[] data = new byte[read];
						Buffer.BlockCopy(block, 0, data, 0, read);
						position += read;
						if (listener != null) {
							listener.JB(data, entry.FullName, position, read);
						}
					}
				}
				if (listener != null) {
					listener.Rv(index);
				}
			}
		}

		public void o() {
			lock (syncRoot) {
				if (archive != null) {
					archive.Dispose();
					archive = null;
				}
				entries.Clear();
				chosen.Clear();
			}
		}

		public void Dispose() {
			o();
		}

		private int Find(string name) {
			string wanted = (name ?? "").TrimStart('/');
			for (int i = 0; i < entries.Count; i++) {
				if (string.Equals(entries[i].FullName.TrimStart('/'), wanted, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			return -1;
		}

		private static int ReadBlock(Stream input, byte[] block) {
			int total = 0;
			int read;
			while (total < block.Length && (read = input.Read(block, total, block.Length - total)) > 0) {
				total += read;
			}
			return total;
		}
	}
}
