/*
 * Opens BrileDex.db3 in the folder given by the registered IConfig and creates any missing tables.
 * It also marks device orders confirmed and checks a locally stored seller login. Sincronismo uses
 * the public connection directly.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using BrileDex.Classes;
using SQLite;
using Xamarin.Forms;

namespace BrileDex.SqLite
{
    public class DataAccess : IDisposable
    {
        public SQLiteConnection connection;

        public DataAccess()
        {
            // An IConfig must be registered with DependencyService before any DataAccess is built,
            // as the console Program does.
            var config = DependencyService.Get<IConfig>();
            connection = new SQLiteConnection(Path.Combine(config.DirectoryDB, "BrileDex.db3"));
            connection.CreateTables(CreateFlags.None, typeof(Base), typeof(LoginVendedor), typeof(Vendedores),
                typeof(Clientes), typeof(Produtos), typeof(Condicoes), typeof(Documentos), typeof(Movimentos),
                typeof(PedidoERP), typeof(PedidoItemERP), typeof(PedidoMobile), typeof(PedidoItemMobile));
        }

        public void Insert(object model)
        {
            connection.Insert(model);
        }

        //Guarda o vendedor que entrou, para o próximo início e o login sem internet; da senha, só o sal e o hash
        public void AtualizarVendedor(LoginVendedor vendedor)
        {
            // A new 16-byte salt is drawn on each save, so the same password is stored differently
            // each time.
            vendedor.Senha = HashSenha(vendedor.Senha, RandomNumberGenerator.GetBytes(16));
            // Clearing the table first leaves only this seller's row.
            connection.DeleteAll<LoginVendedor>();
            connection.Insert(vendedor);
        }

        public Task<Response> Logar(string email, string senha)
        {
            var vendedor = connection.Table<LoginVendedor>().FirstOrDefault(x => x.Nome == email);
            // Takes the salt from before the colon, rehashes the given password with it and
            // compares the full salt:hash text. An unknown name and a wrong password give the same
            // message.
            if (vendedor == null || vendedor.Senha != HashSenha(senha, Convert.FromBase64String(vendedor.Senha.Split(':')[0])))
                return Task.FromResult(new Response { IsSuccess = false, Message = "Usuario ou Senha incorretos" });

            return Task.FromResult(new Response { IsSuccess = true, NomeVendedor = vendedor.Nome, IDVendedor = vendedor.ID });
        }

        //"sal:hash" da senha (PBKDF2 com SHA-256)
        static string HashSenha(string senha, byte[] sal)
        {
            // A 16-byte salt is 24 base64 characters and the 32-byte key is 44, so a stored value
            // is 69 characters.
            return Convert.ToBase64String(sal) + ":" + Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(senha, sal, 100000, HashAlgorithmName.SHA256, 32));
        }

        public void AtualizarStatusPedido(int id)
        {
            // An ID with no matching row changes nothing.
            connection.Execute("Update PedidoMobile set Confirmado = 1 Where ID = ?", id);
        }

        public void AtualizarStatusPedidoItem(int id)
        {
            connection.Execute("Update PedidoItemMobile set Confirmado = 1 Where ID = ?", id);
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
