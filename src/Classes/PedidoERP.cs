/*
 * Order header as received from the ERP, with total, condition, note type and seller name.
 * Sincronismo replaces the whole local table with each fetched list.
 */
using System;

namespace BrileDex.Classes
{
    public class PedidoERP
    {
        public int PedidoID { get; set; }
        public int PessoaID { get; set; }
        public string Pessoa { get; set; }
        public DateTime Data { get; set; }
        public int Ent_Sai { get; set; }
        public int GerouFinanceiro { get; set; }
        public decimal TotalPedido { get; set; }
        public string Condicao { get; set; }
        public string TipoNota { get; set; }
        public string VendedorNome { get; set; }
    }
}
