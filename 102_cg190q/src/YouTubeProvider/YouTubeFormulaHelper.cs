/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace YouTubeProvider
{
	internal class YouTubeFormulaHelper
	{
		public YouTubeFormulaHelper()
		{
		}
	}
}
