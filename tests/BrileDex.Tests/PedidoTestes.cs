/*
 * Walks a seller through the new-order screen, choosing condition, customer and products, and
 * checks the running totals, the refusals for missing fields and the rows written to the local
 * database. Escolher is the shared step list that picks the 30-day condition and the lua customer.
 * Both scripts splice it in with Concat.
 */
using System.Linq;
using BrileDex.Classes;
using Xunit;

namespace BrileDex.Tests
{
    public class PedidoTestes
    {
        /// <summary>
        /// Each choice types a search and then selects row 0, so the search must leave the wanted
        /// record at the top.
        /// </summary>
        static readonly string[] Escolher =
        {
            "click btnAddCondicao", "type pesquisarCondicao 30", "select condicaoListView 0",
            "click btnAddCliente", "type pesquisarClientes lua", "select clienteListView 0"
        };

        [Fact] // J12
        public void NovoPedidoCalculaRemoveItemESalva()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor(new[] { "tap lblTotalPedidos", "toolbar Adicionar" }.Concat(Escolher).Concat(new[]
            {
                "click btnAddProduto", "type pesquisarProdutos arroz", "select produtoListView 0", "type txtQuantidade 3", "toolbar Adicionar",
                "click btnAddProduto", "select produtoListView 1", "type txtQuantidade 2", "toolbar Adicionar",
                "select ItemPedidoListView 0", "Sim",
                "click btnAddProduto", "select produtoListView 0", "type txtQuantidade 1", "toolbar Adicionar",
                "select ItemPedidoListView 0", "Sim", "toolbar Salvar", "Sim"
            }).ToArray());
            // Rice at 3 × 25,50 = 76,50.
            Assert.Contains("[entry txtSubTotal] \"R$ 76,50\"", Aparelho.Tela(saida, "type txtQuantidade 3"));
            // Adding the second product at quantity 2 lifts the total to 92,50, so it costs (92,50
            // − 76,50) / 2 = 8,00 a unit.
            Assert.Contains("TOTAL:\nR$ 92,50", Aparelho.Tela(saida, "toolbar Adicionar", 2));
            // Removing row 0, the rice line, leaves 2 × 8,00 = 16,00. One rice is then added and
            // row 0 removed again, now the 16,00 line, which leaves 25,50.
            Assert.Contains("TOTAL:\nR$ 16,00", Aparelho.Tela(saida, "Sim", 0));
            Assert.Contains("TOTAL:\nR$ 25,50", Aparelho.Tela(saida, "Sim", 1));
            Assert.Contains("=== Listagem de Pedidos ===", Aparelho.Tela(saida, "Sim"));
            Assert.Contains("0: 1 | Padaria Lua", Aparelho.Tela(saida, "Sim"));

            var banco = aparelho.Banco().connection;
            var pedido = banco.Table<PedidoMobile>().Single();
            // The saved order keeps only that last line: customer 20, seller 2, total 25,50, not
            // yet sent.
            Assert.Equal((20, 2, "30 dias", 25.5m, false), (pedido.IDCliente, pedido.IDvendedor, pedido.CondicaoNome, pedido.TotalPedido, pedido.Confirmado));
            var item = banco.Table<PedidoItemMobile>().Single();
            Assert.Equal((pedido.ID, 100, 1m, 25.5m, 25.5m), (item.IDPedido, item.IDProduto, item.Quantidade, item.Valor, item.Total));
        }

        [Fact] // J12: cada campo que falta é nomeado; Excluir limpa o pedido e o total
        public void NovoPedidoNomeiaOQueFaltaEExcluiLimpa()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor(new[]
            {
                "tap lblTotalPedidos", "toolbar Adicionar", "toolbar Adicionar",
                "click btnAddProduto", "select produtoListView 0", "toolbar Adicionar"
            }.Concat(Escolher).Concat(new[] { "toolbar Adicionar", "toolbar Salvar", "Sim", "type txtQuantidade 2", "toolbar Adicionar", "toolbar Excluir", "Sim" })
                .Concat(Escolher).Concat(new[] { "click btnAddProduto", "select produtoListView 1", "type txtQuantidade 1", "toolbar Adicionar" }).ToArray());
            Assert.Contains("[alert] Erro:  Informe o produto!", saida);
            Assert.Contains("[alert] Erro:  Informe o cliente!", saida);
            Assert.Contains("[alert] Erro:  Informe a quantidade!", saida);
            Assert.Contains("[alert] Erro:  Informe um produto e a sua quantidade e preço!", saida);
            // The second Sim confirms Excluir, and the customer field comes back empty.
            var limpo = Aparelho.Tela(saida, "Sim", 1);
            Assert.Contains("[entry txtClienteNome] \"\"", limpo);
            Assert.Contains("[button btnAddCliente]\n", limpo);
            // After the clear, choosing again and adding product 1 at quantity 1 gives 8,00, with
            // nothing carried over from before.
            Assert.Contains("TOTAL:\nR$ 8,00", Aparelho.Tela(saida, "toolbar Adicionar"));
            Assert.Empty(aparelho.Banco().connection.Table<PedidoMobile>().ToList());
        }
    }
}
