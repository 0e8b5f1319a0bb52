/*
 * Holds a condition name paired with an order total.
 */
namespace BrileDex.Classes
{
    public class Agrupamento
    {
        public string Condicao { get; set; }
        public decimal TotalPedido { get; set; }
    }
}
