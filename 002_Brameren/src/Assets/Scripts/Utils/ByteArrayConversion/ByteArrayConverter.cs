using System.Runtime.InteropServices;
using System.Text;

using System;

namespace Assets.Scripts.Utils.ByteArrayConversion
{
	public static partial class ByteArrayConverter
	{
		//Setup all the buffer sizes for each type
		public readonly static int BUFFER_SIZE_INT;
		public readonly static int BUFFER_SIZE_SHORT;
		public readonly static int BUFFER_SIZE_BOOL;
		public readonly static int BUFFER_SIZE_FLOAT;
		public readonly static int BUFFER_SIZE_DOUBLE;
		public readonly static int BUFFER_SIZE_LONG;
		public readonly static int BUFFER_SIZE_BYTE;

		/// <summary>
		/// Shared by every caller. Only one bool sequence can be written or read at a time, or the
		/// pending byte gets mixed up.
		/// </summary>
		private static byte currentBoolByte = 0;
		private static int boolIndex = 0;

		/// <summary>
		/// Sizes come from Marshal.SizeOf, so int is 4, short 2, long 8, float 4 and double 8
		/// bytes. A bool counts as 1 byte because up to eight bools are packed into one byte.
		/// </summary>
		static ByteArrayConverter ()
		{
			BUFFER_SIZE_INT = Marshal.SizeOf (typeof(int));
			BUFFER_SIZE_SHORT = Marshal.SizeOf (typeof(short));
			BUFFER_SIZE_FLOAT = Marshal.SizeOf (typeof(float));
			BUFFER_SIZE_DOUBLE = Marshal.SizeOf (typeof(double));
			BUFFER_SIZE_LONG = Marshal.SizeOf (typeof(long));
			BUFFER_SIZE_BYTE = Marshal.SizeOf (typeof(byte));
			BUFFER_SIZE_BOOL = 1;
		}

		//Ints
		public static int ByteArraySize (this int value)
		{
			return BUFFER_SIZE_INT;
		}
		/// <summary>
		/// The pointer write stores bytes in the machine's native order, the same order
		/// BitConverter uses in ReadInt.
		/// </summary>
		public static unsafe byte[] ToByteArray (this int value)
		{
			byte[] intBytes = new byte[BUFFER_SIZE_INT];

			fixed (byte* intBytePtr = intBytes) {
				(*(int*)intBytePtr) = value;
			}
			return (intBytes);
		}

		/// <summary>
		/// Create a byte array safely from int.
		/// </summary>
		/// <returns>The safe byte array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="targetArray">Target array.</param>
		/// <param name="targetIndex">Target index.</param>
		public static void ToByteArray_Safe (this int value, byte[] targetArray, ref int targetIndex)
		{
			// Array.Copy throws if targetArray lacks four bytes from targetIndex. In that case
			// targetIndex is left unchanged.
			byte[] data = BitConverter.GetBytes (value);

			System.Array.Copy (data, 0, targetArray, targetIndex, data.Length);
			targetIndex += BUFFER_SIZE_INT;
		}

		/// <summary>
		/// Reads the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static int ReadInt (this byte[] source, ref int startIndex)
		{
			// Throws if fewer than four bytes remain at startIndex. The index only advances after
			// a successful read.
			int result = BitConverter.ToInt32 (source, startIndex);
			startIndex += BUFFER_SIZE_INT;
			return result;
		}


		//Shorts
		public static int ByteArraySize (this short value)
		{
			return BUFFER_SIZE_SHORT;
		}
		
		public static unsafe byte[] ToByteArray (this short value)
		{
			byte[] shortBytes = new byte[BUFFER_SIZE_SHORT];
			
			fixed (byte* shortBytePtr = shortBytes) {
				(*(short*)shortBytePtr) = value;
			}
			return (shortBytes);
		}

		/// <summary>
		/// Create a byte array safely from short.
		/// </summary>
		/// <returns>The safe byte array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="targetArray">Target array.</param>
		/// <param name="targetIndex">Target index.</param>
		public static void ToByteArray_Safe (this short value, byte[] targetArray, ref int targetIndex)
		{
			byte[] data = BitConverter.GetBytes (value);

			System.Array.Copy (data, 0, targetArray, targetIndex, data.Length);
			targetIndex += BUFFER_SIZE_SHORT;
		}
		
		/// <summary>
		/// Reads the short.
		/// </summary>
		/// <returns>The short.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static short ReadShort (this byte[] source, ref int startIndex)
		{
			short result = BitConverter.ToInt16 (source, startIndex);
			startIndex += BUFFER_SIZE_SHORT;
			return result;
		}

		//Bytes
		public static int ByteArraySize (this byte value)
		{
			return BUFFER_SIZE_BYTE;
		}
		
