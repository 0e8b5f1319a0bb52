/*
 * DataAccess.AtualizarVendedor keeps one row here, with Senha turned into salt:hash.
 */
using SQLite;

namespace BrileDex.Classes
{
    public class LoginVendedor
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string Nome { get; set; }
        public string Senha { get; set; }
        public bool Gestor { get; set; }
    }
}
