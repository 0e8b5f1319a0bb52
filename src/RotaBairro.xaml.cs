/*
 * Shows the neighbourhoods of one city, built from the local SQLite client table. Clients whose
 * Cidade contains the given text are loaded, grouped by Bairro and shown one group per row. The
 * search box narrows the groups by neighbourhood name. Selecting a group opens ClientePage for
 * that neighbourhood, with the seller taken from global.
 */
using BrileDex.SqLite;
using E_CommerceAPP.Classes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using BrileDex.Page;
using BrileDex.Services;

namespace BrileDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RotaBairro : ContentPage
    {

        public int _vendedorID;
        public string vendedorNome;
        /// <summary>
        /// Created in the constructor so that OnAppearing can query through its connection.
        /// </summary>
        private DataAccess dataAccess;
        List<Clientes> lslClientes = new List<Clientes>();
        public string Cidade { get; set; }
        public RotaBairro(string cidade)
        {
            InitializeComponent();

            clienteListView.ItemTemplate = new DataTemplate(typeof(BairroCell));
            clienteListView.RowHeight = 50;

            clienteListView.ItemSelected += ClienteListView_ItemSelected;
            dataAccess = new DataAccess();
            Cidade = cidade;

            
        }


        protected async override void OnAppearing()
        {

            try
            {
                base.OnAppearing();

               // Wrapping the city in % lets a partial name match, so "Paulo" finds "São Paulo";
               // the order by Nome survives inside each group, because GroupBy keeps source order.
               lslClientes = dataAccess.connection.Query<Classes.Clientes>("Select * From Clientes Where Cidade like ? order by Nome desc", "%" + Cidade + "%");


                // With no rows, the list keeps whatever ItemsSource it already had.
                if (lslClientes.Count > 0)
                {
                    List<IGrouping<string, Classes.Clientes>> lstAgrupadoBairro = lslClientes.GroupBy(x => x.Bairro).OrderBy(x => x.Key).ToList();

                    clienteListView.ItemsSource = lstAgrupadoBairro;
                }

                this.Title = "Bairros";


            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Erro", ex.Message, "ok");
            }

        }

        async void ProfileDetails_Selected(object sender, ItemTappedEventArgs e)
        {

        }

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string texto = searchcustomer.Text;
            // Filters the cached rows, so no new query runs while typing.
            var lstAgrupadoBairro = lslClientes.Where(x => x.Bairro.ToLower().Contains(texto.ToLower())).GroupBy(x => x.Bairro).ToList();

            clienteListView.ItemsSource = lstAgrupadoBairro.OrderBy(x => x.Key); 

        }

        async void ClienteListView_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            object Dados = e.SelectedItem;
            // The selected row is an IGrouping; the JSON round trip turns it into a list of
            // clients, and the first one, which always exists in a group, supplies the Bairro and
            // Cidade passed on.
            var json = JsonConvert.SerializeObject(Dados);
            var clientes = JsonConvert.DeserializeObject<List<Clientes>>(json);
            
            await App.Navigator.PushAsync(new ClientePage(global.Vendedor, global.VendedorID, clientes[0].Bairro, clientes[0].Cidade
                          ));

        }


    }
}
