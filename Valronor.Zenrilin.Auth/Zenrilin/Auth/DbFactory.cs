/*
 * Returns a new SQLite-backed user repository, typed as IZenrilinUserRepository, on each call.
 */
using Valronor.Zenrilin.Auth;

namespace Zenrilin.Auth
{
    public static class DbFactory
    {
        public static IZenrilinUserRepository GetZenrilinUserRepositoryInstance()
        {
            return new SQLiteZenrilinUserRepository();
        }
    }
}
