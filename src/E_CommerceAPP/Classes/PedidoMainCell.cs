/*
 * Shows an order summary in four rows: ID with ClienteNome, then Data with TotalPedido, then
 * CondicaoNome, then Observacao. Labels are styled fields, and the constructor binds each one to a
 * property of the cell's BindingContext. The constructor then groups the labels into horizontal
 * rows and places the rows in a vertical stack that becomes the cell's view. The values are only
 * displayed. Formatting comes from the binding format strings and the current culture.
 */
using Xamarin.Forms;


namespace E_CommerceAPP.Classes
{
  public class PedidoMainCell : ViewCell
  {
        #region INSTÂNCIAS

        /// <summary>
        /// This label uses font size 15, larger than every other label in this cell, so the order
        /// identifier leads the cell.
        /// </summary>
        Label lblCodigo = new Label
        {
            FontSize = 15,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start
        };
        Label lblCliente = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#0197f6"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        /// <summary>
        /// Date and value share a row. The date expands from the start and the value expands toward
        /// the end, so the two are pushed to opposite sides.
        /// </summary>
        Label lblData = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#0197f6"),
            FontAttributes = FontAttributes.None,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        
        Label lblValor = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#009933"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };

        Label lblObservacao = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        Label lblCondicaoPagto = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
      

        #endregion

    public PedidoMainCell()
    {
            // ID is bound with no format, so its ToString() appears with no prefix.
            lblCodigo.SetBinding(Label.TextProperty, new Binding("ID"));
            lblCliente.SetBinding(Label.TextProperty, new Binding("ClienteNome"));
            // The date format has no prefix label. The slash is the culture's date separator, in
            // day, month, year order.
            lblData.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "{0:dd/MM/yyyy}"));
            // "C2" gives culture-based currency with two decimals, such as 1234.5 shown as "R$
            // 1.234,50" under pt-BR.
            lblValor.SetBinding(Label.TextProperty, new Binding("TotalPedido", stringFormat: "{0:C2}"));
            // The observation text is prefixed with "Observação :", with no space after the colon,
            // so "urgente" shows as "Observação :urgente".
            lblObservacao.SetBinding(Label.TextProperty, new Binding("Observacao", stringFormat: "Observação :{0}"));
            lblCondicaoPagto.SetBinding(Label.TextProperty, new Binding("CondicaoNome", stringFormat: "Condição : {0}"));


            // The code and the client share a row, with the code first, so the identifier and name
            // read together.
            var stkCodigoCliente = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblCodigo,
                    lblCliente
                }
            };
            var stkData = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblData,
                    lblValor
                }
            };
            var stkObservacao = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblObservacao
                }
            };
            var stkCondPagto = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblCondicaoPagto
                }
            };

            // Display order follows this list, not the field order, so the payment condition
            // appears above the observation.
            var stkPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    stkCodigoCliente,
                    stkData,
                    stkCondPagto,
                    stkObservacao
                }
            };

            // The finished layout becomes the cell's view before any binding context is set.
            this.View = stkPrincipal;
        }
    }
}
