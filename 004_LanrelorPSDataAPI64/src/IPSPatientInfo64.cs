using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a Patient Information in an PSDataAPI data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("AF2F6C9B-8DEF-4243-BC02-B29B50538F22")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSPatientInfo64
	{
		/// <summary>
		/// Gets the number of patient attributes available.
		/// </summary>
		uint AttributeCount { get; }

		/// <summary>
		/// Gets an attribute name from an index.
		/// </summary>
		/// <param name="index">Index of the requested attribute name.</param>
		/// <returns>Name of the attribute.</returns>
		string AttributeName(uint index);

		/// <summary>
		/// Gets an attribute value from an index.
		/// </summary>
		/// <param name="index">Index of the requested attribute value.</param>
		/// <returns>Value of the attribute.</returns>
		string AttributeValue(uint index);

		/// <summary>
		/// Gets a requested attribute from the open file.
		/// </summary>
		/// <param name="attribute">Name of the attribute.</param>
		string Attribute(string attribute);
	}
}
