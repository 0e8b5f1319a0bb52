/*
 * Defines a list cell that shows a map icon followed by a bold name taken from the bound item's
 * Key property.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class BairroCell: ViewCell
    {
        public BairroCell()
        {
            Label labelNome = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black,
                Margin = 5
            };
            // Binding to Key means the bound item must expose a Key property, and its value is
            // shown with no formatting.
            labelNome.SetBinding(Label.TextProperty, new Binding("Key"));

            // The icon is a fixed file and has no binding, so every row shows the same image.
            Image imgLocalizacao = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 18,
                WidthRequest = 18,
                Source = "maps.png",
                Margin = 5
            };

            // Child order puts the icon to the left of the name.
            StackLayout layoutBairro = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imgLocalizacao,
                    labelNome,
                }
            };

            
            StackLayout stackPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    layoutBairro
                }
            };
            View = stackPrincipal;
        }
    }
}
