using System;
using System.IO;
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

        //Guarda o vendedor que entrou, para o próximo início e o login sem internet
        public void AtualizarVendedor(LoginVendedor vendedor)
        {
            connection.DeleteAll<LoginVendedor>();
            connection.Insert(vendedor);
        }

        public Task<Response> Logar(string email, string senha)
        {
            var vendedor = connection.Table<LoginVendedor>().FirstOrDefault(x => x.Nome == email && x.Senha == senha);
            if (vendedor == null)
                return Task.FromResult(new Response { IsSuccess = false, Message = "Usuario ou Senha incorretos" });

            return Task.FromResult(new Response { IsSuccess = true, NomeVendedor = vendedor.Nome, IDVendedor = vendedor.ID });
        }

        public void AtualizarStatusPedido(int id)
        {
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
