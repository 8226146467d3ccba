using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valronor.Zenrilin.DAL;
using Valronor.Zenrilin.DAL.Abstract;
using AlmeRa;
using ServerModel;
using System.Collections.Concurrent;

namespace Valronor.Zenrilin
{
    public class ZenrilinMatching
    {
        GrSDKServer bioSDK;
        static ConcurrentDictionary<string, Dictionary<IntPtr, int>> templatesCache = null;
        static readonly object cacheLock = new object();
        protected static ConcurrentDictionary<string, Dictionary<IntPtr, int>> Templates
        {
            get
            {
                lock (cacheLock)
                if (templatesCache == null)
                {
                    // Filled aside and kept once complete, so a failed load is tried again next time.
                    var cache = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
                    try
                    {
                        ICorePersonRepository repo = DbFactory.GetCorePersonRepositoryInstance();
                        var templates = repo.GetAllTemplates();
                        var personTemp = new Dictionary<IntPtr, int>();
                        foreach (var userTemplates in templates)
                        {
                            foreach (var temp in userTemplates.Value)
                            {
                                var decryptedTemp = ZenrilinEncryptionHelper.GetDecryptedVersion(temp);

                                IntPtr tempPtr = Marshal.AllocHGlobal(decryptedTemp.Length);
                                Marshal.Copy(decryptedTemp, 0, tempPtr, decryptedTemp.Length);
                                personTemp.Add(tempPtr, decryptedTemp.Length);
                            }
                            cache.TryAdd(userTemplates.Key, personTemp);
                            personTemp = new Dictionary<IntPtr, int>();
                        }
                        templatesCache = cache;
                    }
                    catch (Exception ex)
                    {
                        LogEventViewer.WriteToZenrilinLog(ex.ToString());
                        return cache;
                    }
                }
                return templatesCache;
            }
            private set
            {
                templatesCache = value;
            }
           
        }

        public ZenrilinMatching()
        {
            bioSDK = new GrSDKServer();
            if (!bioSDK.InitSDK(RegistryEndpointOperations.GetPerformanceParametersInfo()))
                LogEventViewer.WriteToZenrilinLog("SDK NOT INITIALIZED");
        }

        public static void LoadTemplatesToMemory()
        {
            lock (cacheLock)
            if (templatesCache == null)
            {
                var cache = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
                ICorePersonRepository repo = DbFactory.GetCorePersonRepositoryInstance();

                var templates = repo.GetAllTemplates();
                var personTemp = new Dictionary<IntPtr, int>();
                foreach (var userTemplates in templates)
                {
                    foreach (var temp in userTemplates.Value)
                    {
                        var decryptedTemp = ZenrilinEncryptionHelper.GetDecryptedVersion(temp);

                        IntPtr tempPtr = Marshal.AllocHGlobal(decryptedTemp.Length);
                        Marshal.Copy(decryptedTemp, 0, tempPtr, decryptedTemp.Length);
                        personTemp.Add(tempPtr, decryptedTemp.Length);
                    }
                    cache.TryAdd(userTemplates.Key, personTemp);
                    personTemp = new Dictionary<IntPtr, int>();
                }
                templatesCache = cache;
            }
        }

        public static void AddNewPersonToCache(string personID, List<byte[]> templates)
        {
            Dictionary<IntPtr, int> personTemplates = new Dictionary<IntPtr, int>();
            foreach (var temp in templates)
            { 
                IntPtr tempPtr = Marshal.AllocHGlobal(temp.Length);
                Marshal.Copy(temp, 0, tempPtr, temp.Length);
                personTemplates.Add(tempPtr, temp.Length); 
            }
            RemovePerson(personID);
            Templates.TryAdd(personID, personTemplates);
        }

        public static void RemovePerson(string personID)
        {
            Dictionary<IntPtr, int> value = null;
            Templates.TryRemove(personID, out value);
        }

        public string Search(List<byte[]> templates)
        {
            var templatesCache = Templates;
            return bioSDK.Match(templates, templatesCache);
        }

        public string Verify(string personID, List<byte[]> templates)
        {
            var templatesCache = Templates;
            var oneUserCache = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
            oneUserCache[personID] = new Dictionary<IntPtr, int>();
            Dictionary<IntPtr, int> personTemplates;
            if (!templatesCache.TryGetValue(personID, out personTemplates))
                return null;
            foreach (var kvp in personTemplates)
            {
                oneUserCache[personID].Add(kvp.Key, kvp.Value);
            }

            return bioSDK.Match(templates, oneUserCache);
        }
    }
}
