/*
 * Runs fingerprint identification through the Griaule FingerprintCore with a fixed pool of
 * matching contexts, shared by all instances through static fields. InitSDK must run first: it
 * writes the license agreement file, initializes the core, creates the requested number of
 * contexts and then deletes the file. Match borrows a free context, polling until one frees up,
 * compares each probe template against every stored template and returns the key of the first hit.
 * The sync lock guards both setup and the handing out of contexts, and a context counts as busy
 * while its acquisition time is set.
 */
using GriauleFingerprintLibrary;
using GriauleFingerprintLibrary.DataTypes;
using GriauleFingerprintLibrary.Events;
using GriauleFingerprintLibrary.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ServerModel
{
    public class GrSDKServer
    {
        private static volatile bool isInitialized = false;
        private static object sync = new object();
        private static ConcurrentBag<GriauleContext> contexts = new ConcurrentBag<GriauleContext>();
        private static volatile FingerprintCore biometric;
        /// <summary>
        /// Count requested by the InitSDK call that performed setup.
        /// </summary>
        private static int contextsNumber;

        public GrSDKServer()
        {
        }

        /// <summary>
        /// Decrypts an embedded resource and writes it as UTF-8 text next to the entry assembly. It
        /// is written before Initialize and removed in InitSDK's finally, and any failure is
        /// silently ignored.
        /// </summary>
        private void CreateLicense()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = "ServerModel.eglndbf";
                byte[] data;
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (MemoryStream ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    data = ms.ToArray();
                }

                string directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                TextWriter txtWriter = new StreamWriter(directory + @"\GrFingerLicenseAgreement.txt");
                txtWriter.Write(Encoding.UTF8.GetString(EncryptionHelper.GetDecryptedVersion(data)));
                txtWriter.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Any exception is swallowed, so this cleanup never changes InitSDK's result.
        /// </summary>
        private void DeleteLicense()
        {
            try
            {
                string directory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                FileInfo licenseFileInfo = new FileInfo(directory + @"\GrFingerLicenseAgreement.txt");
                licenseFileInfo.Delete();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Performs SDK initialization and creates the matching contexts
        /// </summary>
        public bool InitSDK(int nContexts)
        {
            // The lock together with the isInitialized check runs setup until it succeeds once. Later
            // calls return true without creating contexts.
            lock (sync)
            {
                if (!isInitialized)
                {
                    contextsNumber = nContexts;
                    CreateLicense();
                    biometric = new FingerprintCore();
                    try
                    {
                        // If Initialize throws a FingerprintException, InitSDK returns false and
                        // isInitialized stays false.
                        biometric.Initialize();

                        for (int k = 0; k < contextsNumber; k++)
                        {
                            int ctx = 0;
                            if (CreateContext(out ctx))
                            {
                                contexts.Add(new GriauleContext { id = ctx });
                            }
                            else
                            {               
                                // The contexts of a failed setup go; the next call builds the pool anew.
                                contexts = new ConcurrentBag<GriauleContext>();
                                return false;
                            }
                        }
                        // Set once every context exists, so a failed setup is tried again.
                        isInitialized = true;
                        return true;
                    }
                    catch (FingerprintException)
                    {
                        return false;
                    }
                    finally
                    {
                        DeleteLicense();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reports failure through the return value instead of an exception; ctx stays -1 unless
        /// the core assigned one.
        /// </summary>
        private bool CreateContext(out int ctx)
        {
            ctx = -1;
            try
            {
                biometric.CreateContext(out ctx);

                return true;
            }
            catch (Exception)   
            {
                return false;
            }
        }

        /// <summary>
        /// Picks the first context whose acquisition time is unset and stamps it. This happens
        /// inside the lock so two callers cannot take the same context. Returns null when all
        /// contexts are busy.
        /// </summary>
        private GriauleContext GetContext()
        {
            GriauleContext returnValue = null;

            lock (sync)
            {
                returnValue = contexts.Where(x => x.isAvailable).FirstOrDefault();
                if (returnValue != null)
                    returnValue.Acquire();
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the database key of the first stored template that the core reports as a match
        /// (Identify result 1) for any probe, or null if none matches. The database maps each key
        /// to templates already in unmanaged memory, given as pointer and byte length.
        /// </summary>
        public string Match(List<byte[]> probeTemplates, ConcurrentDictionary<string, Dictionary<IntPtr, int>> database)
        {
            GriauleContext ctx = GetContext();
            IntPtr probePtr = IntPtr.Zero;

            // Waits in 50 ms steps; with no contexts at all, for example before InitSDK, this loop
            // never ends.
            while (ctx == null)
            {
                Thread.Sleep(50);

                ctx = GetContext();
            }

            try
            {
                foreach (byte[] probeTemplateArray in probeTemplates)
                {
                    {
                        // An exception for one probe is swallowed, and the loop moves on to the
                        // next probe.
                        try
                        {
                            probePtr = Marshal.AllocHGlobal(probeTemplateArray.Length);
                            Marshal.Copy(probeTemplateArray, 0, probePtr, probeTemplateArray.Length);
                            FingerprintTemplate probeTemplate = new FingerprintTemplate(probePtr, probeTemplateArray.Length);

                            // IdentifyPrepare binds this probe to the borrowed context, so the
                            // following Identify calls compare against it.
                            biometric.IdentifyPrepare(probeTemplate, ctx.id);

                            foreach (KeyValuePair<string, Dictionary<IntPtr, int>> kvp in database)
                            {
                                foreach (KeyValuePair<IntPtr, int> kvp2 in kvp.Value)
                                {
                                    FingerprintTemplate template = new FingerprintTemplate(kvp2.Key, kvp2.Value);
                                    int response = 0;
                                    int result = biometric.Identify(template, out response, ctx.id);
                                    if (result == 1)
                                    {
                                        return kvp.Key;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // The probe buffer is freed after each probe, including on an early
                            // return after a match, and reset so it is not freed twice.
                            if (probePtr != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(probePtr);
                                probePtr = IntPtr.Zero;
                            }
                        }
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Hands the context back in every case, including after a match or an exception.
                ctx.Release();
            }
        }
    }
}
