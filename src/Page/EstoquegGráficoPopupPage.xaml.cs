/*
 * Shows a popup bar chart of order items, totalled per product, for a date window and a movement
 * type: 1 is shown as entries and 2 as exits. The constructor seeds the window and type into
 * shared fields. The picker, switch and button handlers update those fields and call BuscarDados.
 * BuscarDados reads the rows from SQLite, filters them by date in memory, groups them by product
 * and rebuilds the chart on GraficoBase.
 */
using Microcharts;
using Microcharts.Forms;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.SqLite;
using BrileDex.Classes;
using Entry = Microcharts.Entry;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoquegGráficoPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        List<PedidoItemERP> lstPedidoItem;
        /// <summary>
        /// Current date window and movement type. The handlers read and write these, and
        /// BuscarDados filters against Inicial and Final.
        /// </summary>
        DateTime Inicial;
        DateTime Final;
        int Ent_Sai = 0;
        public EstoquegGráficoPopupPage(DateTime dtInicial, DateTime dtFinal, int ent_Sai)
        {
            InitializeComponent();

            Inicial = dtInicial;
            Final = dtFinal;
            Ent_Sai = ent_Sai;

            // Filling the pickers here means the title and any later reload start from the window
            // the caller passed in.
            startDatePicker.Date = Inicial.Date;
            endDatePicker.Date = Final.Date;

            labelTitulo.Text = "Vendas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
            labelTitulo.TextColor = Color.Green;
        }

        async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        void OnSwitchToggled(object sender, ToggledEventArgs args)
        {
            // Reloads with the same window and type, switching the bar values between money totals
            // and quantities.
            BuscarDados(Ent_Sai, quantidadeSwitch.IsToggled);
        }

        void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            // Reads both pickers on either change and truncates them to midnight, so the window
            // covers whole days.
            Inicial = startDatePicker.Date.Date;
            Final = endDatePicker.Date.Date;

            BuscarDados(Ent_Sai, quantidadeSwitch.IsToggled);
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The first load always passes 2 (exits), which is the type the green title in the
                // constructor matches. The Ent_Sai field is left unchanged.
                BuscarDados(2, quantidadeSwitch.IsToggled);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        private void BuscarDados(int Ent_Sai, bool Quantidade)
        {
            // Only the movement type goes into the query. Every row of that type is loaded, and
            // the date filter runs in memory afterwards.
            string sql = " Select * From PedidoItemERP Where Ent_Sai = " + Ent_Sai.ToString();
            using DataAccess dataAccess = new DataAccess();
            List<PedidoItemERP> lstTrabalhar = dataAccess.connection.Query<PedidoItemERP>(sql).ToList();

            // When both ends are the same day, only items dated that day are kept. Otherwise both
            // ends are inclusive: 01/03 to 03/03 keeps items from all three days.
            if (Inicial == Final)
            {
                lstTrabalhar = lstTrabalhar.Where(x => x.Data.Date == Inicial.Date).ToList();
            }
            else
            {
                lstTrabalhar = lstTrabalhar.Where(x => x.Data.Date >= Inicial.Date && x.Data.Date <= Final.Date).ToList();
            }

            // Groups items by product name and sums Total. For example, two rows of one product
            // with totals 10 and 15 become one bar of 25. The property is named Quantidade even
            // though it holds money here.
            var lstGrafico = (from p in lstTrabalhar
                               group p by new { p.ProdutoNome }
                               into g
                               select new
                               {
                                   g.Key.ProdutoNome,
                                   Quantidade = g.Sum(x => x.Total)
                               }).ToList();

            // With the switch on, the same grouping is rebuilt summing item Quantidade instead.
            // Both queries give the same anonymous shape, so the list can be reassigned.
            if (Quantidade)
            {
                 lstGrafico = (from p in lstTrabalhar
                                  group p by new { p.ProdutoNome }
                               into g
                                  select new
                                  {
                                      g.Key.ProdutoNome,
                                      Quantidade = g.Sum(x => x.Quantidade)
                                  }).ToList();
            }

            SKColor corFundo;
            // Bar colour follows the type: red for 1, green for any other value. This matches the
            // title colours set by the buttons.
            if (Ent_Sai == 1)
                corFundo = SKColor.Parse("#ff3300");
            else
                corFundo = SKColor.Parse("#006600");
          

            // Largest sum first, so bars run from highest to lowest.
            var lstGraficoTop10 = lstGrafico.OrderByDescending(x => x.Quantidade).ToList();
            if (Inicial == Final)
            {
                lstGraficoTop10 = lstGrafico.OrderByDescending(x => x.Quantidade).ToList();
            }

            List<Entry> grafico = new List<Entry>();
            // An empty chart is set first, so an empty result still clears the previous bars.
            GraficoBase.Chart = new BarChart { Entries = grafico };
            if (Quantidade)
            {
                for (int i = 0; i < lstGraficoTop10.Count; i++)
                {
                    // Bars show raw quantities as plain numbers with a larger label size.
                    Entry ent = new Entry(Convert.ToSingle(lstGraficoTop10[i].Quantidade))
                    {
                        Label = lstGraficoTop10[i].ProdutoNome,
                        ValueLabel = lstGraficoTop10[i].Quantidade.ToString(),
                        Color = corFundo,
                        TextColor = SKColor.Parse("#000000")
                    };
                    grafico.Add(ent);

                    // The chart is reassigned on each pass with the growing list, so the one left
                    // after the loop holds every bar.
                    GraficoBase.Chart = new BarChart
                    {
                        Entries = grafico,
                        
                    };
                    GraficoBase.Chart.LabelTextSize = 25f;
                    GraficoBase.Chart.AnimationProgress = 5f;
                    GraficoBase.Chart.LabelColor = SKColor.Parse("#000000");
                }
            }
            else
            {
                for (int i = 0; i < lstGraficoTop10.Count; i++)
                {
                    Entry ent = new Entry(Convert.ToSingle(lstGraficoTop10[i].Quantidade))
                    {
                        Label = lstGraficoTop10[i].ProdutoNome,
                        ValueLabel = lstGraficoTop10[i].Quantidade.ToString("C"),
                        Color = corFundo,
                        TextColor = SKColor.Parse("#000000")
                    };
                    grafico.Add(ent);

                    GraficoBase.Chart = new BarChart
                    {
                        Entries = grafico,                    
                    };
                    GraficoBase.Chart.LabelTextSize = 12f;
                    GraficoBase.Chart.AnimationProgress = 5f;
                    GraficoBase.Chart.LabelColor = SKColor.Parse("#000000");
                }
            }
        }

        async void BuscarEntrada(object sender, EventArgs e)
        {
            // Switches to entries (1), resets the window from the pickers and reloads.
            Ent_Sai = 1;
            labelTitulo.Text = "Entradas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
            labelTitulo.TextColor = Color.Red;
            Inicial = startDatePicker.Date.Date;
            Final = endDatePicker.Date.Date;

            BuscarDados(Ent_Sai, quantidadeSwitch.IsToggled);
        }

        async void BuscarSaida(object sender, EventArgs e)
        {
            // Switches to exits (2) and reloads. The picker values are used as they are, without
            // taking Date.
            Ent_Sai = 2;
            labelTitulo.Text = "Sáidas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
            labelTitulo.TextColor = Color.Green;
            Inicial = startDatePicker.Date;
            Final = endDatePicker.Date;

            BuscarDados(Ent_Sai, quantidadeSwitch.IsToggled);
        }
    }
}
