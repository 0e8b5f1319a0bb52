/*
 * Shows a bar chart of order totals for one entry/exit kind within the picked date range, grouped
 * by day, seller, note type, condition or client. The constructor keeps the full list and sets the
 * pickers, and every load runs carregarCharts, which filters that list and replaces
 * GraficoA.Chart. Button handlers pass a grouping key, while OnAppearing and the date pickers pass
 * an empty one, which groups by day. OnDateSelected reloads only after one load has completed
 * without an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microcharts;

using SkiaSharp;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BrileDex.Classes;

namespace BrileDex.View.Graficos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartPageVendas : ContentPage
    {
        List<PedidoERP> lstNotas;

        /// <summary>
        /// Unfiltered source list; every load filters from here, while lstNotas is overwritten with
        /// the result.
        /// </summary>
        List<PedidoERP> lstNotasTodas;

        String titulo;

        int Ent_Sai;

        public ChartPageVendas(List<PedidoERP> listaNotas, String Titulo, int ent_Sai, DateTime dtInicial, DateTime dtFinal)
        {
            InitializeComponent();

            Title = Titulo;

            lstNotas = listaNotas;

            lstNotasTodas = listaNotas;

            titulo = Titulo;

            Ent_Sai = ent_Sai;

            // Keeps the picker changes made here from starting a load through OnDateSelected
            // before the page appears.
            acionarOnDateSelected = false;
            startDatePicker.Date = dtInicial.Date;
            endDatePicker.Date = dtFinal.Date;

        }       

        /// <summary>
        /// Stays false until carregarCharts finishes a load without an exception.
        /// </summary>
        bool acionarOnDateSelected = false;

        public async void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            if (acionarOnDateSelected)
            {
                await carregarCharts("");
            }
        }

        private async void Atualizar(object sender, EventArgs e)
        {
            await carregarCharts("");
        }

        private async void AgrupaVendedor(object sender, EventArgs e)
        {
            await carregarCharts("vendedor");
        }

        private async void AgrupaTipo(object sender, EventArgs e)
        {
            await carregarCharts("tipo");
        }

        private async void AgrupaCondicao(object sender, EventArgs e)
        {
            await carregarCharts("condicao");
        }

        private async void AgrupaData(object sender, EventArgs e)
        {
            await carregarCharts("Data");
        }

        private async void AgrupaCliente(object sender, EventArgs e)
        {
            await carregarCharts("cliente");
        }

        protected override async void OnAppearing()
        {
            await carregarCharts("");
        }

        /// <summary>
        /// Tipo is matched with case-sensitive Contains, so "Data" needs the capital D; any value
        /// matching no branch keeps the day grouping.
        /// </summary>
        private async Task carregarCharts(String Tipo)
        {
            
            try
            {
                // When both pickers hold the same day, only the date part is compared, so notes at
                // any time that day are kept.
                if (startDatePicker.Date == endDatePicker.Date)
                {
                    lstNotas = lstNotasTodas.Where(x => x.Ent_Sai == Ent_Sai && x.Data.Date == startDatePicker.Date).ToList();
                }
                else
                {
                    lstNotas = lstNotasTodas.Where(x => x.Ent_Sai == Ent_Sai && (x.Data >= startDatePicker.Date && x.Data <= endDatePicker.Date)).ToList();
                }

                // For kind 2, notes are kept only when GerouFinanceiro is 1.
                if(Ent_Sai == 2)
                {
                    lstNotas = lstNotas.Where(x => x.GerouFinanceiro == 1).ToList();
                }


                // Default grouping by calendar day: two notes on one day with totals 100 and 50
                // give one bar of 150 labelled "dd/MM". Whatever the grouping, its key goes into
                // Pessoa and becomes the bar label.
                var dados = lstNotas.GroupBy(p => new { p.Data.Date }, (key, g) => new { Pessoa = key.Date.ToString("dd/MM"), TotalPedido = g.Sum(x => x.TotalPedido) });

                // Seller grouping applies only to kind 2; for other kinds "vendedor" matches no
                // branch and the day grouping stays.
                if (Tipo.Contains("vendedor") && Ent_Sai == 2)
                    dados = lstNotas.GroupBy(p => new { p.VendedorNome }, (key, g) => new { Pessoa = key.VendedorNome, TotalPedido = g.Sum(x => x.TotalPedido) });
                else if (Tipo.Contains("tipo"))
                    dados = lstNotas.GroupBy(p => new { p.TipoNota }, (key, g) => new { Pessoa = key.TipoNota, TotalPedido = g.Sum(x => x.TotalPedido) });
                else if (Tipo.Contains("condicao"))
                    dados = lstNotas.GroupBy(p => new { p.Condicao }, (key, g) => new { Pessoa = key.Condicao, TotalPedido = g.Sum(x => x.TotalPedido) });
                else if (Tipo.Contains("cliente"))
                    dados = lstNotas.GroupBy(p => new { p.Pessoa }, (key, g) => new { Pessoa = key.Pessoa, TotalPedido = g.Sum(x => x.TotalPedido) });
                else if (Tipo.Contains("Data"))
                    dados = lstNotas.OrderBy(p => p.Data).GroupBy(p => new { p.Data.Date }, (key, g) => new { Pessoa = key.Date.ToString("dd/MM"), TotalPedido = g.Sum(x => x.TotalPedido) });

                SKColor corFundo;

                // Titles containing "Compras" get one bar colour; all others get a second colour.
                if (titulo.Contains("Compras"))
                    corFundo = SKColor.Parse("#ff3300");
                else
                    corFundo = SKColor.Parse("#006600");

                // Bars run from the smallest total to the largest, except for the "Data" grouping.
                var lstPedidoNotas = dados.OrderBy(x => x.TotalPedido).ToList();

                // Keeps the date order set before GroupBy, which lists groups in the order their
                // first item appears.
                if (Tipo.Contains("Data"))
                    lstPedidoNotas = dados.ToList();

              


                List<Microcharts.Entry> entries = new List<Microcharts.Entry>();
                // Sets an empty chart first, so a range with no notes clears the previous bars.
                GraficoA.Chart = new BarChart { Entries = entries };

                for (int i = 0; i < lstPedidoNotas.Count; i++)
                {
                  
                    // ValueLabel uses the "C" format of the current culture.
                    var ent = new Microcharts.Entry(Convert.ToSingle(lstPedidoNotas[i].TotalPedido))
                    {
                        Label = lstPedidoNotas[i].Pessoa,
                        ValueLabel = lstPedidoNotas[i].TotalPedido.ToString("C"),
                        Color = corFundo,
                        TextColor = SKColor.Parse("#000000"),
                        

                    };

                    entries.Add(ent);

                    // A new chart holding the growing list is built on every pass, so the final
                    // chart holds all the bars. The label settings below must be set again each
                    // time.
                    GraficoA.Chart = new BarChart
                    {
                        Entries = entries,                      
                        

                    };

                    GraficoA.Chart.LabelTextSize = 20f;                   
                    GraficoA.Chart.AnimationProgress = 8f;
                    GraficoA.Chart.LabelColor = SKColor.Parse("#000000");

                }


                acionarOnDateSelected = true;
            }
            catch (Exception ex)
            {
                // On any error a message is shown, and acionarOnDateSelected keeps its previous
                // value.
                await DisplayAlert("Erro", ex.Message, "Ok");
               
            }

        }

    }

}
