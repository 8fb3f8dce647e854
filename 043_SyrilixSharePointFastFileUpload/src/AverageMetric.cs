/*
 * Exposes the whole-number average of two other metrics, reading the count metric and then the sum
 * metric each time it is read and dividing sum by count.
 */
using System;
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class AverageMetric : IMetric
	{
		private readonly IMetric _countMetric;
		private readonly IMetric _sumMetric;
		private DateTime _startTime = DateTime.MinValue;

		public AverageMetric(string name, string description, IMetric countMetric, IMetric sumMetric)
		{
			_countMetric = countMetric;
			_sumMetric = sumMetric;
			Name = name;
			Description = description;
		}

		public string Name { get; }

		public string Description { get; }

		public async Task<long> GetValue()
		{
			var count = await _countMetric.GetValue();
			var sum = await _sumMetric.GetValue();

			if (count == 0)
			{
				return 0L;
			}

			// Floors the quotient, so a sum of 7 over a count of 2 gives 3; a zero count returns 0
			// above instead of dividing.
			return (long)Math.Floor((double) sum / (double) count);
		}
	}
}
