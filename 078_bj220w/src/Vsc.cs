/*
 * Computes a four-character Soundex-style code. The upper-cased first character is kept as it is.
 * Later consonants map to the digits 1 to 6, a digit equal to the previous one is skipped, and the
 * result is padded with zeros.
 */
using System;
namespace bj220w
{
	/// <summary>
	/// Returns a four-character (SOUNDEX) code to evaluate the similarity of two strings.
	/// @see http://msdn.microsoft.com/en-us/library/ms187384.aspx
	/// </summary>
	internal class Vsc : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='SOUNDEX(character_expression)' desc='Returns the four-character Soundex code, based on how the string sounds when spoken.'><ns prefix=SqlString" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='character_expression' desc='The alphanumeric expression of character data.' req=true /><output desc='The four-character Soundex code.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set one parameter.");
			}

			// Null or empty input returns 0000 instead of a code.
			if(args[0] == null)
			{
				return "0000";
			}

			if(args[0] == null || args[0].Length == 0)
			{
				return "0000";
			}

			args[0] = args[0].ToUpper();
			
			string soundex = "" + args[0][0];
			string last = "";
			// Starting at index 0 records the first letter's digit in last, so a following letter
			// with the same digit is dropped. The first letter's own digit is then removed from
			// soundex.
			for(int i = 0; i < args[0].Length; i++)
			{
				if(soundex.Length >= 4)
				{
					// The soundex is a four character code.
					break;
				}

				char c = args[0][i];
				int before = soundex.Length;
				switch(c)
				{
					case 'B':
					case 'F':
					case 'P':
					case 'V':
						soundex+= "1";
						break;
					case 'C':
					case 'G':
					case 'J':
					case 'K':
					case 'Q':
					case 'S':
					case 'X':
					case 'Z':
						soundex+= "2";
						break;
					case 'D':
					case 'T':
						soundex+= "3";
						break;
					case 'L':
						soundex+= "4";
						break;
					case 'M':
					case 'N':
						soundex+= "5";
						break;
					case 'R':
						soundex+= "6";
						break;
				}
				// code is the digit just appended for c. It is empty for characters without one,
				// such as vowels, H, W, Y, digits or punctuation.
				string code = soundex.Substring(before);
				if(i == 0 || code == last)
				{
					soundex = soundex.Substring(0, before);
				}
				// H and W leave last unchanged, so same-coded letters on either side of them
				// collapse into one digit. Vowels reset last to empty, so a repeat after a vowel
				// is kept. Example: ASHCRAFT gives A261.
				if(code.Length > 0 || (c != 'H' && c != 'W'))
				{
					last = code;
				}
			}

			// Short results are zero-padded, for example B gives B000.
			while(soundex.Length < 4)
			{
				soundex+= "0";
			}

			return soundex;
		}
	}
}
