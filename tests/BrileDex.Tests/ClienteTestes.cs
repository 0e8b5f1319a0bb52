/*
 * Runs the client, document, order and product screens on a fresh Aparelho in each test, logged in
 * as the seller without the manager flag, and checks the text each screen prints, cut out with
 * Aparelho.Tela. The expected rows follow from DadosErp: seller 2 owns clients 10 and 20, and
 * client 30 belongs to seller 1.
 */
using System.Linq;
using BrileDex.Classes;
using Xunit;

namespace BrileDex.Tests
{
    public class ClienteTestes
    {
        [Fact] // J8, J9
        public void ClientesPesquisaERotas()
        {
            using var aparelho = new Aparelho();
            // The route path picks a city, searches "camp" and takes Campinas, then searches "cen"
            // among its neighbourhoods and takes Centro. It ends on the clients of that
            // neighbourhood.
            var saida = aparelho.Vendedor("menu", "click Clientes", "type searchcustomer 02000", "type searchcustomer mercado", "select clienteListView 0", "back",
                "toolbar Rota", "type searchcustomer camp", "select clienteListView 0", "type searchcustomer cen", "select clienteListView 0", "back", "back");
            // Only client 20 has a postal code containing 02000, so the search also matches on
            // postal code, not just on name.
            Assert.Contains("1 row\n  0: Padaria Lua", Aparelho.Tela(saida, "type searchcustomer 02000"));
            Assert.Contains("=== Mercado Sol ===", Aparelho.Tela(saida, "select clienteListView 0", 0));
            // Santos comes only from client 30, so the city list is not limited to this seller's
            // clients.
            Assert.Contains("2 rows\n  0: Campinas\n  1: Santos", Aparelho.Tela(saida, "toolbar Rota"));
            Assert.Contains("1 row\n  0: Campinas", Aparelho.Tela(saida, "type searchcustomer camp"));
            // Vez 1 is the second select, the city pick. The neighbourhood list then holds only
            // Campinas neighbourhoods, and the search box is empty again.
            Assert.Contains("=== Bairros ===\n[search searchcustomer] \"\" (placeholder: Buscar...)\n[list clienteListView] 2 rows\n  0: Cambuí\n  1: Centro", Aparelho.Tela(saida, "select clienteListView 0", 1));
            var bairro = Aparelho.Tela(saida, "select clienteListView 0");
            // Centro exists in both Campinas and Santos, yet only one client is listed, so the
            // list is narrowed by the chosen city as well.
            Assert.Contains("=== Cadastro de Cliente(1) ===", bairro);
            Assert.Contains("0: Mercado Sol", bairro);
            // This catches a failure on any screen of the run, including the ones no assertion
            // looks at.
            Assert.DoesNotContain("[error]", saida);
        }

        [Fact] // J10
        public void DocumentosDoClienteLigarENovoPedido()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor("menu", "click Clientes", "type searchcustomer mercado", "select clienteListView 0", "type searchcustomer nf-2", "type searchcustomer NF-1", "toolbar Ligar", "toolbar Pedidos", "back",
                "click Selecionar Pedidos", "type searchcustomer 500", "select pedidoListView 0", "type searchcustomer feij", "back", "back", "toolbar Voltar");
            var documentos = Aparelho.Tela(saida, "select clienteListView 0");
            // Client 10 has two documents, but only NF-1 is listed. NF-1 fell due ten days ago,
            // and NF-2 falls due in 25 days.
            Assert.Contains("1 row\n  0: Pessoa : Mercado Sol | Título : NF-1", documentos);
            Assert.Contains("0 rows", Aparelho.Tela(saida, "type searchcustomer nf-2"));
            Assert.Contains("1 row\n  0: Pessoa : Mercado Sol | Título : NF-1", Aparelho.Tela(saida, "type searchcustomer NF-1"));
            // Ligar dials client 10's telephone from DadosErp. The console messaging prints the
            // number instead of calling.
            Assert.Contains("[phone] dialling 1930000001", saida);
            Assert.Contains("[entry txtClienteNome] \"Mercado Sol\"", Aparelho.Tela(saida, "toolbar Pedidos"));
            // Client 10 has two orders in the data, 500 and 502.
            Assert.Contains("2 rows", Aparelho.Tela(saida, "click Selecionar Pedidos"));
            // The row shows quantity 5, unit price 9,50 and discount 2,50, then 5 × 9,50 − 2,50 =
            // 45,00, which equals the item's stored Total.
            Assert.Contains("2 rows\n  0: Feijão 1kg | KG | 5  X  | R$ 9,50 | R$ 2,50 | = | R$ 45,00", Aparelho.Tela(saida, "select pedidoListView 0"));
            Assert.Contains("1 row\n  0: Feijão 1kg", Aparelho.Tela(saida, "type searchcustomer feij"));
            Assert.Contains("=== Resumo ===", Aparelho.Tela(saida, "toolbar Voltar"));
            Assert.DoesNotContain("[error]", saida);
        }

        [Fact] // J11: os clientes do vendedor vêm da API, sem receber os dados antes
        public void PesquisaDeClientesOnline()
        {
            using var aparelho = new Aparelho();
            // Entrar skips "toolbar Baixar", so nothing is downloaded first and the clients must
            // come from the API.
            var saida = aparelho.Entrar("bruno@teste", "456", "menu", "click Pesquisa de Clientes", "type searchcustomer lua", "select clienteListView 0", "back", "type searchcustomer estrela");
            var pesquisa = Aparelho.Tela(saida, "click Pesquisa de Clientes");
            Assert.Contains("=== Cadastro de Cliente(2) ===", pesquisa);
            Assert.Contains("0: Mercado Sol", pesquisa);
            Assert.Contains("1: Padaria Lua", pesquisa);
            Assert.Contains("=== Padaria Lua ===", Aparelho.Tela(saida, "select clienteListView 0"));
            // Loja Estrela is client 30, owned by seller 1, so this seller's search finds nothing.
            Assert.Contains("0 rows", Aparelho.Tela(saida, "type searchcustomer estrela"));
            Assert.DoesNotContain("[error]", saida);
        }

        [Fact] // J14
        public void ProdutosPorNomeUnidadeECodigo()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Vendedor("menu", "click Produtos", "type pesquisarProdutos un", "type pesquisarProdutos P101");
            Assert.Contains("2 rows\n  0: Arroz 5kg | Preço: R$ 25,50 | UN", Aparelho.Tela(saida, "click Produtos"));
            // "un" matches Arroz's unit UN and neither product name, so the search covers the unit
            // too.
            Assert.Contains("1 row\n  0: Arroz 5kg", Aparelho.Tela(saida, "type pesquisarProdutos un"));
            // P101 is Feijão's code, so the search covers codes as well.
            Assert.Contains("1 row\n  0: Feijão 1kg", Aparelho.Tela(saida, "type pesquisarProdutos P101"));
        }
    }
}
