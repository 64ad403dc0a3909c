/*
 * Declares an event handler delegate that receives the sender object and a MyEventArgs.
 */
namespace RuntimeUnitTestToolkit
{
    public delegate void MyEventHandler(object sender, MyEventArgs eventArgs);
}
