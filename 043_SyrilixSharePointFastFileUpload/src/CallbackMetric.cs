/*
 * Turns a caller-supplied function into a metric, calling it synchronously on every read and
 * handing back its result as an already completed task.
 */
using System;
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class CallbackMetric : IMetric
	{
		private readonly Func<long> _callback;

		public CallbackMetric(string name, string description, Func<long> callback)
		{
			Name = name;
			Description = description;
			_callback = callback;
		}

		public string Name { get; }

		public string Description { get; }

		public Task<long> GetValue()
		{
			return Task.FromResult(_callback());
		}
	}
}
