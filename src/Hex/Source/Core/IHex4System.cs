/*
 * A system that does its work in Execute and tells whether it is empty.
 */
namespace Alsanor.Hex4
{
    public interface IHex4System
    {
        void Execute();

        bool isEmpty { get; }
    }
}
