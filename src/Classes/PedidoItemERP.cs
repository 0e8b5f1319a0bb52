/*
 * Order line from the ERP, sharing PedidoID with its header, with quantity, discount, unit value
 * and total. It is replaced wholesale on each sync.
 */
using System;

namespace BrileDex.Classes
{
    public class PedidoItemERP
    {
        public int PedidoID { get; set; }
        public string ProdutoNome { get; set; }
        public string Unidade { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Desconto { get; set; }
        public decimal Valor { get; set; }
        public decimal Total { get; set; }
        public DateTime Data { get; set; }
        public int Ent_Sai { get; set; }
    }
}
