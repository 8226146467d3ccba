/*
 * Converts 8-bit raw grayscale images to WSQ and back through a native library, and passes license
 * text to that library. Each conversion copies the managed array into unmanaged memory and calls
 * the native routine through Proxy. It then copies the result into a new array and frees both
 * unmanaged buffers in finally. It returns null on a non-zero native code or on
 * OutOfMemoryException.
 */
using System;
using System.Runtime.InteropServices;

namespace Valronor.tngo
{
	public class Tngo
	{
		public static byte[] RawToWSQ(byte[] image, int width, int height)
		{
			IntPtr outImage = IntPtr.Zero;
			IntPtr dataIn = IntPtr.Zero;
			try
			{
				// One byte per pixel is assumed, so image must hold at least width*height bytes.
				dataIn = Marshal.AllocCoTaskMem(width * height);
				Marshal.Copy(image, 0, dataIn, width * height);

				int outImageSize = 0;
				int byteSize = width * height * Marshal.SizeOf(typeof(byte));
				// The encoded output gets a buffer as large as the raw input. For example, 500x500
				// reserves 250000 bytes.
				outImage = Marshal.AllocHGlobal(byteSize);
				Int32 result = Proxy.EncodeWSQ(dataIn, width, height, 15, outImage, ref outImageSize);
				if (result != (int)ReturnCodes.SUCCESS)
				{
					return null;
				}

				// The native call set outImageSize to the encoded length. The reallocated pointer
				// is stored back so that finally frees the current block.
				outImage = Marshal.ReAllocHGlobal(outImage, (IntPtr)outImageSize);

				byte[] imageData = new byte[outImageSize];
				Marshal.Copy(outImage, imageData, 0, outImageSize);

				return imageData;
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
			finally
			{
				// Both pointers start as IntPtr.Zero, so these frees still run correctly if an
				// allocation never happened.
				Marshal.FreeCoTaskMem(dataIn);
				Marshal.FreeHGlobal(outImage);
			}
		}

		public static byte[] WSQToRaw(byte[] image, int width, int height)
		{
			IntPtr outImage = IntPtr.Zero;
			int outWidth = 0;
			int outHeight = 0;
			IntPtr dataIn = IntPtr.Zero;
			try
			{
				dataIn = Marshal.AllocCoTaskMem(image.Length);
				Marshal.Copy(image, 0, dataIn, image.Length);

				int byteSize = width * height * Marshal.SizeOf(typeof(byte));
				outImage = Marshal.AllocHGlobal(byteSize);
				// The decoded width and height are ignored. The copy size comes from the caller's
				// width and height, which must match the encoded image.
				Int32 result = Proxy.DecodeWSQ(dataIn, image.Length, outImage, ref outWidth, ref outHeight);
				if (result != (int)ReturnCodes.SUCCESS)
				{
					return null;
				}

				byte[] imageData = new byte[width * height];
				Marshal.Copy(outImage, imageData, 0, width * height);

				return imageData;
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
			finally
			{
				Marshal.FreeCoTaskMem(dataIn);
				Marshal.FreeHGlobal(outImage);
			}
		}

		public static ReturnCodes CL(string licenseText, ref uint nClients, ref uint nRegisters)
		{
			// The native integer result is cast directly to ReturnCodes.
			return (ReturnCodes)Proxy.lOwKewoH(licenseText, ref nClients, ref nRegisters);
		}
	}

	static class Proxy
	{
		#region imports

		[DllImport("tngo.dll", EntryPoint = "aUkOLMnh")]
		public static extern Int32 EncodeWSQ(IntPtr image, Int32 width, Int32 height, Int32 rate, [Out] IntPtr outImage, ref Int32 outImageSize);

		[DllImport("tngo.dll", EntryPoint = "UmnuOkwkdu")]
		public static extern Int32 DecodeWSQ(IntPtr image, Int32 imageSize, [Out] IntPtr outImage, ref Int32 width, ref Int32 height);

		[DllImport("tngo.dll")]
		public static extern Int32 lOwKewoH(string licTxt, ref UInt32 nClients, ref UInt32 nRegisters);

		#endregion imports
	}

	public enum ReturnCodes
	{
		SUCCESS = 0,

		// errors
		LICENSE_PARSER_ERROR = -1,
		LICENSE_INVALID_HARDWARE_ID = -2,
		LICENSE_EXPIRED = -3
	}
}
