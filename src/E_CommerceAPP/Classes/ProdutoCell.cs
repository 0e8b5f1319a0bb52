/*
 * Shows a product's name, price with unit, and stock level as three rows in a vertical stack. The
 * constructor binds labels to Nome, Preco, UnidadeNome and Estoque on the cell's BindingContext.
 * It groups the labels into horizontal rows and assigns the stack as the cell's view. The stock
 * row pairs the fixed caption "Estoque:" with the bound quantity, and the price row pairs the
 * formatted price with the unit name.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;


namespace E_CommerceAPP.Classes
{
  public class ProdutoCell : ViewCell
  {
        #region INSTÂNCIAS

        Label lblProduto = new Label
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start
        };
        Label lblNome = new Label
        {
            FontSize = 14,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start
        };

        CircleImage imgListaPedido = new CircleImage
        {
            Source = "delivery.png",
            HeightRequest = 35,
            WidthRequest = 35,
            HorizontalOptions = LayoutOptions.Start
        };

        Label lblPreco = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.End,
        };

        /// <summary>
        /// No TextColor is set here, so the unit text uses the platform's default label colour,
        /// unlike the black price beside it.
        /// </summary>
        Label lblUnidade = new Label
        {
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start

        };
        /// <summary>
        /// This caption has fixed text and no binding. It only labels the bound quantity placed
        /// after it in the same row.
        /// </summary>
        Label lblEstoque = new Label
        {
            Text = "Estoque:",
            FontSize = 12,
            TextColor = Color.FromHex("#0197f6"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start

        };

        Label lblQntEstoque = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#0197f6"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start

        };

        #endregion

    public ProdutoCell()
    {
        lblProduto.SetBinding(Label.TextProperty, new Binding("Codigo"));
            lblNome.SetBinding(Label.TextProperty, new Binding("Nome"));
            // The price shows as "Preço: " plus culture-based currency with two decimals, so 9.9
            // under pt-BR reads "Preço: R$ 9,90".
            lblPreco.SetBinding(Label.TextProperty, new Binding("Preco", stringFormat: "Preço: {0:C2}"));
            lblUnidade.SetBinding(Label.TextProperty, new Binding("UnidadeNome"));
            // Estoque is bound with no format, so the quantity shows via its ToString() right
            // after the "Estoque:" caption.
            lblQntEstoque.SetBinding(Label.TextProperty, new Binding("Estoque"));

            // The first row holds only the product name.
            var stkCodigoNome = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =  {  lblNome }
            };

            // The unit name follows the price in the same row, so "Preço: R$ 9,90" is read
            // alongside the unit.
            var stkPreco = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblPreco,
                    lblUnidade
                }
            };

            var stkEstoque = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                 lblEstoque,
                 lblQntEstoque
                }
            };

            // The rows appear top to bottom in this order: name, then price and unit, then stock.
            var stkPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    stkCodigoNome,
                    stkPreco,
                    stkEstoque
                }
            };


            // Assigning the stack to View is what the list displays for each product item.
            this.View = stkPrincipal;
        }
    }
}
