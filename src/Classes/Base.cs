/*
 * SQLite table of addresses, each row keyed by an auto-incremented ID.
 */
using SQLite;

namespace BrileDex.Classes
{
    public class Base
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Endereco { get; set; }
    }
}
