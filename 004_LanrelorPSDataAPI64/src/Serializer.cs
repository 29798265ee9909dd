/*
 * Stream extension methods that define the byte format used on the shim pipe. Numbers are the raw
 * BitConverter bytes in the machine's byte order. Strings are an int32 character count followed by
 * UTF-16 bytes, and float lists are an int32 count followed by 4-byte floats. Each reader throws
 * IOException when a single Read returns fewer bytes than the value needs.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

[System.Runtime.InteropServices.ComVisible(false)]
public static class Serializer
{
	public static short ReadInt16(this Stream s)
	{
		byte[] buffer = new byte[2];
		if (s.Read(buffer, 0, 2) != 2)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToInt16(buffer, 0);
	}

	public static int ReadInt32(this Stream s)
	{
		byte[] buffer = new byte[4];
		if (s.Read(buffer, 0, 4) != 4)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToInt32(buffer, 0);
	}

	public static uint ReadUInt32(this Stream s)
	{
		byte[] buffer = new byte[4];
		if (s.Read(buffer, 0, 4) != 4)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToUInt32(buffer, 0);
	}

	public static long ReadInt64(this Stream s)
	{
		byte[] buffer = new byte[8];
		if (s.Read(buffer, 0, 8) != 8)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToInt64(buffer, 0);
	}

	public static ulong ReadUInt64(this Stream s)
	{
		byte[] buffer = new byte[8];
		if (s.Read(buffer, 0, 8) != 8)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToUInt64(buffer, 0);
	}

	public static float ReadFloat(this Stream s)
	{
		byte[] buffer = new byte[4];
		if (s.Read(buffer, 0, 4) != 4)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToSingle(buffer, 0);
	}

	public static double ReadDouble(this Stream s)
	{
		byte[] buffer = new byte[8];
		if (s.Read(buffer, 0, 8) != 8)
			throw new IOException("Unable to read necessary number of bytes.");
		return System.BitConverter.ToDouble(buffer, 0);
	}

	/// <summary>
	/// For "Fp1" the count is 3 and 6 bytes follow. A count of 0 gives an empty string.
	/// </summary>
	public static string ReadString(this Stream s)
	{
		int nChar = s.ReadInt32();
		byte[] buffer = new byte[nChar * 2];
		if (s.Read(buffer, 0, nChar * 2) != nChar * 2)
			throw new IOException("Unable to read necessary number of bytes.");
		return Encoding.Unicode.GetString(buffer);
	}

	/// <summary>
	/// A count of 0 returns an empty list. Otherwise each float is read in order with ReadFloat.
	/// </summary>
	public static IList<float> ReadFloatArray(this Stream s)
	{
		int nFloats = s.ReadInt32();
		List<float> floats = new List<float>(nFloats);

		for (int i = 0; i < nFloats; i++)
		{
			floats.Add(s.ReadFloat());
		}

		return floats;
	}

	/// <summary>
	/// A variant boolean takes 2 bytes, and any nonzero value, such as -1, is true.
	/// </summary>
	public static bool ReadVariantBool(this Stream s)
	{
		return s.ReadInt16() != 0;
	}

	public static void Write(this Stream s, int i)
	{
		byte[] buffer = System.BitConverter.GetBytes(i);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, uint ui)
	{
		byte[] buffer = System.BitConverter.GetBytes(ui);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, long l)
	{
		byte[] buffer = System.BitConverter.GetBytes(l);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, ulong ul)
	{
		byte[] buffer = System.BitConverter.GetBytes(ul);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, float f)
	{
		byte[] buffer = System.BitConverter.GetBytes(f);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, double d)
	{
		byte[] buffer = System.BitConverter.GetBytes(d);
		s.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Dates go as OLE Automation doubles: whole days count from the OLE base date and the fraction
	/// is the time of day, so a fraction of .5 is noon.
	/// </summary>
	public static void Write(this Stream s, System.DateTime dt)
	{
		s.Write(dt.ToOADate());
	}

	public static void Write(this Stream s, string str)
	{
		// The count is in UTF-16 code units, so it matches the bytes GetBytes writes and the 2
		// bytes per unit that ReadString expects.
		int nChar = str.Length;
		s.Write(nChar);
		byte[] buffer = Encoding.Unicode.GetBytes(str);
		s.Write(buffer, 0, buffer.Length);
	}

	public static void Write(this Stream s, IList<float> floats)
	{
		int nFloats = floats.Count;
		s.Write(nFloats);

		foreach (float f in floats)
			Serializer.Write(s, f);
	}

	/// <summary>
	/// Written as a full 4-byte int through Write(int).
	/// </summary>
	public static void Write(this Stream s, bool b)
	{
		if (b) // Variant -1 == boolean true
			s.Write(-1);
		else
			s.Write(0);
	}
}
