/*
 * Builds a list row for a movement as three stacked lines: person, date and value. Each line is a
 * single blue label, bound by property name to the row's BindingContext and wrapped in its own
 * horizontal StackLayout.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class MovimentoCell : ViewCell
    {
        public MovimentoCell()
        {

            // Only the person line is bold. The date and value labels keep the default font
            // attributes.
            var Lb1 = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold };
            Lb1.HorizontalOptions = LayoutOptions.Start;
            Lb1.TextColor = Color.FromHex("#0197f6");
            Lb1.SetBinding(Label.TextProperty, new Binding("Pessoa", stringFormat: "Pessoa : {0}"));

            var Lb2 = new Label { FontSize = 12 };
            Lb2.HorizontalOptions = LayoutOptions.Start;
            Lb2.TextColor = Color.FromHex("#0197f6");
            Lb2.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "Data : {0:dd/MM/yyyy}"));

            var Lb3 = new Label { FontSize = 12 };
            Lb3.HorizontalOptions = LayoutOptions.Start;
            Lb3.TextColor = Color.FromHex("#0197f6");
            // C2 shows the value with the current culture's currency symbol and two decimals, so
            // 50 becomes "Valor : $50.00" under en-US.
            Lb3.SetBinding(Label.TextProperty, new Binding("Valor", stringFormat: "Valor : {0:C2}"));


            var Cell1 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell1.Children.Add(Lb1);

            var Cell2 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell2.Children.Add(Lb2);

            var Cell3 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell3.Children.Add(Lb3);

            var Celula = new StackLayout { Orientation = StackOrientation.Vertical };
            Celula.Children.Add(Cell1);
            Celula.Children.Add(Cell2);
            Celula.Children.Add(Cell3);


            View = Celula;
        }
    }
}
