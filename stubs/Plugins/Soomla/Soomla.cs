// Stand-in for the Soomla SDK: some old scripts import the namespace and call nothing in it.
namespace Soomla
{
    // A namespace reaches another assembly only through a type inside it.
    internal class SoomlaNamespace
    {
    }
}
