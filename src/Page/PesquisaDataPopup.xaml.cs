/*
 * Popup that publishes the chosen date as a Data message and then closes itself with animation.
 */
using System;
using BrileDex.Model;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PesquisaDataPopup : PopupPage
    {
        public PesquisaDataPopup()
        {
            InitializeComponent();
        }

        async void Confirmar(object sender, EventArgs e)
        {
            // Data is the sender here, so a subscriber must subscribe with Data as its sender type
            // and this message name.
            MessagingCenter.Send(new Data { dtInicial = dataPicker.Date }, "PesquisaDataPopup");
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
