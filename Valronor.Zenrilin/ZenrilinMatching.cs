/*
 * Keeps each person's biometric templates decrypted in unmanaged memory, keyed by person ID, and
 * matches probe templates against them through a GrSDKServer instance. The shared static cache is
 * built from the repository's encrypted templates under cacheLock. LoadTemplatesToMemory builds it
 * eagerly, or the first use of Templates builds it lazily. AddNewPersonToCache and RemovePerson
 * keep it current. Search matches against the whole cache, and Verify against one person's entries
 * only.
 */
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
        /// <summary>
        /// Each inner dictionary maps a pointer to an unmanaged copy of one template to its length
        /// in bytes; every allocation gives a distinct pointer, so Add never collides.
        /// </summary>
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
                        var personTemplates = new Dictionary<IntPtr, int>();
                        foreach (var userTemplates in templates)
                        {
                            foreach (var template in userTemplates.Value)
                            {
                                var decryptedTemplate = ZenrilinEncryptionHelper.GetDecryptedVersion(template);

                                IntPtr templatePtr = Marshal.AllocHGlobal(decryptedTemplate.Length);
                                Marshal.Copy(decryptedTemplate, 0, templatePtr, decryptedTemplate.Length);
                                personTemplates.Add(templatePtr, decryptedTemplate.Length);
                            }
                            cache.TryAdd(userTemplates.Key, personTemplates);
                            // A fresh dictionary for each person keeps every ID's template set
                            // separate.
                            personTemplates = new Dictionary<IntPtr, int>();
                        }
                        templatesCache = cache;
                    }
                    catch (Exception ex)
                    {
                        LogEventViewer.WriteToZenrilinLog(ex.ToString());
                        // The caller gets the partly filled local dictionary, which is not stored
                        // in templatesCache.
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
            // A failed SDK initialisation is only logged; the object is still constructed.
            if (!bioSDK.InitSDK(RegistryEndpointOperations.GetPerformanceParametersInfo()))
                LogEventViewer.WriteToZenrilinLog("SDK NOT INITIALIZED");
        }

        /// <summary>
        /// Same build as the Templates getter but without the catch, so repository or decryption
        /// errors reach the caller; does nothing once the cache exists.
        /// </summary>
        public static void LoadTemplatesToMemory()
        {
            lock (cacheLock)
            if (templatesCache == null)
            {
                var cache = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
                ICorePersonRepository repo = DbFactory.GetCorePersonRepositoryInstance();

                var templates = repo.GetAllTemplates();
                var personTemplates = new Dictionary<IntPtr, int>();
                foreach (var userTemplates in templates)
                {
                    foreach (var template in userTemplates.Value)
                    {
                        var decryptedTemplate = ZenrilinEncryptionHelper.GetDecryptedVersion(template);

                        IntPtr templatePtr = Marshal.AllocHGlobal(decryptedTemplate.Length);
                        Marshal.Copy(decryptedTemplate, 0, templatePtr, decryptedTemplate.Length);
                        personTemplates.Add(templatePtr, decryptedTemplate.Length);
                    }
                    cache.TryAdd(userTemplates.Key, personTemplates);
                    personTemplates = new Dictionary<IntPtr, int>();
                }
                templatesCache = cache;
            }
        }

        public static void AddNewPersonToCache(string personID, List<byte[]> templates)
        {
            // Templates are copied as given, with no decryption, while both load paths decrypt
            // first, so entries match the cached ones only if callers pass decrypted templates.
            Dictionary<IntPtr, int> personTemplates = new Dictionary<IntPtr, int>();
            foreach (var template in templates)
            { 
                IntPtr templatePtr = Marshal.AllocHGlobal(template.Length);
                Marshal.Copy(template, 0, templatePtr, template.Length);
                personTemplates.Add(templatePtr, template.Length); 
            }
            // Removing first turns TryAdd into a replace, since TryAdd alone would leave an
            // existing entry unchanged.
            RemovePerson(personID);
            Templates.TryAdd(personID, personTemplates);
        }

        public static void RemovePerson(string personID)
        {
            Dictionary<IntPtr, int> value = null;
            // Reading Templates may first trigger the lazy load; TryRemove does nothing for an
            // unknown ID.
            Templates.TryRemove(personID, out value);
        }

        public string Search(List<byte[]> templates)
        {
            return bioSDK.Match(templates, Templates);
        }

        public string Verify(string personID, List<byte[]> templates)
        {
            // The single-entry dictionary shares the cached pointers without copying memory, so
            // Match sees only this person's templates; an uncached ID returns null without calling
            // the SDK.
            var oneUserCache = new ConcurrentDictionary<string, Dictionary<IntPtr, int>>();
            oneUserCache[personID] = new Dictionary<IntPtr, int>();
            Dictionary<IntPtr, int> personTemplates;
            if (!Templates.TryGetValue(personID, out personTemplates))
                return null;
            foreach (var kvp in personTemplates)
            {
                oneUserCache[personID].Add(kvp.Key, kvp.Value);
            }

            return bioSDK.Match(templates, oneUserCache);
        }
    }
}
