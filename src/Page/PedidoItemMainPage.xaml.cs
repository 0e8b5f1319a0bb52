/*
 * Shows the items of one order from the local PedidoItemMobile table, lets the user filter them by
 * product name, and deletes the whole order on request. The constructor keeps only the order ID.
 * OnAppearing loads that order's items into lstPedidoItemMobile, and OnTextChanged filters that
 * cache in memory, so a search only sees rows read at the last appearance. Deleting removes the
 * order row and its item rows, then swaps this page for a freshly loaded order list of the current
 * seller.
 */
using BrileDex.Classes;
using BrileDex.Model;
using BrileDex.Services;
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
    public partial class PedidoItemMainPage : ContentPage
    {
        /// <summary>
        /// Items of this order as last read by OnAppearing; null until the page first appears, and
        /// OnTextChanged reads it.
        /// </summary>
        List<PedidoItemMobile> lstPedidoItemMobile;

        public int pedidoID = 0;
        public PedidoItemMainPage(PedidoMobile pedido)
        {
            InitializeComponent();
            // Only the ID is kept; every query, filter and delete on this page is keyed on it.
            pedidoID = pedido.ID;
            // Device.OnPlatform takes the iOS, Android and WinPhone values in that order, so only
            // iOS gets the extra 20 top padding.
            this.Padding = Device.OnPlatform(new Thickness(10, 20, 10, 10), new Thickness(10), new Thickness(10));
            this.pedidoItemListView.ItemTemplate = new DataTemplate(typeof(PedidoItemCell));
            this.pedidoItemListView.RowHeight = 70;
            this.pedidoItemListView.ItemSelected += pedidoItemListView_ItemSelected;
            this.Title = "Itens Pedido Número (" + pedidoID.ToString() + ")";
        }

        async void Excluir_Clicked(object sender, EventArgs args)
        {
            try
            {
                // ConfirmAsync yields true only when the user picks "Sim"; any other choice leaves
                // the order untouched.
                var r = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Confirma a exclusão desse pedido?", "", "Sim", "Não");
                if (r)
                {
                    using (var acess = new DataAccess())
                    {
                        // The order row is matched by its own ID, while the next statement matches
                        // item rows by IDPedido.
                        acess.connection.Execute(" Delete from PedidoMobile Where ID = ?", pedidoID);
                        acess.connection.Execute(" Delete from PedidoItemMobile Where IDPedido = ?", pedidoID);

                        await DisplayAlert("Sucesso", "Pedido excluido com sucesso!", "ok");
                        // Popping removes this item page, and pushing a new PedidoMainPage makes
                        // its OnAppearing reload the list, so the deleted order no longer shows.
                        await Navigation.PopAsync();
                        await Navigation.PushAsync(new PedidoMainPage(global.VendedorID));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the dialog, the deletes or the navigation all end here and show the
                // exception message.
                await DisplayAlert("Errp", ex.Message, "ok");
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                 
                 
                using (var data = new DataAccess())
                {
                    // Runs on every appearance, so coming back to the page shows the rows as they
                    // are now.
                    lstPedidoItemMobile = data.connection.Query<PedidoItemMobile>("Select * From PedidoItemMobile  Where IDPedido = ?", pedidoID); 
                    var pesquisar = lstPedidoItemMobile.Where(x => x.IDPedido == pedidoID).ToList();  

                    this.pedidoItemListView.ItemsSource = pesquisar;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Erro", "Não foi possivel acessar o servidor", "ok");
            }
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            this.pedidoItemListView.ItemsSource = null;
            var texto = searchcustomer.Text;
            using (var data = new DataAccess())
            {
                // Case-insensitive substring match on ProdutoNome, e.g. typing "caf" keeps "Café
                // Torrado".
                List<PedidoItemMobile> pesquisa = lstPedidoItemMobile.Where(x => x.ProdutoNome.ToLower().Contains(texto.ToLower()) && x.IDPedido == pedidoID).ToList();
                this.pedidoItemListView.ItemsSource = pesquisa;

            }
        }

        void pedidoItemListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        { 
        }
    }
}
