/*
 * Holds one answer option, or one placeholder, for a survey question. B classifies an answer path
 * by substring, testing in this order: choices (including choices under a column) give 0, rows
 * give 1, columns give 2, other gives 3, and anything else gives -1. Because of that order,
 * "answers.cols[0].choices[1]" classifies as 0, not 2.
 */
namespace fm220u
{
	internal class QuestionEntry
	{

		public string Q;
		public string Y;
		public string M;
		public string W;
		public string crt;
		public string n;
		public string L;
		public string S;
		public string x;
		public string G;
		public string T;
		public string v;
		public string P;

		public static int B(string path)
		{
			int kind;
			if ((path.Contains("answers.choices") == true || (path.Contains("answers.cols") == true && path.Contains("choices") == true))) {
				kind = 0;
			} else {
				if ((path.Contains("answers.rows") == true)) {
					kind = 1;
				} else {
					if ((path.Contains("answers.cols") == true)) {
						kind = 2;
					} else {
						if ((path.Contains("answers.other") == true)) {
							kind = 3;
						} else {
							kind = -1;
						}
					}
				}
			}
			return kind;
		}
		/// <summary>
		/// Kind as returned by B. It is 0 until a reader assigns it.
		/// </summary>
		public int r = 0;
	}
}
