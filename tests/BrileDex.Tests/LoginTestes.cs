/*
 * Checks login against the API and against the local database opened by Aparelho.Banco: where the
 * API address is kept, which page each role lands on, what is saved and what is refused. The first
 * three tests go through scripted screen steps; the last calls the database directly.
 */
using System.Linq;
using BrileDex.Classes;
using Xunit;

namespace BrileDex.Tests
{
    public class LoginTestes
    {
        [Fact] // J1
        public void EnderecoDaApiServeLogoEDepoisDeReiniciar()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Entrar("bruno@teste", "456");
            Assert.Contains("[alert] Sucesso: Configurado!", saida);
            Assert.Contains("=== Resumo ===", Aparelho.Tela(saida, "click Entrar"));

            saida = aparelho.Iniciar("type txtSenha 456", "click Entrar");
            // On the second start the API address field is not shown, because the address saved in
            // Base is reused. Base must hold exactly that one row.
            Assert.DoesNotContain("txtEnderecoApi", saida);
            Assert.Contains("=== Resumo ===", Aparelho.Tela(saida, "click Entrar"));
            Assert.Equal(aparelho.Endereco, aparelho.Banco().connection.Table<Base>().Single().Endereco);
        }

        [Fact] // J2
        public void VendedorEntraNoResumoEGestorNoComercial()
        {
            using var aparelho = new Aparelho();
            Assert.Contains("=== Resumo ===", Aparelho.Tela(aparelho.Entrar("bruno@teste", "456"), "click Entrar"));

            var saida = aparelho.Iniciar("type txtEmail ana@teste", "type txtSenha 123", "click Entrar");
            // The email field comes back filled with the saved vendor's name, and the password
            // field is empty.
            Assert.Contains("[entry txtEmail] \"Bruno Vendedor\"", saida);
            Assert.Contains("[entry txtSenha] \"\"", saida);
            Assert.Contains("=== Comercial ===", Aparelho.Tela(saida, "click Entrar"));
            var salvo = aparelho.Banco().connection.Table<LoginVendedor>().Single();
            Assert.Equal(("Ana Gestora", true), (salvo.Nome, salvo.Gestor));
            // The password is not stored as typed, yet Logar still accepts 123 against the saved
            // row.
            Assert.NotEqual("123", salvo.Senha);
            Assert.True(aparelho.Banco().Logar("Ana Gestora", "123").Result.IsSuccess);
        }

        [Fact] // J2: recusas
        public void LoginRecusaCamposVaziosESenhaErrada()
        {
            using var aparelho = new Aparelho();
            var saida = aparelho.Entrar("bruno@teste", "999", "type txtEmail ", "click Entrar", "type txtEmail bruno@teste", "type txtSenha ", "click Entrar");
            Assert.Contains("[alert] Erro: Usuario ou Senha incorretos", saida);
            Assert.Contains("[alert] Erro: Prencha o campo Email!", saida);
            Assert.Contains("[alert] Erro: Prencha o campo Senha!", saida);
            Assert.DoesNotContain("=== Resumo ===", saida);
            // A refused login saves no vendor row.
            Assert.Empty(aparelho.Banco().connection.Table<LoginVendedor>().ToList());
        }

        [Fact] // J3: o login sem internet confere o vendedor salvo
        public void LoginOfflineSoAceitaOVendedorSalvo()
        {
            using var aparelho = new Aparelho();
            using var banco = aparelho.Banco();
            banco.AtualizarVendedor(new LoginVendedor { ID = 1, Nome = "Ana Gestora", Senha = "123", Gestor = true });
            banco.AtualizarVendedor(new LoginVendedor { ID = 2, Nome = "Bruno Vendedor", Senha = "456" });

            var resposta = banco.Logar("Bruno Vendedor", "456").Result;
            Assert.True(resposta.IsSuccess);
            Assert.Equal(("Bruno Vendedor", 2), (resposta.NomeVendedor, resposta.IDVendedor));
            Assert.False(banco.Logar("Bruno Vendedor", "123").Result.IsSuccess);
            // The gestor fails even with the right password: only the vendor saved last, ID 2, is
            // accepted.
            Assert.False(banco.Logar("Ana Gestora", "123").Result.IsSuccess);
        }
    }
}
