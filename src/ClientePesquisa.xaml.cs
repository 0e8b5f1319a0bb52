/*
 * Lists the clients of one seller. Each time the page appears, it downloads every client from the
 * API, keeps those whose IDVendedor matches the ID given to the constructor, and shows them sorted
 * by name. Typing in the search box refilters that cached list without another download, and
 * picking a row opens DocumentosPage for that client with the seller passed along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using E_CommerceAPP.Classes;
using BrileDex.API;
using BrileDex.Page;

namespace BrileDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientePesquisa : ContentPage
    {

        public int _vendedorID;
        public string vendedorNome;
        /// <summary>
        /// Holds the full download from the last OnAppearing, including other sellers' clients, so
        /// the search filter can run without calling the API.
        /// </summary>
        List<Clientes> lslClientes = new List<Clientes>();
        public ClientePesquisa(string Vendedor, int VendedorID)
        {
            InitializeComponent();
            this.Padding = Device.OnPlatform(new Thickness(10, 20, 10, 10),
            new Thickness(10),
            new Thickness(10));


            clienteListView.ItemTemplate = new DataTemplate(typeof(ClienteCell));
            clienteListView.RowHeight = 70;

            clienteListView.ItemSelected += ClienteListView_ItemSelected;

            _vendedorID = VendedorID;
            vendedorNome = Vendedor;
        }


        protected async override void OnAppearing()
        {


            try
            {
                this.Title = "Aguarde listando...";

                base.OnAppearing();
                // Runs on every appearance, so coming back from DocumentosPage downloads the list
                // again.
                lslClientes = await ApiService.ObterClientes();

                clienteListView.ItemsSource = lslClientes.Where(x => x.IDVendedor == _vendedorID).OrderBy(x => x.Nome).ToList();

                // Only this seller's clients are counted; 3 matching out of 10 downloaded gives
                // "Cadastro de Cliente(3)".
                this.Title = "Cadastro de Cliente(" + lslClientes.Where(x => x.IDVendedor == _vendedorID).ToList().Count.ToString() + ")";
            }
            catch(Exception ex)
            {
                // Any failure here leaves the title at the waiting text set above.
                await this.DisplayAlert("Erro", "Não foi possivel acessar o servidor", "ok");
            }
            
        }


        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string texto = searchcustomer.Text;

            // A client matches when the text appears, ignoring case, in the name, the ID digits or
            // the postal code; unlike the initial list, the result is not sorted by name.
            var pesquisa = lslClientes.Where(x => x.IDVendedor == _vendedorID).Where(x => x.Nome.ToLower().Contains(texto.ToLower())
                     || x.ID.ToString().ToLower().Contains(texto)
                || x.Cep.ToLower().Contains(texto.ToLower())

                ).ToList();

            clienteListView.ItemsSource = pesquisa;

        }


        async void ClienteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            await Navigation.PushAsync(new DocumentosPage((Clientes)e.SelectedItem, _vendedorID, vendedorNome));
        }
    }
}
