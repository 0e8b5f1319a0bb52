/*
 * Shows a popup list of payment conditions from the local SQLite database. It follows the same
 * steps as the client popup. Each time the page appears it loads the whole Condicoes table into
 * lstCondicao and shows it sorted by name. Typing filters by name only. Picking a row sends a new
 * Condicoes object with only IDCondicao and Nome through MessagingCenter under the key
 * "CondicaoPopupPage", then closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CondicaoPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {

        /// <summary>
        /// Unsorted loaded rows, kept so the filter can rebuild the list from the full set each
        /// time.
        /// </summary>
        private List<Classes.Condicoes> lstCondicao;

        public CondicaoPopupPage()
        {
            InitializeComponent();

            condicaoListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.CondicaoCell));
            condicaoListView.RowHeight = 40;
            condicaoListView.ItemSelected += condicaoListView_ItemSelected;
        }



        private async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }



        private async void condicaoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Ignores the event raised when the selection is cleared.
            if (condicaoListView.SelectedItem != null)
            {
                Classes.Condicoes Condicao = e.SelectedItem as Classes.Condicoes;
                // Receivers subscribe with the key "CondicaoPopupPage".
                MessagingCenter.Send(new Classes.Condicoes { IDCondicao = Condicao.IDCondicao, Nome = Condicao.Nome }, "CondicaoPopupPage");
                await PopupNavigation.Instance.PopAsync();
            }
        }



        protected override async void OnAppearing()
        {
            try
            {
                Title = "Aguarde Listando";
                base.OnAppearing();
                using SqLite.DataAccess dataAccess = new SqLite.DataAccess();
                lstCondicao = dataAccess.connection.Query<Classes.Condicoes>(" Select * From Condicoes ").ToList();
                // An empty table leaves ItemsSource unchanged.
                if (lstCondicao.Count > 0)
                {
                    condicaoListView.ItemsSource = lstCondicao.OrderBy(x => x.Nome).ToList();
                }
                Title = "Condição";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }



        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string texto = pesquisarCondicao.Text;
            // Case-insensitive substring match on Nome only; e.g. "vis" matches "À Vista".
            List<Classes.Condicoes> pesquisa = lstCondicao.Where(x => x.Nome.ToLower().Contains(texto.ToLower())).ToList();
            condicaoListView.ItemsSource = pesquisa;
        }
    }
}
