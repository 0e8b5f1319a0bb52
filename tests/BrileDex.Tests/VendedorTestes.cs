/*
 * Exercises the seller's pages: the menu, the download from the API, the Resumo figures, sending
 * orders to the ERP and the pending-orders list. Pedido writes orders straight into the local
 * database before the seller logs in, giving each test a known mix of sellers and sent flags. The
 * ERP side is read back from the JSON file at aparelho.Dados.
 */
using System;
using System.Linq;
using BrileDex.Classes;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrileDex.Tests
{
    public class VendedorTestes
    {
        /// <summary>
        /// Inserts one order and one item with quantity 1 and with price and total equal to the
        /// order total, so item and order sums agree. The item takes pedido.ID after Insert, so the
        /// order must be inserted first. The enviado flag sets Confirmado on both rows.
        /// </summary>
        static void Pedido(Aparelho aparelho, int vendedor, string cliente, decimal total, bool enviado = false)
        {
            using var banco = aparelho.Banco();
            var pedido = new PedidoMobile { Data = DateTime.Now, IDvendedor = vendedor, ClienteNome = cliente, IDCliente = 10, IDCondicao = 1, TotalPedido = total, Confirmado = enviado };
            banco.Insert(pedido);
            banco.Insert(new PedidoItemMobile { IDPedido = pedido.ID, IDSequencia = 1, IDProduto = 100, ProdutoNome = "Arroz 5kg", Quantidade = 1, Valor = total, Total = total, IDvendedor = vendedor, Confirmado = enviado });
        }

        [Fact] // J4, J17
        public void MenuAbreCadaPagina()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor("menu", "click Resumo", "menu", "click Comercial", "menu", "click Financeiro", "menu", "click Clientes",
                "menu", "click Pesquisa de Clientes", "menu", "click Produtos", "menu", "click Gráficos");
            Assert.Contains("=== menu: Menu ===", Aparelho.Tela(saida, "menu"));
            Assert.Contains("=== Resumo ===", Aparelho.Tela(saida, "click Resumo"));
            Assert.Contains("=== Comercial ===", Aparelho.Tela(saida, "click Comercial"));
            Assert.Contains("=== Financeiro ===", Aparelho.Tela(saida, "click Financeiro"));
            Assert.Contains("=== Cadastro de Cliente(3) ===", Aparelho.Tela(saida, "click Clientes"));
            Assert.Contains("=== Cadastro de Cliente(2) ===", Aparelho.Tela(saida, "click Pesquisa de Clientes"));
            Assert.Contains("=== Produtos ===", Aparelho.Tela(saida, "click Produtos"));
            Assert.Contains("ColumnSeries: 1 | 2 | 3 | 4 | 5", Aparelho.Tela(saida, "click Gráficos"));
        }

        [Fact] // J5: cada tabela é substituída pela da API, não somada
        public void ReceberSubstituiAsTabelas()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor("toolbar Baixar");
            Assert.Contains("Total Clientes\n3\n", Aparelho.Tela(saida, "toolbar Baixar"));
            var banco = aparelho.Banco().connection;
            // The counts are, in order: clients, products, conditions, documents, movements, ERP
            // orders and ERP order items.
            Assert.Equal(new[] { 3, 2, 2, 5, 4, 5, 4 }, new[] { banco.Table<Clientes>().Count(), banco.Table<Produtos>().Count(), banco.Table<Condicoes>().Count(),
                banco.Table<Documentos>().Count(), banco.Table<Movimentos>().Count(), banco.Table<PedidoERP>().Count(), banco.Table<PedidoItemERP>().Count() });
        }

        [Fact] // J6
        public void ResumoDoVendedor()
        {
            using var aparelho = new Aparelho();
            Pedido(aparelho, 2, "Mercado Sol", 83.7m);
            Pedido(aparelho, 2, "Padaria Lua", 10m, enviado: true);
            Pedido(aparelho, 1, "Loja Estrela", 500m);
            var saida = aparelho.Vendedor("tap lblInadiplencia");
            var resumo = Aparelho.Tela(saida, "toolbar Baixar");
            // Of the three orders only the first counts: the second is already sent and the third
            // belongs to seller 1. That gives 83,70 and one order.
            Assert.Contains("Total Pedidos\nR$ 83,70", resumo);
            Assert.Contains("Pedidos\n1\n", resumo);
            Assert.Contains("Inadiplência\nR$ 230,50", resumo);
            var inadiplencia = Aparelho.Tela(saida, "tap lblInadiplencia");
            Assert.Contains("2 rows", inadiplencia);
            Assert.Contains("Título : NF-1", inadiplencia);
            Assert.Contains("Título : NF-3", inadiplencia);
        }

        [Fact] // J7: em grupos de 10, depois marcados como enviados
        public void EnviarPedidosAoErp()
        {
            using var aparelho = new Aparelho();
            // Twelve unsent orders, of 10,00 to 21,00, need two groups: 10, then 2.
            for (int i = 0; i < 12; i++)
                Pedido(aparelho, 2, "Mercado Sol", 10m + i);
            // The second Enviar finds nothing left unsent and shows the no-data alert.
            var saida = aparelho.Vendedor("toolbar Enviar", "SIM", "Sim", "toolbar Enviar", "SIM", "Sim");
            Assert.Contains("[alert] Sucesso: Pedidos Enviados com Sucesso!!", saida);
            Assert.Contains("[alert] Não Existe dados Para Enviar!", saida);
            var erp = JObject.Parse(System.IO.File.ReadAllText(aparelho.Dados));
            // Both ERP arrays hold 12 entries, one item per order, and no order is left
            // unconfirmed locally.
            Assert.Equal(12, ((JArray)erp["PedidoMobile"]).Count);
            Assert.Equal(12, ((JArray)erp["PedidoItemMobile"]).Count);
            Assert.Equal(0, aparelho.Banco().connection.Table<PedidoMobile>().Count(x => !x.Confirmado));
        }

        [Fact] // J7: sem o SIM nada é enviado; recusado pelo ERP, nada é marcado como enviado
        public void EnvioRecusadoNaoMarcaPedidos()
        {
            using var aparelho = new Aparelho();
            Pedido(aparelho, 2, "Mercado Sol", 10m);
            // Answering nao skips the send. ErpRecusa comes before the second send, which then
            // ends in an error.
            var saida = aparelho.Vendedor("toolbar Enviar", "nao", Aparelho.ErpRecusa, "toolbar Enviar", "SIM", "Sim");
            Assert.DoesNotContain("[confirm]", Aparelho.Tela(saida, "nao"));
            Assert.Contains("[alert] Erro:", Aparelho.Tela(saida, "Sim"));
            Assert.DoesNotContain("Sucesso: Pedidos", saida);
            Assert.Equal(1, aparelho.Banco().connection.Table<PedidoMobile>().Count(x => !x.Confirmado));
        }

        [Fact] // J13
        public void PedidosPendentesPesquisaItensEExclusao()
        {
            using var aparelho = new Aparelho();
            Pedido(aparelho, 2, "Mercado Sol", 83.7m);
            Pedido(aparelho, 2, "Padaria Lua", 16.3m);
            Pedido(aparelho, 2, "Padaria Lua", 5m, enviado: true);
            Pedido(aparelho, 1, "Padaria Lua", 7m);
            var saida = aparelho.Vendedor("tap lblTotalPedidos", "type searchcustomer lua", "select pedidoListView 0", "toolbar Excluir", "Sim");
            var lista = Aparelho.Tela(saida, "tap lblTotalPedidos");
            Assert.Contains("2 rows", lista);
            // Only the first two orders are pending for seller 2: 83,70 + 16,30 = 100,00.
            Assert.Contains("R$ 100,00", lista);
            // Searching lua leaves order 2. The sent lua order and seller 1's order are not
            // listed.
            Assert.Contains("1 row\n  0: 2 | Padaria Lua", Aparelho.Tela(saida, "type searchcustomer lua"));
            Assert.Contains("=== Itens Pedido Número (2) ===", Aparelho.Tela(saida, "select pedidoListView 0"));
            Assert.Contains("[alert] Sucesso: Pedido excluido com sucesso!", saida);
            Assert.Contains("1 row\n  0: 1 | Mercado Sol", Aparelho.Tela(saida, "Sim"));
            Assert.DoesNotContain("[error]", saida);
            // Deleting order 2 removes its items too and leaves only order 1 in the list.
            Assert.Empty(aparelho.Banco().connection.Table<PedidoItemMobile>().Where(x => x.IDPedido == 2).ToList());
        }
    }
}
