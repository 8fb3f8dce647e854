/*
 * Writes insert rows as fixed-width text in the configured encoding, UTF-8 by default. Each value
 * takes exactly its column's width from the lengths array: longer values are cut and shorter ones
 * padded with spaces. Each written row ends with CRLF. columnIndex moves along the widths within a
 * row and je resets it to zero afterward. Values beyond the last width are dropped.
 */
using System;
using System.IO;
using System.Text;
using MelmeTro;

#pragma warning restore 1591

namespace dwo220E
{
	internal class FixedWidthWriter : IRowWriter
	{
		private readonly int[] columnLengths;
		private int columnIndex = 0;
		private ByteWriter writer;
		private Px encoding;
		private byte[] newLine;
		private bool startWithNewLine;

		public FixedWidthWriter(ByteWriter writer, MIRORELItem c, int[] lengths)
		{
			this.encoding = new Px(Vn.Or(c.GetAttr("Encoding"), "UTF-8"));	
			startWithNewLine = Vn.Oc(c.GetAttr("StartWithNewLine"), false);
			this.writer = writer;
			columnLengths = lengths;
			newLine = this.encoding.S("\r\n");
		}

		public void je(RowValues fields)
		{
			// Any other change kind throws before anything is written.
			if(fields.U() != RowChangeKind.Insert)
			{
				throw new MIRORELException("300", "Only inserting into FixedLength files is supported.");
			}
			DoWriteRow(fields);
			columnIndex = 0;
		}

		public void jI()
		{
		}

		private void DoWriteRow(RowValues fields)
		{
			// The leading CRLF is written only once, before the first row, even if that row is
			// skipped.
			if(startWithNewLine)
			{
				DoWriteBytes(writer, newLine);
				startWithNewLine = false;
			}
			// A skipped row writes nothing, not even its line ending.
			if(!fields.W())
			{
				WriteRowImpl(writer, fields);
			}
		}

		private void WriteRowImpl(ByteWriter writer, RowValues fields)
		{
			foreach (String value in fields.N())
			{				
				if(columnIndex < columnLengths.Length)
				{
					DoWriteField(writer, value);
					columnIndex++;
				}
			}
			DoWriteBytes(writer, newLine);
		}

		private void DoWriteField(ByteWriter wr, String value)
		{
			int i = 0;
			if(value != null)
			{
				foreach(char c in value.ToCharArray())
				{
					// Example: width 5 with "abcdefg" writes "abcde"; with "ab" it writes "ab" and
					// three spaces; null writes five spaces.
					if(i >= columnLengths[columnIndex])
					{
						return;
					}
					// Each character is encoded and flushed on its own.
					Write(wr, c+"");
					i++;
				}
			}		
			while(i < columnLengths[columnIndex])
			{
				Write(wr, " ");
				i++;
			}
		}

		private void Write(ByteWriter wr, String value)
		{
			// IO errors are passed on to the caller, so a failed write is reported.
			try
			{				
				wr.qj(this.encoding.S(value));
				wr.eg();
			}
			catch(IOException)
			{
				throw;
			}
		}

		private void DoWriteBytes(ByteWriter wr, byte[] byteValue)
		{
			try
			{
				wr.qj(byteValue);
				wr.eg();
			}
			catch(IOException)
			{	
				throw;
			}
		}
	}
}
