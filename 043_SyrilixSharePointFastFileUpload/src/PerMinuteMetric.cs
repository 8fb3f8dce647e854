/*
 * Turns another metric into a rate per minute, timing from the first read of this metric rather
 * than from construction.
 */
using System;
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class PerMinuteMetric : IMetric
	{
		private readonly IMetric _innerMetric;
		private DateTime _startTime = DateTime.MinValue;

		public PerMinuteMetric(string name, string description, IMetric innerMetric)
		{
			_innerMetric = innerMetric;
			Name = name;
			Description = description;
		}

		public string Name { get; }

		public string Description { get; }

		public Task<long> GetValue()
		{
			// The first read only starts the clock and reports 0.
			if (_startTime == DateTime.MinValue)
			{
				_startTime = DateTime.Now;
				return Task.FromResult(0L);
			}

			var elapsedTotalMinutes = (DateTime.Now - _startTime).TotalMinutes;
			// Reports 0 until six seconds have passed so that a tiny divisor cannot inflate the
			// rate; later, an inner value of 30 after 2.5 minutes gives 12.
			if (elapsedTotalMinutes < 0.1)
			{
				return Task.FromResult(0L);
			}

			return Task.Run(async () => (long) Math.Floor(await _innerMetric.GetValue() / elapsedTotalMinutes));
		}
	}
}
