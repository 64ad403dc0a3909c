/*
 * Declares a parameterless void delegate for callbacks that take no arguments.
 */
namespace RuntimeUnitTestToolkit
{
	public delegate void LikeUnityAction();
}
