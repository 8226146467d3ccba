// Stand-in for the Griaule fingerprint SDK: a template over unmanaged memory or bytes.
using System;
using System.Runtime.InteropServices;

namespace GriauleFingerprintLibrary.DataTypes
{
    public class FingerprintTemplate
    {
        /// <summary>16 x 16 cells of mean intensity: a fixed length, a multiple of 16.</summary>
        public const int TemplateSize = 256;

        public byte[] Buffer { get; set; }
        public int Size { get; set; }

        public FingerprintTemplate()
        {
        }

        public FingerprintTemplate(IntPtr data, int size)
        {
            Buffer = new byte[size];
            Marshal.Copy(data, Buffer, 0, size);
            Size = size;
        }

        public FingerprintTemplate(byte[] data)
        {
            Buffer = data;
            Size = data.Length;
        }

        internal byte[] ToArray()
        {
            if (Buffer == null)
                return new byte[0];
            if (Size >= Buffer.Length)
                return Buffer;
            byte[] data = new byte[Size];
            Array.Copy(Buffer, data, Size);
            return data;
        }
    }
}
