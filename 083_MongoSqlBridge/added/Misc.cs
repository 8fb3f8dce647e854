using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using EvdeFen.Sql;

namespace System.Data.CData.MongoDB {
	/// <summary>The arguments of the row-updated event of a template row.</summary>
	internal sealed class TemplateRowUpdatedEventArgs : EventArgs {
	}

	/// <summary>The arguments of the row-updating event of a template row.</summary>
	internal sealed class TemplateRowUpdatingEventArgs : EventArgs {
	}
}

namespace MongoSqlBridge {
	/// <summary>A request the provider does not carry out.</summary>
	internal sealed class UnsupportedException : NotSupportedException {
		public UnsupportedException(string message) : base(message) {
		}
	}

	internal static class ExceptionBuilder {
		/// <summary>An error raised at the named place.</summary>
		public static Exception t(string source, string format, string arg) {
			return ExceptionFactory.y(source, format, arg);
		}
	}

	/// <summary>Kinds of operation a connection is told about.</summary>
	internal enum CommandKind {
		R
	}

	/// <summary>Where a written table script goes.</summary>
	internal enum ScriptSettings {
		c
	}

	internal static class ScriptExecutor {
		/// <summary>Writes the table script to the file.</summary>
		public static void r(ScriptSettings settings, string script, string path, int mode) {
			File.WriteAllText(path, script);
		}
	}

	/// <summary>The script type name of a column's data type (a System.Data.DbType code).</summary>
	internal static class BsonTypeMapper {
		public static string b(int dataType) {
			switch ((DbType)dataType) {
			case DbType.Boolean: return "bool";
			case DbType.Int16:
			case DbType.Int32: return "int";
			case DbType.Int64: return "long";
			case DbType.Double: return "double";
			case DbType.Single: return "float";
			case DbType.Decimal: return "decimal";
			case DbType.Date: return "date";
			case DbType.DateTime: return "datetime";
			case DbType.Binary: return "binary";
			default: return "string";
			}
		}
	}

	internal static class TypeSizeResolver {
		/// <summary>The column size of the data type.</summary>
		public static int y(int dataType) {
			switch ((DbType)dataType) {
			case DbType.Boolean: return 1;
			case DbType.Int16: return 5;
			case DbType.Int32: return 10;
			case DbType.Int64: return 19;
			case DbType.Double: return 15;
			case DbType.Single: return 7;
			case DbType.Decimal: return 28;
			case DbType.DateTime: return 23;
			default: return 2000;
			}
		}
	}

	/// <summary>A text value of a record that can be cleared.</summary>
	internal sealed class FieldSource {
		private string value;

		public string l() {
			return value;
		}

		public void m() {
			value = null;
		}
	}

	/// <summary>The tokens of a text split at a delimiter.</summary>
	internal sealed class TokenReader {
		private readonly string[] tokens;
		private int next;

		public TokenReader(string text, string delimiter) {
			tokens = text.Split(new[] { delimiter }, StringSplitOptions.None);
		}

		/// <summary>Whether a token is left.</summary>
		public bool LR() {
			return next < tokens.Length;
		}

		public bool k() {
			return LR();
		}

		/// <summary>The next token.</summary>
		public string W() {
			return tokens[next++];
		}
	}

	/// <summary>The part's name for a command's segments.</summary>
	internal static class ShellCommandExtensions {
		public static ItemList<string> uT(this ShellCommandBase command) {
			return command.GetSegments();
		}
	}

	/// <summary>Where a SinkStream's bytes go.</summary>
	internal abstract class Sink {
		/// <summary>Takes the bytes (last: no more follow).</summary>
		public abstract void G(byte[] buffer, int offset, int count, bool last);

		/// <summary>Closes the sink.</summary>
		public abstract void ll();
	}

	internal static class Buffers {
		/// <summary>No bytes.</summary>
		public static readonly byte[] dwd = new byte[0];
	}

	/// <summary>A write-only stream.</summary>
	internal abstract class StreamBase : Stream {
		public override bool CanRead {
			get { return false; }
		}

		public override bool CanSeek {
			get { return false; }
		}

		public override bool CanWrite {
			get { return true; }
		}

		public override long Length {
			get { throw new NotSupportedException(); }
		}

		public override long Position {
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush() {
		}

		public override int Read(byte[] buffer, int offset, int count) {
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin) {
			throw new NotSupportedException();
		}

		public override void SetLength(long value) {
			throw new NotSupportedException();
		}

		public new virtual void WriteByte(int value) {
			base.WriteByte((byte)value);
		}
	}

	/// <summary>How a channel disconnects.</summary>
	internal sealed class ChannelOptions {
	}

	/// <summary>The socket calls of the channel component (the component library is not in this build: they refuse).</summary>
	internal sealed class ChannelSocket {
		private static void Refuse() {
			throw new NotSupportedException("The channel component of the library embedded in the provider is not in this build.");
		}

		public void SetAutoFlush(bool value) { }
		public void SetBlocking(bool value) { }
		public void SetTimeout(int value) { }
		public void iN() { }
		public void Disconnect(ChannelOptions options) { }
		public void Write(byte[] buffer, int offset, int count) { Refuse(); }
		public void WriteInt32(int value) { Refuse(); }
		public void WriteText(string text) { Refuse(); }
		public void Flush() { }
		public void Reset() { }
		public void SetPosition(long position) { Refuse(); }
		public void q() { }
	}

	/// <summary>The handles of the channel's quality-of-service flow.</summary>
	internal sealed class ChannelQos {
		public void a(long handle) {
		}
	}

	/// <summary>The base of a channel over the component's socket (T), its flow handle (J) and QoS (w).</summary>
	internal abstract class ChannelBase : IChannel {
		protected internal readonly ChannelSocket T = new ChannelSocket();
		protected internal readonly ChannelQos w = new ChannelQos();
		protected internal long J;
		private bool open = true;

		public virtual void iN() {
			open = false;
		}

		public bool uK() {
			return open;
		}
	}

	internal static class kps {
		/// <summary>Releases the flow handle.</summary>
		public static void y(long handle) {
		}
	}

	/// <summary>The base of an item that formats itself.</summary>
	internal abstract class ItemBase {
	}

	/// <summary>The text of an item: its kind, nested as deep as it is.</summary>
	internal sealed class ItemFormatter {
		private readonly ItemBase item;
		private readonly int depth;

		public ItemFormatter(ItemBase item, int depth) {
			this.item = item;
			this.depth = depth;
		}

		public override string ToString() {
			return new string('[', depth) + item.GetType().Name + new string(']', depth);
		}
	}

	/// <summary>A node of a tree.</summary>
	internal class Node {
	}

	/// <summary>A node that forwards to the wrapper it was made by.</summary>
	internal sealed class ForwardingNode : Node {
		public ForwardingNode(bool owned, NodeBase target) {
			Owned = owned;
			Target = target;
		}

		public bool Owned { get; }
		public NodeBase Target { get; }
	}

	/// <summary>A wrapped value that makes its node.</summary>
	internal abstract class NodeBase {
		protected NodeBase(object parent, object value) {
			Parent = parent;
			Value = value;
		}

		public object Parent { get; }
		public object Value { get; }

		protected internal abstract Node CreateNode();
	}
}
