/*
 * Runs the built programs as child processes under mono, from each part's bin/Debug folder, three
 * folders above the test binaries. CreateDatabase runs CallaRex to completion. StartZenrilin
 * starts the server only once, so later tests rebuild the database underneath the running server.
 * Parallel tests are off for the assembly because every test shares that one database and server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Runs the built programs as the README does: from each part's bin/Debug under mono.
    /// </summary>
    static class TestEnvironment
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));

        public static string Output(string part)
        {
            return Path.Combine(Root, part, "bin", "Debug");
        }

        public static Process Start(string part, string exe)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Output(part), exe) + "\"")
            {
                WorkingDirectory = Output(part),
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // With MONO_IOMAP set to all, mono ignores case and backslash differences in the
            // programs' file paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        /// <summary>Creates the core database afresh with CallaRex and returns what it printed.</summary>
        public static string CreateDatabase()
        {
            Directory.CreateDirectory("/usr/share/Valronor/Zenrilin/Data");
            using (Process callaRex = Start("CallaRex", "CallaRex.exe"))
            {
                // The output is read to the end before waiting; otherwise a full stdout pipe could
                // block the child until the wait times out.
                string output = callaRex.StandardOutput.ReadToEnd();
                Assert.True(callaRex.WaitForExit(60000));
                return output;
            }
        }

        static Process zenrilin;

        /// <summary>Starts the Zenrilin server once for the whole run, on a fresh database.</summary>
        public static void StartZenrilin()
        {
            if (zenrilin != null)
                return;
            CreateDatabase();
            AlmeRa.RegistryEndpointOperations.SetZenrilinConnectionInformation(new AlmeRa.ZenrilinConnectionInformation { Hostname = "localhost", IsSSL = false });
            zenrilin = Start("Valronor.Zenrilin", "Valronor.Zenrilin.exe");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => zenrilin.Kill();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => zenrilin.Kill();
            // This line blocks until the server prints its ready line.
            Assert.Equal("Zenrilin is running.", zenrilin.StandardOutput.ReadLine());
        }
    }
}
