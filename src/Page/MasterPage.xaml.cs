/*
 * Shell page that, each time it appears, registers itself and its navigation page on App and,
 * while that stack is empty, pushes a home page chosen by global.Gestor.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using BrileDex.Services;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage
    {
        public int VendedorID;
        public String vendedorNome;
        Vendedores user;

        public MasterPage(Vendedores user)
        {
            InitializeComponent();
            this.user = user;

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            App.Master = this;
            App.Navigator = Navigator;
            // Returning once a page is shown keeps a repeat appearance from pushing a second home
            // page.
            if (Navigator.CurrentPage != null) return;

            if (global.Gestor)
            {
                await App.Navigator.PushAsync(new PrincipalGestorPage());
            }
            else
            {
                await App.Navigator.PushAsync(new PaginaPrincipalPage());
            }
        }
    }
}
