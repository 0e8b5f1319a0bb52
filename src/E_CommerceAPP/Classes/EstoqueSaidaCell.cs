/*
 * Builds a list row for a stock-exit item with the same three-line arrangement as the entry cell:
 * a prefixed date, the product name beside its unit, and quantity, price and total, with the money
 * line in red. Each label binds by property name to the row's BindingContext. The labels are
 * grouped into horizontal rows, which are stacked vertically as the cell's View.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class EstoqueSaidaCell : ViewCell
    {
        public EstoqueSaidaCell()
        {
            var Lb2 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.Black
            };
            Lb2.SetBinding(Label.TextProperty, new Binding("ProdutoNome"));


            var Lb1 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.FromHex("#0197f6"),
            };
            // Unlike the entry cell, the date carries a "Data : " prefix, followed by day, month
            // and four-digit year.
            Lb1.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "Data : {0:dd/MM/yyyy}"));

            // At size 13, the unit is drawn slightly larger than the size-12 product name beside
            // it.
            var Lb3 = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
            Lb3.SetBinding(Label.TextProperty, new Binding("Unidade"));


            var Lb4 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.Red
            };
            // C2 formats with the current culture's currency symbol and two decimals, so 19.9
            // displays as "Preço = $19.90" under en-US.
            Lb4.SetBinding(Label.TextProperty, new Binding("Valor", stringFormat: "Preço = {0:C2}"));

            var Lb5 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Red
            };
            Lb5.SetBinding(Label.TextProperty, new Binding("Quantidade", stringFormat: "Qtd: {0}  X "));


            var Lb6 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Red
            };
            Lb6.SetBinding(Label.TextProperty, new Binding("Desconto", stringFormat: "{0:C2}"));


            var Lb7 = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.Red
            };
            Lb7.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "TOTAL = {0:C2}"));


            var Cell1 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell1.Children.Add(Lb1);

            var Cell2 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell2.Children.Add(Lb2);
            Cell2.Children.Add(Lb3);


            // The labels are added in the order quantity, price, total, not in their numbering.
            // The expand options of all three share the row's spare width, and EndAndExpand keeps
            // the total at the right.
            var Cell3 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell3.Children.Add(Lb5);
            Cell3.Children.Add(Lb4);
            Cell3.Children.Add(Lb7);


            var Celula = new StackLayout { Orientation = StackOrientation.Vertical };
            Celula.Children.Add(Cell1);
            Celula.Children.Add(Cell2);
            Celula.Children.Add(Cell3);

            View = Celula;
        }
    }
}
