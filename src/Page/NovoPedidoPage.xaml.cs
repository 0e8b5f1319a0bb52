/*
 * Runs a Xamarin.Forms page where a seller builds one order for a customer and a payment
 * condition, then stores it in the local SQLite database. Customer, condition and product are
 * picked in popup pages, and each popup's choice comes back through MessagingCenter into the
 * page's entry fields. Added items are held in lstPedidoItemMobile, and txtTotal keeps a running
 * sum that grows on each add and shrinks on each removal, parsed back from its own currency text
 * each time. Saving writes a PedidoMobile header, reads its new ID back, and writes one
 * PedidoItemMobile row per held item under that ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.Classes;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using BrileDex.Services;
using BrileDex.SqLite;
using E_CommerceAPP.Classes;

namespace BrileDex.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NovoPedidoPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor, but btnSalvar_Cliked builds and saves its own local
        /// PedidoMobile of the same name.
        /// </summary>
        PedidoMobile PedidoMobile;
        /// <summary>
        /// In-memory item list that drives ItemPedidoListView and feeds btnSalvar_Cliked;
        /// IDSequencia is the key used to find an item again on removal.
        /// </summary>
        List<PedidoItemMobile> lstPedidoItemMobile;
        List<Clientes> lstCliente;
        List<Produtos> lstProduto;
        List<Condicoes> lstCondicao;
        List<PedidoMobile> lstPedido;
        public string nomevendedor;
        public int idvendedor;

        /// <summary>
        /// The seller name and ID are taken from BrileDex.Services.global, not from the
        /// NomeVendedor and IDVendedor arguments. The customer fields are filled only when both a
        /// non-empty name and a nonzero ID are passed in.
        /// </summary>
        public NovoPedidoPage(string NomeVendedor, int IDVendedor, string ClienteNome, int IDCliente)
        {
            InitializeComponent();

            PedidoMobile = new PedidoMobile();

            txtPreco.TextChanged += txtPreco_TextChanged;
            txtQuantidade.TextChanged += txtQuantidade_TextChanged;
            btnAddProduto.Clicked += AdicioanarProduto_Cliked;
            btnAddCliente.Clicked += btnAddCliente_Cliked;
            btnAddCondicao.Clicked += btnAddCondicao_Cliked;
            
            lstPedidoItemMobile = new List<PedidoItemMobile>();
            // Each row is drawn by PedidoItemCell at a fixed 70-unit height.
            ItemPedidoListView.ItemTemplate = new DataTemplate(typeof(PedidoItemCell));
            ItemPedidoListView.RowHeight = 70;
            ItemPedidoListView.ItemSelected += pedidoItemListView_ItemSelected;
            ItemPedidoListView.IsEnabled = true;
            // Starts as plain "0" so the first decimal.Parse of the total succeeds before any
            // currency text has been written to it.
            txtTotal.Text = "0";
            nomevendedor = BrileDex.Services.global.Vendedor;
            idvendedor = BrileDex.Services.global.VendedorID;

            if(!string.IsNullOrEmpty(ClienteNome) && IDCliente != 0)
            {
                txtClienteNome.Text = ClienteNome;
                txtClienteID.Text = IDCliente.ToString();
            }
           
        }

        /// <summary>
        /// Selecting a row asks to remove that item, then subtracts its Total from the running
        /// total and rebinds the list. Selection is reset to null when ItemsSource is rebound,
        /// which raises this event again with a null item, so the early return is needed.
        /// </summary>
        private async void pedidoItemListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem == null) return;
                var r = await UserDialogs.Instance.ConfirmAsync("Tem certeza que deseja excluir?", "", "Sim", "Não");


                if (r)
                {
                    var Item = ((PedidoItemMobile)e.SelectedItem);
                    // Single throws if no item or more than one item has this IDSequencia; the
                    // catch below rethrows it.
                    var itemToRemove = lstPedidoItemMobile.Single(x => x.IDSequencia == Item.IDSequencia);
                    lstPedidoItemMobile.Remove(itemToRemove);

                    using (DataAccess acess = new DataAccess())
                    {
                        if (lstPedido != null && lstPedidoItemMobile != null)
                        {
                            acess.connection.Execute(" Delete from PedidoItemMobile Where ID = ?", Item.ID);
                        }

                    }

                    // Strips the "R$" symbol written by ToString("C") and parses the rest with the
                    // current culture, e.g. "R$ 25,00" becomes " 25,00" and then 25.00 when
                    // currency is formatted as R$.
                    decimal total = decimal.Parse(txtTotal.Text.Replace("R$", ""));
                    decimal totalprocessado = total - itemToRemove.Total;

                    txtTotal.Text = totalprocessado.ToString("C");
                    
                    if(lstPedidoItemMobile.Count == 0)
                    {
                        ItemPedidoListView.ItemsSource = null;
                    }
                    else
                    {
                        // List<T> raises no change notifications, so the ListView is cleared and
                        // given a new copy from ToList to make it redraw.
                        ItemPedidoListView.ItemsSource = null;
                        ItemPedidoListView.ItemsSource = lstPedidoItemMobile.ToList();
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }


        }

        private async void btnSMS_Clicked(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new SMSPopupPage());

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }
           
        }
        /// <summary>
        /// Opens the condition picker and waits for the popup to send the chosen Condicoes as the
        /// message sender under "CondicaoPopupPage". Unsubscribing first keeps repeated clicks from
        /// stacking handlers that would each run on one selection.
        /// </summary>
        private async void btnAddCondicao_Cliked(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new CondicaoPopupPage());
                MessagingCenter.Unsubscribe<Condicoes>(this, "CondicaoPopupPage");
                MessagingCenter.Subscribe<Condicoes>(this, "CondicaoPopupPage", (value) =>
                {
                    txtCondicaoNome.Text = value.Nome;
                    txtCondicaoID.Text = value.IDCondicao.ToString();
                });

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }


        }

        /// <summary>
        /// Same pattern as the condition picker: the chosen Clientes arrives under
        /// "ClientePopupPage" and fills the customer name and hidden ID fields.
        /// </summary>
        private async void btnAddCliente_Cliked(object sender, EventArgs e)
        {
            try
            {

                await PopupNavigation.PushAsync(new ClientePopupPage());
                MessagingCenter.Unsubscribe<Clientes>(this, "ClientePopupPage");
                MessagingCenter.Subscribe<Clientes>(this, "ClientePopupPage", (value) =>
                {
                    txtClienteNome.Text = value.Nome;
                    txtClienteID.Text = value.IDCliente.ToString();

                });

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }
        }


        /// <summary>
        /// Same pattern for products; the product's Preco is written as currency text, which fires
        /// txtPreco_TextChanged and recomputes the subtotal when a quantity is already typed.
        /// </summary>
        private async void AdicioanarProduto_Cliked(object sender, EventArgs e)
        {
            try
            {

                await PopupNavigation.PushAsync(new ProdutoPopupPage());
                MessagingCenter.Unsubscribe<Produtos>(this, "ProdutoPopupPage");
                MessagingCenter.Subscribe<Produtos>(this, "ProdutoPopupPage", (value) =>
                {
                    txtProdutoNome.Text = value.Nome;
                    txtProdutoID.Text = value.ProdutoID.ToString();
                    txtPreco.Text = value.Preco.ToString("C");
                });

            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }
        }

        /// <summary>
        /// After confirmation, clears every item, the customer, the condition and the total, and
        /// re-enables the customer and condition buttons that zerarCampos locks once an item is
        /// added.
        /// </summary>
        private async void btnExcluir_Cliked(object sender, EventArgs e)
        {
            var r = await UserDialogs.Instance.ConfirmAsync("Tem certeza que deseja excluir?", "", "Sim", "Não");
            if (!r) return;

            zerarCampos();

            ItemPedidoListView.ItemsSource = null;
            lstPedidoItemMobile.Clear();
            btnAddCliente.IsEnabled = true;
            btnAddCondicao.IsEnabled = true;
            txtCondicaoID.Text = String.Empty;
            txtCondicaoNome.Text = String.Empty;
            txtClienteID.Text = String.Empty;
            txtClienteNome.Text = String.Empty;
            txtTotal.Text = "0";

        }

        /// <summary>
        /// Requires at least one item; the thrown message is shown by the catch at the end.
        /// Customer and condition IDs are parsed straight from the hidden fields, which relies on
        /// btnAdicionarProduto_Cliked having validated them before any item could be added.
        /// </summary>
        private async void btnSalvar_Cliked(object sender, EventArgs e)
        {
            try
            {
                var r = await UserDialogs.Instance.ConfirmAsync("Confirma o fechamento desse pedido?", "", "Sim", "Não");

                if (r)
                {

                    if (lstPedidoItemMobile.Count == 0)
                    {
                        throw new Exception("Informe um produto e a sua quantidade e preço!");
                    }

                    // Currency symbol removed so the text can be parsed as decimal; with no
                    // discount or surcharge, TotalProduto and TotalPedido get the same value.
                    string total = txtTotal.Text.Replace("R$", "");
                    // A blank observation is stored as ".", never as an empty or null value.
                    string Observacao = ".";

                    if (!string.IsNullOrWhiteSpace(txtObservação.Text))
                    {
                        Observacao = txtObservação.Text;
                    }


                    PedidoMobile PedidoMobile = new PedidoMobile
                    {
                        ID = 0,
                        Data = DateTime.Now,
                        IDvendedor = idvendedor,
                        VendedorNome = nomevendedor,
                        IDCliente = int.Parse(txtClienteID.Text.ToString()),
                        ClienteNome = txtClienteNome.Text,
                        IDCondicao = int.Parse(txtCondicaoID.Text.ToString()),
                        CondicaoNome = txtCondicaoNome.Text,
                        TotalProduto = decimal.Parse(total),
                        PercDesconto = 0,
                        ValorDesconto = 0,
                        ValorAcrescimo = 0,
                        TotalPedido = decimal.Parse(total),
                        Observacao = Observacao,
                        IDPedido = 0,
                        Confirmado = false,
                        Importado = false
                    };

                    int PedidoID = 0;
                    using (DataAccess data = new DataAccess())
                    {
                        //insert
                        data.Insert(PedidoMobile);
                        // Takes the highest stored ID as the ID of the row just inserted; if the
                        // table were still empty, PedidoID stays 0 and the else branch reports the
                        // error.
                        var lst = data.connection.Query<PedidoMobile>("Select ID From PedidoMobile order by ID desc");
                        if (lst.Count > 0)
                        {
                            PedidoID = lst[0].ID;

                        }


                        // Sets the header's IDPedido to its own local ID.
                        data.connection.Execute("Update PedidoMobile set IDPedido = ? Where ID = ?", PedidoID, PedidoID);

                        //verifica se foi inserido  o pedido para inserir os itens
                        if (PedidoID != 0)
                        {

                            // Items are renumbered 1..n in list order, so gaps left by removals
                            // vanish, e.g. held sequences 1, 3, 4 are saved as 1, 2, 3.
                            for (int i = 0; i < lstPedidoItemMobile.Count; i++)
                            {

                                PedidoItemMobile PedidoItemMobile = new PedidoItemMobile
                                {

                                    ID = 0,
                                    IDPedido = PedidoID,
                                    IDSequencia = i + 1,
                                    IDProduto = lstPedidoItemMobile[i].IDProduto,
                                    ProdutoNome = lstPedidoItemMobile[i].ProdutoNome,
                                    Quantidade = lstPedidoItemMobile[i].Quantidade,
                                    IDUnidade = lstPedidoItemMobile[i].IDUnidade,
                                    UnidadeNome = lstPedidoItemMobile[i].UnidadeNome,
                                    Valor = lstPedidoItemMobile[i].Valor,
                                    SubTotal = lstPedidoItemMobile[i].SubTotal,
                                    PercDesconto = 0,
                                    ValorDesconto = 0,
                                    Total = lstPedidoItemMobile[i].Total,
                                    Bfaturado = 0,
                                    IDPedidoItem = 0,
                                    Confirmado = false,
                                    Importado = false,
                                    IDvendedor = idvendedor,


                                };

                                data.Insert(PedidoItemMobile);


                            }
                            lstPedidoItemMobile = null;
                            lstPedido = null;
                            // Leaves this page and opens PedidoMainPage for the same seller.
                            await Navigation.PopAsync();
                            await Navigation.PushAsync(new PedidoMainPage(idvendedor));

                        }
                        else
                        {
                            await DisplayAlert("Erro", " Erro não foi possivel buscar o ultimo pedido!", "ok");
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }

        }

        /// <summary>
        /// Multiplies quantity by unit price, e.g. 3 × 2,50 = 7,50; a decimal overflow is caught
        /// and yields 0.
        /// </summary>
        public decimal calcular(decimal quantidade, decimal valor)
        {
            try
            {

                return quantidade * valor;

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Recomputes the subtotal as the quantity is typed; text that fails to parse is ignored
        /// and leaves the last subtotal in place.
        /// </summary>
        private void txtQuantidade_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                if (!string.IsNullOrEmpty(txtQuantidade.Text) && !string.IsNullOrEmpty(txtPreco.Text))
                {
                    string Preco = txtPreco.Text.Replace("R$", "");
                    txtSubTotal.Text = calcular(decimal.Parse(txtQuantidade.Text), decimal.Parse(Preco)).ToString("C");

                }

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Mirror of txtQuantidade_TextChanged for the price field, stripping "R$" because product
        /// prices are written in currency format.
        /// </summary>
        private void txtPreco_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                if (!string.IsNullOrEmpty(txtQuantidade.Text) && !string.IsNullOrEmpty(txtPreco.Text))
                    txtSubTotal.Text = calcular(decimal.Parse(txtQuantidade.Text), decimal.Parse(txtPreco.Text.Replace("R$", ""))).ToString("C");

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Validates product, customer, condition, price, quantity and subtotal in turn; each
        /// failure throws a message that the catch displays. The product is then read from the
        /// local Produtos table to get its unit, since the popup only supplies name, ID and price.
        /// </summary>
        private async void btnAdicionarProduto_Cliked(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(txtProdutoNome.Text))
                {
                    throw new Exception("Informe o produto!");

                }
                if (String.IsNullOrEmpty(txtProdutoID.Text))
                {
                    throw new Exception("Produto não informado!");

                }
                if (String.IsNullOrEmpty(txtClienteNome.Text))
                {
                    throw new Exception("Informe o cliente!");

                }
                if (String.IsNullOrEmpty(txtClienteID.Text) || txtClienteID.Text == "0")
                {
                    throw new Exception("Não foi encontrado o ID do cliente!");

                }

                if (String.IsNullOrEmpty(txtCondicaoNome.Text) || String.IsNullOrEmpty(txtCondicaoID.Text) || txtCondicaoID.Text == "0")
                {
                    throw new Exception("Informe a condição!");

                }

                if (String.IsNullOrEmpty(txtPreco.Text))
                {
                    throw new Exception("Informe o preço!");

                }

                if (String.IsNullOrEmpty(txtQuantidade.Text))
                {
                    throw new Exception("Informe a quantidade!");

                }
                if (String.IsNullOrEmpty(txtSubTotal.Text))
                {
                    throw new Exception("Informe um produto e a sua quantidade e preço!");

                }

                string TOTAL = txtTotal.Text.Replace("R$", "");
                string Preco = txtPreco.Text.Replace("R$", "");

                int ProdutoID = int.Parse(txtProdutoID.Text.ToString());
                using DataAccess dt = new DataAccess();
                List<Produtos> produto = dt.connection.Query<Produtos>("Select * From Produtos where ProdutoID = ?", ProdutoID).ToList();
                    if (produto.Count > 0)
                    {
                        decimal SubTotal = calcular(decimal.Parse(txtQuantidade.Text), decimal.Parse(txtPreco.Text.Replace("R$", "")));
                        // Next sequence is the highest one held plus one; on an empty list
                        // DefaultIfEmpty yields 0, so the first item gets 1, and with items 1 and
                        // 3 the next is 4.
                        int Seq = lstPedidoItemMobile.Select(x => x.IDSequencia).DefaultIfEmpty().Max() + 1;

                        PedidoItemMobile itens = new PedidoItemMobile
                        {
                            ID = 0,
                            IDProduto = int.Parse(txtProdutoID.Text.ToString()),
                            ProdutoNome = txtProdutoNome.Text,
                            IDUnidade = produto[0].UnidadeID,
                            UnidadeNome = produto[0].UnidadeNome,
                            Valor = decimal.Parse(Preco),
                            Quantidade = decimal.Parse(txtQuantidade.Text),
                            Total = SubTotal,
                            SubTotal = SubTotal,
                            IDSequencia = Seq,


                        };
                        // The running total is parsed from its own display text; the initial "0"
                        // and any earlier "R$" value both parse once the symbol is stripped.
                        decimal total = decimal.Parse(TOTAL);

                        decimal resultado = SubTotal + total;

                        txtTotal.Text = resultado.ToString("C");
                        lstPedidoItemMobile.Add(itens);
                        ItemPedidoListView.ItemsSource = lstPedidoItemMobile.ToList();
                        // Clears the product entries and locks customer and condition, so every
                        // item of one order shares them until btnExcluir_Cliked resets the order.
                        zerarCampos();



                    }
                    else
                    {
                        await DisplayAlert("Erro", " Produto não localizado!", "ok");
                    }


            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", " " + ex.Message, "ok");
            }
        }

        /// <summary>
        /// Clears price, quantity and product, disables the customer, condition and product
        /// entries, and disables the customer and condition picker buttons. txtSubTotal is not
        /// cleared here.
        /// </summary>
        private void zerarCampos()
        {
            txtPreco.Text = string.Empty;
            txtQuantidade.Text = string.Empty;

            txtCondicaoNome.IsEnabled = false;
            txtCondicaoID.IsEnabled = false;

            txtClienteNome.IsEnabled = false;

            txtProdutoNome.IsEnabled = false;
            txtClienteNome.IsEnabled = false;
            txtClienteID.IsEnabled = false;
            txtProdutoID.Text = string.Empty;
            txtProdutoNome.Text = string.Empty;
            btnAddCliente.IsEnabled = false;
            btnAddCondicao.IsEnabled = false;

        }

        /// <summary>
        /// Runs on each appearance of the page: hides the three ID fields, which are still read as
        /// data, and keeps the name fields read-only so they are set only through the popups.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {

                base.OnAppearing();
                Title = "Aguarde ...";
                HabilitarCombos(false);
                txtProdutoID.IsVisible = false;
                txtClienteID.IsVisible = false;
                txtCondicaoID.IsVisible = false;

                txtClienteNome.IsEnabled = false;
                txtCondicaoNome.IsEnabled = false;

                txtProdutoNome.IsEnabled = false;

                HabilitarCombos(true);
     
                Title = "Pedido";
            }
            catch (Exception ex)
            {

                await DisplayAlert("Erro", "Não foi possivel acessar o servidor : " + ex.Message, "ok");
            }
        }

        private void HabilitarCombos(bool Habilitar)
        {

        }

    }
}
