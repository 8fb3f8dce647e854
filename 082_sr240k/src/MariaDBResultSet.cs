using System;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using EvdeFen.Sql;

namespace sr240k
{
	// Token: 0x02000063 RID: 99
	internal class MariaDBResultSet : IResultSet, IMultipleResultSet, ZJ, OAS
	{
		// Token: 0x0600104E RID: 4174 RVA: 0x0005E6A5 File Offset: 0x0005C8A5
		public MariaDBResultSet(MariaDBStatement helper, MariaDBProtocolConnection command)
		{
			// Protocol state is reset before any field is used. The connection and packet handler
			// stay null until gg is called again with real ones.
			this.gg(null, null);
			this.helper = helper;
			this.A = command;
			if (this.A != null)
			{
				this.valueConverter = this.A.K();
				this.textConverter = this.A.b();
			}
			else
			{
				this.valueConverter = null;
				this.textConverter = null;
			}
			this.followsOkPacket = false;
			this.dff = false;
			this.dateMode = false;
			this.dateStrict = false;
			// A null command gets the default type info and no timezone property.
			if (this.A != null && this.A.FJ() is rr)
			{
				this.typeInfo = ((rr)this.A.FJ()).OE();
			}
			else
			{
				this.typeInfo = new NumericTypeSizes(null);
			}
			string connectionProperty = (this.A != null) ? this.A.FJ().GetConnectionProperty("ServerTimezone") : null;
			// The ServerTimezone value LOCAL enables local-time handling in the datetime readers.
			if (connectionProperty != null && Wr.Ol(connectionProperty, "LOCAL"))
			{
				this.localTimezone = true;
			}
		}

		// Token: 0x0600104F RID: 4175 RVA: 0x0005E793 File Offset: 0x0005C993
		public bool Previous()
		{
			throw new YS("MySqlResult", "Moving previous is not supported by current cursor.");
		}

		// Token: 0x06001050 RID: 4176 RVA: 0x0005E7A0 File Offset: 0x0005C9A0
		public virtual bool Next()
		{
			bool result;
			if (this.metadata == null)
			{
				this.GetMetadata();
			}
			// Past the EOF packet, or when not in the row state, no packet is read. Only the
			// buffer still held for the last row is handed back to the packet handler.
			if (this.dff || this.state != 3)
			{
				if (this.F != null && this.F.l != null)
				{
					this.packetHandler.w(this.F.l);
				}
				result = false;
			}
			else
			{
				int num = this.columns.Length;
				if (num > 0)
				{
					// The previous row's buffer is returned to the handler before the next packet
					// is read. Values read earlier become invalid after this point.
					if (this.F.l != null)
					{
						this.packetHandler.w(this.F.l);
					}
					this.F.l = null;
					byte[] array = this.packetHandler.Y(true);
					int packetLength = (array == null) ? 0 : ServerPackets.R(array);
					try
					{
						int num2 = ClientPackets.J(array, packetLength);
						// A 254 lead byte is EOF. Its status bit 8 records whether more results
						// follow.
						if (num2 == 254)
						{
							VPt eof = new VPt();
							ClientPackets.x(array, -1, eof);
							this.dfh = eof.S(8);
							this.dff = true;
							result = false;
						}
						else if (num2 == 0 && this.sk())
						{
							result = this.Ic(array);
						}
						else if (num2 == 255)
						{
							VPc error = ServerPackets.O(new VSP(array), this.y.R(), this.y.ql());
							// Error 1053 raises its own exception type, separate from other server
							// errors.
							if (error.t() == 1053)
							{
								throw new ServerShutdownException("QueryResult", error.d());
							}
							throw new YS("QueryResult", error.n());
						}
						else
						{
							this.SetRow(array);
							if (this.binaryRows)
							{
								ServerPackets.w(this.F, array, num, this.metadata);
							}
							else
							{
								ServerPackets.Y(this.F, array, num);
							}
							result = (this.F.l != null);
						}
					}
					catch (VPI ex)
					{
						qZV message = new qZV();
						message.d(VPM.f("Invalid row packet.", new object[0]));
						message.t(qnL.O(ex));
						throw new YS("QueryResult", message.C());
					}
				}
				else
				{
					result = (this.F.l != null);
				}
			}
			return result;
		}

