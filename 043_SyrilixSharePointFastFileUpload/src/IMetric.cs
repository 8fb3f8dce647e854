/*
 * Contract for a named, described value that is read asynchronously as a long.
 */
using System.Threading.Tasks;

namespace Syrilix.SharePoint.FastFileUpload
{
	public interface IMetric
	{
		string Name { get; }

		string Description { get; }

		Task<long> GetValue();
	}
}
