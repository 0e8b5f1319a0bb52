/*
 * Shows an awaitable alert with the given title, message and one "Ok" button on the app's current
 * main page.
 */
using System;
using Xamarin.Forms;

namespace ECommerceAPP.Services
{
    public class DialogServices
    {
        public async System.Threading.Tasks.Task ShowMessage(string title , string message)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, "Ok");
        }
    }
}