		public static byte[] ToByteArray (this byte value)
		{
			byte[] byteBytes = new byte[BUFFER_SIZE_BYTE];
			byteBytes[0] = value;
			return (byteBytes);
		}
		
		public static void ToByteArray (this byte value, byte[] targetArray, ref int targetIndex)
		{
			targetArray [targetIndex] = value;
			targetIndex += BUFFER_SIZE_BYTE;
		}

		
		/// <summary>
		/// Reads the byte.
		/// </summary>
		/// <returns>The byte.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static byte ReadByte (this byte[] source, ref int startIndex)
		{
			byte result = source [startIndex];
			startIndex += BUFFER_SIZE_BYTE;
			return result;
		}

		//Longs
		public static int ByteArraySize (this long value)
		{
			return BUFFER_SIZE_LONG;
		}
		
		public static unsafe byte[] ToByteArray (this long value)
		{
			byte[] longBytes = new byte[BUFFER_SIZE_LONG];
			
			fixed (byte* longBytePtr = longBytes) {
				(*(long*)longBytePtr) = value;
			}
			return (longBytes);
		}

		/// <summary>
		/// Create a byte array safely from long.
		/// </summary>
		/// <returns>The safe byte array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="targetArray">Target array.</param>
		/// <param name="targetIndex">Target index.</param>
		public static void ToByteArray_Safe (this long value, byte[] targetArray, ref int targetIndex)
		{
			byte[] data = BitConverter.GetBytes (value);

			System.Array.Copy (data, 0, targetArray, targetIndex, data.Length);
			targetIndex += BUFFER_SIZE_LONG;
		}
		
		/// <summary>
		/// Reads the long.
		/// </summary>
		/// <returns>The long.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static long ReadLong (this byte[] source, ref int startIndex)
		{
			long result = BitConverter.ToInt64 (source, startIndex);
			startIndex += BUFFER_SIZE_LONG;
			return result;
		}
		
		//Booleans
		public static void ResetBoolCompression ()
		{
			currentBoolByte = 0;
			boolIndex = 0;
		}
		
		/// <summary>
		/// Only the first bool of each group of eight costs a byte. For example, ten bools cost
		/// 1+0*7+1+0 = 2 bytes. boolCount must start at 0 and follow the same sequence as the
		/// writer.
		/// </summary>
		public static int ByteArraySize (this bool value, ref int boolCount)
		{
			if (boolCount == 0) {
				++boolCount;
				return BUFFER_SIZE_BOOL;
			} else {
				++boolCount;
				if (boolCount == 8) {
					boolCount = 0;
				}
			}
			return 0;
		}
		
		public static byte[] ToByteArray (this bool value)
		{
			byte[] boolByte = new byte[BUFFER_SIZE_BOOL];
			boolByte [0] = (value == true) ? (byte)1 : (byte)0;
			return boolByte;
		}
		
		/// <summary>
		/// The first bool of a group claims a fresh byte at targetIndex and advances the index. The
		/// next seven go into that same byte, so other values written in between stay valid. For
		/// example, true, false, true gives one byte of value 5.
		/// </summary>
		public static void ToByteArray (this bool value, byte[] targetArray, ref int targetIndex, ref int boolCount)
		{
			if (boolCount == 0) {
				currentBoolByte = (value == true) ? (byte)1 : (byte)0;		//0000000X
				boolIndex = targetIndex;
				targetArray [targetIndex] = currentBoolByte;
				
				targetIndex += BUFFER_SIZE_BOOL;
				++boolCount;
			} else {
				// Adding works like a bitwise OR here, because bit boolCount is still zero in
				// currentBoolByte.
				currentBoolByte += (byte)((value == true ? 1 : 0) << boolCount);	//XYZX0000
				targetArray [boolIndex] = currentBoolByte;
				++boolCount;
				
				if (boolCount == 8) {
					boolCount = 0;
				}
			}
		}
		
		/// <summary>
		/// This mirrors the packing. A byte is consumed only when boolCount is 0, so the reader
		/// must interleave bools and other values exactly as they were written.
		/// </summary>
		public static bool ReadBool (this byte[] source, ref int startIndex, ref int boolCount)
		{
			if (boolCount == 0) {
				currentBoolByte = source [startIndex];
				startIndex += BUFFER_SIZE_BOOL;
			}
			// Shifting and taking the remainder mod 2 picks out bit boolCount. For example, 5 >> 2
			// = 1 gives true.
			bool result = ((currentBoolByte >> boolCount) % 2) == 1;
			
			++boolCount;					//increment to next bit
			if (boolCount == 8) {
				boolCount = 0;
			}
			return result;
		}



		//Floats
		public static int ByteArraySize (this float value)
		{
			return BUFFER_SIZE_FLOAT;
		}
		
