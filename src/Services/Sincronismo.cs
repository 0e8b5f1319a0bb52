/*
 * ApiService fetches seven ERP tables one after another. Each Receber returns a deferred
 * delete-and-insert, and these run only after every download has succeeded, so a failed fetch
 * throws before any local row is touched.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrileDex.API;
using BrileDex.Classes;
using BrileDex.SqLite;

namespace BrileDex.Services
{
    public class Sincronismo : IDisposable
    {
        /// <summary>
        /// Owns its connection; Dispose closes it.
        /// </summary>
        readonly DataAccess dataAccess = new DataAccess();

        //Recebe todas as tabelas do ERP e só então substitui as locais
        public async Task ReceberDados()
        {
            var substituicoes = new List<Action>
            {
                await Receber<Clientes>(),
                await Receber<Produtos>(),
                await Receber<Condicoes>(),
                await Receber<Documentos>(),
                await Receber<Movimentos>(),
                await Receber<PedidoERP>(),
                await Receber<PedidoItemERP>()
            };
            // sqlite-net rolls the transaction back if any replacement throws, so either every
            // table is replaced or none is.
            dataAccess.connection.RunInTransaction(() => substituicoes.ForEach(substituir => substituir()));
        }

        async Task<Action> Receber<T>()
        {
            List<T> lista = await ApiService.Obter<T>();
            return () =>
            {
                dataAccess.connection.DeleteAll<T>();
                dataAccess.connection.InsertAll(lista);
            };
        }

        public void Dispose()
        {
            dataAccess.Dispose();
        }
    }
}
