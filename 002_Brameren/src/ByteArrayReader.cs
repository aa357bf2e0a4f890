/*
 * Wraps a byte array and a cursor so values can be read in sequence; each Read method delegates to
 * ByteArrayConverter, which advances currentIndex by the bytes it consumed.
 */
using System;
using Assets.Scripts.Utils.ByteArrayConversion;

public class ByteArrayReader
{
	public int currentIndex;
	private byte[] byteArray;

	/// <summary>
	/// Create ByteArrayReader.
	/// 
	/// This holds a reference and current index.
	/// </summary>
	public ByteArrayReader (byte[] byteArray)
	{
		this.byteArray = byteArray;
	}

	public bool IsAtEnd ()
	{
		// Equality is exact, so this is true only once reads have consumed every byte.
		return byteArray.Length == currentIndex;
	}

	public int ReadInt ()
	{
		return ByteArrayConverter.ReadInt (byteArray, ref currentIndex);
	}

	public short ReadShort ()
	{
		return ByteArrayConverter.ReadShort (byteArray, ref currentIndex);
	}

	public byte ReadByte ()
	{
		return ByteArrayConverter.ReadByte (byteArray, ref currentIndex);
	}

	public long ReadLong ()
	{
		return ByteArrayConverter.ReadLong (byteArray, ref currentIndex);
	}

	public float ReadFloat ()
	{
		return ByteArrayConverter.ReadFloat (byteArray, ref currentIndex);
	}

	public double ReadDouble ()
	{
		return ByteArrayConverter.ReadDouble (byteArray, ref currentIndex);
	}

	/// <summary>
	/// The caller owns boolCount: pass the same variable, starting at 0, across consecutive bools
	/// so that eight of them share one byte.
	/// </summary>
	public bool ReadBool (ref int boolCount)
	{
		return ByteArrayConverter.ReadBool (byteArray, ref currentIndex, ref boolCount);
	}

	public string ReadString ()
	{
		return ByteArrayConverter.ReadString (byteArray, ref currentIndex);
	}

	public object ReadEnum (Type type)
	{
		// Enums are read as a two-byte short and boxed into the given enum type.
		short result = ReadShort ();
		//Convert short to enum
		return Enum.ToObject (type, result);
	}

}
