/*
 * Carries a person's ID, names and date of birth, all as strings, as serializable data-contract
 * members.
 */
using System.Runtime.Serialization;

namespace AlmeRa
{
	[DataContract()]
    public class DemographicData
    {
		[DataMember()]
        public string PersonID { get; set; }
		[DataMember()]
        public string FirstName { get; set; }
		[DataMember()]
        public string LastName { get; set; }
		[DataMember()]
        public string DOB { get; set; }
    }
}
