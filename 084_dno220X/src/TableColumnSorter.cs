namespace dno220X
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using EvdeFen.NetSuite;
	using FT;
	using OO000;
	
	/// <summary>
	/// A utility class for general table/column sorting.
	/// </summary>
	internal class TableColumnSorter
	{
		
		/// <summary>
		/// Sorts a collection of tables.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="column">The column.</param>
		/// <param name="ignoreCase">If the names are compared without regard to case.</param>
		/// <param name="allowDuplicates">If duplicates are allowed.</param>
		public static void O(fiB<Bqn> columns, Bqn column, bool ignoreCase, bool allowDuplicates)
		{
			bool check;
			int remainder;
			string name;
			
			// The list is kept sorted by column name. A new name is inserted at the position found
			// by a halving binary search.
			check = (columns.Ha() == 0);
			if (check)
			{
				columns.Add(column);
			}
			else
			{
				bool found;
				int up, low;
				
				found = false;
				up = (columns.Ha() / 2);
				low = (columns.Ha() / 2);
				remainder = 0;
				name = column.GV();
				
				while (up > 0)
				{
					remainder = (up % 2);
					up = (up / 2);
					// Each step moves the probe by half the remaining span, adding the odd
					// remainder so the probe does not fall short. A probe can land past the end,
					// which is handled below.
					check = ((ignoreCase) ? qGJ.HI(name, columns.Xa(low).GV()) : name.CompareTo(columns.Xa(low).GV())) < 0;
					if (check)
					{
						low = low - (up + remainder);
					}
					else
					{
						check = ((ignoreCase) ? qGJ.HI(name, columns.Xa(low).GV()) : name.CompareTo(columns.Xa(low).GV())) == 0;
						if (check)
						{
							found = true;
							break;
						}
						low = low + (up + remainder);
					}
				}
				
				// For an equal name, allowDuplicates decides between a renamed copy and an insert
				// at the match itself.
				check = found;
				if (check)
				{
					check = !allowDuplicates;
					if (check)
					{
						TableColumnSorter.ResolveDuplicate(columns, column, low, ignoreCase);
					}
					else
					{
						columns.y(low, column);
					}
				}
				else
				{
					check = low >= columns.Ha();
					if (check)
					{
						columns.Add(column);
					}
					else
					{
						// The final probe decides whether the new column goes before or after it.
						check = ((ignoreCase) ? qGJ.HI(name, columns.Xa(low).GV()) : name.CompareTo(columns.Xa(low).GV())) < 0;
						if (check)
						{
							columns.y(low, column);
						}
						else
						{
							check = !allowDuplicates && ((ignoreCase) ? qGJ.HI(name, columns.Xa(low).GV()) : name.CompareTo(columns.Xa(low).GV())) == 0;
							if (check)
							{
								TableColumnSorter.ResolveDuplicate(columns, column, low, ignoreCase);
							}
							else
							{
								columns.y(low + 1, column);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Helper method to resolve duplicate columns.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="column">The column.</param>
		/// <param name="index">The index.</param>
		/// <param name="ignoreCase">If the names are compared without regard to case.</param>
		static private void ResolveDuplicate(fiB<Bqn> columns, Bqn column, int index, bool ignoreCase)
		{
			// The suffix starts at 2 and grows by one for each renamed copy (name + suffix) found
			// after the match; name + suffix becomes the new column name.
			int suffix = 2;
			string name = column.GV();
			int scan = index + 1;
			while (scan < columns.Ha())
			{
				if (ignoreCase ? qGJ.Hu(name + suffix, columns.Xa(scan).GV()) : (name + suffix).Equals(columns.Xa(scan).GV()))
				{
					suffix = suffix + 1;
					index = scan;
				}
				scan = scan + 1;
			}
			column.GR(name + suffix);
			
			// The renamed column goes right after the match or its last renamed copy.
			columns.y(index + 1, column);
		}
	}
}
