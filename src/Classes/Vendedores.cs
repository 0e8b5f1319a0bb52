/*
 * Seller record with password and manager flag; NavigationServices builds MasterPage from one.
 */
namespace BrileDex.Classes
{
    public class Vendedores
    {
        public int IDVendedor { get; set; }
        public string Nome { get; set; }
        public string Senha { get; set; }
        public bool Gestor { get; set; }
    }
}
