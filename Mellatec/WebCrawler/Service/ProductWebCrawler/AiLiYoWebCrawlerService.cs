/*
 * Scrapes one product page from the AiLiYo site out of already fetched HTML, filling a TaoBaoItem
 * and a Product side by side. Reading Item runs four steps in a fixed order: product info (name,
 * image, URL, price), fixed shop info, SKU groups from the add-to-cart block, and finally a price
 * conversion that depends on the price set by the first step. Product is only filled as a side
 * effect of those steps, so Item has to be read before Product returns anything beyond a new empty
 * object. Language, currency and country only affect the price conversion.
 */
using Mellatec.Api.Enums;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Framework;
using Mellatec.WebCrawler.Service;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
	public class AiLiYoWebCrawlerService
	{
		private string _html;
		private string _productUrl;
		private Product _product;
		private TaoBaoItem _item;

		private HtmlDocument document = new HtmlDocument();
		#region 定义变量

		//默认采用中文
		private string _language = "CN";
		//默认采用人民币
		private string _currencyCode = "RMB";
		//默认采用中国
		private string _country = "CN";
		#endregion

		/// <summary>
		/// Keeps the default language, currency and country ("CN", "RMB", "CN"); the HTML is parsed
		/// once here and every step reads that parsed document.
		/// </summary>
		public AiLiYoWebCrawlerService(string html, string productUrl)
		{
			this._product = new Product();
			this._item = new TaoBaoItem();
			this._html = html;
			this._productUrl = productUrl;
			document.LoadHtml(html);
		}

		public AiLiYoWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
		{
			this._product = new Product();
			this._item = new TaoBaoItem();
			this._html = html;
			this._productUrl = productUrl;
			//获取语言、货币、国家
			this._language = language;
			this._currencyCode = currencyCode;
			this._country = country;
			document.LoadHtml(html);
		}

		/// <summary>
		/// Returns the shared Product instance, whose fields are set only while the Item getter
		/// runs.
		/// </summary>
		public Product Product
		{
			get
			{
				return _product;
			}
		}

		public TaoBaoItem Item
		{
			get
			{
				// Each read of Item sets these fixed values and then reruns all four steps against
				// the same _item.
				this._item.ProductSource = ProductSourceEnums._35;
				this._item.PurchasingSiteId = 1;

				// GetProductInfo must come before GetItemSkuMapJson, because the conversion reads
				// the raw price string that GetProductInfo stores in _item.Price.
				this.GetProductInfo();
				this.GetShopInfo();
				this.GetItemSku();
				this.GetItemSkuMapJson();
				return this._item;
			}
		}

		private void GetProductInfo()
		{
			//搜索商品名称
			var nodeName = document.DocumentNode.SelectSingleNode("//div[@class=\"proname\"]");
			// The trimmed text of div.proname serves both as the name and, further down, as the
			// product's external ID.
			this._item.ProductName = this._product.ProductName = nodeName.InnerText.Trim();

			//搜索商品图片
			//搜索大图后缀
			this._item.Background = this._product.ImageUrl = "http://ailiyo.com" + document.GetElementbyId("zoom").Attributes["href"].Value;

			//name作为ID
			this._item.ProductId = this._product.OutId = nodeName.InnerText.Trim();
			this._item.ProductUrl = this._product.OutUrl = this._productUrl;
			//重量(固定值) kg 
			this._product.Weight = (decimal)0.5;
			this._product.MallId = 1;
			//搜索商品价格
			var node = document.DocumentNode.SelectSingleNode("//div[@class='price_0']");
			// A price_1 block is read when present; otherwise the price falls back to the
			// struck-through font inside price_0.
			var node1 = document.DocumentNode.SelectSingleNode("//div[@class='price_1']");
			string PriceState = string.Empty;
			if (node1 == null)
			{
				node = node.SelectSingleNode("del/font[@class='price_item_CNY']");
				// Substring(1) drops the first character ahead of the number, so a text of one
				// symbol followed by "128.00" yields "128.00".
				PriceState = node.InnerText.Trim().Substring(1);
			}
			else
			{
				node1 = node1.SelectSingleNode("strong/span/font[@class='price_item_CNY']");
				PriceState = node1.InnerText.Trim().Substring(1);
			}
			//商品价格
			this._item.Price = PriceState;
			// Convert.ToDecimal parses with the current culture and throws when the text left
			// after the first character is not a number.
			this._product.LowestSalePrice = Convert.ToDecimal(PriceState);
			this._product.CategoryId = 0;
			this._item.CategoryId = "0";
		}

		private void GetShopInfo()
		{
			//商铺信息
			this._item.ShopId = "0";
			this._product.ShopId = 0;
			// Shop data is not read from the page: shop ID 0 and the shop name "AILIYO" are fixed
			// for every product.
			this._item.ShopName = _product.ShopName = "AILIYO";
		}

		/// <summary>
		/// 获取产品skus
		/// </summary>
		private void GetProductSku()
		{

		}

		private void GetItemSku()
		{
			//搜索商品变种信息
			var nodes = document.DocumentNode.SelectNodes("//div[@class='addtocart']/div");
			// SelectNodes gives null when nothing matches, so a page without an add-to-cart block
			// ends up with no SKU groups.
			if (nodes != null && nodes.Count() > 0)
			{
				foreach (var node in nodes)
				{
					// Only child divs without a class attribute count, and only those that hold a
					// par_list are turned into a SKU group.
					if (node.Attributes["class"] == null)
					{
						var nodeskuList = node.SelectSingleNode("div[@class='par_list']");
						if (nodeskuList != null)
						{
							var nodeSkuTitle = node.SelectSingleNode("strong").InnerText.Trim();
							// The last character of the strong label is removed, so a label such
							// as "Size:" becomes the group name "Size".
							nodeSkuTitle = nodeSkuTitle.Substring(0, nodeSkuTitle.Length - 1);
							TaoBaoSku taoBaoSku = new TaoBaoSku();
							taoBaoSku.Name = nodeSkuTitle;
							// Each span under par_list becomes one option of the group, named by
							// its trimmed text, in page order.
							foreach (var nodeSkuFont in nodeskuList.SelectNodes("span"))
							{
								Skus taoBaoSkuSelected = new Skus();
								taoBaoSkuSelected.Name = nodeSkuFont.InnerText.Trim();
								taoBaoSku.Skus.Add(taoBaoSkuSelected);
							}
							this._item.TaoBaoSkuList.Add(taoBaoSku);
						}
					}
				}
			}

		}

		/// <summary>
		/// 换算价格
		/// </summary>
		private void GetItemSkuMapJson()
		{
			// Overwrites the scraped price string with the string form of what LinkConst.GetPrice
			// returns for it, given this instance's currency, language, country and the literal
			// "RMB".
			this._item.Price = (LinkConst.GetPrice(this._item.Price, _currencyCode, _language, _country, "RMB")).ToString();
		}
	}
}
