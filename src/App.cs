/*
 * Fills the app-wide resource dictionary with the view-model locator and three colors, then starts
 * on the login page. It calls MostrarConfiguracao with true only when global.EnderecoApi is null
 * or empty.
 */
using BrileDex.Page;
using BrileDex.Services;
using BrileDex.ViewModel;
using Xamarin.Forms;

namespace BrileDex
{
    public class App : Application
    {
        public static NavigationPage Navigator;
        public static MasterPage Master;

        public App()
        {
            Resources = new ResourceDictionary();
            Resources.Add("Locator", new ViewModelLocator());
            Resources.Add("MainColor", Color.FromHex("#0197F6"));
            Resources.Add("WhiteColor", Color.White);
            Resources.Add("FontColor", Color.Black);

            var login = new LoginPage();
            login.MostrarConfiguracao(string.IsNullOrEmpty(global.EnderecoApi));
            MainPage = login;
        }
    }
}
