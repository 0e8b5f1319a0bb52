using BrileDex.Classes;
using E_CommerceAPP.Classes;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Page\\PesquisaComercial.xaml")]
    public partial class PesquisaComercial : Rg.Plugins.Popup.Pages.PopupPage
    {
        // Lista de Pedidos recebida, do período e da Entrada/Saída.
        private List<PedidoERP> lstCobPedidos;
        private List<Agrupamento> lstAgrupamento;

        // Variáveis para contar a Data Inicial e Final informadas no Gestor Comercial.
        private DateTime Inicial, Final;

        // Variável para contar se o Pedido é Entradas ou Saídas informada no Gestor Comercial.
        private int Ent_Sai = 0;

        /// <summary>
        /// The period and Ent_Sai filter is applied once, here. Both ends are inclusive and
        /// compared against midnight of each date.
        /// </summary>
        public PesquisaComercial(DateTime dtInicial, DateTime dtFinal, int ent_Sai, List<PedidoERP> listaNotas) 
        {           
            InitializeComponent();

            clienteListView.ItemTemplate = new DataTemplate(typeof(AgrupamentoCondicaoCell));
            clienteListView.RowHeight = 70;

            Inicial = dtInicial;
            Final = dtFinal;
            Ent_Sai = ent_Sai;

            lstCobPedidos = listaNotas.Where(x => x.Data >= Inicial.Date && x.Data <= Final.Date && x.Ent_Sai == Ent_Sai).ToList();
        }

        private async void OnClose(object sender, EventArgs e)
        {
            // Fehcar a tela do PopUp .
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override async void OnAppearing() // Quando inicia a Tela
        {
            try
            {
                // Retorna a função que inicia a Tela do PopUp.
                base.OnAppearing();
                // Agrupar as informações conforme o "Condição de Pagamento",
                var resultado = lstCobPedidos.GroupBy(p => new { p.Condicao },
                               (key, g) => new { Condicao = key.Condicao, TotalPedido = g.Sum(x => x.TotalPedido) });

                // The rows are anonymous objects that expose only Condicao and TotalPedido.
                clienteListView.ItemsSource = resultado.ToList();
                
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        /// <summary>
        /// Filters by Pessoa, case-insensitively, and then groups again, so each total covers only
        /// the matching orders. An empty text matches all orders.
        /// </summary>
        private async void OnTextChanged(object sender, TextChangedEventArgs e) 
        {
            // Variável para contar o o texto informado no SearchBar
            var texto = pesquisarClientes.Text;
            //criar uma lista para guardar o endereço dos pedidos buscados no SearchBar.
            List<PedidoERP> pesquisa = lstCobPedidos.Where(x => x.Pessoa.ToLower().Contains(texto.ToLower())).ToList();

            // Lista retorna o informado no SearchBar, agrupado conforme a "Condição de Pagamento".
            clienteListView.ItemsSource = pesquisa.GroupBy(p => new { p.Condicao }, (key, g) => new { Condicao = key.Condicao, TotalPedido = g.Sum(x => x.TotalPedido) }).ToList();

        }

    }
}
