using BrileDex.Classes;
using BrileDex.SqLite;
using E_CommerceAPP.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PedidoPage : ContentPage
    {
        public int idPes = 0;
        private List<PedidoERP> lstPedidoERP;

        /// <summary>
        /// Only IDPes is stored; every query and filter uses it.
        /// </summary>
        public PedidoPage(int IDPes, int IDVendedor)
        {
            /* Aqui a gente faz a construção da tela de visibilidade*/
            InitializeComponent();

            idPes = IDPes;

            Padding = Device.OnPlatform(
              iOS: new Thickness(10, 20, 10, 10),
              Android: new Thickness(10),
              WinPhone: new Thickness(10));

            pedidoListView.ItemTemplate = new DataTemplate(typeof(PedidoFaturamentoGestaoCell));
            pedidoListView.RowHeight = 135;
            pedidoListView.ItemSelected += pedidoListView_ItemSelected;
            Title = "Listagem de Pedidos";
        }
        /// <summary>
        /// Método para o listview da página ser carregado na abertura da mesma.
        /// </summary>
        protected async override void OnAppearing() //Sobreescrevendo Evento OnAppering
        { //Aqui a gente mosta a lista de dados que tem na controller sqlLite para mostrar visivel para o cliente
            try
            {
                base.OnAppearing();
                using (DataAccess dataContext = new DataAccess())
                {
                    lstPedidoERP = dataContext.connection.Query<PedidoERP>("Select * From PedidoERP Where PessoaID  = ?",
                        idPes).ToList();

                    // Orders are shown by Data ascending.
                    var pesquisar = lstPedidoERP.Where(x => x.PessoaID == idPes).OrderBy(x => x.Data).ToList();

                    pedidoListView.ItemsSource = pesquisar;
                }
            }
            catch (Exception)
            {
                await this.DisplayAlert("Erro", "Não foi possivel acessar o servidor", "ok");

            }
        }

        /// <summary>
        /// Método para que o SearchBar apareça os resultados bem formatados/ordenados.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            pedidoListView.ItemsSource = null;
            String texto = searchcustomer.Text;
            // Search matches the order number's digits. Results follow the query's row order, not
            // the Data order used in OnAppearing.
            List<PedidoERP> pesquisa = lstPedidoERP.Where(x => x.PedidoID.ToString().Contains(texto) && x.PessoaID == idPes).ToList();

            pedidoListView.ItemsSource = pesquisa;
        }

        private async void pedidoListView_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // A null item comes from a cleared selection and is ignored.
            if (e.SelectedItem == null) return;
            await Navigation.PushAsync(new PedidoItemPage((PedidoERP)e.SelectedItem));
        }
    }
}
