/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Assets.Scripts.LevelManagement
{
	internal class List
	{
	}
}
