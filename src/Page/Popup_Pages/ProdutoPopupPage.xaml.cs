using BrileDex.Classes;
using BrileDex.SqLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

//usings para popup
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using E_CommerceAPP.Classes;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutoPopupPage : PopupPage
    {
        /// <summary>
        /// Loaded once in OnAppearing and searched in memory.
        /// </summary>
        List<Produtos> lstProdutos;
        public ProdutoPopupPage()
        {
            InitializeComponent();
            produtoListView.ItemTemplate = new DataTemplate(typeof(ProdutoCell));
            produtoListView.RowHeight = 90;
            produtoListView.ItemSelected += produtoListView_ItemSelected;
        }

        async void OnClose(object sender, EventArgs e)
        {
            // Fecha a popup page
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void produtoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The ListView's SelectedItem is null after the selection is cleared, so nothing is
            // sent then.
            if (produtoListView.SelectedItem != null)
            {
                // atribui os dados da lista a uma instancia não relacionada de Produto
                var Produto = (Produtos)e.SelectedItem;

                // Subscribers get a new Produtos as the sender, with only ProdutoID, Nome and
                // Preco copied; every other field has its default. They must subscribe with
                // Subscribe<Produtos> and the message "ProdutoPopupPage".
                MessagingCenter.Send<Produtos>(new Produtos()
                {
                    ProdutoID = Produto.ProdutoID,
                    Nome = Produto.Nome,
                    Preco = Produto.Preco
                }, "ProdutoPopupPage");

                // The popup closes only after the message has been sent.
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        // Método da classe ContentPage executado sempre que a página é chamada ao ser renderizada
        protected override async void OnAppearing()
        {
            try
            {
                // This title stays until the query finishes; on an exception it is never replaced.
                Title = "Aguarde Listando";
                base.OnAppearing();

                // faz a consulta dos dados de Produtos
                using DataAccess dataAccess = new DataAccess();
                lstProdutos = dataAccess.connection.Query<Produtos>(" Select * From Produtos ").ToList();

                // An empty table leaves the list without a source.
                if (lstProdutos.Count > 0)
                {
                    // atribui os dados da lista produtoListView, com opção de ordenar os registros pelo atributo Nome da classe Produtos
                    produtoListView.ItemsSource = lstProdutos.OrderBy(x => x.Nome).ToList();
                }

                Title = "Produtos";
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }

        }

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var texto = pesquisarProdutos.Text;

            // Seleciona todos os produtos da lista que atendam o critério estipulado
            var pesquisa = lstProdutos.Where(
                x => x.Nome.ToLower().Contains(texto.ToLower()) ||
                x.UnidadeNome.ToLower().Contains(texto.ToLower()) ||
                x.Codigo.ToLower().Contains(texto.ToLower())).ToList();

            produtoListView.ItemsSource = pesquisa; // atribui o resultado da pesquisa à lista
        }

    }
}
