/*
 * Product from the ERP with code, price, unit and stock, replaced in SQLite on each sync.
 */
namespace BrileDex.Classes
{
    public class Produtos
    {
        public int ProdutoID { get; set; }
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public decimal Preco { get; set; }
        public int UnidadeID { get; set; }
        public string UnidadeNome { get; set; }
        public decimal Estoque { get; set; }
    }
}
