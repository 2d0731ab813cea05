/*
 * Maps a product page into a TaoBaoItem with a fixed shop, mall and THB currency, reading title,
 * image and price by XPath and converting the baht price for the caller's locale. The Item getter
 * sets the fixed fields, then the shop info, then the product info.
 */
using HtmlAgilityPack;
using System;
using Mellatec.Api.Domain;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
	public class BigcWebCrawlerService
	{
		private string _html;

		private string _productUrl;

		private int _websiteId;

		private HtmlDocument document = new HtmlDocument();

		private TaoBaoItem _item;

		private string _language = "CN";

		private string _currencyCode = "RMB";

		private string _country = "CN";

		public BigcWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
		{ 
			_item = new TaoBaoItem();
			_html = html;
			_productUrl = productUrl;
			_language = language;
			_currencyCode = currencyCode;
			_country = country;
			_websiteId = websiteId;
			document.LoadHtml(html);
		}

		public TaoBaoItem Item
		{
			get
			{
				_item.ProductSource = Api.Enums.ProductSourceEnums.B2CBigc;
				_item.PurchasingSiteId = 2;
				_item.Currency = "THB";
				_item.MallId = 23L;
				GetShopInfo();
				GetProductInfo();
				return _item;
			}
		}

		private void GetProductInfo()
		{
			HtmlNode title = document.DocumentNode.SelectSingleNode("//*/h1[@class='h1']");
			_item.ProductName = title.InnerText;

			// A blacklisted name returns before the image, URL and price are read, leaving them
			// unset.
			if(LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
			{
				_item.IsNameBlacklist = true;
				return;
			}
			HtmlNode image = document.DocumentNode.SelectSingleNode("//*[@id='amasty_zoom']");
			_item.Background = image.Attributes["src"].Value;
			_item.CategoryId = "0";
			_item.ProductUrl = _productUrl;
			var price= GetDefPrice();
			// RmbPrice keeps the unconverted baht value, while Price is then converted from THB.
			_item.RmbPrice = (_item.Price = price.ToString());
			_item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
		}

		/// <summary>
		/// A special price, when present, replaces the regular one, with the ฿ sign and newlines
		/// removed. A missing regular price span or non-numeric text throws.
		/// </summary>
		public decimal GetDefPrice()
		{
			string price = document.DocumentNode.SelectSingleNode("//*/span[@class='price']").InnerText.Replace("฿", "").Replace("\n", "");
			HtmlNode specialPrice = document.DocumentNode.SelectSingleNode("//*/p[@class='special-price']/span[2]");
			if (specialPrice != null)
			{
				price = specialPrice.InnerText.Replace("฿", "").Replace("\n", "");
			}
			return Convert.ToDecimal(price);
		}

		private void GetShopInfo()
		{
			_item.ShopId = "0";
			_item.ShopName = "Bigc";
		}
	}
}
