/*
 * Shows one line item as two rows. The first row holds ProdutoNome next to Unidade. The second row
 * reads quantity, "X", Valor, Desconto, "=" and Total, left to right. The constructor binds each
 * label to a property of the cell's BindingContext and builds the two horizontal rows inside a
 * vertical stack. The Total shown is whatever the bound object holds, because the cell does no
 * arithmetic.
 */
using Xamarin.Forms;


namespace E_CommerceAPP.Classes
{
  public class PedidoItemCell : ViewCell
  {
        #region INSTÂNCIAS
        /// <summary>
        /// StartAndExpand lets the product name take spare width in the first row, ahead of the
        /// unit label that follows it.
        /// </summary>
        Label lblProduto = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HorizontalTextAlignment = TextAlignment.End,
        };

        Label lblUnidade = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
            
        };
      

        /// <summary>
        /// The four labels in the price row share one colour and bold style, so the row reads as
        /// one expression.
        /// </summary>
        Label lblValor = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        Label lblQuantidadeX = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        Label lblQuantidadeTotal = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        Label lblDesconto = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        Label lblTotal = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };



        #endregion

    public PedidoItemCell()
    {

            // The product name and unit are bound without a format string, so each label shows the
            // value's ToString() as is.
            lblProduto.SetBinding(Label.TextProperty, new Binding("ProdutoNome"));
            lblValor.SetBinding(Label.TextProperty, new Binding("Valor", stringFormat: "{0:C2}"));
            // The two spaces before "X" in this format separate the quantity from the
            // multiplication sign. A quantity of 3 shows "3  X ".
            lblQuantidadeX.SetBinding(Label.TextProperty, new Binding("Quantidade", stringFormat: "{0}  X "));
            // The format string has no {0} placeholder, so this label always shows "=" whatever
            // the quantity is. The binding only supplies the separator.
            lblQuantidadeTotal.SetBinding(Label.TextProperty, new Binding("Quantidade", stringFormat: "="));
            // The discount uses the same culture-based two-decimal currency format as Valor and
            // Total.
            lblDesconto.SetBinding(Label.TextProperty, new Binding("Desconto", stringFormat: "{0:C2}"));
            lblTotal.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));
            lblUnidade.SetBinding(Label.TextProperty, new Binding("Unidade"));

            var stkProduto = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblProduto,
                    lblUnidade
                }
            };
            // Child order is reading order. For quantity 2, Valor 10, Desconto 1 and a stored
            // Total of 19 under pt-BR, the row reads "2  X R$ 10,00 R$ 1,00 = R$ 19,00".
            var stkValor = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblQuantidadeX,
                    lblValor,
                    lblDesconto,
                    lblQuantidadeTotal,
                    lblTotal
                }
            };


            // The vertical stack puts the product row above the price row.
            var stkPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    stkProduto,
                    stkValor
                }
            };


            // Setting View here is what the list draws for this cell.
            this.View = stkPrincipal;
        }
    }
}
