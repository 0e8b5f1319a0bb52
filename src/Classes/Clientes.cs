/*
 * Client record from the ERP. Sincronismo stores it in the local SQLite table, deleting every row
 * and inserting the fetched list on each sync.
 */
namespace BrileDex.Classes
{
    public class Clientes
    {
        public int ID { get; set; }
        public int IDCliente { get; set; }
        public string Nome { get; set; }
        public string Cep { get; set; }
        public int IDVendedor { get; set; }
        public string Endereco { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string Telefone { get; set; }
        public decimal ValorEmAberto { get; set; }
    }
}
