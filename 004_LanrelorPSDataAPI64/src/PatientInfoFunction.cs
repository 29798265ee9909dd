/*
 * Internal uint codes, from 1 upward, naming kinds of patient attribute information.
 */
namespace Lanrelor.PSDataAPI64
{
    internal enum PatientInfoFunction : uint
    {
        AttributeCount = 1,
        AttributeName,
        AttributeValue,
        Attribute
    }
}
