/*
 * An event-argument type that carries no data of its own.
 */
namespace RuntimeUnitTestToolkit
{
    public class MyEventArgs : System.EventArgs
    {
    }
}
