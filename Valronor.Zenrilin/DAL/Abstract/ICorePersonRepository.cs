/*
 * Contract for storing, loading and deleting persons by ID, checking whether an ID exists, listing
 * IDs a page at a time and reading every person's stored templates.
 */
using System.Collections.Generic;
using AlmeRa;

namespace Valronor.Zenrilin.DAL.Abstract
{
    public interface ICorePersonRepository
    {
        bool SavePerson(CorePerson person, bool isUpdate);

        CorePerson GetPersonByID(string personID);

        bool CheckIfIDExists(string personID);

        Dictionary<string, List<byte[]>> GetAllTemplates();

        bool DeletePerson(string personID);

        List<string> GetAllUsersIds(int startIndex, int length);
    }
}
