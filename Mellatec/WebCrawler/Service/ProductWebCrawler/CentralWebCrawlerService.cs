/*
 * Maps a product page into a TaoBaoItem with fixed source, site and THB currency, reading name,
 * image, product id and price by XPath. A fixed shop name is added only when a name was found.
 * Prices are converted from THB using the locale given to the second constructor, or the CN/RMB
 * defaults with the first.
 */
using HtmlAgilityPack;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
	public class CentralWebCrawlerService
	{
		private string _html;

		private string _productUrl;

		private Product _product;

		private TaoBaoItem _item;

		private HtmlDocument document = new HtmlDocument();

		private string _language = "CN";

		private string _currencyCode = "RMB";

		private string _country = "CN";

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
				_item.ProductSource = ProductSourceEnums.B2CCentral;
				_item.PurchasingSiteId = 2;
				_item.Currency = "THB";
				GetProductInfo();
				if (_item.ProductName == null)
				{
					return _item;
				}
				GetShopInfo();
				return _item;
			}
		}

		public CentralWebCrawlerService(string html, string productUrl)
		{
			_item = new TaoBaoItem();
			_html = html;
			_productUrl = productUrl;
			document.LoadHtml(html);
		}

		public CentralWebCrawlerService(string html, string productUrl,string language, string currencyCode, string country)
		{
			_item = new TaoBaoItem();
			_html = html;
			_productUrl = productUrl;
			_language = language;
			_currencyCode = currencyCode;
			_country = country;
			document.LoadHtml(html);
		}
		
		private void GetProductInfo()
		{
			HtmlNode title = document.DocumentNode.SelectSingleNode("//*[@id='PDetail']/li[1]/table/tbody/tr[1]/td/span");
			HtmlNode image = document.DocumentNode.SelectSingleNode("//*[@id='productImage']");
			// Either node missing marks a non-product page with a null name, which makes Item skip
			// the shop info.
			if (title == null || image == null)
			{
				_item.ProductName = null;
				return;
			}
			_item.ProductName = title.InnerHtml.Replace("&nbsp", "").Replace(";", "").Trim();
			_item.Background = image.Attributes["src"].Value;
			_item.ProductUrl = _productUrl;
			// The product id is the second row's text with its label removed.
			_item.ProductId = document.DocumentNode.SelectSingleNode("//*[@id='PDetail']/li[1]/table/tbody/tr[2]").InnerText.Replace("รหัสสินค้า", "").Trim();
			_item.MallId = 31L;
			HtmlNode price = document.DocumentNode.SelectSingleNode("//*[@id='PDetail']/li[2]/div[1]/div[1]/div[2]/span[2]");
			// When the second list item holds no price span, the third is used. Both branches
			// strip the baht-sign span, keep the raw text in RmbPrice and convert Price from THB.
			if (price == null)
			{
				HtmlNode fallbackPrice = document.DocumentNode.SelectSingleNode("//*[@id='PDetail']/li[3]/div[1]/div[1]/div[2]/span[2]");
				_item.Price = fallbackPrice.InnerHtml.Replace("<span class=\"baht\">&#3647;</span>", "").Trim();
				_item.RmbPrice = _item.Price;
				_item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
				_item.CategoryId = "0";
			}
			else
			{
				_item.Price = price.InnerHtml.Replace("<span class=\"baht\">&#3647;</span>", "").Trim();
				_item.RmbPrice = _item.Price;
				_item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
				_item.CategoryId = "0";
			}
		}

		private void GetShopInfo()
		{
			_item.ShopId = "0";
			_item.ShopName = "Central";
		}
		
	}



}
