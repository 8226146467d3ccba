/*
 * Supplies the DAL's repositories through static methods, each returning a new SQLite-backed
 * instance, so callers depend only on the interfaces.
 */
namespace Valronor.Zenrilin.DAL
{
    using Valronor.Zenrilin.DAL.Abstract;
    using Valronor.Zenrilin.DAL.Implementation;

    public static class DbFactory
    {
        public static ICorePersonRepository GetCorePersonRepositoryInstance()
        {
            return new SQLiteCorePersonRepository();
        }

        public static IZenrilinOperationInfoRepository GetZenrilinOperationInfoRepositoryInstance()
        {
            return new SQLiteZenrilinOperationInfoRepository();
        }
    }
}
