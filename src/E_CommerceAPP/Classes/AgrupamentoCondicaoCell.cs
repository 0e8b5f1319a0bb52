/*
 * Defines a list cell that shows a payment condition's name above its order total, each in its own
 * horizontal row. Both labels read from the bound item's Condicao and TotalPedido properties, so
 * the cell fits any item that exposes those two.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class AgrupamentoCondicaoCell: ViewCell
    {
        public AgrupamentoCondicaoCell()
        {
            Label labelNomeCondicao = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black,
                Margin = 5
            };
            // The format string puts a fixed caption before the raw value, so a Condicao of "30
            // dias" shows as " Nome : 30 dias", leading space included.
            labelNomeCondicao.SetBinding(Label.TextProperty, new Binding("Condicao", BindingMode.Default, null, null, " Nome : {0}"));

            Label labelTotalPedido = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.FromHex("#009933"),
                Margin = 5
            };
            // C2 renders the total as currency with exactly two decimals in the current culture's
            // style, so 1234.5 shows as that culture's currency form of 1234.50.
            labelTotalPedido.SetBinding(Label.TextProperty, new Binding("TotalPedido", BindingMode.Default, null, null, "{0:C2}"));

            StackLayout layoutCondicao = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                labelNomeCondicao
                }
            };
            StackLayout layoutTotalPedido = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelTotalPedido
                }
            };
            // The vertical stack puts the name row above the total row.
            StackLayout stackPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    layoutCondicao,
                    layoutTotalPedido
                }
            };
            // Assigning View makes the finished tree the cell's displayed content.
            View = stackPrincipal;
        }
    }
}
