// Stand-in for the Griaule fingerprint SDK: an 8-bit grey image as the reader delivers it.
namespace GriauleFingerprintLibrary.DataTypes
{
    public class FingerprintRawImage
    {
        public byte[] RawImage { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
