/*
 * Shows stock order items from the local SQLite database for one movement type (the Ent_Sai value)
 * within a date range. Matching PedidoItemERP rows are grouped so that identical lines add up
 * their quantities and totals, then listed newest first. OnAppearing loads the list with no search
 * text. The two buttons switch the movement type, cell template and title and reload using the
 * dates from the pickers. The search box reloads on each keystroke, filtering by product name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrileDex.SqLite;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using E_CommerceAPP.Classes;
using Acr.UserDialogs;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoquePopupPage : PopupPage
    {
        List<PedidoItemERP> lstPedidoItem;
        /// <summary>
        /// Date range that BuscarDados filters on; the constructor sets it, and the buttons later
        /// replace it with the picker values.
        /// </summary>
        DateTime Inicial;
        DateTime Final;

        DataAccess dataAccess;

        /// <summary>
        /// Movement type bound into the query: the constructor's value at first, then 1 after
        /// BuscarEntrada and 2 after BuscarSaida.
        /// </summary>
        int Ent_Sai = 0;

        public EstoquePopupPage(DateTime dtInicial, DateTime dtFinal, int ent_Sai)
        {
            InitializeComponent();

            pedidoItemListView.ItemTemplate = new DataTemplate(typeof(EstoqueEntradaCell));
            pedidoItemListView.RowHeight = 80;

            dataAccess = new DataAccess();

            Inicial = dtInicial;
            Final = dtFinal;

            Ent_Sai = ent_Sai;

            // Pickers show only the date part of the range; the title below is built from these
            // picker dates.
            startDatePicker.Date = Inicial.Date;
            endDatePicker.Date = Final.Date;

            labelTitulo.Text = "Vendas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
            labelTitulo.TextColor = Color.Green;

           
        }

        async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // Empty text means only the date range filters the first load.
                BuscarDados("");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }

        void BuscarDados(string Texto)
        {
            // The single placeholder is bound to the first argument passed to Query, which is
            // Ent_Sai.
            string sql = " Select * From PedidoItemERP Where Ent_Sai = ?";

            var resultPedidoItem = dataAccess.connection.Query<PedidoItemERP>(sql, Ent_Sai, new DateTime(Inicial.Year, Inicial.Month, Inicial.Day).Ticks, new DateTime(Final.Year, Final.Month, Final.Day).Ticks).ToList();

            // Rows sharing product name, unit, price, full Data timestamp and Ent_Sai become one
            // row, with Quantidade and Total summed; for example, two rows of 3 and 2 units at the
            // same price and timestamp show as one row of 5. Rows whose times differ stay
            // separate.
            var gPedidoItem = resultPedidoItem.GroupBy(p => new
            {
                ProdutoNome = p.ProdutoNome,
                Unidade = p.Unidade,
                Valor = p.Valor,
                Data = p.Data,
                Ent_Sai = p.Ent_Sai,
            }, (Key, g) => new
            {
                ProdutoNome = Key.ProdutoNome,
                Unidade = Key.Unidade,
                Quantidade = g.Select(x => x.Quantidade).Sum(),
                Valor = Key.Valor,
                Total = g.Select(x => x.Total).Sum(),
                Data = Key.Data,
                Ent_Sai = Key.Ent_Sai,
            });

            if (Texto == string.Empty || Texto == "")
            {
                // Compares the full DateTime values; when they are equal, only items dated that
                // day are kept, otherwise the range is inclusive on date parts.
                if(Inicial == Final)
                    pedidoItemListView.ItemsSource = gPedidoItem.Where(x => x.Data.Date == Inicial.Date).OrderByDescending(x => x.Data).ToList<dynamic>();
                else
                    pedidoItemListView.ItemsSource = gPedidoItem.Where(x => x.Data.Date >= Inicial.Date && x.Data.Date <= Final.Date).OrderByDescending(x => x.Data).ToList<dynamic>();
            }
            else
            {
                // Name matching lowercases both sides, so "CAFE" finds "Cafe Torrado"; an
                // exception thrown here reaches the caller's catch block.
                if (Inicial == Final)
                    pedidoItemListView.ItemsSource = gPedidoItem.Where(x => x.ProdutoNome.ToLower().Contains(Texto.ToLower()) && x.Data.Date == Inicial.Date).OrderByDescending(x => x.Data).ToList<dynamic>();
                else
                    pedidoItemListView.ItemsSource = gPedidoItem.Where(x => x.ProdutoNome.ToLower().Contains(Texto.ToLower()) && x.Data.Date >= Inicial.Date && x.Data.Date <= Final.Date).OrderByDescending(x => x.Data).ToList<dynamic>();
            }
        }

        async void BuscarEntrada(object sender, EventArgs e)
        {
            Ent_Sai = 1;

            pedidoItemListView.ItemTemplate = null;
            pedidoItemListView.ItemTemplate = new DataTemplate(typeof(EstoqueSaidaCell));

                labelTitulo.Text = "Entradas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
                labelTitulo.TextColor = Color.Red;

                // Picker values replace the range, so later searches use these dates.
                Inicial = startDatePicker.Date.Date;
                Final = endDatePicker.Date.Date;

                // Reloads with empty text, so any text still in the search box is ignored until it
                // changes.
                BuscarDados("");
        }

        async void BuscarSaida(object sender, EventArgs e)
        {
            Ent_Sai = 2;

            pedidoItemListView.ItemTemplate = null;
            pedidoItemListView.ItemTemplate = new DataTemplate(typeof(EstoqueEntradaCell));

            labelTitulo.Text = "Sáidas do periodo de " + startDatePicker.Date.ToString("dd/MM/yyyy") + " até " + endDatePicker.Date.ToString("dd/MM/yyyy");
            labelTitulo.TextColor = Color.Green;

            // Takes the range from the pickers, as BuscarEntrada does.
            Inicial = startDatePicker.Date;
            Final = endDatePicker.Date;

            BuscarDados("");
        }

        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Reads the entry's current text instead of the event arguments; empty text lists
                // everything in range.
                var texto = pesquisarClientes.Text;

                BuscarDados(texto);
            }
            catch (Exception ex)
            {
                // Query or filter errors are shown in an alert instead of propagating.
                await DisplayAlert("Erro", ex.Message, "ok");
            }
        }
    }
}
