/*
 * Shows a popup list of financial documents or movements handed in by the caller, picks the row
 * cell and height from the type string, sorts the list by date when the popup appears, and narrows
 * documents by person name as the search text changes. The lists are held by reference, so the
 * caller's own lists are what gets shown and filtered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using E_CommerceAPP.Classes;

using BrileDex.Classes;

using Rg.Plugins.Popup.Services;
using BrileDex.SqLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PesquisaFinanceiroPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private List<Documentos> lstDocumento;
        private List<Movimentos> lstMovimento;

        private string tipo;
        private DataAccess dataAccess;

        DateTime Inicial;
        DateTime Final;

        int Ent_Sai = 0;
        

        public PesquisaFinanceiroPopupPage(DateTime dtInicial, DateTime dtFinal, int ent_Sai, List<Documentos> LstDocumento, List<Movimentos> LstMovimento, string Tipo)
        {
            InitializeComponent();
            
            // Only the exact strings "Documento" and "Movimento" set a template; any other value
            // leaves the list view's template and row height unchanged.
            if (Tipo == "Documento")
            {
                clienteListView.ItemTemplate = new DataTemplate(typeof(DocumentoCell));
                clienteListView.RowHeight = 140;
            }
            else if(Tipo == "Movimento")
            {
                clienteListView.ItemTemplate = new DataTemplate(typeof(MovimentoCell));
                clienteListView.RowHeight = 90;
            }

            dataAccess = new DataAccess();

            Inicial = dtInicial;
            Final = dtFinal;

            Ent_Sai = ent_Sai;

            lstDocumento = LstDocumento;
            lstMovimento = LstMovimento;
            tipo = Tipo;
        }

        //Close Popup
        async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        //Overrides
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
  
                // A non-null document list wins, ordered by Vencimento; movements are shown,
                // ordered by Data, only when it is null. If both are null, the exception is caught
                // below and shown as an alert.
                if (lstDocumento != null)
                    clienteListView.ItemsSource = lstDocumento.OrderBy(x => x.Vencimento).ToList();
                else
                {
                    if (lstMovimento.Count > 0)
                        clienteListView.ItemsSource = lstMovimento.OrderBy(x => x.Data).ToList();
                    else
                        clienteListView.ItemsSource = lstMovimento.OrderBy(x => x.Data).ToList();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string texto = pesquisarClientes.Text;

            // Movements are never filtered; without a document list the view is left as it is.
            if (lstDocumento == null)
                return;

            // Case-insensitive substring match on Pessoa, so empty text matches every document;
            // the result keeps the caller's order, not the Vencimento order.
            var pesquisa = lstDocumento.Where(x => x.Pessoa.ToLower().Contains(texto.ToLower())).ToList();
            clienteListView.ItemsSource = pesquisa;
        }
    }
}
