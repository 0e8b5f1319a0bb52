/*
 * Shows a finance summary of incoming receipts and outgoing amounts for a chosen day, month and
 * year, plus the total open on overdue documents. CarregarDados reads every Movimentos and
 * Documentos row from the local SQLite store and totals them with LINQ filters. The filters use
 * the period fields held by the page. Those fields start at the current date, and
 * BtnBuscarDados_Click resets them from the date picked in a popup. The totals reload each time
 * the page appears and after a sync. Tapping a total opens PesquisaFinanceiroPopupPage with the
 * matching records.
 */
using Acr.UserDialogs;
using BrileDex.Classes;
using BrileDex.Model;
using BrileDex.Services;
using BrileDex.SqLite;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestorFinanceiroPage : ContentPage
    {
        readonly DataAccess dataAccess;
        /// <summary>
        /// The four lists stay null until CarregarDados first runs. The tap handlers and popups
        /// read them after that.
        /// </summary>
        List<Documentos> lstDocumentos;
        List<Movimentos> lstCobMovimentoRecebimentos;
        List<Movimentos> lstCobMovimentoPagamentos;
        List<Documentos> lstInadiplencia;
        /// <summary>
        /// The period fields below are rebuilt together in BtnBuscarDados_Click. The day, month and
        /// year views therefore always describe the same picked date.
        /// </summary>
        DateTime diaCorrente = DateTime.Now;
        DateTime primeiroDiaMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        /// <summary>
        /// DaysInMonth supplies the last day, so February in a leap year ends on day 29.
        /// </summary>
        DateTime ultimoDiaMes = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
        DateTime primeiroDiaAno = new DateTime(DateTime.Now.Year, 1, 1);
        DateTime ultimoDiaAno = new DateTime(DateTime.Now.Year, 12, 31);
        private static IUserDialogs iUserDialogs { get; } = DependencyService.Get<IUserDialogs>();
        public GestorFinanceiroPage()
        {
            InitializeComponent();
            lblMensagem.Text = @global.Vendedor.ToString();
            lblDesc.Text = DateTime.Now.ToLongDateString();
            this.Title = "Financeiro";
            this.lblMensagem.Text = "Recebimentos X Pagamentos";
            this.BackgroundColor = Color.White;
            dataAccess = new DataAccess();
            // The tap handlers read the period fields when the tap happens, not when they are
            // registered. A later date change therefore affects them without re-registering.
            FormatarEventosClickLabel();
            FormatarTitulo();
        }

        void FormatarEventosClickLabel()
        {
            //diários
            var tapFatDia = new TapGestureRecognizer();
            tapFatDia.Tapped += (s, e) =>
            {
                AbriPesquisaRecebimentosDia(diaCorrente, diaCorrente, 2);
            };
            lblFatDia.GestureRecognizers.Add(tapFatDia);

            //mês
            var tapFatMes = new TapGestureRecognizer();
            tapFatMes.Tapped += (s, e) =>
            {
                AbriPesquisaRecebimentosMes(primeiroDiaMes, ultimoDiaMes, 2);
            };
            lblFatMes.GestureRecognizers.Add(tapFatMes);
            // ano
            var tapFatAno = new TapGestureRecognizer();
            tapFatAno.Tapped += (s, e) =>
            {
                AbriPesquisaRecebimentosAno(primeiroDiaAno, ultimoDiaAno, 2);
            };
            var tapInadiplenciaTotal = new TapGestureRecognizer();
            tapInadiplenciaTotal.Tapped += (s, e) =>
            {
                // Overdue documents are not filtered by date in this class. The year bounds and
                // the 2 passed here only go on to the popup.
                AbriPesquisaInadiplencia(primeiroDiaAno, ultimoDiaAno, 2);
            };
            lblInadiplenciaTotal.GestureRecognizers.Add(tapInadiplenciaTotal);

            lblFatAno.GestureRecognizers.Add(tapFatAno);
        }

        public async void AbriPesquisaInadiplencia(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
        {
            // The popup receives the documents list and a null movements list, with the
            // "Documento" label. The receipt popups below pass the reverse.
            await PopupNavigation.PushAsync(new PesquisaFinanceiroPopupPage(dtInicial, DtFinal, Ent_Sai, lstInadiplencia, null, "Documento"), true);
        }

        public async void AbriPesquisaRecebimentosDia(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
        {


            // The filter uses the diaCorrente field, not dtInicial. The equality test matches only
            // movements whose Data equals midnight of that day. A receipt is a row with Operacao
            // "BxTotal" or Detalhe "BxParcial".
            var recebimentos = lstCobMovimentoRecebimentos.Where(x => x.Data == diaCorrente.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList();
            await PopupNavigation.PushAsync(new PesquisaFinanceiroPopupPage(dtInicial, DtFinal, Ent_Sai, null, recebimentos, "Movimento"), true);
        }
        public async void AbriPesquisaRecebimentosMes(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
        {


            // Both bounds are dates at midnight. The month end therefore includes a last-day
            // movement only if its Data carries no time part.
            var recebimentos = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaMes.Date && x.Data <= ultimoDiaMes.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList();
            await PopupNavigation.PushAsync(new PesquisaFinanceiroPopupPage(dtInicial, DtFinal, Ent_Sai, null, recebimentos, "Movimento"), true);
        }

        public async void AbriPesquisaRecebimentosAno(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
        {


            var recebimentos = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaAno.Date && x.Data <= ultimoDiaAno.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList();
            await PopupNavigation.PushAsync(new PesquisaFinanceiroPopupPage(dtInicial, DtFinal, Ent_Sai, null, recebimentos, "Movimento"), true);
        }

        private async void BtnBuscarDados_Click(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new PesquisaDataPopup(), true);
                // Unsubscribing first keeps one handler per page. Without it, each click would add
                // another subscription and reload the data once per stacked handler.
                MessagingCenter.Unsubscribe<Data>(this, "PesquisaDataPopup");
                MessagingCenter.Subscribe<Data>(this, "PesquisaDataPopup", (value) =>
                {


                    var dtInicial = value.dtInicial;
                    // Only the day part of the picked date is kept. The month and year bounds are
                    // all derived from it, so picking the 15th of March gives the 1st to the 31st
                    // of March and the whole year.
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
                // The inner exception message is appended when one exists. Otherwise the letter
                // "N" is appended.
                UserDialogs.Instance.Alert(ex.Message + (ex.InnerException?.ToString() != null ? ex.InnerException.Message : "N"), null, null);
            }
        }

        private void FormatarTitulo()
        {
            this.lblDia.Text = "DIA " + diaCorrente.Day.ToString();
            // The month number is passed to RetornarDataNome.RetornarData as text, for example "3"
            // for March.
            this.lblMes.Text = "MÊS " +
                        RetornarDataNome.RetornarData(primeiroDiaMes.Month.ToString());
            this.lblAno.Text = "ANO " + primeiroDiaAno.Year.ToString();
        }

        private async void BtnAtualizar_Click(object sender, EventArgs e)
        {
            try
            {
                // The sync object is disposed before the reload, so CarregarDados reads the data
                // received by the sync.
                using (var sincronismo = new Sincronismo())
                {
                    await sincronismo.ReceberDados();
                }
                CarregarDados();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message + (ex.InnerException?.ToString() != null ? ex.InnerException.Message : "N"), null, null);
            }
        }
        public async void CarregarDados()
        {
            try
            {
                // The loading overlay stays until this using block ends, so it covers both the
                // queries and the label updates.
                using (UserDialogs.Instance.Loading("Recebendo Clientes. Aguarde!", maskType: Acr.UserDialogs.MaskType.Clear))
                {
                    var fatDia = 0.00M;
                    var fatmes = 0.00M;
                    var fatano = 0.00M;
                    var inadiplencia = 0.00M;
                    using (new DataAccess())
                    {
                        lstCobMovimentoRecebimentos = dataAccess.connection.Query<Movimentos>(@" Select * From Movimentos ").ToList();
                        // The subquery keeps movements whose DocumentoID matches no IDDocumento in
                        // Documentos.
                        lstCobMovimentoPagamentos = dataAccess.connection.Query<Movimentos>(@" Select * From Movimentos Where DocumentoID not in (Select IDDocumento From Documentos)").ToList();
                        lstDocumentos = dataAccess.connection.Query<Documentos>(@" Select * From Documentos ").ToList();
                        // Overdue is measured against today's real date, not diaCorrente. A
                        // document due yesterday with 50 still open counts, while one due today
                        // does not.
                        lstInadiplencia = lstDocumentos.Where(x => x.Vencimento.Date < DateTime.Now.Date && x.ValorEmAberto > 0).ToList();
                    }
                    //---------- Valores Dia----------------------------
                    {
                        // Receipts for a period are the BxTotal or BxParcial rows, summed by
                        // Valor. "C" formats the total as currency in the current culture.
                        fatDia = lstCobMovimentoRecebimentos.Where(x => x.Data == diaCorrente.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList().Sum(x => x.Valor);

                        lblFatDia.Text = fatDia.ToString("C");
                        // Outgoing amounts are the movements whose Operacao and Detalhe are both
                        // empty strings. The same variable is reused, and the receipt total has
                        // already been written to its label.
                        fatDia = lstCobMovimentoRecebimentos.Where(x => x.Data == diaCorrente.Date && x.Operacao == "" && x.Detalhe == "").ToList().Sum(x => x.Valor);

                        lblSaidaDia.Text = fatDia.ToString("C");
                        ////////////////Mês
                        fatmes = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaMes.Date && x.Data <= ultimoDiaMes.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList().Sum(x => x.Valor);
                        lblFatMes.Text = fatmes.ToString("C");

                        fatmes = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaMes.Date && x.Data <= ultimoDiaMes.Date && x.Operacao == "" && x.Detalhe == "").ToList().Sum(x => x.Valor);
                        lblSaidaMes.Text = fatmes.ToString("C");
                        ////////////Ano
                        fatano = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaAno.Date && x.Data <= ultimoDiaAno.Date && (x.Operacao == "BxTotal" || x.Detalhe == "BxParcial")).ToList().Sum(x => x.Valor);
                        lblFatAno.Text = fatano.ToString("C");

                        fatano = lstCobMovimentoRecebimentos.Where(x => x.Data >= primeiroDiaAno.Date && x.Data <= ultimoDiaAno.Date && x.Operacao == "" && x.Detalhe == "").ToList().Sum(x => x.Valor);
                        lblSaidaAno.Text = fatano.ToString("C");
                    }
                    {
                        //--------- Inadiplencia 
                        inadiplencia = lstInadiplencia.ToList().Sum(x => x.ValorEmAberto);
                        lblInadiplenciaTotal.Text = inadiplencia.ToString("C");
                        // The payments overdue label is set to a fixed "0" rather than to a
                        // computed value.
                        lblInadiplenciaTotalPag.Text = "0";
                    }

                }
            }

            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(ex.Message + (ex.InnerException?.ToString() != null ? ex.InnerException.Message : "N"), null, null);
            }

        }
        protected override async void OnAppearing()
        {
           
            // Reloading every time the page appears keeps the totals in step with data changed
            // elsewhere in the app.
            CarregarDados();

        }
    }
}
