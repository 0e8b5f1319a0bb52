/*
 * Shows six values from the cell's binding context as text lines stacked top to bottom: Pessoa,
 * Data, Condicao, TotalPedido, TipoNota and VendedorNome. The fields create styled labels. The
 * constructor binds each label's text to one property through a format string, wraps each label in
 * its own horizontal stack, and puts the six stacks into one vertical stack that becomes the
 * cell's view. The cell computes nothing. Every value comes from whatever object Xamarin.Forms
 * sets as the cell's BindingContext.
 */
using Xamarin.Forms;


namespace E_CommerceAPP.Classes
{
  public class PedidoFaturamentoGestaoCell : ViewCell
  {
        #region INSTÂNCIAS

        /// <summary>
        /// Field initializers run once per cell instance, so each cell that a list template creates
        /// gets its own labels and its own bindings.
        /// </summary>
        Label lblUsuario = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start
        };

        Label lblData = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.Start
        };

        Label lblCondicao = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.Start
        };

        /// <summary>
        /// This is the only label here with a non-black colour, which sets the order total apart
        /// from the other lines.
        /// </summary>
        Label lblTotalPedido = new Label
        {
            FontSize = 12,
            TextColor = Color.FromHex("#0197f6"),
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.End
        };
        Label lblTipoNota = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.Start
        };

        Label lblVendedorNome = new Label
        {
            FontSize = 12,
            TextColor = Color.Black,
            HorizontalOptions = LayoutOptions.Start
        };


        #endregion

    public PedidoFaturamentoGestaoCell()
    {
            // Binding paths are resolved against the BindingContext. The stringFormat runs the
            // value through String.Format, so the text reads "Nome : " followed by the value's
            // ToString().
            lblUsuario.SetBinding(Label.TextProperty, new Binding("Pessoa", stringFormat: "Nome : {0}"));
            // In .NET custom date formats, "/" stands for the current culture's date separator.
            // The fixed part is the order: two-digit day, then two-digit month, then four-digit
            // year.
            lblData.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "Data : {0:dd/MM/yyyy}"));
            lblCondicao.SetBinding(Label.TextProperty, new Binding("Condicao", stringFormat: "Condição : {0}"));
            // "C2" formats the value as currency with two decimals in the current culture. For
            // example, 1234.5 under pt-BR becomes "R$ 1.234,50", and the symbol changes with the
            // device culture.
            lblTotalPedido.SetBinding(Label.TextProperty, new Binding("TotalPedido", stringFormat: "{0:C2}"));
            lblTipoNota.SetBinding(Label.TextProperty, new Binding("TipoNota", stringFormat: "Tipo : {0}"));
            lblVendedorNome.SetBinding(Label.TextProperty, new Binding("VendedorNome", stringFormat: "Vendedor : {0}"));


            // Each label sits in its own horizontal stack, giving every line its own row
            // container.
            var stkUsuario = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblUsuario
                }
            };
            var stkData = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblData
                }
            };
            var stkCondicao = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblCondicao
                }
            };

            var stkTotalPedido = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblTotalPedido
                }
            };

            var stkTipoNota = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblTipoNota
                }
            };
            var stkVendedorNome = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lblVendedorNome
                }
            };


            // The order of the children, not the order the fields are declared, sets the
            // top-to-bottom display order.
            var stkPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    stkUsuario,
                    stkData,
                    stkCondicao,
                    stkTotalPedido,
                    stkTipoNota,
                    stkVendedorNome
                }
            };

            // The layout is assigned in the constructor, so it already exists when the binding
            // context arrives and the labels fill in.
            this.View = stkPrincipal;
        }
    }
}
