/*
 * Each menu button opens the page named by its text, hides the master menu and pushes that page
 * onto the shared navigator.
 */
using System;
using BrileDex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();
        }

        async void Abrir(object sender, EventArgs e)
        {
            // Matches the exact button text; any text not listed falls through to graficos.
            Xamarin.Forms.Page pagina = ((Button)sender).Text switch
            {
                "Resumo" => new PaginaPrincipalPage(),
                "Comercial" => new PrincipalGestorPage(),
                "Financeiro" => new GestorFinanceiroPage(),
                "Clientes" => new ClientePage(global.Vendedor, global.VendedorID, "", ""),
                "Pesquisa de Clientes" => new ClientePesquisa(global.Vendedor, global.VendedorID),
                "Produtos" => new ProdutoPage(),
                _ => new graficos()
            };
            // Relies on App.Master and App.Navigator having been assigned; if either is null, this
            // throws.
            App.Master.IsPresented = false;
            await App.Navigator.PushAsync(pagina);
        }
    }
}
