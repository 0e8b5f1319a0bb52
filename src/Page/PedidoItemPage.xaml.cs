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
    public partial class PedidoItemPage : ContentPage
    {
        public int pedidoID = 0;
        /// <summary>
        /// Loaded by OnAppearing and searched in memory by OnTextChanged.
        /// </summary>
        private List<PedidoItemERP> lstPedidoItemERP;

        public PedidoItemPage(PedidoERP pedido)
        {
            /* Aqui a gente faz a construção da tela de visibilidade*/
            InitializeComponent();

            pedidoID = pedido.PedidoID;

            Padding = Device.OnPlatform(
              iOS: new Thickness(10, 20, 10, 10),
              Android: new Thickness(10),
              WinPhone: new Thickness(10));

            pedidoItemListView.ItemTemplate = new DataTemplate(typeof(PedidoItemCell));
            pedidoItemListView.RowHeight = 70;
            pedidoItemListView.ItemSelected += pedidoItemListView_ItemSelected;
            Title = "Listagem de Itens Pedidos";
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
                    // The query sorts by ProdutoNome descending. The later Where calls keep that
                    // order, in the list and in search results.
                    lstPedidoItemERP = dataContext.connection.Query<PedidoItemERP>("Select * From PedidoItemERP Where PedidoID  = ?" +
                        " order by ProdutoNome desc", pedidoID).ToList();

                    // This is lazy, so the ListView enumerates it over lstPedidoItemERP when it
                    // binds.
                    var pesquisar = lstPedidoItemERP.Where(x => x.PedidoID == pedidoID);

                    pedidoItemListView.ItemsSource = pesquisar;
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
            pedidoItemListView.ItemsSource = null;
            String texto = searchcustomer.Text;
            // Case-insensitive substring match on ProdutoNome; an empty text shows all items of
            // the order.
            List<PedidoItemERP> pesquisa = lstPedidoItemERP.Where(x => x.ProdutoNome.ToLower().Contains(texto.ToLower()) &&
  x.PedidoID == pedidoID).ToList();

            pedidoItemListView.ItemsSource = pesquisa;
        }

        private void pedidoItemListView_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {

        }

    }
}
