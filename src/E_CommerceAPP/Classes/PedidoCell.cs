/*
 * Builds a one-line list row for an order that shows its id, date and order total side by side.
 * Each label is bound by property name to the row's BindingContext, and the single horizontal row
 * is wrapped in a vertical StackLayout as the cell's View.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class PedidoCell : ViewCell
    {
        public PedidoCell()
        {

            var LbVenda = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.FromHex("#0197f6") };
            LbVenda.SetBinding(Label.TextProperty, new Binding("PedidoID"));


            var LbData = new Label { FontSize = 12, FontAttributes = FontAttributes.None, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.Red };
            LbData.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "{0:dd/MM/yyyy}"));


            // End without Expand gives the total only its own width. The two StartAndExpand labels
            // before it take the spare space, which leaves the total at the right edge of the row.
            var LbVlrTotal = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End, TextColor = Color.FromHex("#0197f6") };
            LbVlrTotal.SetBinding(Label.TextProperty, new Binding("TotalPedido", stringFormat: "{0:C2}"));


            var Cell1 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell1.Children.Add(LbVenda);
            Cell1.Children.Add(LbData);
            Cell1.Children.Add(LbVlrTotal);

            var Celula = new StackLayout { Orientation = StackOrientation.Vertical };
            Celula.Children.Add(Cell1);

            View = Celula;
        }
    }
}
