/*
 * Defines a list cell that shows a payment condition's name in bold black text, read unformatted
 * from the bound item's Nome property.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class CondicaoCell: ViewCell
    {
        public CondicaoCell()
        {
            Label labelIdCondicao = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold
            };
            labelIdCondicao.SetBinding(Label.TextProperty, new Binding("IDCondicao", BindingMode.Default, null, null, null));

            Label labelNomeCondicao = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.Black
            };
            // With no converter or format, the Nome value appears as its plain text, and null
            // leaves the label empty.
            labelNomeCondicao.SetBinding(Label.TextProperty, new Binding("Nome", BindingMode.Default, null, null, null));

            // The name sits in a horizontal row inside a vertical stack, the same two-level layout
            // the other cells here use.
            StackLayout layoutCondicao = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                labelNomeCondicao
                }
            };
            StackLayout stackPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    layoutCondicao
                }
            };
            // Assigning View makes the stack the cell's displayed content.
            View = stackPrincipal;
        }
    }
}
