using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BrileDex.Classes;
using BrileDex.Services;
using Newtonsoft.Json;

namespace BrileDex.API
{
    public static class ApiService
    {
        /// <summary>
        /// One client is shared by every request in the class and kept for the life of the app,
        /// rather than one per call.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        static string Url(string recurso)
        {
            // Any trailing slash is trimmed so the path never gets a double slash; a base of "x/"
            // with "Clientes" gives "x/api/Clientes".
            return global.EnderecoApi.TrimEnd('/') + "/api/" + recurso;
        }

        static StringContent Json(string json)
        {
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        public static async Task<Response> Login(string email, string senha)
        {
            var login = JsonConvert.SerializeObject(new LoginRequest { Email = email, Senha = senha });
            var resposta = await client.PostAsync(Url("Login"), Json(login));
            var texto = await resposta.Content.ReadAsStringAsync();
            // On failure the body text becomes Message and Result stays unset, so callers must
            // check IsSuccess before reading Result.
            if (!resposta.IsSuccessStatusCode)
                return new Response { IsSuccess = false, Message = texto };

            return new Response { IsSuccess = true, Result = JsonConvert.DeserializeObject<Vendedores>(texto) };
        }

        public static Task<List<Clientes>> ObterClientes()
        {
            return Obter<Clientes>();
        }

        //A tabela do ERP tem o nome da classe
        public static async Task<List<T>> Obter<T>()
        {
            // The path is the type name, so renaming a model class changes the endpoint it calls.
            var texto = await client.GetStringAsync(Url(typeof(T).Name));
            return JsonConvert.DeserializeObject<List<T>>(texto);
        }

        public static Task SalvarPedido(string json)
        {
            return Enviar("PedidoMobile", json);
        }

        public static Task SalvarPedidoItem(string json)
        {
            return Enviar("PedidoItemMobile", json);
        }

        static async Task Enviar(string tabela, string json)
        {
            var resposta = await client.PostAsync(Url(tabela), Json(json));
            // A non-success status throws with the server's body as the message.
            if (!resposta.IsSuccessStatusCode)
                throw new Exception(await resposta.Content.ReadAsStringAsync());
        }

        public static async Task ForEachAsync<T>(IEnumerable<T> source, Func<T, Task> body)
        {
            // Items run one at a time, each awaited before the next starts; the first exception
            // stops the rest.
            foreach (var item in source)
                await body(item);
        }
    }
}
