/*
 * Declares a generic void delegate that takes one argument of type T0.
 */
namespace RuntimeUnitTestToolkit
{
	public delegate void LikeUnityAction<T0>(T0 arg0);
}
