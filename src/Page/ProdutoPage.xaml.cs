/*
 * Lists every product from the local database in a list sorted by name and narrows it as the user
 * types. OnAppearing reloads the whole table into lstProdutos each time the page appears, and
 * OnTextChanged filters that cached list, so searching depends on a load having run first.
 */
using BrileDex.Classes;
using BrileDex.SqLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutoPage : ContentPage
    {
        /// <summary>
        /// Holds the full, unsorted table; searches filter this copy instead of querying again.
        /// </summary>
        List<Produtos> lstProdutos;


        public ProdutoPage()
        {
            InitializeComponent();
            produtoListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.ProdutoCell));
            produtoListView.RowHeight = 90;
            produtoListView.ItemSelected += produtoListView_ItemSelected;
        }

        protected override async void OnAppearing()
        {
            try
            {
                Title = "Aguarde Listando";
                base.OnAppearing();

                using DataAccess dataAccess = new DataAccess();
                lstProdutos = dataAccess.connection.Query<Produtos>(" Select * From Produtos ").ToList();

                // With an empty table ItemsSource is left unset, so the list stays blank.
                if (lstProdutos.Count > 0)
                {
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

            // Case-insensitive substring match on name, unit name or code, e.g. "kg" keeps a
            // product whose unit is "KG"; results keep table order, not name order.
            var pesquisa = lstProdutos.Where(x => x.Nome.ToLower().Contains(texto.ToLower()) || x.UnidadeNome.ToLower().Contains(texto.ToLower()) || x.Codigo.ToLower().Contains(texto.ToLower())).ToList();

            produtoListView.ItemsSource = pesquisa;
        }

        void produtoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {


        }
    }
}
