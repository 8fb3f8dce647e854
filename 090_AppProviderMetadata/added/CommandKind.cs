namespace App.ProviderMetadata
{
	internal abstract partial class RedisCommand
	{
		/// <summary>
		/// The Redis commands the part sends. The upper-case names and the other spellings that its files use are
		/// the same commands.
		/// </summary>
		public enum CommandKind
		{
			Auth, Select, Type, Scan, IScan, Del, Ttl, PTtl, Expire, ExpireAt, Persist, PExpire, PExpireAt,
			Get, Set, SetNx, HGetAll, HMGet, HMSet, HDel, HScan, LRange, LIndex, LSet, LPush, LPushX, RPush, RPushX,
			LRem, SMembers, SAdd, SRem, ZRange, ZAdd, ZIncrBy, ZRangeByScore, ZRank, ZRem, ZRemRangeByRank,
			ZRemRangeByScore, FlushDb, Cluster,
			Ping = Type, Pttl = PTtl, KeyScan = HScan, HSet = HMSet,
			GET = Get, HGETALL = HGetAll, HMGET = HMGet, LINDEX = LIndex, LRANGE = LRange, SMEMBERS = SMembers,
			ZRANGE = ZRange,
		}
	}
}
