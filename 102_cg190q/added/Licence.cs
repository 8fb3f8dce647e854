using System;
using System.Text;

namespace cg190q {
	/// <summary>
	/// The licence checks JDg runs. No licence file, runtime key (RTK), activation or decryption key of the maker comes
	/// with the project, so no check passes: every key and activation is refused (k, q, R give a failure code), no
	/// licence type is accepted (i), nothing is decrypted or transformed and no key is made.
	/// </summary>
	internal class FDw {
		/// <summary>The failure code of a refused key or activation.</summary>
		private const int Refused = 8;

		/// <summary>This machine's node id.</summary>
		public static string H() {
			return Environment.MachineName.ToUpperInvariant();
		}

		/// <summary>Reads a licence's bytes in place; no licence is decoded.</summary>
		public static void H(byte[] license, int offset) {
		}

		/// <summary>Transforms a key with two seed bytes; the maker's transform is not here, so the key stays as it is.</summary>
		public static void i(byte[] key, byte first, byte second) {
		}

		/// <summary>Whether the licence type byte is one this product takes: none is.</summary>
		public static bool i(byte type) { return false; }

		/// <summary>Whether the licence is bound to no machine.</summary>
		public static bool j(byte type) { return false; }

		/// <summary>Whether the licence names a product version.</summary>
		public static bool d(byte type) { return false; }

		/// <summary>Whether the licence is a trial.</summary>
		public static bool t(byte type) { return false; }

		/// <summary>Whether the licence holds an encrypted serial.</summary>
		public static bool M(byte type) { return false; }

		public static int k(byte[] license, byte[] nodeId, byte[] activation, byte[] key) { return Refused; }
		public static int k(byte[] key, byte[] decryptionKey, int code) { return Refused; }
		public static int q(byte[] license, char kind) { return Refused; }
		public static int R(byte[] license) { return Refused; }
		public static int R(byte[] key, char kind) { return Refused; }

		/// <summary>Decrypts a serial into output; there is no key to decrypt with, so output stays empty.</summary>
		public static void R(byte[] output, byte[] input, byte[] key) {
		}

		/// <summary>The days a licence has left (-1: none is known).</summary>
		public static int ic(byte[] license) { return -1; }

		/// <summary>The text of bytes up to the first zero byte (at most count).</summary>
		public static string n(byte[] bytes, int start, int count) {
			int end = start;
			while(end < start + count && end < bytes.Length && bytes[end] != 0) {
				end++;
			}
			return Encoding.ASCII.GetString(bytes, start, end - start);
		}

		public static byte[] c(string text) { return ADS.a(text); }
	}

	/// <summary>The bytes of a text (a).</summary>
	internal static class ADS {
		public static byte[] a(string text) { return Encoding.ASCII.GetBytes(text); }
	}

	/// <summary>The licence state of the product: node id, serial, beta and trial flags, status and product code; o clears its validity.</summary>
	internal sealed class Vw {
		public readonly string NodeId;
		public readonly string Serial;
		public readonly bool IsBeta;
		public readonly bool IsTrial;
		public readonly int Status;
		public readonly string Product;
		private bool valid;

		public Vw(string nodeId, string serial, bool isBeta, bool isTrial, int status, string product) {
			NodeId = nodeId;
			Serial = serial;
			IsBeta = isBeta;
			IsTrial = isTrial;
			Status = status;
			Product = product;
			valid = status == 0;
		}

		public void o(bool value) { valid = value; }
	}
}
