/*
 * Sets up a SQLite database in order: it extracts the native SQLite library, creates a database
 * file at a fixed path under the common application data folder, opens it for writing, and runs an
 * embedded SQL script as one command. Any exception is printed, and the exit code is set to 1.
 */
using System;
using System.Reflection;
using System.Data.SQLite;
using System.IO;

namespace CallaRex
{
    class Program
    {
        private static string GetSQLScript()
        {
            Assembly
                current = Assembly.GetExecutingAssembly();

            String resourceName = "CallaRex.CallaRex.sql";

            using (Stream
              stm = current.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stm))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        static void Main(string[] args)
        {
            try
            {
                // The native library is extracted before the first SQLite call in this method.
                HelperMethods.LoadSQLiteNative();
                Console.WriteLine("Starting DB configuration...");

                string dbPath = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Valronor\Zenrilin\Data\zenrilin_core.db3");

                // Creates a new empty file, replacing any database already at that path.
                SQLiteConnection.CreateFile(dbPath);
                string connStr = string.Format(@"Data Source={0};Read Only=False", dbPath);

                SQLiteConnection
                    dbConn = new SQLiteConnection(connStr);

                dbConn.Open();

                SQLiteCommand
                    cmd = new SQLiteCommand(GetSQLScript(), dbConn);

                cmd.ExecuteNonQuery();
                Console.WriteLine("DB configuration finished...");
            }
            catch (Exception ex)
            {
                // Every failure is printed, and the exit code tells the caller it failed.
                Console.WriteLine(ex.ToString());
                Environment.ExitCode = 1;
            }
        }
    }
}
