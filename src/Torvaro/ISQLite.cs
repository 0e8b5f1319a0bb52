/*
 * Hands out sync and async SQLite connections, and closes the connection or deletes the database.
 */
namespace Torvaro
{
    public interface ISQLite
    {
        void CloseConnection();
        SQLite.SQLiteConnection GetConnection();
        SQLite.SQLiteAsyncConnection GetAsyncConnection();
        void DeleteDatabase();
    }
}
