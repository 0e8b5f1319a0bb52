/*
 * Shows a popup list of clients loaded from the local SQLite database. Each time the page appears
 * it reads the whole Clientes table into lstClientes and shows it sorted by name. The search box
 * filters that stored list. Picking a row sends a new Clientes object holding only IDCliente and
 * Nome through MessagingCenter under the key "ClientePopupPage", then closes the popup.
 */
using OxyPlot;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientePopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Rows in the order the query returned them; the search filter reads from here, so
        /// filtered results are not sorted by name.
        /// </summary>
        private List<Classes.Clientes> lstClientes;

        public ClientePopupPage()
        {
            InitializeComponent();

            clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.ClienteCell));
            clienteListView.RowHeight = 180;
            clienteListView.ItemSelected += clienteListView_ItemSelected;
        }



        private async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }



        private async void clienteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Skips the event raised when the selection is cleared to null.
            if (clienteListView.SelectedItem != null)
            {
                Classes.Clientes Cliente = e.SelectedItem as Classes.Clientes;
                // Subscribers must use the key "ClientePopupPage" and get only the ID and name.
                MessagingCenter.Send(new Classes.Clientes { IDCliente = Cliente.IDCliente, Nome = Cliente.Nome }, "ClientePopupPage");
                await PopupNavigation.Instance.PopAsync();
            }
        }



        protected override async void OnAppearing()
        {
            try
            {
                // If the query throws, the title keeps this waiting text and an alert shows the
                // message.
                Title = "Aguarde Listando";
                base.OnAppearing();
                using SqLite.DataAccess dataAccess = new SqLite.DataAccess();
                lstClientes = dataAccess.connection.Query<Classes.Clientes>(" Select * From Clientes ").ToList();
                // With an empty table the list's ItemsSource is left as it was.
                if (lstClientes.Count > 0)
                {
                    clienteListView.ItemsSource = lstClientes.OrderBy(x => x.Nome).ToList();
                }
                Title = "Clientes";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }


        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string texto = pesquisarClientes.Text;
            // Case-insensitive substring match on name, address or district; e.g. "cen" matches a
            // Bairro of "Centro".
            List<Classes.Clientes> pesquisa = lstClientes.Where(x => x.Nome.ToLower().Contains(texto.ToLower()) || x.Endereco.ToLower().Contains(texto.ToLower()) || x.Bairro.ToLower().Contains(texto.ToLower())).ToList();
            clienteListView.ItemsSource = pesquisa;
        }
    }
}
