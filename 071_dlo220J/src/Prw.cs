/*
 * Declares Prw as a subclass of PHG that adds no members of its own.
 */
namespace dlo220J
{
	class Prw : PHG
	{
	}
}
