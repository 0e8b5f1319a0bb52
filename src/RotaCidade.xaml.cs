/*
 * Lists customer cities as a route picker. When the page appears, every customer is read from the
 * local SQLite table, grouped by city and sorted by city name. Typing in the search box filters
 * those cached customers into new groups. Choosing a group opens the neighbourhood route page for
 * that city.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrileDex.SqLite;
using BrileDex.Classes;
using Microcharts;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using static BrileDex.App;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using BrileDex.ViewModel;

namespace BrileDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RotaCidade : ContentPage
    {
        /// <summary>
        /// Seller ID and name are stored from the constructor but are not read by this page's code.
        /// </summary>
        public int _vendedorID;
        public String vendedorNome;

        private DataAccess dataAccess;
        /// <summary>
        /// Cache filled in OnAppearing; the search filter works on this list instead of querying
        /// again.
        /// </summary>
        private List<Clientes> lslClientes;

        public RotaCidade(string Vendedor, int VendedorID)
        {
            InitializeComponent();

            clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.BairroCell));
            clienteListView.RowHeight = 50;
            clienteListView.ItemSelected += clienteListView_ItemSelected;

            _vendedorID = VendedorID;
            vendedorNome = Vendedor;

            dataAccess = new DataAccess();
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // GroupBy keeps source order, so customers inside each city group stay in
                // descending name order.
                lslClientes = dataAccess.connection.Query<Clientes>("Select * From Clientes order by Nome desc");

                // With no customers, ItemsSource is left unchanged, so the list stays as it was.
                if (lslClientes.Count > 0)
                {
                    var lstAgrupadoCidade = lslClientes.GroupBy(x => x.Cidade).ToList();
                    this.clienteListView.ItemsSource = lstAgrupadoCidade.OrderBy(x => x.Key);
                }

                this.Title = "Rotas";
            }
            catch(Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        async void ProfileDetails_Selected(object sender, ItemTappedEventArgs e)
        {

        }


        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var texto = searchcustomer.Text ?? string.Empty;
            // The match is a case-insensitive substring test, so "pau" matches "Sao Paulo".
            // Customers with no city are excluded. An empty search text matches every city.
            var lstAgrupadoCidade = lslClientes.Where(x => x.Cidade != null && x.Cidade.ToLower().Contains(texto.ToLower())).GroupBy(x => x.Cidade).ToList();
            this.clienteListView.ItemsSource = lstAgrupadoCidade.OrderBy(x => x.Key);
        }
        async void clienteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // This event also fires with null when the selection is cleared, which ends up here
            // and is ignored.
            if (e.SelectedItem == null) return;
            var Dados = e.SelectedItem;
            // The selected item is a city group. Json.NET writes a group as an array of its
            // customers, so a round trip turns it into a plain list. Every entry shares the same
            // city, so the first one supplies it.
            var json = JsonConvert.SerializeObject(Dados);
            var clientes = JsonConvert.DeserializeObject<List<Clientes>>(json);

            await App.Navigator.PushAsync(new RotaBairro(clientes[0].Cidade));
        }

    }
}
