/*
 * Shows a sales-versus-purchases dashboard for a chosen day, month and year, built from the
 * locally stored PedidoERP records. CarregarDados loads all records into lstPedidoNotas, sums them
 * per period into the labels and colours each balance. The date fields hold the current periods.
 * The date-search popup replaces those periods and triggers a reload, while the label taps,
 * toolbar items and filter button hand the same periods and loaded list to popups and chart pages.
 * Ent_Sai 2 is used for the sales side and 1 for the purchase side throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using BrileDex.Classes;
using BrileDex.Model;
using BrileDex.Services;
using BrileDex.SqLite;
using BrileDex.View.Graficos;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrincipalGestorPage : ContentPage
    {
        /// <summary>
        /// Holds every PedidoERP row from the last CarregarDados call, shared with every popup and
        /// chart opened from here; it stays null until the first load runs.
        /// </summary>
        private List<PedidoERP> lstPedidoNotas;

        private DataAccess dataAccess;
        /// <summary>
        /// The period fields start from today and are replaced together whenever a date is picked
        /// in the search popup. Every comparison uses .Date, so the time of day kept here does not
        /// affect the sums.
        /// </summary>
        private DateTime diaCorrente = DateTime.Now;
        private DateTime primeiroDiaMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        /// <summary>
        /// DaysInMonth gives the real last day, so a February in a leap year ends on day 29.
        /// </summary>
        private DateTime ultimoDiaMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
        private DateTime primeiroDiaAno = new DateTime(DateTime.Now.Year, 1, 1);
        private DateTime ultimoDiaAno = new DateTime(DateTime.Now.Year, 12, 31);

        public PrincipalGestorPage()
        {
            InitializeComponent();
            lblMensagem.Text = Services.@global.Vendedor.ToString();
            lblDesc.Text = DateTime.Now.ToLongDateString();
            Title = "Comercial";
            lblMensagem.Text = "VENDAS E COMPRAS";
            BackgroundColor = Color.White;

            dataAccess = new DataAccess();

            FormatarEventosClickLabel();

            FormatarTitulo();

            // The title picks the period and the number picks the side: "Vendas" items pass 2 and
            // "Compras" items pass 1, matching the filters in CarregarDados.
            ToolbarItems.Add(new ToolbarItem("Vendas Dia", "", () => { AbrirChaartVendas("Vendas do Dia", 2); }, ToolbarItemOrder.Secondary, 1));
            ToolbarItems.Add(new ToolbarItem("Vendas Mês", "", () => { AbrirChaartVendas("Vendas do Mês", 2); }, ToolbarItemOrder.Secondary, 2));
            ToolbarItems.Add(new ToolbarItem("Compras Dia", "", () => { AbrirChaartVendas("Compras do Dia", 1); }, ToolbarItemOrder.Secondary, 4));
            ToolbarItems.Add(new ToolbarItem("Compras Mês", "", () => { AbrirChaartVendas("Compras do Mês", 1); }, ToolbarItemOrder.Secondary, 5));
            ToolbarItems.Add(new ToolbarItem("Estoque Detalhe", "", () => { AbrirEstoque("Detalhe", 2); }, ToolbarItemOrder.Secondary, 6));
            ToolbarItems.Add(new ToolbarItem("Estoque Gráfico", "", () => { AbrirEstoque("Estoque Gráfico", 2); }, ToolbarItemOrder.Secondary, 7));
        }

        /// <summary>
        /// Chooses the date range by substring of the title. For example, "Compras do Mês" contains
        /// "Mês", so the chart gets the first and last day of the current month with Ent_Sai 1.
        /// </summary>
        private async void AbrirChaartVendas(string Data, int Ent_Sai)
        {
            if (Data.Contains("Dia"))
                await App.Navigator.PushAsync(new ChartPageVendas(lstPedidoNotas, Data, Ent_Sai, diaCorrente, diaCorrente));

            if (Data.Contains("Mês"))
                await App.Navigator.PushAsync(new ChartPageVendas(lstPedidoNotas, Data, Ent_Sai, primeiroDiaMes, ultimoDiaMes));

            if (Data.Contains("Ano"))
                await App.Navigator.PushAsync(new ChartPageVendas(lstPedidoNotas, Data, Ent_Sai, primeiroDiaAno, ultimoDiaAno));
        }

        /// <summary>
        /// "Detalhe" is checked first, so a title containing both words opens the detail popup;
        /// both popups always get the current month range.
        /// </summary>
        private async void AbrirEstoque(string Data, int Ent_Sai)
        {
            if (Data.Contains("Detalhe"))
                await PopupNavigation.PushAsync(new EstoquePopupPage(primeiroDiaMes, ultimoDiaMes, Ent_Sai));
            else if (Data.Contains("Gráfico"))
                await PopupNavigation.PushAsync(new EstoquegGráficoPopupPage(primeiroDiaMes, ultimoDiaMes, Ent_Sai));
        }

        /// <summary>
        /// Wires each total label so a tap opens the search popup for that label's period: the Fat
        /// labels use side 2 and the Comp labels use side 1.
        /// </summary>
        private void FormatarEventosClickLabel()
        {
            var tapFatDia = new TapGestureRecognizer();
            tapFatDia.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(diaCorrente, diaCorrente, 2);
            };
            lblFatDia.GestureRecognizers.Add(tapFatDia);

            var tapFatMes = new TapGestureRecognizer();
            tapFatMes.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(primeiroDiaMes, ultimoDiaMes, 2);
            };
            lblFatMes.GestureRecognizers.Add(tapFatMes);

            var tapFatAno = new TapGestureRecognizer();
            tapFatAno.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(primeiroDiaAno, ultimoDiaAno, 2);
            };
            lblFatAno.GestureRecognizers.Add(tapFatAno);

            var tapCompDia = new TapGestureRecognizer();
            tapCompDia.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(diaCorrente, diaCorrente, 1);
            };
            lblCompDia.GestureRecognizers.Add(tapCompDia);

            var tapCompMes = new TapGestureRecognizer();
            tapCompMes.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(primeiroDiaMes, ultimoDiaMes, 1);
            };
            lblCompMes.GestureRecognizers.Add(tapCompMes);

            var tapCompAno = new TapGestureRecognizer();
            tapCompAno.Tapped += (s, e) => {
                // handle the tap
                AbriPesquisa(primeiroDiaAno, ultimoDiaAno, 1);
            };
            lblCompAno.GestureRecognizers.Add(tapCompAno);
        }


        /// <summary>
        /// Passes the already loaded list, so the popup sees the data as of the last CarregarDados
        /// call.
        /// </summary>
        public async void AbriPesquisa(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
        {
            await PopupNavigation.PushAsync(new PesquisaPopupPage(dtInicial, DtFinal, Ent_Sai, lstPedidoNotas));
        }

        private async void BtnBuscarDados_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime dtInicial;

                await PopupNavigation.PushAsync(new PesquisaDataPopup());

                // Removing the old subscription first keeps repeated clicks from stacking
                // handlers, each of which would reload the data again.
                MessagingCenter.Unsubscribe<Data>(this, "PesquisaDataPopup");
                MessagingCenter.Subscribe<Data>(this, "PesquisaDataPopup", (value) =>
                {
                    // Rebuilds every period from the single picked date. For example, a pick of
                    // the 15th of March sets the day to that date, the month to the 1st–31st of
                    // March, and the year to the whole of that year, then refreshes the titles and
                    // totals.
                    dtInicial = value.dtInicial;
                    diaCorrente = new DateTime(dtInicial.Year, dtInicial.Month, dtInicial.Day);
                    primeiroDiaMes = new DateTime(dtInicial.Year, dtInicial.Month, 1);
                    ultimoDiaMes = new DateTime(dtInicial.Year, dtInicial.Month, DateTime.DaysInMonth(dtInicial.Year, dtInicial.Month));
                    primeiroDiaAno = new DateTime(dtInicial.Year, 1, 1);
                    ultimoDiaAno = new DateTime(dtInicial.Year, 12, 31);
                    FormatarTitulo();
                    CarregarDados();
                });
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "Ok");
            }
        }

        private void FormatarTitulo()
        {
            lblDia.Text = "DIA " + diaCorrente.Day.ToString();
            // The month number is passed as a string to RetornarDataNome and the result is shown
            // after "MÊS".
            lblMes.Text = "MÊS " + RetornarDataNome.RetornarData(primeiroDiaMes.Month.ToString());
            lblAno.Text = "ANO " + primeiroDiaAno.Year.ToString();
        }

        private async void BtnAtualizar_Click(object sender, EventArgs e)
        {
            try
            {
                // The sync object is disposed before the reload, so the reload reads whatever
                // ReceberDados has just stored.
                using (var sincronismo = new Sincronismo())
                {
                    await sincronismo.ReceberDados();
                }
                await CarregarDados();
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when one exists, otherwise the outer
                // message.
                UserDialogs.Instance.Alert(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            }
        }

        public async System.Threading.Tasks.Task CarregarDados()
        {
            try
            {
                decimal fatDia, fatmes, fatano, fattudo;
                fatDia = 0;
                fatmes = 0;
                fatano = 0;
                fattudo = 0;
                decimal CompDia, Compmes, Compano, comptudo;
                CompDia = 0;
                Compmes = 0;
                Compano = 0;
                comptudo = 0;

                // Reads the whole table once and does all filtering in memory below, so the list
                // holds every period's rows.
                using (var banco = new DataAccess())
                {
                    lstPedidoNotas = dataAccess.connection.Query<PedidoERP>(" Select * From PedidoERP ").ToList();
                }

                // On an empty table no label is written, so the totals from the previous load stay
                // on screen.
                if (lstPedidoNotas.Count > 0)
                {
                    // Sales count only rows with GerouFinanceiro == 1. Each range includes both
                    // its first and last day.
                    fatDia = lstPedidoNotas.Where(x => x.Ent_Sai == 2
                    && x.Data == diaCorrente.Date && x.GerouFinanceiro == 1).Sum(x => x.TotalPedido);
                    lblFatDia.Text = fatDia.ToString("C");

                    fatmes = lstPedidoNotas.Where(x => x.Ent_Sai == 2
                     && x.Data >= primeiroDiaMes.Date && x.Data <= ultimoDiaMes.Date && x.GerouFinanceiro == 1).Sum(x => x.TotalPedido);
                    lblFatMes.Text = fatmes.ToString("C");

                    fatano = lstPedidoNotas.Where(x => x.Ent_Sai == 2
                     && x.Data >= primeiroDiaAno.Date && x.Data <= ultimoDiaAno.Date && x.GerouFinanceiro == 1).Sum(x => x.TotalPedido);
                    lblFatAno.Text = fatano.ToString("C");

                    // Purchases use the same ranges as sales but do not check GerouFinanceiro.
                    CompDia = lstPedidoNotas.Where(x => x.Ent_Sai == 1
                    && x.Data == diaCorrente.Date).Sum(x => x.TotalPedido);
                    lblCompDia.Text = CompDia.ToString("C");

                    Compmes = lstPedidoNotas.Where(x => x.Ent_Sai == 1
                     && x.Data >= primeiroDiaMes.Date && x.Data <= ultimoDiaMes.Date).Sum(x => x.TotalPedido);
                    lblCompMes.Text = Compmes.ToString("C");

                    Compano = lstPedidoNotas.Where(x => x.Ent_Sai == 1
                     && x.Data >= primeiroDiaAno.Date && x.Data <= ultimoDiaAno.Date).Sum(x => x.TotalPedido);
                    lblCompAno.Text = Compano.ToString("C");

                    // Each balance is sales minus purchases, formatted with the current culture's
                    // currency format.
                    lblSaldoDia.Text = (fatDia - CompDia).ToString("C");
                    lblSaldoMes.Text = (fatmes - Compmes).ToString("C");
                    lblSaldoAno.Text = (fatano - Compano).ToString("C");

                    // Only a negative balance turns red; zero counts as non-negative and turns
                    // blue. For example, sales of 100 against purchases of 150 give -50, shown in
                    // red.
                    if (fatDia - CompDia < 0)
                    {
                        lblSaldoDia.TextColor = Color.Red;
                    }
                    else
                    {
                        lblSaldoDia.TextColor = Color.Blue;
                    }
                    if (fatmes - Compmes < 0)
                    {
                        lblSaldoMes.TextColor = Color.Red;
                    }
                    else
                    {
                        lblSaldoMes.TextColor = Color.Blue;
                    }
                    if (fatano - Compano < 0)
                    {
                        lblSaldoAno.TextColor = Color.Red;
                    }
                    else
                    {
                        lblSaldoAno.TextColor = Color.Blue;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "Ok");
            }
        }

        #region Eventos

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloads every time the page becomes visible, so totals reflect changes made on other
            // pages.
            CarregarDados();
        }

        private void Filtrar_Clicked(object sender, EventArgs e)
        {
            // Opens the filter popup on the main thread with the current month range, the sales
            // side and the loaded list.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.PushAsync(new PesquisaComercial(primeiroDiaMes, ultimoDiaMes, 2, lstPedidoNotas));
            });
        }

        #endregion
    }
}
