/*
 * Order line kept on the device in its own SQLite table, keyed by an auto-incremented ID, with
 * product, unit, value, discount and totals.
 */
using System;
using SQLite;

namespace BrileDex.Classes
{
    /// <summary>
    /// Sincronismo's full-table replacement does not include this type, so these rows stay in place
    /// through a sync.
    /// </summary>
    public class PedidoItemMobile
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int IDPedido { get; set; }
        public int IDSequencia { get; set; }
        public int IDProduto { get; set; }
        public string ProdutoNome { get; set; }
        public decimal Quantidade { get; set; }
        public int IDUnidade { get; set; }
        public string UnidadeNome { get; set; }
        public decimal Valor { get; set; }
        public decimal SubTotal { get; set; }
        public decimal PercDesconto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal Total { get; set; }
        public int Bfaturado { get; set; }
        public int IDPedidoItem { get; set; }
        /// <summary>
        /// DataAccess.AtualizarStatusPedidoItem sets this to 1, matching the row by ID.
        /// </summary>
        public bool Confirmado { get; set; }
        public bool Importado { get; set; }
        public int IDvendedor { get; set; }
        public DateTime Data { get; set; }
    }
}
