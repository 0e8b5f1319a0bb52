/*
 * Builds the JSON text that Aparelho writes as the ERP data file. It serializes anonymous objects
 * with Json.NET, so each property name becomes a JSON key. Due dates count from today, which keeps
 * each document overdue or pending on whatever day the tests run; orders, items and movements
 * count from the fixed Dia. The helpers fill in the fields that every record of one kind shares or
 * derives, so the arrays list only what differs.
 */
using System;
using Newtonsoft.Json;

namespace BrileDex.Tests
{
    // O arquivo de dados do ERP dos testes. Os vencimentos contam de hoje; os pedidos e movimentos, de Dia,
    // o dia que o gestor escolhe em Buscar.
    public static class DadosErp
    {
        /// <summary>
        /// Aparelho.Gestor types this date as dd/MM/yyyy into the date picker. Orders 500, 503 and
        /// 504, and the movements of documents 1 and 99, fall on that chosen day.
        /// </summary>
        public static readonly DateTime Dia = new DateTime(2025, 6, 15);

        /// <summary>
        /// Seller 2 owns clients 10 and 20, and seller 1, the manager, owns client 30. Document 1
        /// totals 200 with 150.5 still open, the same as client 10's open value. It fell due ten
        /// days ago and is the only one passed as not charged. Document 5 has nothing left open.
        /// </summary>
        public static string Json()
        {
            // Today is read once, so every due date shares the same base even if the run crosses
            // midnight.
            var hoje = DateTime.Today;
            // Order 500's items add up to 255 + 45 = 300, its TotalPedido. Order 504's only item
            // is 51 against a TotalPedido of 999. Order 503 is the only one with Ent_Sai 1. The
            // movement for document 99 matches no document, and the movement for document 4 lies
            // seven months before Dia.
            return JsonConvert.SerializeObject(new
            {
                Vendedores = new[]
                {
                    new { IDVendedor = 1, Nome = "Ana Gestora", Email = "ana@teste", Senha = "123", Gestor = true },
                    new { IDVendedor = 2, Nome = "Bruno Vendedor", Email = "bruno@teste", Senha = "456", Gestor = false }
                },
                Clientes = new[]
                {
                    Cliente(1, 10, "Mercado Sol", "01000-000", 2, "Centro", "Campinas", "1930000001", 150.5m),
                    Cliente(2, 20, "Padaria Lua", "02000-000", 2, "Cambuí", "Campinas", "1930000002", 80m),
                    Cliente(3, 30, "Loja Estrela", "03000-000", 1, "Centro", "Santos", "1330000003", 40m)
                },
                Produtos = new[]
                {
                    new { ProdutoID = 100, Codigo = "P100", Nome = "Arroz 5kg", Preco = 25.5m, UnidadeID = 1, UnidadeNome = "UN", Estoque = 40m },
                    new { ProdutoID = 101, Codigo = "P101", Nome = "Feijão 1kg", Preco = 8m, UnidadeID = 2, UnidadeNome = "KG", Estoque = 100m }
                },
                Condicoes = new[] { new { IDCondicao = 1, Nome = "À vista" }, new { IDCondicao = 2, Nome = "30 dias" } },
                Documentos = new[]
                {
                    Documento(1, 10, "Mercado Sol", "NF-1", 200m, 150.5m, hoje.AddDays(-10), false),
                    Documento(2, 10, "Mercado Sol", "NF-2", 100m, 100m, hoje.AddDays(25)),
                    Documento(3, 20, "Padaria Lua", "NF-3", 80m, 80m, hoje.AddDays(-2)),
                    Documento(4, 30, "Loja Estrela", "NF-4", 40m, 40m, hoje.AddDays(-3)),
                    Documento(5, 20, "Padaria Lua", "NF-5", 50m, 0m, hoje.AddDays(-20))
                },
                Movimentos = new[]
                {
                    new { DocumentoID = 1, Pessoa = "Mercado Sol", Data = Dia, Valor = 49.5m, Operacao = "BxTotal", Detalhe = "" },
                    new { DocumentoID = 3, Pessoa = "Padaria Lua", Data = Dia.AddDays(5), Valor = 20m, Operacao = "", Detalhe = "BxParcial" },
                    new { DocumentoID = 4, Pessoa = "Loja Estrela", Data = Dia.AddMonths(-7), Valor = 15m, Operacao = "", Detalhe = "BxParcial" },
                    new { DocumentoID = 99, Pessoa = "Fornecedor X", Data = Dia, Valor = 30m, Operacao = "", Detalhe = "" }
                },
                PedidoERP = new[]
                {
                    Pedido(500, 10, "Mercado Sol", Dia, 2, 1, 300m, "À vista", "Venda", "Bruno Vendedor"),
                    Pedido(501, 20, "Padaria Lua", Dia.AddDays(-5), 2, 1, 200m, "30 dias", "Venda", "Ana Gestora"),
                    Pedido(502, 10, "Mercado Sol", Dia.AddMonths(-3), 2, 1, 1000m, "30 dias", "Bonificação", "Bruno Vendedor"),
                    Pedido(503, 99, "Fornecedor X", Dia, 1, 0, 120m, "À vista", "Compra", ""),
                    Pedido(504, 20, "Padaria Lua", Dia, 2, 0, 999m, "À vista", "Venda", "Bruno Vendedor")
                },
                PedidoItemERP = new[]
                {
                    Item(500, "Arroz 5kg", "UN", 10m, 25.5m, 255m, 2),
                    Item(500, "Feijão 1kg", "KG", 5m, 9.5m, 45m, 2, 2.5m),
                    Item(504, "Arroz 5kg", "UN", 2m, 25.5m, 51m, 2),
                    Item(503, "Arroz 5kg", "UN", 6m, 20m, 120m, 1)
                }
            });
        }

