/*
 * Single-method contract for types that expose a parameterless Update operation with no result.
 */
namespace Syrilix.SharePoint
{
	internal interface IUpdatable
	{
		void Update();
	}
}