		// Token: 0x06001051 RID: 4177 RVA: 0x0005E7B8 File Offset: 0x0005C9B8
		public void w(bool flag)
		{
			this.binaryRows = flag;
		}

		// Token: 0x06001052 RID: 4178 RVA: 0x000030EC File Offset: 0x000012EC
		protected internal virtual bool sk()
		{
			return false;
		}

		// Token: 0x06001053 RID: 4179 RVA: 0x000030EC File Offset: 0x000012EC
		protected internal virtual bool Ic(byte[] packet)
		{
			return false;
		}

		// Token: 0x06001054 RID: 4180 RVA: 0x0005E7BD File Offset: 0x0005C9BD
		public virtual bool Absolute(int rowNumber)
		{
			throw new YS("MySqlResult", "Moving absolute is not supported by current cursor.");
		}

		// Token: 0x06001055 RID: 4181 RVA: 0x0005E7CC File Offset: 0x0005C9CC
		public virtual void Close()
		{
			this.S();
			// The command's flag is cleared when more results are pending or A.FK() is false.
			if (this.dfh || !this.A.FK())
			{
				this.A.d(false);
			}
			if (this.A.Fb() && this.A.ss() && this.A.FK())
			{
				this.A.J();
			}
		}

		// Token: 0x06001056 RID: 4182 RVA: 0x0005E83A File Offset: 0x0005CA3A
		protected internal void S()
		{
			try
			{
				// Remaining rows are drained so the next packet on the wire is the start of the
				// next result. Read errors are ignored on purpose so Reset always runs.
				while (this.Next())
				{
				}
			}
			catch (Exception)
			{
			}
			this.Reset();
		}

		// Token: 0x06001057 RID: 4183 RVA: 0x0005E86C File Offset: 0x0005CA6C
		public void M()
		{
			// Drains this result and every result that follows, until the server stops flagging
			// more results.
			do
			{
				this.S();
			}
			while (this.dfh && this.sX() == 0);
			if (this.A.Fb() && this.A.ss() && this.A.FK())
			{
				this.A.J();
			}
		}

		// Token: 0x06001058 RID: 4184 RVA: 0x0005E8D8 File Offset: 0x0005CAD8
		public virtual ColumnInfo[] GetMetadata()
		{
			if (this.metadata == null)
			{
				int columnCount = this.GetColumnCount();
				// Readers are built once per result, in step with the metadata. Next() calls this
				// before any row is read.
				if (columnCount > 0)
				{
					this.metadata = new MetaInfo[columnCount];
					this.readers = new IColumnValue[columnCount];
					CaseInsensitiveValues CaseInsensitiveValues = new CaseInsensitiveValues();
					for (int i = 0; i < columnCount; i++)
					{
						ColumnDefinition column = this.columns[i];
						MetaInfo metaInfo = this.CreateMetaInfo(CaseInsensitiveValues, i, column);
						this.metadata[i] = metaInfo;
						ServerCharacterSet connectedCharset = this.y.J((int)column.l, column.i);
						this.readers[i] = this.CreateReader(metaInfo, connectedCharset);
					}
				}
			}
			return this.metadata;
		}

