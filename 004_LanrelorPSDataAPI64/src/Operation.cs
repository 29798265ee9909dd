/*
 * Operation codes numbered from 1, held as unsigned 32-bit integers.
 */
namespace Lanrelor.PSDataAPI64
{
    public enum Operation : uint
    {
        Create = 1,
        Call = 2,
        Destroy = 3,
        Identify = 4
    }



}
