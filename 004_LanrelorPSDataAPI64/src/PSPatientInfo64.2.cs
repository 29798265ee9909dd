using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Attributes are read either by position or by name.
    /// </summary>
    [ComVisible(true), Guid("40DFF544-BE30-47D3-B488-A35A6AFDEF19"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSPatientInfo64:
        IDisposable
    {
        [DispId(1)] uint AttributeCount { get; }

        /// <summary>
        /// Valid indexes are 0 to AttributeCount minus one when the list is zero-based;
        /// AttributeValue uses the same index.
        /// </summary>
        [DispId(2)] string AttributeName(uint index);

        [DispId(3)] string AttributeValue(uint index);

        [DispId(4)] string Attribute(string attribute);
    }

    /// <summary>
    /// Implicit values continue from 1, matching the DispIds one to one.
    /// </summary>
    internal enum PatientInfoFunction : uint
    {
        AttributeCount = 1,
        AttributeName,
        AttributeValue,
        Attribute
    }
}
