using Mono.Data.Sqlite;

namespace EvveNix
{
    /// <summary>
    /// SQLite function class that Database.GetDataTable creates with each query; it adds no
    /// function of its own.
    /// </summary>
    public class SqliteFunctionEx : SqliteFunction
    {
    }
}
