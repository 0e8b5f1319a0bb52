/*
 * A popup that lists orders (PedidoERP) from a date range and one Ent_Sai value, and can also show
 * totals grouped by a chosen field. The constructor stores the caller's list and the filter
 * values. OnAppearing then fills clienteListView from that stored list, and the search box narrows
 * it by Pessoa. The three grouping handlers do not use the stored list: they read the PedidoERP
 * table through dataAccess, apply the same filters and replace the list contents with summed
 * totals. Each view switch clears ItemsSource and swaps the cell template, so the same ListView
 * serves both order rows and grouped rows.
 */
using BrileDex.Classes;
using BrileDex.SqLite;
using E_CommerceAPP.Classes;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PesquisaPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Orders supplied by the caller. Atualizar, OnTextChanged and the chart read from this
        /// list; the grouping handlers do not.
        /// </summary>
        List<PedidoERP> lstCobPedidos;
        private DataAccess dataAccess;
        /// <summary>
        /// Inicial and Final bound the date filter. Only their Date part is used, so an Inicial of
        /// 10:30 still admits records from midnight that day.
        /// </summary>
        private DateTime Inicial;
        private DateTime Final;
        /// <summary>
        /// Ent_Sai selects which orders match. A value of 1 skips the GerouFinanceiro check; any
        /// other value also requires GerouFinanceiro == 1 in Atualizar and OnTextChanged.
        /// </summary>
        int Ent_Sai = 0;
        public PesquisaPopupPage(DateTime dtInicial, DateTime dtFinal, int ent_Sai, List<PedidoERP> listaNotas)
        {
            InitializeComponent();
            // The template and handlers are set here, but no items are added; OnAppearing fills
            // the list.
            clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.PedidoFaturamentoGestaoCell));
            clienteListView.RowHeight = 170;            
            clienteListView.ItemSelected += clienteListView_ItemSelected; 
            dataAccess = new DataAccess(); 
            Inicial = dtInicial;
            Final = dtFinal;
            Ent_Sai = ent_Sai;
            lstCobPedidos = listaNotas;
            
        }       

        private async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void Grafico(object sender, EventArgs e)
        {
            // The chart gets the whole stored list together with the filter values, not the rows
            // shown in the view.
            await App.Navigator.PushAsync(new BrileDex.View.Graficos.ChartPageVendas(lstCobPedidos, "Gráfico", Ent_Sai, Inicial, Final));
        }

        private async void Atualizar(object sender, EventArgs e)
        {
            try
            {
                // ItemsSource is cleared before the template changes, so the old rows are never
                // drawn with the new cell type.
                clienteListView.ItemsSource = null;
                clienteListView.ItemTemplate = null;
                clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.PedidoFaturamentoGestaoCell));
                clienteListView.RowHeight = 150;
                // This call is not awaited, but Atualizar catches its own errors and shows them in
                // an alert.
                Atualizar();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        private async void AgruparCondicao(object sender, EventArgs e)
        {
            try
            {
                clienteListView.ItemsSource = null;
                clienteListView.ItemTemplate = null;
                clienteListView.RowHeight = 80;
                clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.AgrupamentoCondicaoCell));               
                // Each query returns only the columns that the grouping and filters need. Other
                // PedidoERP properties keep their default values.
                List<PedidoERP> lstPesquisa = dataAccess.connection.Query<PedidoERP>(" Select Condicao , TotalPedido, Data,Ent_sai From PedidoERP");
                // The filter matches the one in Atualizar but has no GerouFinanceiro check,
                // whatever the value of Ent_Sai.
                List<PedidoERP> lstPesquisaProcessada = lstPesquisa.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.Ent_Sai == Ent_Sai).ToList();
                // The total of each group is named Condicao and TotalPedido, so
                // AgrupamentoCondicaoCell can bind every grouping the same way. For example, two
                // orders of 100 and 50 with the same Condicao become one row with 150.
                var resultado = lstPesquisaProcessada.GroupBy(p => new { p.Condicao })
                                       .Select(g => new { Condicao = g.Key.Condicao, TotalPedido = g.Sum(x => x.TotalPedido) });
                clienteListView.ItemsSource = resultado.OrderByDescending(x => x.TotalPedido).ToList();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        private async void AgruparTipoNota(object sender, EventArgs e)
        {
            try
            {
                clienteListView.ItemsSource = null;
                clienteListView.ItemTemplate = null;
                clienteListView.RowHeight = 120;
                clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.AgrupamentoCondicaoCell));
                List<PedidoERP> lstPesquisa = dataAccess.connection.Query<PedidoERP>(" Select TipoNota , TotalPedido, Data,Ent_sai From PedidoERP");
                List<PedidoERP> lstPesquisaProcessada = lstPesquisa.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.Ent_Sai == Ent_Sai).ToList();
                var resultado = lstPesquisaProcessada.GroupBy(p => new { p.TipoNota })
                                       .Select(g => new { Condicao = g.Key.TipoNota, TotalPedido = g.Sum(x => x.TotalPedido) });
                // Sorting happens here after ToList, so ItemsSource gets a lazy ordered sequence
                // rather than a list.
                clienteListView.ItemsSource = resultado.ToList().OrderByDescending(x => x.TotalPedido);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        private async void AgruparVendedor(object sender, EventArgs e)
        {
            try
            {
                clienteListView.ItemsSource = null;
                clienteListView.ItemTemplate = null;
                clienteListView.RowHeight = 80;
                clienteListView.ItemTemplate = new DataTemplate(typeof(E_CommerceAPP.Classes.AgrupamentoCondicaoCell));
                List<PedidoERP> lstPesquisa = dataAccess.connection.Query<PedidoERP>("Select VendedorNome, TotalPedido, Data,Ent_sai From PedidoERP ");
                List<PedidoERP> lstPesquisaProcessada = lstPesquisa.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.Ent_Sai == Ent_Sai).ToList();
                // Orders with the same VendedorNome are summed into one row. The rows are sorted
                // from the largest total down.
                var resultado = lstPesquisaProcessada.GroupBy(p => new { p.VendedorNome })
                                       .Select(g => new { Condicao = g.Key.VendedorNome, TotalPedido = g.Sum(x => x.TotalPedido) });
                clienteListView.ItemsSource = resultado.OrderByDescending(x => x.TotalPedido).ToList();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }          
        }

        private async void clienteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The base call runs first. The list is then filled from lstCobPedidos each time the
            // popup appears.
            await Atualizar();
        }

        private async System.Threading.Tasks.Task Atualizar()
        {
            try
            {
                // When the stored list is empty, ItemsSource is left unchanged, so the list stays
                // empty.
                if (lstCobPedidos.Count > 0)
                {
                    if (Ent_Sai == 1)
                    {
                        // Matching rows have a positive total, fall inside the day range and have
                        // the right Ent_Sai. They are ordered by Data, oldest first.
                        clienteListView.ItemsSource = lstCobPedidos.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.Ent_Sai == Ent_Sai).OrderBy(x => x.Data).ToList();
                    }
                    else
                    {
                        clienteListView.ItemsSource = lstCobPedidos.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.GerouFinanceiro == 1 && x.Ent_Sai == Ent_Sai).OrderBy(x => x.Data).ToList();
                    }
                }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The search is run against the full stored list each time, not against the rows
                // already shown, so deleting text widens the results again.
                string texto = pesquisarClientes.Text;
                if (lstCobPedidos.Count > 0)
                {
                    if (Ent_Sai == 1)
                    {
                        // The Pessoa match ignores case because both sides are lowered, and an
                        // empty search text matches every row. Any exception is reported in an
                        // alert by the catch below.
                        clienteListView.ItemsSource = lstCobPedidos.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date).Where(x => x.Ent_Sai == Ent_Sai).Where(x => x.Pessoa.ToLower().Contains(texto.ToLower())).OrderBy(x => x.Data).ToList();
                    }

                    else
                    {
                        clienteListView.ItemsSource = lstCobPedidos.Where(x => x.TotalPedido > 0 && x.Data >= Inicial.Date && x.Data <= Final.Date && x.GerouFinanceiro == 1 && x.Ent_Sai == Ent_Sai).Where(x => x.Pessoa.ToLower().Contains(texto.ToLower())).OrderBy(x => x.Data).ToList();
                    }

                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }
    }
}
