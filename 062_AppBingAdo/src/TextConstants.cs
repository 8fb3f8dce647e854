/*
 * Shared static text and byte constants for line breaks, separators and the runtime version,
 * inherited through CloneableBase.
 */
namespace App.BingAdo {
	using System;
	using System.Configuration;

	internal class TextConstants {
		internal static byte[] EmptyBytes = new byte[]{};

		internal static char[] EmptyChars = new char[]{};

		internal static string CarriageReturn = "" + (char)13;
		internal static string LineFeed = "" + (char)10;
		internal static string Colon = "" + (char)58;
		/// <summary>
		/// Built from the two fields above, which are initialized first because static initializers
		/// run in textual order.
		/// </summary>
		internal static string CrLf = TextConstants.CarriageReturn + TextConstants.LineFeed;

		internal static byte[] CarriageReturnByte = new byte[]{(byte)13};
		internal static byte[] LineFeedByte = new byte[]{(byte)10};
		internal static byte[] SpaceByte = new byte[]{(byte)32};
		internal static byte[] TabByte = new byte[]{(byte)9};
		internal static byte[] CrLfBytes = new byte[]{(byte)13, (byte)10};
		internal static byte[] DoubleCrLfBytes = new byte[]{(byte)13, (byte)10, (byte)13, (byte)10};

		/// <summary>
		/// The same textual order ensures NewLineText is set before NewLineBytes encodes it.
		/// </summary>
		internal static string NewLineText = GetNewLine();
		internal static byte[] NewLineBytes = EncodingUtil.EncodeDefault(NewLineText);
		/// <summary>
		/// For example, "DN4" on a runtime whose major version is 4.
		/// </summary>
		internal static string DotNetVersionName = GetDotNetVersion();

		public static String GetNewLine() {
			return Environment.NewLine;
		}
		public static String GetDotNetVersion() {
			return ("DN" + Environment.Version.Major);
		}

		/// <summary>
		/// Touches the configuration system once when the class is first used, ignoring any
		/// exception it raises.
		/// </summary>
		static TextConstants() {
			try {
				ConfigurationSettings.GetConfig("");
			} catch (Exception){}
		}
	}
}
