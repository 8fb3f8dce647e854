/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace ft220W;

class Eah
{
	public Eah()
	{
	}
}
