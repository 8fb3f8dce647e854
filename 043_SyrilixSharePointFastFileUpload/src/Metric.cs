/*
 * Holds a value that callers set directly and reports its current value as an already completed
 * task whenever it is read.
 */
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public class Metric : IMetric
	{
		public Metric(string name, string description)
		{
			Name = name;
			Description = description;
		}

		public string Name { get; }

		public string Description { get; }

		public Task<long> GetValue()
		{
			return Task.FromResult(Value);
		}

		public long Value { get; set; }
	}

}
