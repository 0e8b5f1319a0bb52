using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrileDex.SqLite;
using Plugin.Connectivity;
using SQLite;
using BrileDex.Classes;
using Acr.UserDialogs;
using Newtonsoft.Json;
using BrileDex.Services;
using BrileDex.API;


#if __ANDROID__
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Util;
using Microcharts;
using SkiaSharp;
#elif WINDOWS_PHONE
using Microsoft.Phone;
using System.IO.IsolatedStorage;
#elif NETFX_CORE
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.UI.Popups;
using Windows.ApplicationModel.Activation;
#elif __IOS__
using Foundation;
using UIKit;
using MessageUI;
using ObjCRuntime;
using System.Drawing;
using CoreGraphics;
using Microcharts;
using SkiaSharp;
#endif

namespace BrileDex.Page
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaginaPrincipalPage : ContentPage
	{

		DataAccess dataAccess;
	
		List<Clientes> lslClientes;

		List<Condicoes> lstCondicaoPagamento;

		List<Produtos> lstProduto;
		List<PedidoMobile> lstPedido;

		List<PedidoItemMobile> lstPedidoIten;

		List<Documentos> lstDocumento;

		List<Movimentos> lstMovimento;

		List<Documentos> lstInadiplencia;

		private static IUserDialogs iUserDialogs { get; } = DependencyService.Get<IUserDialogs>();

		public PaginaPrincipalPage()
		{
			InitializeComponent();

			lblMensagem.Text = Services.global.Vendedor.ToString();

			lblDesc.Text = DateTime.Now.ToLongDateString();
			this.Title = "Resumo";
			this.BackgroundColor = Color.White;

			dataAccess = new DataAccess();

			var tapGestureRecognizerInadiplencia = new TapGestureRecognizer();
			tapGestureRecognizerInadiplencia.Tapped += (s, e) =>
			{
				AbriPesquisa(DateTime.Now, DateTime.Now, 2);

			};
			lblInadiplencia.GestureRecognizers.Add(tapGestureRecognizerInadiplencia);

			var tapGestureRecognizerPedido = new TapGestureRecognizer();
			tapGestureRecognizerPedido.Tapped += (s, e) =>
			{
				AbrirPedido();

			};
			lblTotalPedidos.GestureRecognizers.Add(tapGestureRecognizerPedido);

		}
		public async void AbriPesquisa(DateTime dtInicial, DateTime DtFinal, int Ent_Sai)
		{
			lstInadiplencia = dataAccess.connection.Query<Documentos>("Select * From Documentos Where PessoaID in (Select IDCliente From Clientes Where IDVendedor = ?)", global.VendedorID)
				.Where(x => x.Vencimento.Date < DateTime.Now.Date && x.ValorEmAberto > 0).ToList();
			await PopupNavigation.PushAsync(new PesquisaFinanceiroPopupPage(dtInicial, DtFinal, Ent_Sai, lstInadiplencia, null, "Documento"), true);
		}

		public async void AbrirPedido()
		{
			await App.Navigator.PushAsync(new PedidoMainPage(global.VendedorID));
		}
	
		public List<List<T>> Split<T>(List<T> source)
		{
			return source
				.Select((x, i) => new { Index = i, Value = x })
				.GroupBy(x => x.Index / 10)
				.Select(x => x.Select(v => v.Value).ToList())
				.ToList();
		}
		public async void btnSincronizarRec_Cliked(object sender, System.EventArgs e)
		{
			try
			{
				using (Sincronismo sincronizar = new Sincronismo())
				{
		
					await sincronizar.ReceberDados();
				}

				CarregarDados();
			}
			catch (Exception ex)
			{
				await DisplayAlert("Erro", " "+ ex.Message, "ok");
			}

		}

		private  async void btnSincronizarEnv_Cliked(object sender, System.EventArgs e)
		{
			try
			{
	
				 
				PromptResult result = await UserDialogs.Instance.PromptAsync("", "ATENCÃO : Digite 'SIM' para confirmar o envio dos dados. APÓS CONFIRMAR 'SIM' TODAS OS DADOS GRAVADOS  SERÃO APAGADOS.", "CONCORDO", "Cancelar", "Digite 'SIM' para confirmar o recebimento.", inputType: InputType.Name, cancellationToken: default(System.Threading.CancellationToken));
				

				if (result.Ok && !string.IsNullOrWhiteSpace(result.Text))
				{
					if (result.Text == "SIM")
					{
						if (!CrossConnectivity.Current.IsConnected)
						{
							throw new Exception("Não foi possível detectar acesso a internet. Verifique se o disposítivo esta conectado e tente novamente.");
						}
					
						var r= await UserDialogs.Instance.ConfirmAsync("Confirma o envio dos dados? O processo irá limpar as informações já inseridas", "", "Sim", "Não");
						if (r == true)
						{
							using (var dlg = UserDialogs.Instance.Progress("Realizando envio dos dados. Aguarde!", null, null, true, null))
							{
								List<PedidoMobile> lstPedidoER = new List<PedidoMobile>();
								List<PedidoItemMobile> lstPedidoItemER = new List<PedidoItemMobile>();
								dlg.PercentComplete += 10;
								List<PedidoMobile> lstPedido = dataAccess.connection.Query<PedidoMobile>("Select * From PedidoMobile where Confirmado = 0").ToList();
								
								List<PedidoItemMobile> lstPedidoItem = dataAccess.connection.Query<PedidoItemMobile>("Select * From PedidoItemMobile Where Confirmado = 0").ToList();

								if (lstPedido.Count == 0)
								{
									UserDialogs.Instance.Alert("Não Existe dados Para Enviar!");
									return;
								}
								if (lstPedidoItem.Count == 0)
								{
									UserDialogs.Instance.Alert("Ocorreu um problema ! Não existe itens para enviar.");
									return;
								}

								dlg.PercentComplete += 20;


								foreach (PedidoMobile item in lstPedido)
								{
									PedidoMobile pedido = new PedidoMobile
									{
										ID = item.ID,
										Data = item.Data,
										IDvendedor = item.IDvendedor,
										VendedorNome = item.VendedorNome,
										IDCliente = item.IDCliente,
										ClienteNome = item.ClienteNome,
										IDCondicao = item.IDCondicao,
										TotalProduto = item.TotalProduto,
										PercDesconto = item.PercDesconto,
										ValorDesconto = item.ValorDesconto,
										ValorAcrescimo = item.ValorAcrescimo,
										TotalPedido = item.TotalPedido,
										Observacao = item.Observacao,
										IDPedido = item.IDPedido,
										Confirmado = item.Confirmado,
										Importado = item.Importado,
										CondicaoNome = item.CondicaoNome
									};
									lstPedidoER.Add(pedido);
								}



								var lstPedidoParcelado = this.Split(lstPedidoER);

								await ApiService.ForEachAsync(lstPedidoParcelado, async i =>
								{

									await ApiService.SalvarPedido(JsonConvert.SerializeObject(i));
								dlg.PercentComplete += 5;

								

							});
								foreach (PedidoItemMobile item in lstPedidoItem)
								{

									PedidoItemMobile pedidoItem = new PedidoItemMobile
									{
										ID = item.ID,
										IDPedido = item.IDPedido,
										IDSequencia = item.IDSequencia,
										IDProduto = item.IDProduto,
										ProdutoNome = item.ProdutoNome,
										Quantidade = item.Quantidade,
										IDUnidade = item.IDUnidade,
										UnidadeNome = item.UnidadeNome,
										Valor = item.Valor,
										SubTotal = item.SubTotal,
										PercDesconto = item.PercDesconto,
										ValorDesconto = item.ValorDesconto,
										Total = item.Total,
										Bfaturado = item.Bfaturado,
										IDPedidoItem = item.IDPedidoItem,
										Confirmado = item.Confirmado,
										Importado = item.Importado,
										IDvendedor = item.IDvendedor,
										Data = DateTime.Now
									};
									lstPedidoItemER.Add(pedidoItem);
								}


								var lstPedidoItemParcelado = this.Split(lstPedidoItemER);

								await ApiService.ForEachAsync(lstPedidoItemParcelado, async i =>
								{

									await ApiService.SalvarPedidoItem(JsonConvert.SerializeObject(i));
									dlg.PercentComplete += 5;
								});

								for (int i=0; i < lstPedidoER.Count;i++)
								{
									dataAccess.AtualizarStatusPedido(lstPedidoER[i].ID);
								}
								for(int i = 0; i < lstPedidoItemER.Count; i++)
								{
									dataAccess.AtualizarStatusPedidoItem(lstPedidoItemER[i].ID);
								}

								await DisplayAlert("Sucesso", "Pedidos Enviados com Sucesso!!", "ok");

								lblTotalPedidos.Text = "R$ 0,00";
								lblQuantidadePedidos.Text = "0";
								

							}
			
						}
						
					}
				}
				else
				{
					//Cancelado pelo usuário
					 
					UserDialogs.Instance.Alert("Não foi possivel enviar os doados pois você esta sem conexão com a internet");
				}



			}
			catch (Exception ex)
			{
				await DisplayAlert("Erro", " "+ ex.Message, "ok");
			}


		}

		protected override void OnAppearing()
		{
			CarregarDados();
		}

		void CarregarDados()
		{
			try
			{
				decimal TotalPedidos = 0.00M;

				List<Clientes> lstClientes = dataAccess.connection.Query<Clientes>(" Select * From Clientes ").ToList();
				List<PedidoMobile> lstPedido = dataAccess.connection.Query<PedidoMobile>(" Select * From PedidoMobile Where IDVendedor = ? and Confirmado = 0", global.VendedorID).ToList();

				if (lstPedido.Count>0)
				{
					/// CÁLCULOS
						TotalPedidos = lstPedido.Sum(x => x.TotalPedido);
						lblTotalPedidos.Text = TotalPedidos.ToString("C");
						lblQuantidadePedidos.Text = lstPedido.Count().ToString();
               
				}

				else
				{
					lblTotalPedidos.Text = TotalPedidos.ToString("C");
					lblQuantidadePedidos.Text = lstPedido.Count().ToString();
				}

				lblTotalClientes.Text = lstClientes.Count.ToString();

				string query = " Select * From Clientes " +
				                     " Where " +
				                     " IDVendedor = ?";



				List<Clientes> lstClientesVendedor = dataAccess.connection.Query<Clientes>(query, global.VendedorID).ToList();

				decimal TotalInadiplencia = lstClientesVendedor.Sum(x => x.ValorEmAberto);
				lblInadiplencia.Text = TotalInadiplencia.ToString("C");

			}
			catch (Exception ex)
			{
				UserDialogs.Instance.Alert(ex.Message + (ex.InnerException != null ? ex.InnerException.Message : "N"));
			}
		}
	}
}
