/*
 * Extracts product data from a saved offer page's HTML into two shapes: a Product with images,
 * description, attributes and SKUs, and a TaoBaoItem whose prices are converted for a target
 * locale. Each constructor parses the HTML once into a shared HtmlDocument. The Product and Item
 * getters then run the private Get* steps in a fixed order, each writing into the shared _product
 * and _item objects, and they stop early when no product name is found. SKU data comes from a
 * script object matched by regex in the raw HTML, while names, images and tiered prices come from
 * XPath queries.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
	public class ALBBWebCrawlerService
	{
		private string _html;

		private string _productUrl;

		private int _websiteId;

		/// <summary>
		/// Set only by the rate constructor. When non-null, GetItemSkuMapJson converts prices with
		/// this rate instead of the locale-based conversion.
		/// </summary>
		private decimal? _rate;

		private HtmlDocument document = new HtmlDocument();

		/// <summary>
		/// Captures the body of the script object assigned to iDetailData, and GetSkuMap puts the
		/// braces back before parsing. The lazy match ends at the first '};' after the opening
		/// brace.
		/// </summary>
		private readonly string _reg_sku = "var iDetailData = {([\\s\\S]*?)};";

		private readonly string _reg_detail = "var iDetailConfig = {([\\s\\S]*?)};";
		
		/// <summary>
		/// Fallback price source for GetDefPrice when the price block is missing. Group 1 is the
		/// quoted refPrice value.
		/// </summary>
		private readonly string _reg_price = "'refPrice':'([\\s\\S]*?)'";

		/// <summary>
		/// These defaults apply only with the rate constructor; the other constructor overwrites
		/// all three from its arguments.
		/// </summary>
		private string _language = "CN";

		private string _currencyCode = "RMB";

		private string _country = "CN";

		/// <summary>
		/// _product and _item are filled in place by the Get* methods, so a second read of Product
		/// or Item appends the same images and SKUs again.
		/// </summary>
		private Product _product;

		private TaoBaoItem _item;

		public Product Product
		{
			get
			{
				GetProductInfo();
				// GetProductInfo returns early without naming the product when the main gallery
				// image is missing, so null is returned instead of a partial product.
				if (_product.ProductName == null)
				{
					return null;
				}
				GetProductImages();
				GetProductDetail();
				GetProductPropertys();
				GetShopInfo();
				// Runs after GetProductInfo because the first SKU replaces the tier-based
				// LowestSalePrice set there.
				GetProductSku();
				_product.Currency = "RMB";
				return _product;
			}
		}

		/// <summary>
		/// Returns the freight cost as text for Amount units, or for the page's beginAmount when
		/// Amount is null or empty. It returns "0" when the offer has no freight template. It takes
		/// the offer id from the URL, fetches widget JSON with the cookie, picks the tier price for
		/// the quantity, then asks the freight calculator and returns the first cost.
		/// </summary>
		public string GetProductFreight(string Amount,string cookie)  
		{
			string urlOfferId = "";
			if (_productUrl.Contains("offerId"))
			{
				// The id is everything after 'offerId' plus one character: 7 letters plus '='
				// gives 8. For example, '...?offerId=123' gives '123'. Any later query parameters
				// stay attached.
				var start = _productUrl.IndexOf("offerId") + 8;
				urlOfferId = _productUrl.Substring(start);
			}
			else
			{
				// The id sits between 'offer/' and '.html'. For '.../offer/123.html', start+6 is
				// the first digit and length runs up to '.html', giving '123'.
				int start = _productUrl.IndexOf("offer/");
				int length = _productUrl.IndexOf(".html") - (start + 6);
				urlOfferId = _productUrl.Substring(start + 6, length);
			}
			
			// The response is JSONP: the leading CRLF, the 'Myjosn(' wrapper and the trailing ')'
			// are stripped so the body parses as JSON.
			JObject widgets = JsonConvert.DeserializeObject<JObject>(LinkConst.GetTaoBaoItemHtmlByItemUrl("https://laputa.1688.com/offer/ajax/widgetList.do?callback=Myjosn&data=offerdetail_ditto_title%2Cofferdetail_common_report%2Cofferdetail_ditto_serviceDesc%2Cofferdetail_ditto_preferential%2Cofferdetail_ditto_postage%2Cofferdetail_ditto_offerSatisfaction%2Cofferdetail_w1190_guarantee%2Cofferdetail_w1190_tradeWay%2Cofferdetail_w1190_samplePromotion&offerId=" + urlOfferId, cookie).Replace("\r\nMyjosn(", "").TrimEnd(')'));

			if(widgets["data"]["data"]["offerdetail_ditto_postage"]["freightTemplateId"] == null)
			{
				return "0";
			}

			string freightTemplateId = widgets["data"]["data"]["offerdetail_ditto_postage"]["freightTemplateId"].ToString();
			string beginAmount = widgets["data"]["data"]["offerdetail_ditto_postage"]["beginAmount"].ToString();
			if(Amount != null && Amount != "")
			{
				beginAmount = Amount;
			}
			string unitWeight = widgets["data"]["data"]["offerdetail_ditto_postage"]["unitWeight"].ToString();
			string price = widgets["data"]["data"]["offerdetail_ditto_postage"]["price"].ToString();
			string memberId = widgets["data"]["data"]["offerdetail_common_report"]["memberId"].ToString();
			string offerId = widgets["data"]["data"]["offerdetail_common_report"]["offerId"].ToString();
			string volume = widgets["data"]["data"]["offerdetail_ditto_postage"]["countdown"].ToString();
			// Total weight is unit weight times quantity; for example, 0.2 × 50 gives 10.
			decimal weight = decimal.Parse(unitWeight) * decimal.Parse(beginAmount);
		 
			// Each price cell carries data-range JSON with a tier price and its minimum count
			// 'begin'. Cells are visited in page order, and the last tier whose begin is at most
			// the quantity wins. For example, tiers beginning at 1, 10 and 100 with quantity 50
			// pick the begin-10 price. With no match, the postage widget's price stays.
			var osd = document.DocumentNode.SelectNodes("//*[@id='mod-detail-price']/div[@class='d-content']/table/tr[@class='price']/td");
			
			if (osd != null)
			{
				foreach (HtmlNode item in osd)
				{
					if (item.Attributes["data-range"] != null)
					{
						JObject jo = JsonConvert.DeserializeObject<JObject>(item.Attributes["data-range"].Value);
						string price_tmp = jo["price"].ToString();
						string minOrderCount = jo["begin"].ToString();
						//判断采购数量是否大于阶梯
						 
						if (decimal.Parse(beginAmount) >= decimal.Parse(minOrderCount))
						{
							price = price_tmp;
						}
					}
				}
			}

			// Also JSONP, unwrapped the same way. This call passes an empty cookie and fixed
			// country, province and city codes, so the quote is always for that one destination.
			JObject freight = JsonConvert.DeserializeObject<JObject>(LinkConst.GetTaoBaoItemHtmlByItemUrl("https://laputa.1688.com/offer/ajax/CalculateFreight.do?callback=Yunfei&amount="+ beginAmount  + "&weight=" + weight  + "&price="+price +"&templateId=" + freightTemplateId + "&memberId=" + memberId + "&volume="+ volume +"&offerId=" + offerId + "&flow=general&excludeAreaCode4FreePostage=ALL&countryCode=1001&provinceCode=2614&cityCode=2615", "", null).Replace("Yunfei(", "").TrimEnd(')'));

			return freight["data"]["costs"][0]["cost"].ToString();
		}

		/// <summary>
		/// Reads shop info first so a blacklisted shop returns early. It then reads product info,
		/// the SKU lists and the SKU-map JSON, and finally checks the shop and name blacklists.
		/// </summary>
		public TaoBaoItem Item
		{
			get
			{
				_item.ProductSource = ProductSourceEnums.AliBaba1688Item;
				_item.PurchasingSiteId = 1;
				_item.Currency = "RMB";
				GetShopInfo();
				if (_item.IsBlacklist)
				{
					return _item;
				}
				GetProductInfo();
				if (_item.ProductName == null)
				{
					return _item;
				}
				GetItemSku();
				// Depends on GetProductInfo having set _item.Price, which it converts directly
				// when the page has no SKU map.
				GetItemSkuMapJson();
				bool blacklisted = false;
				// The shop check uses the shop name from GetShopInfo; a null list leaves
				// IsBlacklist as it was.
				var blacklist = LinkConst.GetBlacklist("1688");
				if (blacklist != null)
				{
					blacklisted = blacklist.Contains(_item.ShopName);
					_item.IsBlacklist = blacklisted;
				}
				// The name check runs whatever the shop result, and it can only set
				// IsNameBlacklist to true, never back to false.
				blacklisted = LinkConst.ProductBlacklist(_item.ProductName, _websiteId,_country);
				if (blacklisted)
				{
					_item.IsNameBlacklist = true;
				}
				return _item;
			}
		}

		/// <summary>
		/// Leaves language, currency and country at their defaults and _websiteId at 0; the given
		/// rate drives price conversion.
		/// </summary>
		public ALBBWebCrawlerService(string html, string productUrl, decimal rate)
		{
			_product = new Product();
			_item = new TaoBaoItem();
			_html = html;
			_rate = rate;
			_productUrl = productUrl;
			document.LoadHtml(html);
		}

		/// <summary>
		/// _rate stays null here, so prices are converted by currency, language and country
		/// instead.
		/// </summary>
		public ALBBWebCrawlerService(string html, string productUrl,string language, string currencyCode, string country,int websiteId)
		{
			_product = new Product();
			_item = new TaoBaoItem();
			_html = html;
			_productUrl = productUrl;
			_language = language;
			_currencyCode = currencyCode;
			_country = country;
			_websiteId = websiteId;
			document.LoadHtml(html);
		}

		/// <summary>
		/// Reads the name and main image from the gallery image's alt and src, the offer id from a
		/// meta tag or the description container, and the lowest-quantity tier price. Each value is
		/// written to both _product and _item, along with a fixed weight of 0.5, mall 15 and
		/// category 0.
		/// </summary>
		private void GetProductInfo()
		{
			HtmlNode mainImage = document.DocumentNode.SelectSingleNode("//*[@id=\"mod-detail-bd\"]/div[1]/div/div/div/div/div[1]/div/a/img");
			if (mainImage == null)
			{
				// Only _item's name is cleared; callers test the name for null to spot a page
				// without the gallery.
				_item.ProductName = null;
				return;
			}
			_item.ProductName = (_product.ProductName=mainImage.Attributes["alt"].Value);
			_item.Background = (_product.ImageUrl = mainImage.Attributes["src"].Value);
			_item.Imgs.Add(_item.Background);
			string offerId = string.Empty;
			HtmlNode auctionMeta = document.DocumentNode.SelectSingleNode("//*/meta [@name='b2c_auction']");
			if (auctionMeta != null)
			{
				offerId = auctionMeta.Attributes["content"].Value;
			}
			else
			{
				// Fallback when the meta tag is absent; a missing description container throws
				// here.
				offerId = document.GetElementbyId("desc-lazyload-container").Attributes["data-offerId"].Value;
			}
			_item.ProductId = (_product.OutId = offerId);
			_item.ProductUrl = (_product.OutUrl = _productUrl);
			_product.Weight = 0.5m;
			_product.MallId = 15L;
			_item.MallId = 15L;
			// GetDefPrice never returns an empty list, so First always finds a tier. Ordering by
			// minimum quantity makes the smallest-quantity tier the starting price.
			var price= GetDefPrice().OrderBy(p => p.MixNum).First().Price;
			_product.LowestSalePrice = price;
			_item.RmbPrice = (_item.Price = price.ToString());
			_product.CategoryId = 0L;
			_item.CategoryId = "0";
		}

		/// <summary>
		/// Returns price tiers as minimum-quantity/price pairs and never an empty list. Without the
		/// price block, it uses the last non-empty refPrice in the script text at quantity 0, or 0
		/// if none is found. With the block, each parsable data-range cell becomes a tier. If no
		/// cell parses, it falls back to the first ladder cell's discounted price, then its
		/// original price, then 0.
		/// </summary>
		public List<StepPrice> GetDefPrice()
		{
			List<StepPrice> prices = new List<StepPrice>();
			var iDetailData = document.GetElementbyId("mod-detail-price");
			if (iDetailData == null)
			{
				StepPrice stepPrice = new StepPrice();
				decimal value = 0m;
				// Every match is visited, but only the last non-empty value is kept.
				foreach (Match match in LinkConst.ObtainTheMatchingString(_reg_price, _html))
				{
					string refPrice = match.Groups[1].Value.Trim();
					if (!string.IsNullOrEmpty(refPrice))
					{
						value = Convert.ToDecimal(refPrice);
					}
				}
				stepPrice.Price = value;
				stepPrice.MixNum = 0;
				prices.Add(stepPrice);

				return prices;
			}
			var osd = document.DocumentNode.SelectNodes("//*[@id='mod-detail-price']/div[@class='d-content']/table/tr[@class='price']/td");
			foreach (HtmlNode item in osd ?? Enumerable.Empty<HtmlNode>())
			{
				// A cell with malformed JSON or non-numeric values is skipped without dropping the
				// tiers already read.
				try
				{
					StepPrice stepPrice = new StepPrice();
					if (item.Attributes["data-range"] != null)
					{
						JObject jo = JsonConvert.DeserializeObject<JObject>(item.Attributes["data-range"].Value);
						string price = jo["price"].ToString();
						string minOrderCount = jo["begin"].ToString();
						stepPrice.Price = Convert.ToDecimal(price);
						stepPrice.MixNum = Convert.ToInt32(minOrderCount);
						prices.Add(stepPrice);
					}
				}
				catch (Exception)
				{
				}
			}
			if (prices.Count == 0)
			{
				StepPrice stepPrice = new StepPrice();
				var priceNode = document.DocumentNode.SelectSingleNode("//*[@id='mod-detail-price']/div[@class='d-content']/table/tr[@class='price']/td[@class='ladder-1-1']/div[@class='price-discount-sku']/span[@class='value']");//折扣价
				// The discounted price is preferred; the original price is read only when no
				// discount span exists.
				if (priceNode == null)
				{
					priceNode = document.DocumentNode.SelectSingleNode("//*[@id='mod-detail-price']/div[@class='d-content']/table/tr[@class='price']/td[@class='ladder-1-1']/div[@class='price-original-sku']/span[@class='value']"); //原价
				}
				stepPrice.Price = priceNode == null ? 0m : decimal.Parse(priceNode.InnerHtml.ToString());
				stepPrice.MixNum = 0;
				prices.Add(stepPrice);
			}
			return prices;
		}

		/// <summary>
		/// Shop id is always 0. The name is the first ';'-separated part of the og:product:nick
		/// content with its first five characters dropped; for example, 'abcdeShop;x' gives 'Shop'.
		/// The name stays empty when the tag is absent.
		/// </summary>
		private void GetShopInfo()
		{
			string shopName = "";
			_item.ShopId = "0";
			_product.ShopId = 0L;
			HtmlNode nickMeta = document.DocumentNode.SelectSingleNode("/html/head/meta[@property='og:product:nick']");
			if (nickMeta != null)
			{
				shopName = nickMeta.Attributes["content"].Value.Split(';')[0].Substring(5);
			}
			_item.ShopName = (_product.ShopName = shopName);
		}

		/// <summary>
		/// First flattens skuProps into one ProductSkuItem per property value. Then it builds a
		/// ProductSku for each skuMap entry, linking the items named in the entry's key and
		/// tracking the lowest price.
		/// </summary>
		private void GetProductSku()
		{
			List<ProductSkuItem> skuItems = new List<ProductSkuItem>();
			JObject skuMap = GetSkuMap();

			if (skuMap != null && skuMap.Count > 0)
			{
				JToken skuProps = skuMap["sku"]["skuProps"];
				//Skus属性
				for (int i = 0; i < Enumerable.Count(skuProps); i++)
				{
					JToken skuValues = skuMap["sku"]["skuProps"][i]["value"];
					for (int j = 0; j < Enumerable.Count(skuValues); j++)
					{
						ProductSkuItem skuItem = new ProductSkuItem();
						skuItem.AttributeName = skuMap["sku"]["skuProps"][i]["prop"].ToString();
						skuItem.ValueName = skuMap["sku"]["skuProps"][i]["value"][j]["name"].ToString();
						JToken imageUrl = skuMap["sku"]["skuProps"][i]["value"][j]["imageUrl"];
						if (imageUrl != null)
						{
							skuItem.ImageUrl = imageUrl.ToString();
						}
						skuItems.Add(skuItem);
					}
				}
			}
			if (skuMap != null && skuMap.Count > 0)
			{
				// HasSKU is set only when the script object parsed and is non-empty; otherwise no
				// SKUs are added.
				_product.HasSKU = true;
				List<JToken> skuMapItems = skuMap["sku"]["skuMap"].ToList();
				// This fallback price applies to entries without their own price. It is the
				// top-level price or, when that is empty, the second element of the first
				// priceRange pair.
				string price = skuMap["sku"]["price"].ToString();
				if (string.IsNullOrEmpty(price))
				{
					price = skuMap["sku"]["priceRange"][0][1].ToString();
				}
				//skuMap属性
				foreach (JToken item in skuMapItems)
				{
					string skuPrice = price;
					// Recovers the entry key from the property's text: everything before the first
					// ':', minus the surrounding quotes.
					string skuKey = item.ToString().Split(':')[0];
					skuKey = skuKey.Substring(1, skuKey.Length - 2);
					// Value names in the key are joined by an encoded '>', swapped for ☆ so it can
					// be split; for example, 'Red&gt;XL' gives Red and XL.
					string[] valueNames = skuKey.Replace("&gt;", "☆").Split('☆');
					string outSkuId = skuMap["sku"]["skuMap"][skuKey]["specId"].ToString();
					// The entry's own price wins, then its discountPrice, then the shared
					// fallback.
					var tmpPrice = skuMap["sku"]["skuMap"][skuKey]["price"];
					
					if(tmpPrice== null)
					{
						tmpPrice = skuMap["sku"]["skuMap"][skuKey]["discountPrice"];
					}			
					if(tmpPrice!=null)
					{
						skuPrice = tmpPrice.ToString();
					}

					ProductSku productSku = new ProductSku();
					productSku.OutSkuId = outSkuId;
					productSku.SalePrice = Convert.ToDecimal(skuPrice.Trim());
					productSku.Stock = Convert.ToInt32(skuMap["sku"]["skuMap"][skuKey]["canBookCount"].ToString());
					foreach (string valueName in valueNames)
					{
						if (!string.IsNullOrEmpty(valueName))
						{
							// Items are matched by value name alone, across all properties, and
							// SingleOrDefault throws when two properties share a value name.
							ProductSkuItem productSkuItem = skuItems.SingleOrDefault(d => d.ValueName == valueName);
							if (productSkuItem != null)
							{
								productSku.SkuItems.Add(productSkuItem);
								// SKU builds up as attribute:value pairs, for example
								// 'Color:Red;Size:XL;'.
								productSku.SKU = productSku.SKU + productSkuItem.AttributeName + ":" + productSkuItem.ValueName + ";";
							}
						}
					}
					_product.Skus.Add(productSku);
					// The first SKU replaces the tier-based price from GetProductInfo; later SKUs
					// lower it only if they are cheaper.
					if (_product.Skus.Count == 1 || productSku.SalePrice < _product.LowestSalePrice) _product.LowestSalePrice = productSku.SalePrice;
				}
			}
		}

		/// <summary>
		/// Copies each skuProps property into a TaoBaoSku with one Skus entry per value, keeping
		/// the name and image. Prices are handled in GetItemSkuMapJson.
		/// </summary>
		private void GetItemSku()
		{
			JObject skuMap = GetSkuMap();
			if (skuMap != null && skuMap.Count > 0 && skuMap["sku"] != null)
			{
				JArray skuProps = skuMap["sku"]["skuProps"] as JArray;
				for (int i = 0; i < Enumerable.Count(skuProps); i++)
				{
					TaoBaoSku taoBaoSku = new TaoBaoSku();
					taoBaoSku.Name = skuProps[i]["prop"].ToString();
					JArray skuValues = skuProps[i]["value"] as JArray;
					for (int j = 0; j < Enumerable.Count(skuValues); j++)
					{
						// Empty value objects are skipped.
						if (Enumerable.Count(skuValues[j]) != 0)
						{
							Skus skus = new Skus();
							if(skuValues[j]["name"] != null)
							{
								skus.Name = skuValues[j]["name"].ToString();
							}
							skus.Value = "";
							JToken imageUrl = skuValues[j]["imageUrl"];
							if (imageUrl != null)
							{
								skus.BackgroundUrl = imageUrl.ToString();
							}
							taoBaoSku.Skus.Add(skus);
						}
					}
					_item.TaoBaoSkuList.Add(taoBaoSku);
				}
			}
		}



		/// <summary>
		/// Builds _item.SkuMap as JSON text of the form {"skuMap":{key:{id,d,c}}}, where d is the
		/// converted price and c the source price, and fills SkuMaps alongside it. Without SKU
		/// data, it only converts the single price set by GetProductInfo.
		/// </summary>
		private void GetItemSkuMapJson()
		{
			JObject skuMap = GetSkuMap();
			if (skuMap != null && skuMap.Count > 0 && skuMap["sku"] != null)
			{
				string price = skuMap["sku"]["price"].ToString();
				if (string.IsNullOrEmpty(price))
				{
					price = skuMap["sku"]["priceRange"][0][1].ToString();
				}
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("{\"skuMap\":{");
				foreach (JToken item in skuMap["sku"]["skuMap"])
				{
					string skuPrice = price;
					string skuKey = item.ToString();
					// The key is the text between the opening quote and the first '":', so a ':'
					// inside the key is kept, unlike in GetProductSku.
					skuKey = skuKey.Substring(1, skuKey.IndexOf("\":") - 1);
					string outSkuId = skuMap["sku"]["skuMap"][skuKey]["specId"].ToString();
					var tmpPrice = skuMap["sku"]["skuMap"][skuKey]["price"];
					if(tmpPrice == null)
					{
						tmpPrice = skuMap["sku"]["skuMap"][skuKey]["discountPrice"];
					}
					if(tmpPrice != null)
					{
						skuPrice = tmpPrice.ToString();
					}
					else if(skuPrice.IndexOf("-") != -1)
					{
						skuPrice = skuPrice.Split('-')[1];
					}
					// RmbPrice and Price are overwritten on each pass and end up holding the last
					// entry's values.
					_item.RmbPrice = skuPrice;
					if(_rate != null)
					{
						skuPrice = LinkConst.GetPrice(skuPrice, (decimal)_rate, _country, _currencyCode);
					}
					else
					{
						skuPrice = LinkConst.GetPrice(skuPrice, _currencyCode, _language, _country, "RMB");
					}
					
					var sku = new { id= outSkuId, d= skuPrice, c= _item.RmbPrice };
					stringBuilder.AppendFormat("\"{0}\":",skuKey);
					stringBuilder.Append(JsonConvert.SerializeObject(sku) + ",");
					_item.Price = skuPrice;
					_item.SkuMaps.Add(new TaoBaoSkuMap
					{
						OutSkuId = outSkuId,
						SkuValue = skuKey,
						Price = skuPrice
					});
				}
				// Drops the comma left after the last entry before closing both objects.
				stringBuilder = stringBuilder.Remove(stringBuilder.Length - 1, 1);
				stringBuilder.Append("}}");
				_item.SkuMap = stringBuilder.ToString();
			}
			else
			{
				if(_rate != null)
				{
					_item.Price = LinkConst.GetPrice(_item.Price, (decimal)_rate, _country, _currencyCode);
				}
				else
				{
					_item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "RMB");
				}
			}
		}

		/// <summary>
		/// Takes the first iDetailData match, restores the braces, strips CR, LF and tab, and
		/// parses the result. It returns null if nothing matched or parsing fails. Each SKU step
		/// calls it afresh, so the HTML is rescanned each time.
		/// </summary>
		public JObject GetSkuMap()
		{
			MatchCollection matchCollection = LinkConst.ObtainTheMatchingString(_reg_sku, _html);
			if (matchCollection != null && matchCollection.Count > 0)
			{
				string value = matchCollection[0].Groups[1].Value.Trim();
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						value = "{" + value + "}";
						value = value.Replace("\r", "").Replace("\n", "").Replace("\t", "");
						return (JObject)JsonConvert.DeserializeObject(value);
					}
					catch (Exception)
					{
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Works like GetSkuMap for iDetailConfig, but removes every space, turns double quotes
		/// into single ones, and lets parse errors propagate. It returns null when nothing matches.
		/// </summary>
		public JObject GetProductDetailJson()
		{
			MatchCollection matchCollection = LinkConst.ObtainTheMatchingString(_reg_detail, _html);
			if (matchCollection != null && matchCollection.Count > 0)
			{
				string value = matchCollection[0].Groups[1].Value.Trim();
				if (!string.IsNullOrEmpty(value))
				{
					value = "{" + value + "}";
					value = value.Replace(" ", "").Replace("\r\n", "").Replace("\"", "'");
					return (JObject)JsonConvert.DeserializeObject(value);
				}
			}
			return null;
		}

		private JObject GetPreferentialPrice()
		{
			return null;
		}

		/// <summary>
		/// Replaces ItemImgs with the preview URL from each gallery entry's data-imgs JSON; no
		/// entries give an empty list.
		/// </summary>
		private void GetProductImages()
		{
			_product.ItemImgs = new List<ItemImg>();
			foreach (HtmlNode item in document.DocumentNode.SelectNodes("//*/div[@class='tab-content-container']/ul/li") ?? Enumerable.Empty<HtmlNode>())
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(item.Attributes["data-imgs"].Value);
				_product.ItemImgs.Add(new ItemImg
				{
					Url = jObject["preview"].ToString()
				});
			}
		}

		/// <summary>
		/// Fetches the description script from data-tfs-url, removes its "var desc='" prefix and
		/// drops its last three characters. A non-OK response yields an empty description, and
		/// Math.Max keeps a short body from making Substring throw.
		/// </summary>
		private void GetProductDetail()
		{
			HtmlNode descContainer = document.GetElementbyId("desc-lazyload-container");
			if (descContainer != null)
			{
				string value = descContainer.Attributes["data-tfs-url"].Value;
				HttpHelper httpHelper = new HttpHelper();
				HttpItem httpItem = new HttpItem
				{
					URL = value,
					ResultType = ResultType.String
				};
				var result = httpHelper.GetHtml(httpItem);
				string html = result.StatusCode == System.Net.HttpStatusCode.OK ? result.Html : "";
				html = html.Replace("var desc='", "");
				html = html.Substring(0, Math.Max(0, html.Length - 3));
				_product.Description = html;
			}
		}

		/// <summary>
		/// Walks the attribute table rows: a non-empty cell of class de-feature is a name, and the
		/// following cell is its value.
		/// </summary>
		private void GetProductPropertys()
		{
			HtmlNode attributesNode = document.GetElementbyId("mod-detail-attributes");
			if (attributesNode == null)
			{
				return;
			}
			HtmlNodeCollection rows = attributesNode.SelectNodes("div[1]/table//tr");
			foreach (HtmlNode item in rows ?? Enumerable.Empty<HtmlNode>())
			{
				HtmlNodeCollection cells = item.SelectNodes("td");
				for (int i = 0; i < cells.Count; i++)
				{
					// The double negation means the class equals de-feature. The check i + 1 <
					// cells.Count makes sure a value cell follows, and i++ then skips past that
					// value.
					if (!(cells[i].InnerHtml.Trim() == "") && !(cells[i].GetAttributeValue("class", "") != "de-feature") && i + 1 < cells.Count)
					{
						Api.Domain.Attributes key = new Api.Domain.Attributes();
						key.AttributeName = cells[i].InnerText;
						i++;
						AttributesValue value = new AttributesValue();
						value.AliasName = (value.ValueStr = cells[i].InnerText);
						_product.Propertys.Add(key, value);
					}
				}
			}
		}


		public bool IsItemPage()
		{
			// A page counts as an item page only if it has an og:image meta tag.
			if (document.DocumentNode.SelectSingleNode("/html/head/meta[@property='og:image']") == null)
			{
				return false;
			}
			return true;
		}

		public int GetMixQty()
		{
			// Reads beginAmount from the raw HTML between the given markers and converts it to an
			// int.
			return MellatecConvert.ToInt(SubStringHelper.GetSubMidStr(_html, "beginAmount':'", "',"));
		}

		public void GetProductRecommend()
		{
			var osd = document.DocumentNode.SelectNodes("//*[@id='sm-maindata']/div[@class='sm-offer sm-offer-fc']/ul[@class='fd-clr sm-offer-list']/ul[@class='sm-offer-item sw-dpl-offer-item ']");
			document.DocumentNode.SelectNodes("");
			JObject jo = JsonConvert.DeserializeObject<JObject>(_html);
			var Boxes = jo["sw-layout-box"];
		}

	}

}
