/*
 * Order header written on the device, keyed by an auto-incremented ID, with client, condition,
 * discount, surcharge and totals.
 */
using System;
using SQLite;

namespace BrileDex.Classes
{
    /// <summary>
    /// Sincronismo's full-table replacement leaves this table alone, so device orders survive a
    /// sync.
    /// </summary>
    public class PedidoMobile
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public DateTime Data { get; set; }
        public int IDvendedor { get; set; }
        public string VendedorNome { get; set; }
        public int IDCliente { get; set; }
        public string ClienteNome { get; set; }
        public int IDCondicao { get; set; }
        public string CondicaoNome { get; set; }
        public decimal TotalProduto { get; set; }
        public decimal PercDesconto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal TotalPedido { get; set; }
        public string Observacao { get; set; }
        public int IDPedido { get; set; }
        /// <summary>
        /// DataAccess.AtualizarStatusPedido sets this to 1, matching the row by ID.
        /// </summary>
        public bool Confirmado { get; set; }
        public bool Importado { get; set; }
    }
}
