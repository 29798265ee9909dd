using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a Patient Information in an PSDataAPI data file.
	/// Attributes are read either by position or by name.
	/// </summary>
	[ComVisible(true)]
	[Guid("AF2F6C9B-8DEF-4243-BC02-B29B50538F22")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSPatientInfo64 : IDisposable
	{
		/// <summary>
		/// Gets the number of patient attributes available.
		/// </summary>
		[DispId(1)]
		uint AttributeCount { get; }

		/// <summary>
		/// Gets an attribute name from an index.
		/// Valid indexes are 0 to AttributeCount minus one when the list is zero-based;
		/// AttributeValue uses the same index.
		/// </summary>
		/// <param name="index">Index of the requested attribute name.</param>
		/// <returns>Name of the attribute.</returns>
		[DispId(2)]
		string AttributeName(uint index);

		/// <summary>
		/// Gets an attribute value from an index.
		/// </summary>
		/// <param name="index">Index of the requested attribute value.</param>
		/// <returns>Value of the attribute.</returns>
		[DispId(3)]
		string AttributeValue(uint index);

		/// <summary>
		/// Gets a requested attribute from the open file.
		/// </summary>
		/// <param name="attribute">Name of the attribute.</param>
		[DispId(4)]
		string Attribute(string attribute);
	}
}
