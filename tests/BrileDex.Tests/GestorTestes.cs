/*
 * Drives the manager's Comercial and Financeiro screens through scripted steps on an Aparelho and
 * checks the text that single steps leave on screen. Each test builds its own Aparelho in a using
 * block and runs the whole script once. It then picks out the screen after one named step, with an
 * index where a step repeats. All the amounts come from one set of ERP data seen from several
 * angles, so figures in one test back up those in another. The last test rewrites the data file at
 * aparelho.Dados, restarts, and checks that a later Atualizar shows the new data.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrileDex.Tests
{
    public class GestorTestes
    {
        [Fact] // J15: vendas, compras e saldo do dia, mês e ano do dia escolhido
        public void ComercialDoDiaEscolhido()
        {
            using var aparelho = new Aparelho();
            var comercial = Aparelho.Tela(aparelho.Gestor(), "click Confirmar");
            // Net is sales less purchases: 300,00 − 120,00 = 180,00 for the day.
            Assert.Contains("DIA 15\nR$ 300,00  [tap lblFatDia]\nR$ 120,00  [tap lblCompDia]\nR$ 180,00\n", comercial);
            // For the month: 500,00 − 120,00 = 380,00.
            Assert.Contains("MÊS JUNHO\nR$ 500,00  [tap lblFatMes]\nR$ 120,00  [tap lblCompMes]\nR$ 380,00\n", comercial);
            // The year adds the 1.000,00 sale of 15/03, seen in the charts test, to June's 500,00,
            // giving 1.500,00. Purchases are 120,00 at every level, so none fall outside the
            // chosen day.
            Assert.Contains("ANO 2025\nR$ 1.500,00  [tap lblFatAno]\nR$ 120,00  [tap lblCompAno]\nR$ 1.380,00\n", comercial);
        }

        [Fact] // J15: os pedidos por trás de um valor, agrupados, e o Filtrar por condição
        public void ComercialPedidosAgrupamentosEFiltrar()
        {
            using var aparelho = new Aparelho();
            // One script covers three drill-downs, with a back step between them: the month's
            // sales list with its search and three groupings, then the day's purchases, then the
            // Filtrar screen.
            var saida = aparelho.Gestor("tap lblFatMes", "type pesquisarClientes lua", "click Condição", "click Vendedor", "click Tipo", "click atualizar", "back",
                "tap lblCompDia", "back", "toolbar Filtrar", "type pesquisarClientes sol", "type pesquisarClientes ");
            var pedidos = Aparelho.Tela(saida, "tap lblFatMes");
            Assert.Contains("2 rows\n  0: Nome : Padaria Lua", pedidos);
            Assert.Contains("1: Nome : Mercado Sol", pedidos);
            Assert.Contains("1 row\n  0: Nome : Padaria Lua", Aparelho.Tela(saida, "type pesquisarClientes lua"));
            // Each grouping splits the same 1.499,00: 1.299,00 + 200,00 by condition and again by
            // seller, and a single Venda group by type.
            Assert.Contains("2 rows\n  0:  Nome : À vista | R$ 1.299,00\n  1:  Nome : 30 dias | R$ 200,00", Aparelho.Tela(saida, "click Condição"));
            Assert.Contains("0:  Nome : Bruno Vendedor | R$ 1.299,00\n  1:  Nome : Ana Gestora | R$ 200,00", Aparelho.Tela(saida, "click Vendedor"));
            Assert.Contains("1 row\n  0:  Nome : Venda | R$ 1.499,00", Aparelho.Tela(saida, "click Tipo"));
            // After atualizar the list shows both rows again, even though lua was typed earlier in
            // the script.
            Assert.Contains("2 rows\n  0: Nome : Padaria Lua", Aparelho.Tela(saida, "click atualizar"));
            Assert.Contains("1 row\n  0: Nome : Fornecedor X", Aparelho.Tela(saida, "tap lblCompDia"));
            Assert.Contains("2 rows\n  0:  Nome : À vista | R$ 1.299,00\n  1:  Nome : 30 dias | R$ 200,00", Aparelho.Tela(saida, "toolbar Filtrar"));
            // Typing sol narrows Filtrar to one À vista group of 300,00. The blank search typed
            // next brings back both groups.
            Assert.Contains("1 row\n  0:  Nome : À vista | R$ 300,00", Aparelho.Tela(saida, "type pesquisarClientes sol"));
            Assert.Contains("2 rows\n  0:  Nome : À vista | R$ 1.299,00\n  1:  Nome : 30 dias | R$ 200,00", Aparelho.Tela(saida, "type pesquisarClientes "));
        }

        [Fact] // J15: gráficos de vendas e de estoque, detalhe do estoque
        public void ComercialGraficosEEstoque()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Gestor("toolbar Vendas Mês", "click Vendedor", "click Tipo", "click Condição", "date startDatePicker 12/06/2025",
                "date endDatePicker 10/06/2025", "date startDatePicker 10/06/2025", "date startDatePicker 01/03/2025", "date endDatePicker 30/06/2025", "click Data", "back",
                "toolbar Compras Mês", "back", "toolbar Estoque Detalhe", "click Entrada", "click Saída", "type pesquisarClientes feij", "back",
                "toolbar Estoque Gráfico", "toggle quantidadeSwitch", "click Entrada", "date startDatePicker 16/06/2025");
            // June's chart has one point per sales day: 200,00 + 300,00 = 500,00, the month total
            // on the Comercial screen.
            Assert.Contains("[chart GraficoA]\n  10/06: R$ 200,00\n  15/06: R$ 300,00", Aparelho.Tela(saida, "toolbar Vendas Mês"));
            Assert.Contains("[chart GraficoA]\n  Ana Gestora: R$ 200,00\n  Bruno Vendedor: R$ 300,00", Aparelho.Tela(saida, "click Vendedor"));
            Assert.Contains("[chart GraficoA]\n  Venda: R$ 500,00\n", Aparelho.Tela(saida, "click Tipo"));
            Assert.Contains("[chart GraficoA]\n  30 dias: R$ 200,00\n  À vista: R$ 300,00", Aparelho.Tela(saida, "click Condição"));
            Assert.Contains("[chart GraficoA]\n  15/06: R$ 300,00\n", Aparelho.Tela(saida, "date startDatePicker 12/06/2025"));
            // Sem pedidos no período o gráfico fica vazio; um só dia mostra só esse dia; os dias de meses diferentes não se somam e vêm em ordem de data
            Assert.Contains("[chart GraficoA] (empty)", Aparelho.Tela(saida, "date endDatePicker 10/06/2025"));
            Assert.Contains("[chart GraficoA]\n  10/06: R$ 200,00\n[button", Aparelho.Tela(saida, "date startDatePicker 10/06/2025"));
            Assert.Contains("[chart GraficoA]\n  15/03: R$ 1.000,00\n  10/06: R$ 200,00\n  15/06: R$ 300,00\n", Aparelho.Tela(saida, "click Data"));
            Assert.Contains("[chart GraficoA]\n  15/06: R$ 120,00\n", Aparelho.Tela(saida, "toolbar Compras Mês"));
            // Each stock detail line is priced: 12 × 25,50 = 306,00.
            Assert.Contains("2 rows\n  0: 15/06/2025 | Arroz 5kg | UN | Qtd: 12  X  | Preço = R$ 25,50 | TOTAL = R$ 306,00", Aparelho.Tela(saida, "toolbar Estoque Detalhe"));
            Assert.Contains("Sáidas do periodo de 01/06/2025 até 30/06/2025", Aparelho.Tela(saida, "click Saída"));
            Assert.Contains("1 row\n  0: 15/06/2025 | Feijão 1kg | KG | Qtd: 5", Aparelho.Tela(saida, "type pesquisarClientes feij"));
            // Index 0 picks the first click Entrada, made on the detail screen, not the later one
            // on the chart.
            Assert.Contains("1 row\n  0: Data : 15/06/2025 | Arroz 5kg | UN | Qtd: 6", Aparelho.Tela(saida, "click Entrada", 0));
            // The value chart's 45,00 for Feijão 1kg, over the 5 units the quantity chart shows,
            // gives 9,00 a unit.
            Assert.Contains("[chart GraficoBase]\n  Arroz 5kg: R$ 306,00\n  Feijão 1kg: R$ 45,00", Aparelho.Tela(saida, "toolbar Estoque Gráfico"));
            Assert.Contains("[chart GraficoBase]\n  Arroz 5kg: 12\n  Feijão 1kg: 5", Aparelho.Tela(saida, "toggle quantidadeSwitch"));
            Assert.Contains("[chart GraficoBase]\n  Arroz 5kg: 6\n", Aparelho.Tela(saida, "click Entrada"));
            // Every stock movement listed falls on 15/06, so a start date of 16/06 leaves the
            // chart empty.
            Assert.Contains("[chart GraficoBase] (empty)", Aparelho.Tela(saida, "date startDatePicker 16/06/2025"));
        }

        [Fact] // J16
        public void FinanceiroRecebimentosPagamentosEInadiplencia()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Entrar("ana@teste", "123", "menu", "click Financeiro", "toolbar Atualizar", "toolbar Buscar", "click Confirmar", "toolbar Buscar", "date dataPicker 15/06/2025", "click Confirmar",
                "tap lblFatDia", "back", "tap lblFatMes", "back", "tap lblFatAno", "back", "tap lblInadiplenciaTotal", "type pesquisarClientes lua");
            var financeiro = Aparelho.Tela(saida, "click Confirmar");
            Assert.Single(financeiro.Split("[loading] Recebendo").Skip(1)); // um segundo Buscar não recarrega duas vezes
            // Receipts are 49,50 on the day and 69,50 for June, so another 20,00 came in elsewhere
            // in June. The year equals June, so nothing else was received in 2025. The second
            // figure stays 30,00 at all three levels.
            Assert.Contains("DIA 15\nR$ 49,50  [tap lblFatDia]\nR$ 30,00\nMÊS JUNHO\nR$ 69,50  [tap lblFatMes]\nR$ 30,00\nANO 2025\nR$ 69,50  [tap lblFatAno]\nR$ 30,00\n", financeiro);
            Assert.Contains("R$ 270,50  [tap lblInadiplenciaTotal]", financeiro);
            Assert.Contains("1 row\n  0: Pessoa : Mercado Sol | Data : 15/06/2025 | Valor : R$ 49,50", Aparelho.Tela(saida, "tap lblFatDia"));
            Assert.Contains("2 rows", Aparelho.Tela(saida, "tap lblFatMes"));
            Assert.Contains("2 rows", Aparelho.Tela(saida, "tap lblFatAno"));
            Assert.Contains("3 rows", Aparelho.Tela(saida, "tap lblInadiplenciaTotal"));
            Assert.Contains("1 row\n  0: Pessoa : Padaria Lua | Título : NF-3", Aparelho.Tela(saida, "type pesquisarClientes lua"));

            // Recebidos de novo sem movimentos nem documentos, os valores voltam a zero
            var erp = JObject.Parse(File.ReadAllText(aparelho.Dados));
            erp["Movimentos"] = erp["Documentos"] = new JArray();
            File.WriteAllText(aparelho.Dados, erp.ToString());
            // The restart types only the password, because the login screen keeps the last user's
            // email, as LoginTestes checks. The screen asserted is the one after the final
            // Atualizar.
            financeiro = Aparelho.Tela(aparelho.Iniciar("type txtSenha 123", "click Entrar", "menu", "click Financeiro", "toolbar Buscar", "date dataPicker 15/06/2025", "click Confirmar", "toolbar Atualizar"), "toolbar Atualizar");
            Assert.Contains("DIA 15\nR$ 0,00  [tap lblFatDia]\nR$ 0,00\n", financeiro);
            Assert.Contains("R$ 0,00  [tap lblInadiplenciaTotal]", financeiro);
        }
    }
}
