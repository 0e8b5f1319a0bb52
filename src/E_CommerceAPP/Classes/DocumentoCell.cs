/*
 * Builds a list row that shows a document's person, title, total, due date, issue date and open
 * amount as six stacked lines of one label each, with every label bound by property name to the
 * row's BindingContext. The constructor first creates and binds the labels. It then wraps each
 * label in its own horizontal StackLayout and stacks those vertically as the cell's View. The
 * order of the vertical stacking, not the label numbering, decides where each value appears.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class DocumentoCell : ViewCell
    {
        public DocumentoCell()
        {
            var Lb1 = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold };
            Lb1.HorizontalOptions = LayoutOptions.Start;
            Lb1.TextColor = Color.Black;
            Lb1.SetBinding(Label.TextProperty, new Binding("Pessoa", stringFormat: "Pessoa : {0}"));

            var Lb2 = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold };
            Lb2.HorizontalOptions = LayoutOptions.Start;
            Lb2.TextColor = Color.FromHex("#0197f6");
            Lb2.SetBinding(Label.TextProperty, new Binding("Titulo", stringFormat: "Título : {0}"));

            var Lb3 = new Label { FontSize = 12, FontAttributes = FontAttributes.Bold };
            Lb3.HorizontalOptions = LayoutOptions.Start;
            Lb3.TextColor = Color.FromHex("#0197f6");
            // C2 formats with the current culture's currency symbol and two decimals, so 1234.5
            // shows as "TOTAL : $1,234.50" under en-US. The symbol and separators change with the
            // device culture.
            Lb3.SetBinding(Label.TextProperty, new Binding("ValorTotal", stringFormat: "TOTAL : {0:C2}"));

            var Lb4 = new Label { FontSize = 12, FontAttributes = FontAttributes.None };
            Lb4.HorizontalOptions = LayoutOptions.Start;
            Lb4.TextColor = Color.Red;
            Lb4.SetBinding(Label.TextProperty, new Binding("ValorEmAberto", stringFormat: "EM ABERTO : {0:C2}"));

            var Lb5 = new Label { FontSize = 12, FontAttributes = FontAttributes.None };
            Lb5.HorizontalOptions = LayoutOptions.Start;
            Lb5.TextColor = Color.FromHex("#009933");
            // The dd/MM/yyyy pattern writes the day first, then the month, both as two digits,
            // then a four-digit year, whatever the culture's usual order.
            Lb5.SetBinding(Label.TextProperty, new Binding("Emissao", stringFormat: "Emissão : {0:dd/MM/yyyy}"));

            var Lb6 = new Label { FontSize = 12, FontAttributes = FontAttributes.None };
            Lb6.HorizontalOptions = LayoutOptions.Start;
            Lb6.TextColor = Color.Red;
            Lb6.SetBinding(Label.TextProperty, new Binding("Vencimento", stringFormat: "Vencimento : {0:dd/MM/yyyy}"));

            var Cell1 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell1.Children.Add(Lb1);

            var Cell2 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell2.Children.Add(Lb2);


            var Cell3 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell3.Children.Add(Lb3);

            var Cell4 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell4.Children.Add(Lb6);

            var Cell5 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell5.Children.Add(Lb5);

            var Cell6 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Cell6.Children.Add(Lb4);


            // Rows appear top to bottom in the order they are added here: Pessoa, Título, TOTAL,
            // Vencimento, Emissão, then EM ABERTO. So Lb6 sits above Lb5, and Lb4 comes last.
            var Celula = new StackLayout { Orientation = StackOrientation.Vertical };
            Celula.Children.Add(Cell1);
            Celula.Children.Add(Cell2);
            Celula.Children.Add(Cell3);
            Celula.Children.Add(Cell4);
            Celula.Children.Add(Cell5);
            Celula.Children.Add(Cell6);

            View = Celula;
        }
    }
}
