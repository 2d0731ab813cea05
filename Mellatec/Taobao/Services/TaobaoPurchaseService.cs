/*
 * Handles Taobao purchase orders: previewing shipping fees, creating, cancelling, fetching and
 * paying. Create, cancel, fetch and pay each look up the open account by id and branch on its
 * type. Accounts of type Dorbetix go through the static DefaultClient. Every other type goes
 * through a JalneNoManager built from the account token. Both branches reshape the reply into the
 * shared PurchaseOrderDto, but they do not fill the same fields. The two preview methods take no
 * account and always use fixed clients. MapToDORNEVELCreateOrderInput converts the shared order
 * input into the Dorbetix request shape for create and preview.
 */
using System.Collections.Generic;
using System.Linq;
using Dorbetix.Services;
using Dorbetix.Services.Model;
using JalneNo.Services;
using Mellatec.Api;
using Mellatec.Api.JalneNoDtos;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Taobao.Services
{
    //采购单服务类
    public class TaobaoPurchaseService : ITaobaoPurchaseService
    {


        //预览审核采购单
        public PreviewAuditOrderDto PreviewOrderForAudit(CreatePurchaseOrderInput param)
        {
            // Product ids must parse as long; a non-numeric id throws before any request is sent.
            // Duplicates are removed, so two lines for the same item ask for its fee once.
            var data = DAJIDefaultClinet<BatchShippingFeeRequest, BatchShippingFeeResponse>.Invoke(new BatchShippingFeeRequest()
            {
                ItemIds = param.Lines.Select(l =>
                {
                    return long.Parse(l.ProductId);
                }).Distinct().ToArray(),
                AddressInfo = new AddressInfo()
                {
                    City = param.Address.CityName,
                    Country = param.Address.Country,
                    District = param.Address.DistrictName,
                    State = param.Address.ProvinceName,
                }
            });
            PreviewAuditOrderDto dto = new PreviewAuditOrderDto()
            {
                FeeItems = new List<PreviewAuditOrderItem>(),
            };
            // A null Data yields a DTO with an empty FeeItems list rather than null.
            data.Data?.ForEach(p =>
            {
                // PostFee arrives in cents, so 1200 becomes 12.00.
                dto.FeeItems.Add(new PreviewAuditOrderItem() { ItemId=p.ItemId, PostFee=(decimal)p.PostFee/100, ItemResource=p.ItemResource  , Currency=p.Currency});
            });
            return dto;

        }


        /// <summary>
        /// 取消采购单
        /// </summary>
        /// <param name="accountid">打开账户编号</param>
        /// <param name="purchaseOrderIds"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public PurchaseOrderDto CancelOrder(long accountid,string purchaseOrderIds,string remark)
        {
            // The account type decides the backend; the remark is passed to both.
            var acmodel = TaobaoOpenAccountUtils.GetAccountForId(accountid);
            if (acmodel.AccountTypeId == (byte)AccountType.Dorbetix)
            {
                var cgorder = DefaultClient.CancelOrder(purchaseOrderIds, remark);
                return new PurchaseOrderDto()
                {
                    Message = cgorder.Message,
                    Code = cgorder.Code,
                };
            }
            else
            {
                // The manager is authenticated only by the account's stored token.
                JalneNoManager twmanager = new JalneNoManager(acmodel.Token);
                var result = twmanager.CancelPurchaseOrder(purchaseOrderIds, remark);
                return new PurchaseOrderDto()
                {
                    Message = result.Message,
                    Code = result.Code,
                };
            }


        }

        /// <summary>
        /// 创建采购单
        /// </summary>
        /// <param name="accountid">打开账户编号</param>
        /// <param name="input"></param>
        /// <returns></returns>
        public PurchaseOrderDto CreatePurchaseOrder(long accountid,CreatePurchaseOrderInput input)
        {
            var acmodel = TaobaoOpenAccountUtils.GetAccountForId(accountid);
            if (acmodel.AccountTypeId == (byte)AccountType.Dorbetix)
            {
                // The shared input is mapped first, which parses input.Token as the site id.
                var order = DefaultClient.CreatePurchaseOrder(MapToDORNEVELCreateOrderInput(input));
                return new PurchaseOrderDto()
                {
                    PurchaseOrderId = order.PurchaseOrderId,
                    Message = order.Message,
                    Code = order.Code,
                };
            }
            else
            {
                JalneNoManager twmanager =new JalneNoManager(acmodel.Token);
                var order = twmanager.CreatePurchaseOrder(input);
                // This branch fills only PurchaseOrderId, so Message and Code stay at their
                // defaults for these accounts.
                return new PurchaseOrderDto()
                {
                    PurchaseOrderId = order.PurchaseId,
                };
            }
            


        }

        public PurchaseOrderDto GetPurchaseOrder(long accountid, string purchaseOrderId, bool force = false)
        {
            var acmodel = TaobaoOpenAccountUtils.GetAccountForId(accountid);
            // The condition is inverted here: non-Dorbetix accounts are handled first and the
            // method falls through to DefaultClient otherwise.
            if (acmodel.AccountTypeId != (byte)AccountType.Dorbetix)
            {
                // The list call is filtered by the given id and only the first order is used; an
                // empty result makes First throw. force has no effect on this branch.
                var order = new JalneNoManager(acmodel.Token).GetPurchaseOrderList(purchaseOrderId).Data.PurchaseOrders.First();
                return new PurchaseOrderDto()
                {
                    PurchaseOrderId = long.Parse(order.PurchaseId),
                    Status = order.Status,
                    Lines = order.SubPurchaseOrders.Select(l => new PurchaseOrderLineDto()
                    {
                        OriginalOrderId = l.SubPurchaseOrderId,
                        ProductId = l.ItemId,
                        Qty = long.Parse(l.Quantity),
                        Title = l.Title,
                        SkuId = l.SkuId,
                        StatusText = l.Status,
                    }).ToList(),
                    Packages = order.SubPurchaseOrders.Where(l => !string.IsNullOrEmpty(l.LogisticNumber)).Select(l => new PurchaseOrderPackageDto()
                    {
                        Company = l.LogisticCompanyName,
                        TrackingNumber = l.LogisticNumber,
                    }).ToList(),
                };
            }
            // force is passed only to DefaultClient.
            var data = Dorbetix.Services.DefaultClient.GetPurchaseOrder(purchaseOrderId, force);
            return new PurchaseOrderDto()
            {
                PurchaseOrderId=data.PurchaseOrderId,
                ActualAmount=data.ActualAmount,
                DomesticShippingFee=data.DomesticShippingFee,
                Status=data.Status?.ToString(),
                Lines=data.Lines.Select(l=>new PurchaseOrderLineDto()
                {
                    OriginalOrderId=l.OriginalOrderId,
                    ProductId=l.ProductId,
                    Qty=l.Qty,
                    Title=l.Title,
                    SkuId=l.SkuId,
                    Price=l.Price,
                    StatusText=l.StatusText,
                }).ToList(),
                Packages=data.Packages.Select(p=>new PurchaseOrderPackageDto()
                {
                    Company=p.CarrierName,
                    TrackingNumber=p.TrackingNumber,
                    CreatedTime=p.CreatedTime,
                    Status=p.Status.ToString()
                }).ToList(),
                Message=data.Message,
                Code=data.Code
            };
        }

        public PurchaseOrderDto PayOrder(long accountid, string purchaseOrderIds, string remark)
        {
            var acmodel = TaobaoOpenAccountUtils.GetAccountForId(accountid);
            // In the JalneNo branch the remark is not forwarded, and the error fields are mapped
            // into Message and Code.
            if (acmodel.AccountTypeId == (byte)AccountType.Dorbetix)
            {
                var order = Dorbetix.Services.DefaultClient.PayOrder(purchaseOrderIds, remark);
                return new PurchaseOrderDto()
                {
                    Message = order.Message,
                    Code = order.Code,
                };
            }
            else
            {
                JalneNoManager twmanager=new JalneNoManager(acmodel.Token);
                var order=twmanager.PayPurchaseOrder(purchaseOrderIds);
                return new PurchaseOrderDto()
                {
                    Message = order.ErrorMessage,
                    Code = order.ErrorCode,
                };
            }
        }

        /// <summary>
        /// The preview always goes through DefaultClient, whatever account would place the order.
        /// </summary>
        public PreviewPurchaseOrderDto PreviewPurchaseOrder(CreatePurchaseOrderInput input)
        {
            var preview= Dorbetix.Services.DefaultClient.PreviewPurchaseOrder(MapToDORNEVELCreateOrderInput(input));
            return new PreviewPurchaseOrderDto()
            {
                Message= preview.Message,
                UnavailableLines=preview.UnavailableLines.Select(p=>new PurchasePreviewUnavailableOrderLineDto()
                {
                    ProductId=p.ProductId,
                    ErrorMessage=p.ErrorMessage,
                }).ToList(),
                Orders=preview.Orders.Select(o=>new PurchasePreviewOrderDto()
                {
                    Currency=o.Currency,
                    DomesticShippingFee=o.DomesticShippingFee,
                    EstimateAmount=o.EstimateAmount,
                    Lines=o.Lines.Select(l=>new PurchasePreviewOrderLineDto()
                    {
                        DomesticShippingFee=l.DomesticShippingFee,
                        EstimateAmount=((l.Price*(double?)l.Qty)+(l.DomesticShippingFee.HasValue? l.DomesticShippingFee : 0d))
                    ,
                        ProductId=l.ProductId,
                        Qty=l.Qty,
                        Title=l.Title,
                        SkuId=l.SkuId,
                        Price=l.Price,
                       
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// Copies the shared order into the Dorbetix request; input.Token must hold a numeric site
        /// id.
        /// </summary>
        private Dorbetix.Services.DORNEVELDomain.PurchaseOrderInput MapToDORNEVELCreateOrderInput(CreatePurchaseOrderInput input)
        {
            // The country is fixed rather than read from input.Address, and province, city and
            // district fill subdivision levels 1 to 3.
            var jhbinput = new Dorbetix.Services.DORNEVELDomain.PurchaseOrderInput
            {
                OrderId = input.OrderId,
                Currency = input.Currency,
                SiteId = long.Parse(input.Token),
                PlannedAmount = input.PlannedAmount,
                Address = new Dorbetix.Services.DORNEVELDomain.PurchaseOrderAddressInput()
                {
                    Country = "CN",
                    AddressLine1 = input.Address.Address,
                    Receiver = input.Address.Receiver,
                    Telephone = input.Address.Telephone,
                    SubdivisionName1 = input.Address.ProvinceName,
                    SubdivisionName2 = input.Address.CityName,
                    SubdivisionName3 = input.Address.DistrictName
                }
            };
            // Lines are copied field by field in input order, with no merging of duplicates.
            input.Lines.ForEach(p =>
            {
                jhbinput.Lines.Add(new Dorbetix.Services.DORNEVELDomain.PurchaseOrderLineInput()
                {
                    ProductId = p.ProductId,
                    Qty = p.Qty,
                    Title = p.Title,
                    SkuId = p.SkuId,
                    ChannelType = p.ChannelType,
                    ProductUrl = p.ProductUrl,
                    Price = p.Price
                });
            });
            return jhbinput;
        }


    }

}
