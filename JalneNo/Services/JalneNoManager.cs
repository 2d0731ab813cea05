/*
 * Calls a remote REST API for tokens, purchase orders and product lookup. Each method builds an
 * IopRequest with an API path and string parameters, serializing nested objects to JSON text, and
 * executes it through the client. On an error response it throws an AggregateException carrying
 * the server message; otherwise it deserializes the payload and usually returns its inner data.
 * The client comes from the settings singleton. The two token methods send no access token, while
 * order and product calls send the one given to the constructor, so a token from
 * GenerateAccessToken or RefreshAccessToken must be obtained first.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Mellatec.Api.JalneNoDtos;
using Iop.Api;
using Newtonsoft.Json;

namespace JalneNo.Services
{
    public class JalneNoManager
    {
        /// <summary>
        /// Each manager gets a fresh client from the settings singleton, and every request goes
        /// through it.
        /// </summary>
        private IIopClient _iopClient;
        /// <summary>
        /// Sent with every order and product call; it stays null when the parameterless constructor
        /// is used, so such an instance sends a null token on those calls.
        /// </summary>
        private string _accessToken;

        public JalneNoManager()
        {
            _iopClient = JalneNoSetting.Instance.GetIopClient();
        }

        public JalneNoManager(string accessToken)
        {
            _iopClient = JalneNoSetting.Instance.GetIopClient();
            _accessToken = accessToken;
        }

        #region AccessToken
        /// <summary>
        /// Exchanges an authorization code for a token response without sending an access token,
        /// since none exists yet at this point.
        /// </summary>
        public AuthTokenResponse GenerateAccessToken(string code)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/auth/token/create");
            request.AddApiParameter("code", code);

            IopResponse response = _iopClient.Execute(request);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<AuthTokenResponse>();
        }

        /// <summary>
        /// Follows the same flow as GenerateAccessToken but trades a refresh token for a new token
        /// response.
        /// </summary>
        public AuthTokenResponse RefreshAccessToken(string refreshToken)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/auth/token/refresh");
            request.AddApiParameter("refresh_token", refreshToken);

            IopResponse response = _iopClient.Execute(request);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<AuthTokenResponse>();
        }
        #endregion

        #region Order
        /// <summary>
        /// Sends one purchase order and returns only the first entry of the response's order list;
        /// First throws if that list is empty.
        /// </summary>
        public OrderInfo CreatePurchaseOrder(CreatePurchaseOrderInput input)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/purchase/order/create");

            request.AddApiParameter("outer_purchase_id", input.OrderId);
            // The planned amount is multiplied by 100 and sent as text, so 12 goes out as 1200;
            // the line prices below are sent as given.
            request.AddApiParameter("purchase_amount", (input.PlannedAmount * 100).ToString());

            // Lines are numbered from 1 in input order, so three lines get sort numbers 1, 2 and
            // 3, and every line repeats the order's currency.
            var lineList = input.Lines.Select((line, index) =>
                new
                {
                    mp_id = line.ProductId,
                    sort_number = (index + 1).ToString(),
                    purchase_quantity = line.Qty,
                    purchase_price = line.Price,
                    currency = input.Currency,
                    item_title = line.Title,
                    mp_skuId = line.SkuId
                }).ToArray();

            // The lines travel as one JSON array string rather than as separate parameters.
            request.AddApiParameter("order_line_list", JsonConvert.SerializeObject(lineList));
            // This one object is serialized twice below, as both the receiver and the warehouse
            // address, and its phone and mobile both come from Telephone.
            var address = new
            {
                zip = input.Address.Zipcode,
                country_code = input.Address.Country,
                detail_address = input.Address.Address,
                phone = input.Address.Telephone,
                receiver_city = input.Address.CityName,
                mobile = input.Address.Telephone, // 必填
                receiver_district = input.Address.DistrictName,
                receiver_name = input.Address.Receiver,// 必填
                receiver_state = input.Address.ProvinceName
            };

            request.AddApiParameter("receiver", JsonConvert.SerializeObject(address));
            request.AddApiParameter("warehouse_address_info", JsonConvert.SerializeObject(address));
            request.AddApiParameter("order_remark", input.Remark);

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<CreatePurchaseOrderResponse>().Data.OrderList.First();
        }

        /// <summary>
        /// Unlike the other calls, this does not check IsError or throw; the caller gets the raw
        /// response and must inspect it.
        /// </summary>
        public IopResponse CancelPurchaseOrder(string orderId, string cancel_reason)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/purchase/order/asyn/cancel");

            request.AddApiParameter("purchase_id", orderId);
            request.AddApiParameter("cancel_reason", cancel_reason);

            return _iopClient.Execute(request, _accessToken);
        }

        public BatchPayPurchaseOrderResponse PayPurchaseOrder(string purchaseOrderIds)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/purchase/order/batch/pay");

            // Brackets are added around the caller's text, so ids passed as 101,102 are sent as
            // [101,102]; the ids are not checked or escaped.
            request.AddApiParameter("purchaseOrderIdList", "[" + purchaseOrderIds + "]");

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<BatchPayPurchaseOrderResponse>();
        }

        public PurchaseOrderResponse GetPurchaseOrderList(string purchaseOrderId)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/purchase/orders/query");

            // Wrapped the same way as in PayPurchaseOrder, so a single id 101 becomes [101].
            request.AddApiParameter("purchase_ids", "[" + purchaseOrderId + "]");

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<PurchaseOrderResponse>();
        }

        public LogisticsDetailResponse GetLogisticsDetail(string orderId)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/logistics/detail/get");

            // The id passed in is sent as a purchase order line id, not as a purchase order id.
            request.AddApiParameter("purchase_order_line_id", orderId);

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<LogisticsDetailResponse>();
        }

        #endregion

        #region Product
        /// <summary>
        /// Quotes shipping fees for several products to one address; ids go out as a JSON array
        /// such as [1,2], and the address uses different field names from the order receiver.
        /// </summary>
        public List<ShippingFeeData> GetProductLogisticPrice(List<long> mpids, ReceiverAddressInput address)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/product/batchGetProductLogisticPrice");

            request.AddApiParameter("mp_ids", JsonConvert.SerializeObject(mpids));
            var addresslist = new
            {
                destinationCountry = address.Country,
                detailedAddress = address.Address,
                mobile = address.Telephone,
                city = address.CityName,
                district = address.DistrictName,
                state = address.ProvinceName
            };
            request.AddApiParameter("address_info", JsonConvert.SerializeObject(addresslist));

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<BatchGetProductLogisticPriceResponse>().Data;
        }

        /// <summary>
        /// Fetches one item's detail with a fixed item source and English language, returning only
        /// the inner data.
        /// </summary>
        public ItemDetailData GetProductsDetails(long itemId)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/traffic/item/get");

            request.AddApiParameter("item_resource", "taobao");
            request.AddApiParameter("item_id", itemId.ToString());
            request.AddApiParameter("language", "en");

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<ItemDetailResponse>().Data;
        }

        /// <summary>
        /// pageIndex and pageSize go out unchanged as page_no and page_size, and sort is passed
        /// through as given; the result is the page wrapper, including its items.
        /// </summary>
        public ItemSearchData GetProductList(string keyword, int pageIndex, int pageSize, string sort)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/traffic/item/search");

            request.AddApiParameter("keyword", keyword);
            request.AddApiParameter("sort", sort);
            request.AddApiParameter("page_no", pageIndex.ToString());
            request.AddApiParameter("page_size", pageSize.ToString());
            request.AddApiParameter("language", "en");

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<ItemSearchResponse>().PageData;
        }

        /// <summary>
        /// Uploads a base64-encoded image and returns the upload data from the response.
        /// </summary>
        public ImageData GetImageId(string base64str)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/upload/image");

            request.AddApiParameter("image_base64", base64str);

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<ImageUploadResponse>().Data;
        }

        public List<ProductInfo> GetImgSearch(string imageId)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/traffic/item/imgsearch");

            request.AddApiParameter("image_id", imageId);
            request.AddApiParameter("language", "en");

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);
            return response.GetData<ImgSearchResponse>().Data;
        }

        /// <summary>
        /// Returns the product with its SKU list, typed from the Model.Product namespace rather
        /// than the search types.
        /// </summary>
        public Model.Product.QueryAllProductData GetProductForOrder(long itemId)
        {
            IopRequest request = new IopRequest();
            request.SetApiName("/product/get");

            request.AddApiParameter("item_id", itemId.ToString());

            IopResponse response = _iopClient.Execute(request, _accessToken);
            if (response.IsError())
                throw new AggregateException(response.Message);

            return response.GetData<Model.Product.QueryAllProductResponse>().Data;
        }
        #endregion
    }
}