        static object Cliente(int id, int idCliente, string nome, string cep, int idVendedor, string bairro, string cidade, string telefone, decimal emAberto)
        {
            // The address is derived as "Rua " plus the name, and UF is always SP. ID only numbers
            // the record; IDCliente is the value that documents and orders reference as PessoaID.
            return new { ID = id, IDCliente = idCliente, Nome = nome, Cep = cep, IDVendedor = idVendedor, Endereco = "Rua " + nome, Bairro = bairro, Cidade = cidade, UF = "SP", Telefone = telefone, ValorEmAberto = emAberto };
        }

        static object Documento(int id, int pessoaID, string pessoa, string titulo, decimal total, decimal emAberto, DateTime vencimento, bool cobrado = true)
        {
            // Issue is set 30 days before the due date, so a document due ten days ago was issued
            // forty days ago. Cobrado stays true unless a caller passes false.
            return new { IDDocumento = id, PessoaID = pessoaID, Pessoa = pessoa, Titulo = titulo, ValorTotal = total, ValorEmAberto = emAberto, Emissao = vencimento.AddDays(-30), Vencimento = vencimento, Cobrado = cobrado };
        }

        static object Pedido(int id, int pessoaID, string pessoa, DateTime data, int entSai, int gerouFinanceiro, decimal total, string condicao, string tipoNota, string vendedor)
        {
            // Ent_Sai and GerouFinanceiro go into the JSON as plain integers, taken as given.
            return new { PedidoID = id, PessoaID = pessoaID, Pessoa = pessoa, Data = data, Ent_Sai = entSai, GerouFinanceiro = gerouFinanceiro, TotalPedido = total, Condicao = condicao, TipoNota = tipoNota, VendedorNome = vendedor };
        }

        static object Item(int pedidoID, string produto, string unidade, decimal quantidade, decimal valor, decimal total, int entSai, decimal desconto = 0m)
        {
            // Every item is dated Dia, whatever its order's own date. The discount is 0 unless one
            // is passed, and only the Feijão line of order 500 has one, 2.5.
            return new { PedidoID = pedidoID, ProdutoNome = produto, Unidade = unidade, Quantidade = quantidade, Desconto = desconto, Valor = valor, Total = total, Data = Dia, Ent_Sai = entSai };
        }
    }
}
