/*
 * Shows one client's open, overdue documents on a Xamarin.Forms page. The constructor copies the
 * client's id, phone and name into fields and sets up the list view. Each OnAppearing reloads the
 * documents from the local SQLite table into lstDocumentos. OnTextChanged filters that cached list
 * by title, so it depends on OnAppearing having filled it first. Buttons open the order pages or
 * dial the client's phone.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using BrileDex.SqLite;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using System.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using BrileDex.Services;
using E_CommerceAPP.Classes;
using Plugin.Messaging;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentosPage : ContentPage
    {
        public int VendedorID;
        public string VendedorNome;
        List<Documentos> lstDocumentos;
        Clientes ClienteObj;
        public string Cliente;
        public int idPes = 0;
        private string Telefone = "";

        public DocumentosPage(Clientes pessoa, int vendedorID, string vendedorNome)
        {
            InitializeComponent();
            idPes = pessoa.IDCliente;
            Telefone = pessoa.Telefone;
            // Device.OnPlatform takes the iOS value first, then Android, then Windows Phone, so
            // only iOS gets the extra 20 top padding.
            Padding = Device.OnPlatform(new Thickness(10, 20, 10, 10), new Thickness(10), new Thickness(10));
            documentoListView.ItemTemplate = new DataTemplate(typeof(DocumentoCell));
            documentoListView.RowHeight = 150;
            documentoListView.ItemSelected += documentoListView_ItemSelected;

            Title = pessoa.Nome;
            VendedorID = vendedorID;
            VendedorNome = vendedorNome;
            Cliente = pessoa.Nome;
            ClienteObj = pessoa;
        }
        private async void Voltar_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopToRootAsync();
        }
        private async void Selecionar(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PedidoPage(this.idPes, VendedorID));
        }
        private async void btnPedidos_Cliked(object sender, EventArgs e)
        {
            // Takes the seller from the global values rather than from the vendedorID passed to
            // the constructor.
            await Navigation.PushAsync(new NovoPedidoPage(global.Vendedor, global.VendedorID, ClienteObj.Nome, ClienteObj.IDCliente));
        }
        private async void btnLigar_Cliked(object sender, EventArgs e)
        {
            var phoneCallTask = CrossMessaging.Current.PhoneDialer;
            // Does nothing if the device cannot place calls or the client has no phone number.
            if (phoneCallTask.CanMakePhoneCall
               && !string.IsNullOrWhiteSpace(Telefone))
                phoneCallTask.MakePhoneCall(this.Telefone);
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                using (DataAccess dataAccess = new DataAccess())
                {
                    // The ? placeholder is bound to idPes. Only documents with a remaining balance
                    // are read, with the latest due date first.
                    var Documentos = dataAccess.connection.Query<Documentos>("Select * From Documentos Where PessoaID  = ? and ValorEmAberto > 0   order by Vencimento desc", idPes).ToList();
                    // DateTime.Now.Date is midnight today, so a document due at 00:00 today is
                    // dropped, while one due yesterday is kept.
                    this.lstDocumentos = Documentos.Where(x => x.Vencimento < DateTime.Now.Date).ToList();
                    var pesquisar = lstDocumentos.Where(x => x.PessoaID == idPes);
                    documentoListView.ItemsSource = pesquisar;
                }
                Title = Cliente;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            documentoListView.ItemsSource = null;
            // Null text becomes empty, and an empty string matches every title. ToLower on both
            // sides makes the match case-insensitive.
            var texto = searchcustomer.Text ?? "";
            var pesquisar = lstDocumentos.Where(x => x.Titulo.ToLower().Contains(texto.ToLower()) && x.PessoaID == idPes).ToList();
            documentoListView.ItemsSource = pesquisar;
            Title = Cliente;
        }
        async void documentoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) { }
    }
}
