/*
 * Holds one parsed section's text with the line and character at which it begins.
 */
namespace Syrilix.Data.Sdr.CalculatedColumns
{
	internal class Section
	{
		public Section(string content, int line, int character)
		{
			Content = content;
			Line = line;
			Character = character;
		}
		public int Line { get; private set; }
		public int Character { get; private set; }
		public string Content { get; private set; }
	}
}
