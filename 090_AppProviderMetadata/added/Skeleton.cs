using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal class SqlContext { public SqlContext(ColumnInfo[] columns) { } }
	internal interface IJobRequest { }
	internal interface IQueryJob { }
	internal class KeyIndex { }
	internal class GroupMap<TKey, TValue> : KeyValueMap<TKey, TValue> { }
	internal class KeyedMap<TKey, TValue> : KeyValueMap<TKey, TValue> { }
	internal class IntStack<T> : Stack<T> { }
	internal abstract class PacketWriter { }
	internal class RespBuffer : PacketWriter { }
	internal class RedisCommandException : Exception {
		public RedisCommandException(string code, string message) : base(message) { }
		public RedisCommandException(string code, string message, Exception inner) : base(message, inner) { }
	}
	internal class RedisException : RedisCommandException {
		public RedisException(string code, string message) : base(code, message) { }
	}
	internal interface IRedisDataSource { }
	internal abstract class RedisDataSourceBase { }
	internal class RedisClient { }
	internal class QueryLogger { }
	internal interface IQueryExecutor { }
	internal interface IStreamFilter { }
	internal interface ISocketDriver { }
	internal interface IDataReceiver { }
	internal class WorkQueue { }
	internal class ValueConverter { }
	internal class ResultReader { }
	internal class LicenseInfo { }
	internal interface IRequestHandler { }
	internal interface IErrorHandler { }
	internal class ColumnSet { }
	internal class CipherSettings { }
	internal class ByteQueue { }
	internal abstract class StreamBase {
		public abstract void Reset();
		public abstract void Compact();
		public abstract void Skip(int count);
		public abstract int GetAvailable();
		public abstract bool HasData();
		public abstract void Fill(int count);
		public abstract int ReadInto(byte[] buffer, int offset, int count);
	}
	internal class ProviderHandle { public ProviderHandle(MetadataProviderBase metadata) { } }
	internal class ConnectionSettings { }
	internal class TcpSocket { }
	internal abstract class MetadataProviderBase { }
	internal interface oY { }
	internal class jwo { }
	internal interface YAv { }
	internal interface YAj { }
	internal abstract class TI {
		protected internal IDataConnection bfe;
		protected internal virtual IQueryEvaluationResult Evaluate(SqlQueryStatement query) { return null; }
		protected internal virtual bool CanPushDown(SqlExpression expression) { return false; }
		protected internal void XN(SqlExpression expression) { }
	}
	internal class fx { }
}
