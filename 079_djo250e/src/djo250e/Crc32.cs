using EvdeFen.Sql;
using EvdeFen.Sql.Builders;
using EvdeFen.Sql.Executors;
using ASPNET = EvdeFen.Sql.ASPNET;
using EVALExecutors = EvdeFen.Sql.Executors.EVAL.Executors;
using Expression = EvdeFen.Sql.Executors.EVAL.Expression;
using ExpressionExecutor = EvdeFen.Sql.Executors.EVAL.Executors.ExpressionExecutor;
using DataParser = EvdeFen.Sql.Executors.EVAL.Executors.DataParser;
using EvdeFen.Core.Common.Crypto.SSH;

namespace djo250e {
	internal sealed class Crc32 {
		public static readonly uint[] dwi;

		static Crc32() {
			dwi = new uint[256];
			for (uint index = 0; index < 256; index++) {
				uint entry = index;
				for (int bit = 0; bit < 8; bit++) {
					if ((entry & 1) != 0) {
						entry = entry >> 1 ^ 3988292384;
					} else {
						entry >>= 1;
					}
				}
				dwi[index] = entry;
			}
		}

		public void w() {
			crcValue = uint.MaxValue;
		}

		public void P(byte[] data, uint offset, uint size) {
			for (uint index = 0; index < size; index++) {
				crcValue = dwi[(byte)crcValue ^ data[offset + index]] ^ crcValue >> 8;
			}
		}

		public void k(byte[] data, int offset, int size) {
			for (uint index = 0; index < size; index++) {
				crcValue = dwi[(byte)crcValue ^ data[offset + index]] ^ crcValue >> 8;
			}
		}

		public uint u() {
			return crcValue ^ uint.MaxValue;
		}

		private uint crcValue = uint.MaxValue;
	}
}
