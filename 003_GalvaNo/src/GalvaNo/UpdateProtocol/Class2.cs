/*
 * Declares an internal class with no fields, methods or constructors.
 */
namespace GalvaNo.UpdateProtocol
{
    class Class2
    {
    }
}
