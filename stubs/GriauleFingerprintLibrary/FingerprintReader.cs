// Stand-in for the Griaule fingerprint SDK: the reader side. The reader is the folder that the
// appSettings key FingerprintReaderFolder names (a relative name is taken from the program's
// folder); each binary PGM file (P5, 8-bit grey, *.pgm) placed there is one finger put on the
// reader: it goes down, its image is captured, and it is lifted by deleting the file.
using GriauleFingerprintLibrary.DataTypes;
using GriauleFingerprintLibrary.Events;
using GriauleFingerprintLibrary.Exceptions;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace GriauleFingerprintLibrary
{
    public partial class FingerprintCore
    {
        /// <summary>Raised by Initialize when the reader is plugged; Source is its folder.</summary>
        public event EventHandler<StatusEventArgs> onStatus;
        public event EventHandler<FingerEventArgs> onFinger;
        public event EventHandler<ImageEventArgs> onImage;

        private string readerFolder;
        private object capture;
        private readonly object captureSync = new object();

        private void PlugReader()
        {
            string folder = ConfigurationManager.AppSettings["FingerprintReaderFolder"];
            if (string.IsNullOrEmpty(folder))
                return;
            readerFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            Directory.CreateDirectory(readerFolder);
            onStatus?.Invoke(this, new StatusEventArgs { Source = readerFolder });
        }

        public void StartCapture(string source)
        {
            CheckInitialized();
            if (source != readerFolder)
                throw new FingerprintException("Unknown reader " + source);
            lock (captureSync)
            {
                if (capture != null)
                    return;
                object token = capture = new object();
                new Thread(() => Capture(token)) { IsBackground = true }.Start();
            }
        }

        public void StopCapture(string source)
        {
            lock (captureSync)
                capture = null;
        }

        /// <summary>Takes the files in name order until StopCapture; a file it cannot read yet is tried again.</summary>
        private void Capture(object token)
        {
            while (capture == token)
            {
                string file = null;
                FingerprintRawImage image = null;
                try
                {
                    file = Directory.GetFiles(readerFolder, "*.pgm").OrderBy(f => f).FirstOrDefault();
                    if (file != null)
                        image = ReadImage(file);
                }
                catch (IOException)
                {
                }
                if (image == null)
                {
                    Thread.Sleep(50);
                    continue;
                }
                onFinger?.Invoke(this, new FingerEventArgs { Source = readerFolder, EventType = FingerEventType.FINGER_DOWN });
                onImage?.Invoke(this, new ImageEventArgs { Source = readerFolder, RawImage = image });
                File.Delete(file);
                onFinger?.Invoke(this, new FingerEventArgs { Source = readerFolder, EventType = FingerEventType.FINGER_UP });
            }
        }

        private static FingerprintRawImage ReadImage(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            int position = 0;
            if (NextToken(data, ref position) != "P5")
                throw new IOException(file + " is not a binary PGM image");
            int width = NextNumber(data, ref position);
            int height = NextNumber(data, ref position);
            if (NextNumber(data, ref position) != 255 || data.Length < position + 1 + width * height)
                throw new IOException(file + " is not a whole 8-bit PGM image");
            byte[] pixels = new byte[width * height];
            Array.Copy(data, position + 1, pixels, 0, pixels.Length);
            return new FingerprintRawImage { RawImage = pixels, Width = width, Height = height };
        }

        private static int NextNumber(byte[] data, ref int position)
        {
            int number;
            if (!int.TryParse(NextToken(data, ref position), out number))
                throw new IOException("Bad PGM header");
            return number;
        }

        /// <summary>The next header field, skipping white space and # comments.</summary>
        private static string NextToken(byte[] data, ref int position)
        {
            while (position < data.Length && (data[position] == '#' || char.IsWhiteSpace((char)data[position])))
            {
                if (data[position] == '#')
                    while (position < data.Length && data[position] != '\n')
                        position++;
                else
                    position++;
            }
            int start = position;
            while (position < data.Length && !char.IsWhiteSpace((char)data[position]))
                position++;
            return Encoding.ASCII.GetString(data, start, position - start);
        }
    }
}
