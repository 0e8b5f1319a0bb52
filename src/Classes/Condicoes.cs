/*
 * Condition ID and name, copied from the ERP into SQLite on each sync.
 */
namespace BrileDex.Classes
{
    public class Condicoes
    {
        public int IDCondicao { get; set; }
        public string Nome { get; set; }
    }
}
