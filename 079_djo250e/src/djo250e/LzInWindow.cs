using System.IO;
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
	internal class LzInWindow {
		private System.IO.Stream stream;

		private uint posLimit;

		private bool streamEndReached;

		private uint pointerToLastSafePosition;

		public uint dwk;

		public uint Y;

		public uint dwl;

		private uint keepSizeBefore;

		private uint keepSizeAfter;

		public uint q;

		public void g() {
			uint offset = dwk + dwl - keepSizeBefore;
			if (offset != 0) {
				offset--;
			}
			uint numBytes = dwk + q - offset;
			for (uint index = 0; index < numBytes; index++) {
				Q[index] = Q[offset + index];
			}
			dwk -= offset;
		}

		public virtual void t() {
			if (streamEndReached) {
				return;
			}
			while (true) {
				int size = 0 - (int)dwk + (int)Y - (int)q;
				if (size == 0) {
					return;
				}
				int numReadBytes = stream.Read(Q, (int)(dwk + q), size);
				if (numReadBytes == 0) {
					posLimit = q;
					uint pointerToPosition = dwk + posLimit;
					if (pointerToPosition > pointerToLastSafePosition) {
						posLimit = pointerToLastSafePosition - dwk;
					}
					streamEndReached = true;
					return;
				}
				q += (uint)numReadBytes;
				if (q >= dwl + keepSizeAfter) {
					posLimit = q - keepSizeAfter;
				}
			}
		}

		private void Free() {
			Q = null;
		}

		public void P(uint sizeBefore, uint sizeAfter, uint sizeReserve) {
			keepSizeBefore = sizeBefore;
			keepSizeAfter = sizeAfter;
			uint blockSize = sizeBefore + sizeAfter + sizeReserve;
			if (Q == null || Y != blockSize) {
				Free();
				Y = blockSize;
				Q = new byte[Y];
			}
			pointerToLastSafePosition = Y - sizeAfter;
		}

		public void P(System.IO.Stream input) {
			this.stream = input;
		}

		public void H() {
			stream = null;
		}

		public void B() {
			dwk = 0;
			dwl = 0;
			q = 0;
			streamEndReached = false;
			t();
		}

		public void a() {
			dwl++;
			if (dwl > posLimit) {
				uint pointerToPosition = dwk + dwl;
				if (pointerToPosition > pointerToLastSafePosition) {
					g();
				}
				t();
			}
		}

		public byte B(int index) {
			return Q[(dwk + dwl) + index];
		}

		public uint g(int index, uint distance, uint limit) {
			if (streamEndReached) {
				if (dwl + index + limit > q) {
					limit = q - (uint)((long)dwl + index);
				}
			}
			distance++;
			uint start = dwk + dwl + (uint)index;
			uint length = 0;
			while (length < limit && Q[start + length] == Q[start + length - distance]) {
				length++;
			}
			return length;
		}

		public uint O() {
			return q - dwl;
		}

		public void t(int subValue) {
			dwk += (uint)subValue;
			posLimit -= (uint)subValue;
			dwl -= (uint)subValue;
			q -= (uint)subValue;
		}

		public byte[] Q = null;
	}
}
