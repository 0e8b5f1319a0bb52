using Rg.Plugins.Popup.Pages;

namespace BrileDex.Page
{
    //Aberta por NovoPedidoPage.btnSMS_Clicked, que nenhuma tela chama
    public class SMSPopupPage : PopupPage
    {
    }
}