		public static unsafe byte[] ToByteArray (this float value)
		{
			byte[] floatBytes = new byte[BUFFER_SIZE_FLOAT];
			
			fixed (byte* floatBytePtr = floatBytes) {
				(*(float*)floatBytePtr) = value;
			}
			return (floatBytes);
		}

		/// <summary>
		/// Create a byte array safely from float.
		/// </summary>
		/// <returns>The safe byte array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="targetArray">Target array.</param>
		/// <param name="targetIndex">Target index.</param>
		public static void ToByteArray_Safe (this float value, byte[] targetArray, ref int targetIndex)
		{
			byte[] data = BitConverter.GetBytes (value);

			System.Array.Copy (data, 0, targetArray, targetIndex, data.Length);
			targetIndex += BUFFER_SIZE_FLOAT;
		}
		
		/// <summary>
		/// Reads the float.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static float ReadFloat (this byte[] source, ref int startIndex)
		{
			float result = BitConverter.ToSingle (source, startIndex);
			startIndex += BUFFER_SIZE_FLOAT;
			return result;
		}


		//Doubles
		public static int ByteArraySize (this double value)
		{
			return BUFFER_SIZE_DOUBLE;
		}
		
		public static unsafe byte[] ToByteArray (this double value)
		{
			byte[] doubleBytes = new byte[BUFFER_SIZE_DOUBLE];
			
			fixed (byte* floatBytePtr = doubleBytes) {
				(*(double*)floatBytePtr) = value;
			}
			return (doubleBytes);
		}

		/// <summary>
		/// Create a byte array safely from double.
		/// </summary>
		/// <returns>The safe byte array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="targetArray">Target array.</param>
		/// <param name="targetIndex">Target index.</param>
		public static void ToByteArray_Safe (this double value, byte[] targetArray, ref int targetIndex)
		{
			byte[] data = BitConverter.GetBytes (value);

			System.Array.Copy (data, 0, targetArray, targetIndex, data.Length);
			targetIndex += BUFFER_SIZE_DOUBLE;
		}
		
		/// <summary>
		/// Reads the double.
		/// </summary>
		/// <returns>The double.</returns>
		/// <param name="source">Source.</param>
		/// <param name="startIndex">Start index.</param>
		public static double ReadDouble (this byte[] source, ref int startIndex)
		{
			double result = BitConverter.ToDouble (source, startIndex);
			startIndex += BUFFER_SIZE_DOUBLE;
			return result;
		}


		//Strings
		/// <summary>
		/// This returns the byte count of a string. The int returned is the byte length of the string + constant for indicating the size of the string.
		/// </summary>
		/// <returns>The byte array size.</returns>
		/// <param name="value">Value.</param>
		public static int ByteArraySize (this string value)
		{
			// The size is the 2-byte length prefix plus the UTF-8 byte count. For example, "héllo"
			// encodes to 6 bytes, so the size is 8.
			int stringByteCount = Encoding.UTF8.GetByteCount (value);
			return BUFFER_SIZE_SHORT + stringByteCount;
		}

		public static byte[] ToByteArray (this string value)
		{
			byte[] stringBytes = Encoding.UTF8.GetBytes (value);
			// The length prefix is a short, so the encoded text must stay within 32767 bytes.
			short sizeInBytes = (short)stringBytes.Length;
				
			byte[] stringSize = sizeInBytes.ToByteArray ();
			byte[] stringData = new byte[sizeInBytes + BUFFER_SIZE_SHORT];	//Size of string + bytes needed to store the length of the string itself.
			System.Array.Copy (stringSize, (Array)stringData, BUFFER_SIZE_SHORT);		//copy in size of string
			System.Array.Copy (stringBytes, 0, (Array)stringData, BUFFER_SIZE_SHORT, (int)sizeInBytes);

			//Do not fill the end as we don't know how long the full array has to be to store the string data.
			return stringData;
		}

		public static void ToByteArray (this string value, byte[] targetArray, ref int targetIndex)
		{
			// The text is encoded first, two bytes past targetIndex, because the length is only
			// known afterwards. For example, "abc" at index 10 fills 12..14, the prefix goes in
			// 10..11, and the index ends at 15.
			short byteCount = (short)Encoding.UTF8.GetBytes (value, 0, value.Length, targetArray, targetIndex + BUFFER_SIZE_SHORT);
			
			//store this away at the front of the target array.
			ToByteArray_Safe (byteCount, targetArray, ref targetIndex);
			
			targetIndex += byteCount;
		}

		public static string ReadString (this byte[] source, ref int startIndex)
		{
			short byteLength = source.ReadShort (ref startIndex);
			
			// A length of -1 marks a null string. The index has already moved past the prefix.
			if (byteLength == -1) {
				return null;
			}

			// Throws if fewer than byteLength bytes remain.
			string ret = Encoding.UTF8.GetString (source, startIndex, byteLength);
			startIndex += byteLength;
			return ret;
		}

	}
}
