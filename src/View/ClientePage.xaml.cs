/*
 * Shows a list of clients read from the local SQLite database, narrowed by the neighbourhood and
 * city given to the constructor. Each time the page appears it reloads the list, and the search
 * box then filters that loaded list in memory. Picking a client opens DocumentosPage with the
 * seller stored at construction, while the route button opens RotaCidade with the seller held in
 * Services.global.
 */
using BrileDex.Classes;
using BrileDex.Page;
using BrileDex.SqLite;
using E_CommerceAPP.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace BrileDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientePage : ContentPage
    {
        public string bairro { get; set; }
        public string cidade { get; set; }
        public int _vendedorID;
        public string vendedorNome;
        private List<Clientes> lslClientes;

        /// <summary>
        /// Only stores the seller and filters; the query runs in OnAppearing, so the list is
        /// reloaded each time the page returns to view.
        /// </summary>
        public ClientePage(string Vendedor,int VendedorID,string Bairro, string Cidade)
        {
            InitializeComponent();
            Padding = Device.OnPlatform(new Thickness(10, 20, 10, 10),
                                      new Thickness(10),
                                      new Thickness(10));

            clienteListView.ItemTemplate = new DataTemplate(typeof(ClienteCell));
            clienteListView.RowHeight = 170;
            clienteListView.ItemSelected +=clienteListView_ItemSelected;

            _vendedorID = VendedorID;
            vendedorNome = Vendedor;
            bairro = Bairro;
            cidade = Cidade;

        }


   

        async private void btnRota_Cliked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new RotaCidade(Services.global.Vendedor, Services.global.VendedorID));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                using DataAccess dataAccess = new DataAccess();
                // Only two empty strings load every client. A null neighbourhood takes the
                // filtered branch, where the neighbourhood is wrapped in % for a substring match
                // but the city is matched as given.
                if (bairro == "" && cidade == "")
                    lslClientes = dataAccess.connection.Query<Clientes>("Select * From Clientes order by Nome desc");
                else
                    lslClientes = dataAccess.connection.Query<Clientes>("Select * From Clientes Where Bairro like ? and Cidade like ? order by Nome desc", "%" + bairro + "%", cidade ?? "");

                // With zero rows ItemsSource is left unchanged, but the title below still shows a
                // count of 0.
                if (lslClientes.Count > 0)
                {
                    // Sorts ascending by Nome, which reverses the descending order from the SQL
                    // query.
                    clienteListView.ItemsSource = lslClientes.OrderBy(x => x.Nome).ToList();


                }
                this.Title = "Cadastro de Cliente(" + lslClientes.Count.ToString() + ")";
            }
            catch (Exception ex)
            {
              await  DisplayAlert("Erro",ex.Message,"ok");
            }
         
        }

        async private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
          
            var texto = searchcustomer.Text;

            // Text "12" matches a client whose ID, name or Cep contains "12", such as ID 120.
            var pesquisa = lslClientes.Where(x => x.Nome.ToLower().Contains(texto.ToLower()) || x.ID.ToString().ToLower().Contains(texto) || x.Cep.ToLower().Contains(texto.ToLower())).ToList();
            clienteListView.ItemsSource = pesquisa;

        }


        async void clienteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
           // The handler can fire with a null selection, so it returns early in that case.
           if (e.SelectedItem == null) return;
           await Navigation.PushAsync(new DocumentosPage((Clientes)e.SelectedItem,_vendedorID,vendedorNome));
        }
    }

}
