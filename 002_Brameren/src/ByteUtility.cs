/*
 * Converts any serializable object to a byte array and back with BinaryFormatter; ToObject
 * reverses ToByteArray, so its input must be bytes that formatter wrote.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// This script can take bytes and turn them into objects
/// </summary>
public static class ByteUtility
{
    public static byte[] ToByteArray(System.Object obj)
    {
        BinaryFormatter bf = new BinaryFormatter();

        using (MemoryStream memoryStream = new MemoryStream())
        {
            bf.Serialize(memoryStream, obj);
            return memoryStream.ToArray();
        }
    }

    public static T ToObject<T>(byte[] arrBytes)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter convertor = new BinaryFormatter();
            stream.Write(arrBytes, 0, arrBytes.Length);
            // Writing leaves the position at the end; rewinding to zero lets Deserialize read from
            // the first byte.
            stream.Seek(0, SeekOrigin.Begin);
            object obj = convertor.Deserialize(stream);
            // A wrong T throws InvalidCastException here.
            return (T)obj;
        }
    }
}
