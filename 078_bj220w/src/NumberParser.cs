using System;

namespace bj220w
{
	internal class NumberParser
	{
		/// <summary>
		/// Parses the input to a double.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="result">The result.</param>
		public static bool J(String input, double[] result)
		{
			try
			{
				result[0] = double.Parse(input);
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Parses the input to an int.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="result">The result.</param>
		public static bool N(String input, int[] result)
		{
			try
			{
				result[0] = int.Parse(input);
				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		public static bool h(String input, float[] result)
		{
			try
			{
				result[0] = float.Parse(input);
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static double N()
		{
			return y(NDg.K());
		}

		public static double y(long seed)
		{
			System.Random rnd = new System.Random((int)seed);
			return rnd.NextDouble();
		}

		public static double V(int Decimals, double Number)
		{
			double nbr;
			if (Decimals == 0)
			{
				nbr = O(Number);
			}
			else
			{
				if (Decimals > 0)
				{
					double c = Math.Pow(10, Decimals);
					nbr = O(Number * c) / c;
				}
				else
				{					
				double c = Math.Pow(10, Math.Abs(Decimals));
				nbr = O(Number / c) * c;
				}
			}
			return nbr;
		}

		public static double O(double D)
		{
			int signum = ((D < 0) ? -1 : 1);
			D = Math.Abs(D);

			double dRounded = signum * Math.Floor(D + 0.5);
			return dRounded;
		}

		public static double N(double value) {
			return Math.Ceiling(value);
		}

		public static double y(int decimals, double value) {
			double nbr;
			if(decimals == 0) {
				nbr = Math.Floor(value);
			} else if (decimals > 0) {
				double c = Math.Pow(10, decimals);
				nbr = Math.Floor(value * c) / c;
			} else {
												// I don't think we to support negative places, but this is how
												// round works as of 5/2011
				double c = Math.Pow(10, Math.Abs(decimals));
				nbr = Math.Floor(value / c) * c;
			}
			return nbr;
		}

		public static double G(double angle)
		{
			return angle * (180 / Math.PI);
		}

		public static double S(double angle)
		{
			return angle * (Math.PI / 180);
		}

		public static void i(string name, string param)
		{
			throw FunctionErrors.O(name, "Unable to cast [{0}] to a float." , param);		
		}

		public static void F(string name, string param)
		{
			throw FunctionErrors.O(name, "Unable to cast [{0}] to an integer.", param);
		}

		public static void L(string name, string param)
		{
			throw FunctionErrors.O(name, "Unable to cast [{0}] to number.", param);
		}

		public static void S(string name, string param)
		{
			throw FunctionErrors.O(
				name, "This argument requires a positive number. Provided: [{0}].", param);
		}
		
		public static long J(double val)
		{
			return (long) val;
		}
	}
}
