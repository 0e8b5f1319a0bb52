/*
 * Runs the login screen of a sales app. On construction it reads the newest saved API address and
 * the stored seller from the local SQLite store into the fields and the shared global values. The
 * save button adds the typed address as a new Base row and makes it the active API address. The
 * enter button checks the fields, then logs in through ApiService when the device reports a
 * connection, or through the local store when it does not. A successful online login copies the
 * seller into the local store, and either path fills the global seller values before passing a
 * Vendedores object to NavigationServices.SetMainPage.
 */
using Acr.UserDialogs;
using BrileDex.API;
using BrileDex.Classes;
using BrileDex.Services;
using BrileDex.SqLite;
using GalaSoft.MvvmLight.Command;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ECommerceAPP.Services;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Shared by the handlers: dataAcess lives as long as the page, while the constructor and
        /// the save handler open their own short-lived DataAccess.
        /// </summary>
        DialogServices dialogServices;
        NetService netService;
        NavigationServices navigationServices;
        Base bases;
        Classes.Response userResponse;
        DataAccess dataAcess;

        public LoginPage()
        {
            InitializeComponent();
            userResponse = new Classes.Response();
            dialogServices = new DialogServices();
            netService = new NetService();
            btnEntrar.Clicked += btnEntrar_Cliked;
            btnSalvar.Clicked += btnSalvar_Cliked;
            bases = new Base();
            dataAcess = new DataAccess();
            Title = "TalteNor APP VENDAS";

            // Saving always inserts a new Base row, so ordering by ID descending puts the latest
            // address first. With rows ID 1 "a" and ID 2 "b", the field shows "b".
            using (var connection = new DataAccess())
            {
                var result = connection.connection.Query<Base>("Select Endereco From Base order by ID desc");
                // With no rows, as on first run, the field stays empty and no alert is shown. The
                // alert appears only when the newest row has a null Endereco.
                if (result.Count > 0)
                {
                    if (result[0].Endereco != null)
                    {
                        txtEnderecoApi.Text = result[0].Endereco;
                        global.EnderecoApi = txtEnderecoApi.Text;
                    }
                    else
                    {
                        DisplayAlert("Erro", "Informe um endereço para acesso externo!", "Ok");
                    }
                }
                // Only the first LoginVendedor row is used. It fills the email field with the
                // seller name and sets global.Gestor, which the offline login later copies because
                // Logar's response does not supply it.
                var vendedor = connection.connection.Query<LoginVendedor>(" Select * From LoginVendedor ");
                if (vendedor.Count > 0)
                {
                    txtEmail.Text = vendedor[0].Nome.ToString();
                    global.Gestor = vendedor[0].Gestor;
                }
            }

        }

        /// <summary>
        /// Shows or hides the address field and its save button together. The save handler hides
        /// them after a successful save.
        /// </summary>
        public void MostrarConfiguracao(bool mostrar)
        {
            txtEnderecoApi.IsVisible = mostrar;
            btnSalvar.IsVisible = mostrar;
        }

        private async void btnSalvar_Cliked(object sender, EventArgs e)
        {
            try
            {
                //CONFIGURAÇÃO DA BASE DE DADOS
                bases.Endereco = txtEnderecoApi.Text;
                using (var data = new DataAccess())
                {
                    data.Insert(bases);
                }
                // The global address changes only after the insert succeeds. A failed insert goes
                // to the catch and leaves the previous address in use.
                global.EnderecoApi = bases.Endereco;
                await DisplayAlert("Sucesso", "Configurado!", "Ok");
                MostrarConfiguracao(false); //Oculta o campo Endereço
            }
            catch (Exception ex)
            {
                await DisplayAlert("Editar", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Runs each time the page appears, so the enter button is enabled again and the header
        /// text is reset.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            btnEntrar.IsEnabled = true;
            LabelTitle.Text = "TalteNor APP";
            LabelTitle.TextColor = Color.White;
            userNameLabel.Text = "Informe o email e a senha para acessar";
            userNameLabel.TextColor = Color.White;
            logoEmpresa.HeightRequest = 150;
            logoEmpresa.WidthRequest = 150;
        }

        /// <summary>
        /// The result picks between the online login and the offline login in Entrar.
        /// </summary>
        public bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        async void Entrar(string Email, string Senha)
        {
            try
            {
                // Disposing the loading overlay at the end of the using block closes it on every
                // early return and before the catch alert.
                using (UserDialogs.Instance.Loading("Realizando Login. Aguarde!", null, null, true, MaskType.Gradient))
                {   
                    //Verificação Padrão do Login:
                    if (string.IsNullOrEmpty(txtEmail.Text))
                    {
                        await dialogServices.ShowMessage("Erro", "Prencha o campo Email!");
                        return;
                    }
                    if (string.IsNullOrEmpty(txtSenha.Text))
                    {
                        await dialogServices.ShowMessage("Erro", "Prencha o campo Senha!");
                        return;
                    }

                    Classes.Response response = new Classes.Response();

                    if (IsConnected())
                    {   
                        //Logar Online:
                        response = await ApiService.Login(Email, Senha);

                        if (response.IsSuccess)
                        {
                            // The result is cast directly to Vendedores. Any other type throws,
                            // and the catch at the end turns that into an alert.
                            Vendedores User = (Vendedores)response.Result;
                            // The typed password is set on the user so that it is copied into the
                            // local LoginVendedor row below.
                            User.Senha = Senha;

                            navigationServices = new NavigationServices();
                            global.Vendedor = User.Nome;
                            global.VendedorID = User.IDVendedor;
                            global.Gestor = User.Gestor;
                            //Replica os dados para o Banco de Dados SqLite:
                            LoginVendedor vendedor = new LoginVendedor();
                            vendedor.ID = User.IDVendedor;
                            vendedor.Nome = User.Nome;
                            vendedor.Senha = User.Senha;
                            vendedor.Gestor = User.Gestor;
                            // Stores the seller through the long-lived dataAcess before navigating
                            // away from the page.
                            dataAcess.AtualizarVendedor(vendedor);
                            navigationServices.SetMainPage(User);
                        }
                        else
                        {
                            await dialogServices.ShowMessage("Erro", "Usuario ou Senha incorretos");
                            return;
                        }
                    }
                    else
                    {   
                        //Logar Offline:
                        response = await dataAcess.Logar(Email, Senha);

                        if (response.IsSuccess)
                        {
                            navigationServices = new NavigationServices();
                            global.Vendedor = response.NomeVendedor.ToString();
                            global.VendedorID = response.IDVendedor;
                            Vendedores User = new Vendedores();
                            User.IDVendedor = global.VendedorID;
                            User.Nome = global.Vendedor;
                            User.Gestor = global.Gestor;
                            navigationServices.SetMainPage(User);
                        }
                        else
                        {
                            await dialogServices.ShowMessage("Erro", "Usuario ou Senha incorretos");
                            return;
                        }
                    }
                    if (!response.IsSuccess)
                    {
                        await dialogServices.ShowMessage("Erro", response.Message);
                        return;
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions from the API call, the cast or the local store all end here, with the
                // exception message added to the alert.
                await DisplayAlert("Erro", "Não foi acessar " + e.Message, "ok");
            }
        }

        private void btnEntrar_Cliked(object sender, EventArgs e)
        {
            // Entrar is async void and is not awaited, so the handler returns at once. Errors are
            // reported inside Entrar.
            Entrar(txtEmail.Text, txtSenha.Text);
        }    
    }
}
