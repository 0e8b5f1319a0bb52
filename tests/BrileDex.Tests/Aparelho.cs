using System;
using System.IO;
using System.Linq;
using BrileDex.Classes;
using BrileDex.Services;
using BrileDex.SqLite;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrileDex.Tests
{
    // Um aparelho com o app: uma pasta para o banco, o ERP (stand-in) de pé sobre um arquivo de dados dos testes,
    // e o início do programa como o README o dá, com os comandos do usuário na entrada.
    public sealed class Aparelho : IDisposable
    {
        /// <summary>
        /// Each fixture gets its own temporary folder for the database and the ERP data, and
        /// Dispose deletes it with everything inside.
        /// </summary>
        public readonly string Pasta = Directory.CreateTempSubdirectory("briledex").FullName;
        public readonly string Dados;
        public readonly string Endereco;
        readonly WebApplication erp;

        public Aparelho()
        {
            Dados = Path.Combine(Pasta, "erp.json");
            File.WriteAllText(Dados, DadosErp.Json());
            // Port 0 lets the system pick a free port, so the real address can only be read from
            // Urls after StartAsync has bound it.
            erp = ErpApi.Program.Criar(new[] { "--urls", "http://127.0.0.1:0", "--dados", Dados, "--Logging:LogLevel:Default=Warning" });
            erp.StartAsync().GetAwaiter().GetResult();
            Endereco = erp.Urls.First();
            DependencyService.RegisterSingleton<IConfig>(new BrileDex.Console.Config(Pasta));
        }

        // Um início do programa (um processo novo: nada do anterior fica na memória)
        public string Iniciar(params string[] comandos)
        {
            // These statics outlive Main, so they are reset here to imitate a fresh process, while
            // anything written to Pasta stays.
            global.Vendedor = null;
            global.VendedorID = 0;
            global.Gestor = false;
            global.EnderecoApi = null;
            var entrada = System.Console.In;
            var saida = System.Console.Out;
            var tela = new StringWriter();
            // The trailing newline makes the last command a complete line like the others.
            System.Console.SetIn(new Entrada(this, string.Join("\n", comandos) + "\n"));
            System.Console.SetOut(tela);
            try
            {
                BrileDex.Console.Program.Main(new[] { Pasta });
            }
            finally
            {
                // These are restored in finally, so a failing Main does not leave later tests
                // reading the fake input or writing to this StringWriter.
                System.Console.SetIn(entrada);
                System.Console.SetOut(saida);
            }
            return tela.ToString();
        }

        // Primeiro início: o endereço da API, o login, e os comandos seguintes
        public string Entrar(string email, string senha, params string[] comandos)
        {
            return Iniciar(new[] { "type txtEnderecoApi " + Endereco, "click Salvar", "type txtEmail " + email, "type txtSenha " + senha, "click Entrar" }
                .Concat(comandos).ToArray());
        }

        public string Vendedor(params string[] comandos)
        {
            return Entrar("bruno@teste", "456", new[] { "toolbar Baixar" }.Concat(comandos).ToArray());
        }

        // O gestor, com os dados recebidos e o dia de DadosErp.Dia escolhido em Buscar
        public string Gestor(params string[] comandos)
        {
            return Entrar("ana@teste", "123", new[] { "toolbar Atualizar", "toolbar Buscar", "date dataPicker " + DadosErp.Dia.ToString("dd/MM/yyyy"), "click Confirmar" }
                .Concat(comandos).ToArray());
        }

        public DataAccess Banco()
        {
            return new DataAccess();
        }

        // O que o usuário digita; a partir da linha ErpRecusa o ERP recusa cada pedido (o arquivo de dados deixa de ser um objeto)
        public const string ErpRecusa = "(o ERP passa a recusar)";

        sealed class Entrada : StringReader
        {
            readonly Aparelho aparelho;

            public Entrada(Aparelho aparelho, string texto) : base(texto)
            {
                this.aparelho = aparelho;
            }

            public override string ReadLine()
            {
                var linha = base.ReadLine();
                if (linha != ErpRecusa)
                    return linha;
                // The marker line is swallowed, and the next command is returned in its place.
                File.WriteAllText(aparelho.Dados, "[]");
                return base.ReadLine();
            }
        }

        // A tela mostrada depois do comando dado com este texto: a vez dada (desde 0), ou a última
        public static string Tela(string saida, string comando, int vez = -1)
        {
            // With vez at -1 the loop never runs and the last occurrence is used; otherwise each
            // pass searches from one past the previous match.
            var inicio = saida.LastIndexOf("> " + comando + "\n", StringComparison.Ordinal);
            for (int i = 0, de = 0; i <= vez; i++, de = inicio + 1)
                inicio = saida.IndexOf("> " + comando + "\n", de, StringComparison.Ordinal);
            // This skips "> ", the command and the newline, 3 characters beyond the command. For
            // example, "> a\nX\n> b" with comando "a" gives "X".
            var depois = saida.Substring(inicio + comando.Length + 3);
            var fim = depois.IndexOf("\n> ", StringComparison.Ordinal);
            return fim < 0 ? depois : depois.Substring(0, fim);
        }

        public void Dispose()
        {
            erp.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Directory.Delete(Pasta, true);
        }
    }
}
