/*
 * Describes a person as an ID plus a list of fingers, and builds the file paths of each finger's
 * template and WSQ images. Both path methods read ZenrilinConfiguration.ZenrilinCoreBasePath and
 * PersonID when called, so PersonID must be set first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlmeRa
{
	[DataContract()]
    public class CorePerson
    {
		[DataMember()]
        public string PersonID { get; set; }

		[DataMember()]
        public virtual List<Finger> Fingers { get; set; }

        public CorePerson()
        {
            // Starts Fingers as an empty list so that the path methods can enumerate it on a newly
            // constructed person.
            Fingers = new List<Finger>();
        }

        /// <summary>
        /// One entry per finger, keyed by finger ID; a duplicate finger ID makes Add throw. Fingers
        /// with any exception other than NONE get an empty path, e.g. finger 3 of person P gives
        /// base\P\3.tpt.
        /// </summary>
        public Dictionary<FINGERID, string> GetPathsToTemplates()
        {
            Dictionary<FINGERID, string> pathsToTemplates = new Dictionary<FINGERID, string>();

            foreach (Finger finger in Fingers)
            {
                if (finger.FingerException == FingerException.NONE)
                    pathsToTemplates.Add(finger.FingerID, String.Format("{0}\\{1}\\{2}.tpt", ZenrilinConfiguration.ZenrilinCoreBasePath, PersonID, ((int)finger.FingerID).ToString()));
                else pathsToTemplates.Add(finger.FingerID, "");
            }

            return pathsToTemplates;
        }

        /// <summary>
        /// Gives each finger one path per WSQ buffer, numbered from 1 in buffer order. For example,
        /// finger 3 with two buffers gives base\P\3_1.wsq and base\P\3_2.wsq. FingerException is
        /// not checked here, and a duplicate finger ID makes Add throw.
        /// </summary>
        public Dictionary<FINGERID, List<string>> GetPathsToImages()
        {
            Dictionary<FINGERID, List<string>> pathsToImages = new Dictionary<FINGERID, List<string>>();

            foreach (Finger finger in Fingers)
            {
                Int32 impressionIndex = 1;
                pathsToImages.Add(finger.FingerID, new List<string>());

                foreach (var impression in finger.WSQBuffers)
                {
                    pathsToImages[finger.FingerID].Add(String.Format("{0}\\{1}\\{2}_{3}.wsq", ZenrilinConfiguration.ZenrilinCoreBasePath, PersonID, ((int)finger.FingerID).ToString(), impressionIndex));
                    impressionIndex++;
                }
            }

            return pathsToImages;
        }
    }
}
