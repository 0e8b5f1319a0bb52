/*
 * Lists the current seller's unconfirmed orders from the local PedidoMobile table with their
 * summed total, filters them by order number or client name, and opens an order's items when one
 * is selected. OnAppearing reads every order into lstPedidoMobileVendas each time the page shows,
 * and OnTextChanged filters that cache without querying again. The seller filter compares against
 * global.VendedorID, while the vendedorID field is only handed to NovoPedidoPage.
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
    public partial class PedidoMainPage : ContentPage
    {
        /// <summary>
        /// All orders of every seller as last read by OnAppearing; the search filters run on this
        /// cache.
        /// </summary>
        List<PedidoMobile> lstPedidoMobileVendas;

        public int idPes = 0;
        public int vendedorID = 0;
        public PedidoMainPage(int IDVendedor)
        {
            InitializeComponent();
          
            this.Padding = Device.OnPlatform(new Thickness(10, 20, 10, 10), new Thickness(10), new Thickness(10));
            this.pedidoListView.ItemTemplate = new DataTemplate(typeof(PedidoMainCell));
            this.pedidoListView.RowHeight = 120;
            this.pedidoListView.ItemSelected += pedidoListView_ItemSelected;
            vendedorID = IDVendedor;
            this.Title = "Listagem de Pedidos"; 
        }

        async void Search_Clicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new NovoPedidoPage(BrileDex.Services.global.Vendedor, vendedorID, "",0)); 
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();  
 
                using (var data = new DataAccess())
                {
                    lstPedidoMobileVendas = data.connection.Query<PedidoMobile>("Select * From PedidoMobile");
                    // Keeps only orders whose IDvendedor equals global.VendedorID and whose
                    // Confirmado is false.
                    var pesquisar = lstPedidoMobileVendas.Where(x => x.IDvendedor == global.VendedorID && x.Confirmado == false).ToList(); 
                    pedidoListView.ItemsSource = pesquisar;

                    // The currency format follows the current culture, e.g. orders of 10.50 and
                    // 4.50 show 15.00 in that culture's currency style.
                    txtTotal.Text = pesquisar.Sum( x => x.TotalPedido).ToString("C"); 
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        async void Voltar_Clicked(object sender, EventArgs e)
        {
            // Goes back to the first page of the navigation stack, skipping any pages pushed in
            // between.
            await Navigation.PopToRootAsync();
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            pedidoListView.ItemsSource = null;
            var texto = searchcustomer.Text;
            using (var data = new DataAccess())
            {
                // Repeats the seller and unconfirmed filter, then keeps orders whose number as
                // text contains the typed text or whose client name contains it
                // case-insensitively, e.g. "12" matches orders 112 and 1203. The result is a
                // deferred query that runs when the list reads it.
                IEnumerable<PedidoMobile> pesquisa = lstPedidoMobileVendas.Where(x => x.IDvendedor == global.VendedorID && x.Confirmado == false).Where(x => x.IDPedido.ToString().Contains(texto.ToLower()) || x.ClienteNome.ToLower().Contains(texto.ToLower()));
                this.pedidoListView.ItemsSource = pesquisa;

            }
        }

        async void pedidoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises this event with a null item; returning here avoids a
            // bad cast and an empty page.
            if (e.SelectedItem == null) return;
            await Navigation.PushAsync(new PedidoItemMainPage((PedidoMobile)e.SelectedItem));
          
        }
    }
}
