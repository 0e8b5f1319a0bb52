/*
 * Defines a list cell that lays out a customer's details as six stacked rows: picture and name,
 * phone, address, neighbourhood, city with state, and outstanding balance. Each text label binds
 * one property of the row's item (Nome, Telefone, Endereco, Bairro, Cidade, UF, ValorEmAberto),
 * and only the balance gets a format string. The customer, phone and location icons take their
 * sources from fixed image file names. The whole tree is built once in the constructor and
 * assigned as the cell's view.
 */
using Xamarin.Forms;

namespace E_CommerceAPP.Classes
{
    public class ClienteCell: ViewCell
    {
        public ClienteCell()
        {
            Label labelIdCliente = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold
            };
            labelIdCliente.SetBinding(Label.TextProperty, new Binding("IDCliente", BindingMode.Default, null, null, null));

            Label labelNome = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black,
                Margin = 5
            };
            // Without a format string the Nome value is shown as its plain text, and a null value
            // leaves the label empty.
            labelNome.SetBinding(Label.TextProperty, new Binding("Nome"));

            // Red text on a yellow background makes the balance stand out from the other detail
            // lines, which keep the default colours.
            Label labelValorEmAberto = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Red,
                BackgroundColor = Color.Yellow
            };
            // The format puts a fixed caption before the balance and renders it as currency with
            // two decimals in the current culture, so 150 shows as "Sld.Devedor: " followed by
            // that culture's form of 150.00.
            labelValorEmAberto.SetBinding(Label.TextProperty, new Binding("ValorEmAberto", BindingMode.Default, null, null, "Sld.Devedor: {0:C2}"));

            // Fixed 12 by 12 phone icon with no binding, so each row shows the same image.
            Image imgTelefone = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12,
                WidthRequest = 12,
                Source = "phones.png",
                Margin = 5
            };

            // The phone number has no text colour set, so it keeps the platform default, unlike
            // the black name.
            Label labelTelefone = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };
            labelTelefone.SetBinding(Label.TextProperty, new Binding("Telefone", BindingMode.Default, null, null, null));

            // criando a imagem
            Image imgCliente = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Source = "cliente.png",
                HeightRequest = 37,
                WidthRequest = 37
            };
            imgCliente.SetBinding(Label.TextProperty, new Binding("Image", BindingMode.Default, null, null, null));

            // Location icon uses the same maps.png file as BairroCell, but at 12 units instead of
            // 18.
            Image imgLocalizacao = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 12,
                WidthRequest = 12,
                Source = "maps.png",
                Margin = 5
            };

            // StartAndExpand lets the address take the row's width left over after the icon.
            Label labelEndereco = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            labelEndereco.SetBinding(Label.TextProperty, new Binding("Endereco", BindingMode.Default, null, null, null));

            Label labelBairro = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            labelBairro.SetBinding(Label.TextProperty, new Binding("Bairro", BindingMode.Default, null, null, null));

            // City and UF keep plain Start, so in their shared row they sit next to each other
            // instead of spreading apart.
            Label labelCidade = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Start,  
            };
            labelCidade.SetBinding(Label.TextProperty, new Binding("Cidade", BindingMode.Default, null, null, null));

            Label labelUf = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Start,
            };
            labelUf.SetBinding(Label.TextProperty, new Binding("UF", BindingMode.Default, null, null, null));

            // The customer row and the phone and address rows each put an icon before its text.
            StackLayout layoutCliente = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imgCliente,
                    labelNome,
                }
            };

            StackLayout layoutTelefone = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imgTelefone,
                    labelTelefone
                }
            };
            StackLayout layoutEndereco = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imgLocalizacao,
                    labelEndereco,
                }
            };
            // The neighbourhood and city rows have no icon, so their text starts at the row's left
            // edge rather than under the address text.
            StackLayout layoutBairro = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelBairro,
                }
            };
            StackLayout layoutCidadeUf = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelCidade,
                    labelUf
                }
            };
            StackLayout layoutValorEmAberto = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    labelValorEmAberto
                }
            };
            // Row order here sets the on-screen order, from the name at the top to the balance at
            // the bottom.
            StackLayout stackPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    layoutCliente,
                    layoutTelefone,
                    layoutEndereco,
                    layoutBairro,
                    layoutCidadeUf,
                    layoutValorEmAberto
                }
            };
            // Setting View last makes the finished tree the cell's content.
            View = stackPrincipal;
        }
    }
}
