/*
 * Extracts the native SQLite interop library from the executing assembly's embedded resources into
 * an x64 or x86 subfolder beside the entry assembly, choosing the folder by process bitness. The
 * file is written only when it is absent, so an existing copy is never replaced.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace CallaRex
{
    public class HelperMethods
    {
        private static bool Is64BitProcess()
        {
            // Pointers are 8 bytes only in a 64-bit process, so any other size selects the x86
            // folder and resource.
            return IntPtr.Size == 8;
        }

        public static void LoadSQLiteNative()
        {
            Assembly
                current = Assembly.GetExecutingAssembly();

            var folderName = Is64BitProcess() ? "x64" : "x86";
            var executablePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var folderPath = executablePath + @"\" + folderName;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            var sqliteInteropFile = folderPath + @"\" + "SQLite.Interop.dll";

            if (!File.Exists(sqliteInteropFile))
            {
                String resourceName = "CallaRex.native." + (Is64BitProcess() ? "x64." : "x86.") + "SQLite.Interop.dll";

                using (Stream
                  stm = current.GetManifestResourceStream(resourceName))
                {
                    Console.WriteLine(resourceName);
                    // Create a byte[] from the stream
                    var binaryReader = new BinaryReader(stm);
                    // The whole resource is read in one call, and the cast limits it to lengths
                    // that fit in an int.
                    byte[] buffer = binaryReader.ReadBytes((int)stm.Length);

                    File.WriteAllBytes(sqliteInteropFile, buffer);
                }
            }
        }
    }
}
