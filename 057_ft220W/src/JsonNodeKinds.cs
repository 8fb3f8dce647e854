/*
 * Codes used by JsonNodeBase: 100 to 103 for node kinds and 0 to 6 for value types.
 */
namespace ft220W
{
	internal class JsonNodeKinds
	{
		public static int I = 100;

		public static int W = 101;

		public static int y = 102;

		public static int b = 103;

		public static int o = 0;

		public static int h = 1;

		public static int c = 2;

		public static int j = 3;

		public static int E = 4;

		public static int g = 5;

		public static int m = 6;
	}
}
