/*
 * Swaps the app's root page for a MasterPage built for the given seller.
 */
using BrileDex.Classes;
using BrileDex.Page;
using Xamarin.Forms;

namespace BrileDex.Services
{
    public class NavigationServices
    {
        public void SetMainPage(Vendedores user)
        {
            Application.Current.MainPage = new MasterPage(user);
        }
    }
}
