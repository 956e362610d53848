/*
 * Converts between packed structs and the byte arrays sent and received on the network. Both
 * directions stage the data in unmanaged memory sized by Marshal.SizeOf and free it in a finally
 * block, even if marshalling throws.
 */
using System;
using System.Runtime.InteropServices;

namespace GameNet
{
	/// <summary>
	/// 结构体与字节数组转换 (packed structs as the server sends them; a short payload is padded with zeros)
	/// </summary>
	public static class StructConverterByteArray
	{
		public static byte[] StructToBytes(object structure)
		{
			int size = Marshal.SizeOf(structure);
			byte[] bytes = new byte[size];
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.StructureToPtr(structure, ptr, false);
				Marshal.Copy(ptr, bytes, 0, size);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			return bytes;
		}

		public static object BytesToStruct(byte[] bytes, Type type)
		{
			int size = Marshal.SizeOf(type);
			byte[] buffer = new byte[size];
			// Copies at most the struct's size into a zeroed buffer. A short payload keeps
			// trailing zeros, and extra bytes are ignored, so a size mismatch never overruns.
			Buffer.BlockCopy(bytes, 0, buffer, 0, Math.Min(size, bytes.Length));
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.Copy(buffer, 0, ptr, size);
				return Marshal.PtrToStructure(ptr, type);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}
	}
}
