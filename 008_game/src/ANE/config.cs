/*
 * Declares a delegate type that takes no arguments and returns a string.
 */
namespace ANE
{
	public	delegate	string	GetPendingExecDelegate();
}