		// Token: 0x06001059 RID: 4185 RVA: 0x0005E960 File Offset: 0x0005CB60
		private IColumnValue CreateReader(MetaInfo metaInfo, ServerCharacterSet connectedCharset)
		{
			bool isUnsigned = Wr.Ol("true", metaInfo.GetExtraInfo("IsUnsigned"));
			int dataType = metaInfo.GetDataType();
			IColumnValue result;
			if (dataType == 14)
			{
				IColumnValue reader = new SByteColumnValue(connectedCharset.i(), metaInfo, this.valueConverter);
				((SByteColumnValue)reader).S(this.binaryRows);
				result = reader;
			}
			else if (dataType == 18)
			{
				IColumnValue reader = new Int16ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter);
				((Int16ColumnValue)reader).e(this.binaryRows);
				result = reader;
			}
			else if (dataType == 19)
			{
				IColumnValue reader = new Int32ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, isUnsigned);
				((Int32ColumnValue)reader).C(this.binaryRows);
				result = reader;
			}
			else if (dataType == 20)
			{
				IColumnValue reader = new Int64ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, isUnsigned);
				((Int64ColumnValue)reader).t(this.binaryRows);
				result = reader;
			}
			else if (dataType == 2)
			{
				if (isUnsigned)
				{
					IColumnValue reader = new Int32ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, true);
					((Int32ColumnValue)reader).C(this.binaryRows);
					result = reader;
				}
				else
				{
					IColumnValue reader = new SByteColumnValue(connectedCharset.i(), metaInfo, this.valueConverter);
					((SByteColumnValue)reader).S(this.binaryRows);
					result = reader;
				}
			}
			else if (dataType == 10)
			{
				if (isUnsigned)
				{
					IColumnValue reader = new Int32ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, true);
					((Int32ColumnValue)reader).C(this.binaryRows);
					result = reader;
				}
				else
				{
					IColumnValue reader = new Int16ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter);
					((Int16ColumnValue)reader).e(this.binaryRows);
					result = reader;
				}
			}
			else if (dataType == 11)
			{
				if (isUnsigned)
				{
					IColumnValue reader = new Int64ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, true);
					((Int64ColumnValue)reader).t(this.binaryRows);
					result = reader;
				}
				else
				{
					IColumnValue reader = new Int32ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, false);
					((Int32ColumnValue)reader).C(this.binaryRows);
					result = reader;
				}
			}
			else if (dataType == 12)
			{
				// Code 12 columns whose system type is BIT get the BinaryColumnValue reader rather than a
				// numeric one.
				if (Wr.Ol("BIT", metaInfo.GetExtraInfo("SystemDataType")))
				{
					result = new BinaryColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
				}
				else if (isUnsigned)
				{
					result = new TextColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
				}
				else
				{
					IColumnValue reader = new Int64ColumnValue(connectedCharset.i(), metaInfo, this.valueConverter, false);
					((Int64ColumnValue)reader).t(this.binaryRows);
					result = reader;
				}
			}
			else if (dataType == 7)
			{
				result = new TextColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
			}
			else if (dataType == 8)
			{
				IColumnValue reader = new StringColumnValue(connectedCharset.C(), metaInfo, this.valueConverter, this.textConverter);
				((StringColumnValue)reader).x(this.binaryRows);
				result = reader;
			}
			else if (dataType == 15)
			{
				IColumnValue reader = new VbZ(connectedCharset.C(), metaInfo, this.valueConverter, this.textConverter);
				((VbZ)reader).H(this.binaryRows);
				result = reader;
			}
			else if (dataType == 5)
			{
				IColumnValue reader = new DateColumnValue(connectedCharset.C(), metaInfo, this.valueConverter, this.dateMode, this.dateStrict);
				((DateColumnValue)reader).x(this.binaryRows);
				result = reader;
			}
			else if (dataType == 6)
			{
				IColumnValue reader = new DateTimeColumnValue(connectedCharset.C(), metaInfo, this.valueConverter, this.dateTimeMode, this.dateMode, this.localTimezone, this.dateStrict, this.y.t());
				((DateTimeColumnValue)reader).i(this.binaryRows);
				result = reader;
			}
			else if (dataType == 17)
			{
				IColumnValue reader = new TimeColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
				((TimeColumnValue)reader).x(this.binaryRows);
				result = reader;
			}
			else if (dataType == 1)
			{
				result = new BinaryColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
			}
			else if (Wr.Ol(16.ToString(), metaInfo.GetExtraInfo("MySQLProviderType")))
			{
				result = new BinaryColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
			}
			else
			{
				IColumnValue reader = new EncodedTextColumnValue(connectedCharset.C(), metaInfo, this.valueConverter);
				result = reader;
			}
			return result;
		}

		// Token: 0x0600105A RID: 4186 RVA: 0x0005EC90 File Offset: 0x0005CE90
		public virtual object GetValue(int i)
		{
			ColumnInfo columnInfo = this.metadata[i];
			int dataType = columnInfo.GetDataType();
			bool flag = this.IsUnsigned(columnInfo);
			if (this.y.d() && dataType == 1)
			{
				string extraInfo = columnInfo.GetExtraInfo("MySQLProviderType");
				if (extraInfo != null)
				{
					// Both branches set dataType to 1, which it already is, so these provider
					// types do not change the result.
					int num = Wr.OP(extraInfo, -1);
					if (num == 249)
					{
						dataType = 1;
					}
					else if (num == 250 || num == 251)
					{
						dataType = 1;
					}
				}
			}
			return this.C(i, dataType, flag);
		}

		// Token: 0x0600105B RID: 4187 RVA: 0x0005ED01 File Offset: 0x0005CF01
		public virtual object GetValue(int i, int type)
		{
			return this.M(i, type);
		}

		// Token: 0x0600105C RID: 4188 RVA: 0x0005ED0B File Offset: 0x0005CF0B
		public object C(int i, int type, bool unsigned)
		{
			return this.R(i, type, unsigned);
		}

		// Token: 0x0600105D RID: 4189 RVA: 0x0005ED16 File Offset: 0x0005CF16
		public virtual int GetColumnCount()
		{
			return (this.columns == null) ? 0 : this.columns.Length;
		}

		// Token: 0x0600105E RID: 4190 RVA: 0x0005ED2C File Offset: 0x0005CF2C
		public void v(int wpl)
		{
			this.pageSize = wpl;
		}

		// Token: 0x0600105F RID: 4191 RVA: 0x0005ED36 File Offset: 0x0005CF36
		public int H()
		{
			return this.pageSize;
		}

		// Token: 0x06001060 RID: 4192 RVA: 0x0005ED3E File Offset: 0x0005CF3E
		public virtual int GetRowsAffected()
		{
			return this.W;
		}

		// Token: 0x06001061 RID: 4193 RVA: 0x000030EC File Offset: 0x000012EC
		public virtual void AddNextPageWatcher(INextPageWatcher paramINextPageWatcher)
		{
		}

		// Token: 0x06001062 RID: 4194 RVA: 0x0005ED46 File Offset: 0x0005CF46
		public object f()
		{
			return this.X;
		}

		// Token: 0x06001063 RID: 4195 RVA: 0x0005ED50 File Offset: 0x0005CF50
		public virtual void gg(SessionState conn, MariaDBPacketReader packetHandler)
		{
			this.y = conn;
			this.packetHandler = packetHandler;
			this.state = 0;
			this.dfh = false;
			// -1 means no affected-row count has been reported yet.
			this.W = -1;
			this.X = null;
			this.preColumns = new ColumnDefinition[0];
			this.columns = new ColumnDefinition[0];
			this.F = new VPZ();
			this.packetIndex = 0;
			this.extraMetadata = null;
		}

		// Token: 0x06001064 RID: 4196 RVA: 0x0005EDC4 File Offset: 0x0005CFC4
		private void Reset()
		{
			this.state = 0;
			this.X = null;
			this.W = -1;
			this.preColumns = new ColumnDefinition[0];
			this.columns = new ColumnDefinition[0];
			this.F = new VPZ();
			this.packetIndex = 0;
			this.extraMetadata = null;
		}

		// Token: 0x06001065 RID: 4197 RVA: 0x0005EE20 File Offset: 0x0005D020
		public bool K()
		{
			return this.state == 1;
		}

		// Token: 0x06001066 RID: 4198 RVA: 0x0005EE2C File Offset: 0x0005D02C
		public bool NextResult()
		{
			try
			{
				this.Close();
				// Returns true only when the server flagged more results and the next one opens
				// with a column set.
				return this.dfh && this.sX() == 0;
			}
			catch (Exception ex)
			{
				throw new YS("", qnL.O(ex));
			}
		}

		// Token: 0x06001067 RID: 4199 RVA: 0x000030EC File Offset: 0x000012EC
		public virtual bool IsSPResult()
		{
			return false;
		}

		// Token: 0x06001068 RID: 4200 RVA: 0x0005EE80 File Offset: 0x0005D080
		public bool d()
		{
			return this.followsOkPacket;
		}

		// Token: 0x06001069 RID: 4201 RVA: 0x0005EE88 File Offset: 0x0005D088
		public int O()
		{
			byte[] array = this.packetHandler.ReadPacket(true, true);
			int packetLength = (array == null) ? 0 : array.Length;
			return ClientPackets.G(array, packetLength);
		}

		// Token: 0x0600106A RID: 4202 RVA: 0x0005EEB8 File Offset: 0x0005D0B8
		public virtual int sX()
		{
			int result;
			// A second call while the current result has not signalled more results returns -1
			// without reading the wire.
			if (this.resultStarted && !this.dfh)
			{
				result = -1;
			}
			else
			{
				this.resultStarted = true;
				this.state = 0;
				this.followsOkPacket = false;
				int num;
				while (true)
				{
					byte[] array = this.packetHandler.Y(true);
					num = ClientPackets.G(array, -1);
					// An OK packet sets the affected-row count and the last insert id (null when
					// it is 0). If more results are flagged, the loop reads on past it.
					if (num == 0)
					{
						OkPacket ok = ServerPackets.f(new VSP(array), this.y.R(), this.y.ql());
						this.state = 1;
						this.W = ok.S();
						int num2 = ok.f();
						if (num2 > 0)
						{
							this.X = num2;
						}
						else
						{
							this.X = null;
						}
						this.dfh = ok.t(8);
						if (!this.dfh)
						{
							return this.state;
						}
						this.followsOkPacket = true;
					}
					else
					{
						if (num == 255)
						{
							this.state = 2;
							VPc error;
							try
							{
								error = ServerPackets.O(new VSP(array), this.y.R(), this.y.ql());
								if (error.t() == 1053)
								{
									throw new ServerShutdownException("QueryResult", error.d());
								}
							}
							catch (VPI ex)
							{
								throw new YS("QueryResult", VPK.C(ex));
							}
							this.dfh = false;
							throw new YS("QueryResult", error.n());
						}
						// 251 is a local-file request, which this reader refuses.
						if (num == 251)
						{
							this.dfh = false;
							throw VPM.x("QueryResult", "The packet '{0}' is not supported.", new object[]
							{
								"Protocol::LOCAL_INFILE_Data"
							});
						}
						break;
					}
				}
				// Any other lead byte is treated as the column count, so it must be positive.
				if (num <= 0)
				{
					throw VPM.x("QueryResult", "Invalid column count.", new object[0]);
				}
				this.columns = this.ReadColumns(num);
				this.F.w();
				this.metadata = null;
				this.state = 3;
				this.W = -1;
				// Remembers the index of the last packet buffered so far, so it points at the
				// point where the rows begin.
				this.packetIndex = this.packetHandler.GetPackets().Count - 1;
				this.dff = false;
				if (this.followsOkPacket)
				{
					if (this.sI())
					{
						result = 4;
					}
					else if (this.state != 3)
					{
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		// Token: 0x0600106B RID: 4203 RVA: 0x0005F143 File Offset: 0x0005D343
		public int Bj()
		{
			return this.packetIndex;
		}

		// Token: 0x0600106C RID: 4204 RVA: 0x0005F14B File Offset: 0x0005D34B
		public void e(int preCount, int postCount)
		{
			this.preColumns = this.ReadColumns(preCount);
			this.columns = this.ReadColumns(postCount);
			this.F.w();
		}

		// Token: 0x0600106D RID: 4205 RVA: 0x0005F167 File Offset: 0x0005D367
		public void e(bool flag)
		{
			this.dateMode = flag;
		}

		// Token: 0x0600106E RID: 4206 RVA: 0x0005F170 File Offset: 0x0005D370
		public void b(bool flag)
		{
			this.dateStrict = flag;
		}

		// Token: 0x0600106F RID: 4207 RVA: 0x0005F179 File Offset: 0x0005D379
		public void M(bool flag)
		{
			this.dateTimeMode = flag;
		}

		// Token: 0x06001070 RID: 4208 RVA: 0x000030EC File Offset: 0x000012EC
		protected internal virtual bool sI()
		{
			return false;
		}

		// Token: 0x06001071 RID: 4209 RVA: 0x0005F182 File Offset: 0x0005D382
		public bool jA(int septetEncoded, int bit7)
		{
			return 16 == bit7;
		}

		// Token: 0x06001072 RID: 4210 RVA: 0x0005F18E File Offset: 0x0005D38E
		public bool l(int i, out byte[] buffer, out int pos, out int length, out Encoding encoding)
		{
			RowValuePosition header = this.F.g[i];
			encoding = header.s;
			// A length of -1 marks SQL NULL, and a null buffer is returned for it.
			buffer = ((header.n == -1) ? null : this.F.l);
			pos = header.k;
			length = header.n;
			return true;
		}

		// Token: 0x06001073 RID: 4211 RVA: 0x0005F1D0 File Offset: 0x0005D3D0
		private MetaInfo CreateMetaInfo(CaseInsensitiveValues recycledStringBuilder, int i, ColumnDefinition column)
		{
			string databaseName = column.u;
			string text;
			string text2;
			if (ClientPackets.u(this.A.FJ()))
			{
				text = null;
				text2 = databaseName;
			}
			else
			{
				text = databaseName;
				text2 = "";
			}
			string tableName = column.w;
			string originalTableName = column.D;
			string str = column.p;
			string originalColumnName = column.C;
			if (Wr.ri(str))
			{
				str = originalColumnName;
			}
			ServerCharacterSet connectedCharset = column.x();
			int num = ServerPackets.G((int)column.i, column.diz, column.P(), column.v());
			// Code 13 is reported as type 10 when the YearIsDateType property is false. It
			// defaults to true.
			if (column.i == 13 && !Wr.Og(this.A.FJ().GetConnectionProperty("YearIsDateType"), true))
			{
				num = 10;
			}
			int num2 = column.diz;
			int virtualPrecision;
			int decimalPrecision = 0;
			switch (column.i)
			{
				case 0:
				case 246:
					// One is subtracted for the sign when the column is signed, and one more
					// for the decimal point when the scale is above zero, from the reported length.
					virtualPrecision = num2;
					if (!column.P())
					{
						virtualPrecision--;
					}
					if (column.dja > 0)
					{
						virtualPrecision--;
					}
					decimalPrecision = column.dja;
					num2 = this.typeInfo.O(num);
					break;
				case 1:
				case 2:
				case 3:
				case 8:
				case 9:
					decimalPrecision = 0;
					virtualPrecision = this.typeInfo.e(num);
					num2 = this.typeInfo.O(num);
					break;
				case 4:
				case 5:
					virtualPrecision = this.typeInfo.e(num);
					decimalPrecision = this.typeInfo.b(num);
					num2 = this.typeInfo.O(num);
					break;
				case 7:
				case 10:
				case 11:
				case 12:
				case 13:
				case 17:
				case 18:
				case 19:
					virtualPrecision = num2;
					decimalPrecision = column.dja;
					break;
				case 15:
				case 247:
				case 248:
				case 253:
				case 254:
					// The byte length is divided by the charset factor to get a character count.
					// For example, 300 bytes at a factor of 3 gives 100 characters.
					num2 /= connectedCharset.R();
					virtualPrecision = num2;
					break;
				case 16:
					virtualPrecision = num2;
					decimalPrecision = 0;
					break;
				case 245:
					virtualPrecision = (num2 = -1);
					decimalPrecision = 0;
					break;
				case 249:
					if (num2 < 0)
					{
						num2 = 255;
					}
					virtualPrecision = num2;
					decimalPrecision = 0;
					break;
				case 250:
					if (num2 < 0)
					{
						num2 = 16777215;
					}
					virtualPrecision = num2;
					decimalPrecision = 0;
					break;
				case 251:
					if (num2 < 0)
					{
						num2 = 2147483647;
					}
					virtualPrecision = num2;
					decimalPrecision = 0;
					break;
				case 252:
					if (num2 < 0)
					{
						num2 = 2147483647;
					}
					if (column.v() || column.t())
					{
						virtualPrecision = num2;
					}
					else
					{
						num2 /= connectedCharset.R();
						virtualPrecision = num2;
					}
					decimalPrecision = 0;
					break;
				case 255:
					virtualPrecision = (num2 = 25);
					decimalPrecision = -1;
					break;
				default:
					virtualPrecision = num2;
					decimalPrecision = 0;
					break;
			}
			OtW<string> extraInfo = new OtW<string>();
			extraInfo.Add("SystemDataType");
			extraInfo.Add(ServerPackets.L((int)column.i, column.diz, column.P(), column.v()));
			extraInfo.Add("IsUnsigned");
			bool reportSignedTypes = Wr.Og(this.A.FJ().GetConnectionProperty("ReportSignedTypes"), false);
			// Unsigned columns are reported as signed ("false") when ReportSignedTypes is set.
			extraInfo.Add(column.P() ? (reportSignedTypes ? "false" : "true") : "false");
			extraInfo.Add("MySQLProviderType");
			extraInfo.Add(column.J().ToString());
			MetaInfo metaInfo = new MetaInfo(i, text, text2, tableName, originalTableName, str, originalColumnName, num, 0, num2, virtualPrecision, decimalPrecision, false, false, false, !column.e(), column.d(), column.R(), column.d(), null, null, extraInfo);
			return metaInfo;
		}

		// Token: 0x06001074 RID: 4212 RVA: 0x0005F522 File Offset: 0x0005D722
		protected internal object M(int i, int type)
		{
			return this.v(this.F, i, type);
		}

		// Token: 0x06001075 RID: 4213 RVA: 0x0005F532 File Offset: 0x0005D732
		protected internal object R(int i, int type, bool unsigned)
		{
			return this.C(this.F, i, type, unsigned);
		}

		// Token: 0x06001076 RID: 4214 RVA: 0x0005F544 File Offset: 0x0005D744
		protected internal object v(VPZ rowPacket, int i, int type)
		{
			return this.C(rowPacket, i, type, false);
		}

		// Token: 0x06001077 RID: 4215 RVA: 0x0005F550 File Offset: 0x0005D750
		protected internal object C(VPZ rowPacket, int i, int type, bool unsigned)
		{
			RowValuePosition header = rowPacket.g[i];
			IColumnValue reader = this.readers[i];
			// For type 1, a length below zero returns null without touching the reader.
			if (type == 1 && header.n < 0)
			{
				return null;
			}
			int num = header.n;
			int k = header.k;
			int decimalPrecision = -1;
			switch (type)
			{
				case 2:
				case 10:
					if (!Wr.Og(this.A.FJ().GetConnectionProperty("YearIsDateType"), true))
					{
						type = 10;
					}
					break;
				case 3:
				{
					string text = this.ReadString(rowPacket, type, header);
					object obj;
					try
					{
						obj = this.valueConverter.ConvertToObject(text, type, decimalPrecision);
					}
					catch (Exception)
					{
						// If conversion fails, any non-null text counts as true.
						obj = (text != null);
					}
					return obj;
				}
				case 11:
					break;
				case 7:
				case 8:
				case 15:
					break;
				case 1:
					break;
				case 17:
					break;
				case 5:
					break;
				case 6:
					break;
			}
			reader.sq();
			reader.jN(rowPacket.l, k, num);
			return reader.IZ(type);
		}

		// Token: 0x06001078 RID: 4216 RVA: 0x0005F688 File Offset: 0x0005D888
		private string ReadString(VPZ rowPacket, int type, RowValuePosition header)
		{
			string text = null;
			if (type != 1 && header.n > -1)
			{
				if (16 == header.m)
				{
					text = ByteInput.J(rowPacket.l, header.k, header.n).ToString();
				}
				else if (12 == header.m || 7 == header.m)
				{
					text = header.s.GetString(rowPacket.l, header.k, header.n);
				}
				else
				{
					text = header.s.GetString(rowPacket.l, header.k, header.n);
				}
			}
			// Types 12 and 7 may return null text as it is. Others return null for NULL values as
			// well.
			if (text == null && !(12 == header.m || 7 == header.m))
			{
				return null;
			}
			return text;
		}

		// Token: 0x06001079 RID: 4217 RVA: 0x0005F750 File Offset: 0x0005D950
		private ColumnDefinition[] ReadColumns(int fieldCount)
		{
			OtW<ColumnDefinition> list = new OtW<ColumnDefinition>();
			Encoding encoding = this.y.ql();
			for (int i = 0; i < fieldCount; i++)
			{
				byte[] array = this.packetHandler.Y(true);
				int num = (array == null) ? 0 : array.Length;
				if (num == 0)
				{
					throw VPM.x("QueryResult", "No expected response packet from server.", new object[0]);
				}
				ByteInput packetReader = new VSP(array);
				ColumnDefinition column = ServerPackets.e(packetReader, encoding, false);
				ServerCharacterSet charset = this.y.J((int)column.l, column.i);
				if (charset == null)
				{
					throw VPM.x(null, "The Charset {0} is not supported", new object[]
					{
						column.l
					});
				}
				column.x(charset);
				list.Add(column);
			}
			// The packet after the column definitions carries status flags. Bit 8 means more
			// results follow.
			if (fieldCount > 0)
			{
				byte[] packet = this.packetHandler.Y(true);
				int num2 = (packet == null) ? 0 : packet.Length;
				VPt obj = new VPt();
				ClientPackets.x(packet, num2, obj);
				this.dfh = ((obj.n() & 8) > 0);
			}
			return list.O(typeof(ColumnDefinition));
		}

		// Token: 0x0600107A RID: 4218 RVA: 0x0005F838 File Offset: 0x0005DA38
		private void SetRow(byte[] packet)
		{
			this.F.l = packet;
			// Header types and encodings are filled in only when F.O() reports they need setting
			// up. Columns without a charset fall back to the connection encoding.
			if (this.F.O())
			{
				this.F.C(this.columns.Length);
				Encoding objEncoding = this.y.ql();
				for (int num = 0; num != this.columns.Length; num++)
				{
					ColumnDefinition column = this.columns[num];
					RowValuePosition header = this.F.g[num];
					header.m = column.i;
					ServerCharacterSet charset = column.x();
					if (charset == null)
					{
						header.s = objEncoding;
					}
					else
					{
						header.s = charset.C();
					}
				}
			}
		}

		// Token: 0x0600107B RID: 4219 RVA: 0x0005F8DC File Offset: 0x0005DADC
		private bool IsUnsigned(ColumnInfo column)
		{
			return column != null && Wr.Og(column.GetExtraInfo("IsUnsigned"), false);
		}

		// Token: 0x04000BA9 RID: 3001
		private ValueConverter valueConverter;

		// Token: 0x04000BAA RID: 3002
		private ValueConverter textConverter;

		// Token: 0x04000BAB RID: 3003
		protected internal SessionState y;

		// Token: 0x04000BAC RID: 3004
		private MariaDBPacketReader packetHandler;

		// Token: 0x04000BAD RID: 3005
		private int state;

		// Token: 0x04000BAE RID: 3006
		protected internal int W;

		// Token: 0x04000BAF RID: 3007
		protected internal object X;

		// Token: 0x04000BB0 RID: 3008
		protected internal bool dff;

		// Token: 0x04000BB1 RID: 3009
		private ColumnDefinition[] preColumns;

		// Token: 0x04000BB2 RID: 3010
		private ColumnDefinition[] columns;

		// Token: 0x04000BB3 RID: 3011
		protected internal bool dfh;

		// Token: 0x04000BB4 RID: 3012
		protected internal VPZ F;

		// Token: 0x04000BB5 RID: 3013
		private ColumnInfo[] extraMetadata;

		// Token: 0x04000BB6 RID: 3014
		private ColumnInfo[] metadata;

		// Token: 0x04000BB7 RID: 3015
		private IColumnValue[] readers;

		// Token: 0x04000BB8 RID: 3016
		private bool resultStarted = false;

		// Token: 0x04000BB9 RID: 3017
		private MariaDBStatement helper;

		// Token: 0x04000BBA RID: 3018
		private bool followsOkPacket;

		// Token: 0x04000BBB RID: 3019
		private int packetIndex;

		// Token: 0x04000BBC RID: 3020
		private bool dateMode;

		// Token: 0x04000BBD RID: 3021
		private bool dateStrict;

		// Token: 0x04000BBE RID: 3022
		private bool dateTimeMode;

		// Token: 0x04000BBF RID: 3023
		private int pageSize = -1;

		// Token: 0x04000BC0 RID: 3024
		protected internal MariaDBProtocolConnection A;

		// Token: 0x04000BC1 RID: 3025
		private bool binaryRows;

		// Token: 0x04000BC2 RID: 3026
		private bool localTimezone;

		// Token: 0x04000BC3 RID: 3027
		private INumericTypeSizes typeInfo = null;
	}
}
