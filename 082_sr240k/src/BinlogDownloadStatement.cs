using System;
using System.Collections.Generic;
using System.IO;

using EvdeFen.Sql;

namespace sr240k
    {
	/// <summary>
	/// Represents a statement that downloads a Binlog file from the server.
	/// </summary>	
	internal class BinlogDownloadStatement : MariaDBResultSet
	{
		static EvdeFen.Sql.SpParameterInfo[] parameterInfos;

		/// <summary>
		/// The session used to decode error packets.
		/// </summary>
		private SessionState session;

		/// <summary>
		/// The current channel reader.
		/// </summary>
		private MariaDBPacketReader channelReader;

		/// <summary>
		/// The Binlog file name.
		/// </summary>
		private string binlogFileName;

		/// <summary>
		/// The full path of the Binlog file.
		/// </summary>
		private string binlogFilePath;

		/// <summary>
		/// Indicates whether all data of binlog has been downloaded.
		/// </summary>
		private bool downloaded;

		/// <summary>
		/// Initializes a new instance of the BinlogDownloadStatement type.
		/// </summary>
		public BinlogDownloadStatement(MariaDBStatement statement, MariaDBProtocolConnection connection, OtW<RoutineParameter> parameters)
			: base(statement, connection)
		{
	
            // Get the download folder and the file name.
			string downloadFolder = null;
			// Only the download_folder and binlog_filename parameters are read; any other
			// parameter is ignored, and a repeated name keeps the last value seen.
			qIP<RoutineParameter> enumerator = parameters.O();
			try
			{
				while (enumerator.MoveNext())
				{
					RoutineParameter parameter = enumerator.Current;
					if (Wr.Ol(parameter.J(), "download_folder"))
					{
                    downloadFolder = parameter.G();
          }
					else if (Wr.Ol(parameter.J(), "binlog_filename"))
					{
                    binlogFileName = parameter.G();
          }
			}
			}
			finally
			{
				// The enumerator is disposed even when reading a parameter value throws.
				if (enumerator != null)
				enumerator.Dispose();
				}

			// If either part is missing the combined path may be null, and then the folder check
			// below is skipped.
			binlogFilePath = Wr.J(downloadFolder, binlogFileName);
			// The file name is rejected when the combined path resolves outside the download
			// folder, for example through ".." segments or a rooted name.
			if (binlogFilePath != null && !IsInsideFolder(downloadFolder, binlogFilePath))
				throw new YS("BinLog", Wr.UE("Invalid Binlog file name: {0}.", binlogFileName));
			}

		private static bool IsInsideFolder(string folder, string path)
		{
			// An empty or null folder is checked against the current working directory.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			// A trailing separator is appended so that a folder such as "logs" does not also match
			// a sibling such as "logs2".
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			// The comparison ignores case, so paths that differ only in letter case count as
			// inside the folder.
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}
		
		/// <summary>
		/// Get the parameters of stored procedure SYS_COM_BINLOG_DUMP.
		/// </summary>
		/// <returns></returns>
		public static SpParameterInfo[] t()
			{
			// The array is built on first use and then reused for every later call.
			if (parameterInfos == null)
				{
					string StoredProcedureName = "SYS_COM_BINLOG_DUMP";
					string name_point = "binlog.";
              
					parameterInfos = new SpParameterInfo[]
						{
						new SpParameterInfo(0, name_point + "server_id", (string) null, (string) null, StoredProcedureName, "server_id", 1, 11, 10, 0, 0, false, true, "INTEGER", (string) null, (System.Collections.Generic.IList<string>)null),
new SpParameterInfo(1, name_point + "binlog_filename", (string) null, (string) null, StoredProcedureName, "binlog_filename", 1, 16, 128, 128, 0, false, true, "VARCHAR", (string) null, (System.Collections.Generic.IList<string>)null),
new SpParameterInfo(2, name_point + "binlog_pos", (string) null, (string) null, StoredProcedureName, "binlog_pos", 1, 11, 10, 0, 0, false, true, "INTEGER", (string) null, (System.Collections.Generic.IList<string>)null),
new SpParameterInfo(3, name_point + "download_folder", (string) null, (string) null, StoredProcedureName, "download_folder", 1, 16, 128, 128, 0, false, true, "VARCHAR", (string) null, (System.Collections.Generic.IList<string>)null)
					};
			}

			return parameterInfos;
		}

		/// <summary>
		/// Sets the session and the channel reader used for the download.
		/// </summary>
		public override void gg(SessionState session, MariaDBPacketReader channelReader)
		{
			this.session = session;
			this.channelReader = channelReader;
		}
		/// <summary>
		/// Downloads the Binlog file into the download folder.
		/// </summary>
		public override int sX()
			{
			// Each instance downloads at most once; later calls, or calls made before gg supplies
			// a reader, return -1 without reading.
			if (channelReader == null || downloaded)
				return -1;

			byte[] packet = channelReader.Y(true);
			int header = ClientPackets.J(packet, 0);

			// Only a first packet whose header is 0 starts the download; 255 is decoded as a
			// server error, and any other value is reported with the packet content.
			if (header != 0)
				{
					if (header == 255)
					{
						VPc error;
						try
						{
							error = ServerPackets.O(new VSP(packet), this.session.R(), this.session.ql());
						}
						catch (VPI e)
						{
							// A failure while decoding the error packet is reported in place of
							// the server error.
							throw new YS("BinLog", VPK.C(e));
						}

						throw new YS("BinLog", error.n());
					}
				else
					{
					throw new YS("BinLog", Wr.UE("Unknown packet header, content: {0}.", Wr.rZ(packet)));
					}
				}
				
			ByteFileWriter file = null;
			int extraPacketCount = 0;
			int extraPacketSize = 0;

			try
				{
					file = new ByteFileWriter(binlogFilePath);
					// The fixed file header is written before any event data.
					file.kN(BinlogFileHeader);

					while ((packet = channelReader.Y(true)) != null)
					{
						// Every packet is passed to w before its type is checked.
						channelReader.w(packet);
						if (ClientPackets.J(packet, 0) == 0)
						{
							// The first 5 bytes of each data packet are skipped, so a 100-byte
							// packet writes 95 bytes to the file.
							file.O(packet, 5, packet.Length - 5);
							// After a packet with 4 at offset 9, the remaining packets are only
							// counted and sized, never written, and the download stops.
							if (packet[9] == 4)
							{
								while ((packet = channelReader.Y(false)) != null)
								{
									extraPacketCount += 1;
									extraPacketSize += packet.Length;
								}

								break;
							}
						}else if (ClientPackets.J(packet, 0) == 254)
						{
							// A packet with header 254 ends the download normally.
							break;
						}else
						{
							throw new YS("BinLog", Wr.UE("Unknown packet type, content: {0}.", Wr.rZ(packet)));
						}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including the packet errors raised inside the loop, is wrapped with
				// the file name and the original exception.
				throw new YS("BinLog", Wr.UU("Failed to download the Binlog file, file name: {0}, error: {1}.", this.binlogFileName, Wr.dr(ex)), ex);
			}
			finally
			{
				// This block also runs when the download fails, so the success message is logged
				// on failure as well.
				if (this.A.FJ().GetLogger() != null)
					{
						this.A.FJ().GetLogger().Log(1, "[SYS_COM_BINLOG_DUMP]", "Download succeeded, file: " + binlogFileName);
				
						if (extraPacketCount > 0){this.A.FJ().GetLogger().Log(1, "[SYS_COM_BINLOG_DUMP]", "There are some other packets after the ROTATE event, packet count: " + extraPacketCount + ", total size: " + extraPacketSize);}
					}

				// The file is released even when writing fails.
				if (file != null)
				file.XN();
				}

			// Only a completed download is marked done; after an exception this flag stays false.
			downloaded = true;
			return -1;
		}

		/// <summary>
		/// Moves the cursor down one row from its current position.
		/// </summary>
		public override bool Next()
			{
			bool flag = false;
			return flag;
		}
		/// <summary>
		/// Moves the cursor to the given row number in this DataReader object.
		/// </summary>
		/// <param name="row"></param>
		public override bool Absolute(int row)
			{
			bool flag = false;
			return flag;
		}
		/// <summary>
		/// Releases the resources associated with this statement.
		/// </summary>
		public override void Close()
			{
			base.Close();
		}

		/// <summary>
		/// Returns the column metadata, which is empty for this statement.
		/// </summary>
		/// <returns></returns>
		public override EvdeFen.Sql.ColumnInfo[] GetMetadata()
			{
			EvdeFen.Sql.ColumnInfo[] metaInfoArray = new EvdeFen.Sql.MetaInfo[0];
			return metaInfoArray;
		}
		/// <summary>
		/// Gets the value of the column at ordinal (0 based)
		/// </summary>
		public override object GetValue(int column)
			{
			object obj = null;
			return obj;
		}
		/// <summary>
		/// Returns the column value of an array type column
		/// </summary>
		public override object GetValue(int column, int index)
			{
			object obj = null;
			return obj;
		}
		/// <summary>
		/// Returns the number of columns, which is zero for this statement.
		/// </summary>
		/// <returns></returns>
		public override int GetColumnCount()
			{
			int num = 0;
			return num;
		}
		/// <summary>
		/// Returns the rows affected by the statement execution.
		/// </summary>
		public override int GetRowsAffected()
			{
			int num = 0;
			return num;
		}
		/// <summary>
		/// Add an NextPageWatcher for a NextPage Command.
		/// </summary>
		/// <param name="pageWatcher"></param>
		public override void AddNextPageWatcher(INextPageWatcher pageWatcher)
		{
		}

		private static byte[] BinlogFileHeader = new byte[] 
		{
		    254, 98, 105, 110
	    };
    }
	}
