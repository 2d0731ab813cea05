/*
 * Adds translated product names as separate localization rows for every product with
 * DeletionStateCode 0. Run counts those products and walks them in pages of 100, newest CreatedOn
 * first. For each product it loads the existing Hishop_ProductsLocalizations rows, and for every
 * language code with no matching row it fetches a translation and queues a new row. Changes are
 * saved once per product, so success or failure is reported per product through the
 * BackgroundWorker kept in _bw.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mellatec.Data.Items.SqlClient;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Translation.Services
{
    /// <summary>
    /// 商品自动翻译
    /// </summary>
    public class AutoTranslateProducts : IAsyncWorker
    {
        /// <summary>
        /// Null until Run assigns the worker it receives.
        /// </summary>
        private BackgroundWorker _bw;

        #region IAsyncWorker 成员

        /// <summary>
        /// 工作说明
        /// </summary>
        public string Description
        {
            get { return null; }
        }

        /// <summary>
        /// 工作结束时间
        /// </summary>
        public TimeSpan EndTime
        {
            get { return new TimeSpan(8, 30, 0); }
        }

        /// <summary>
        /// 加载开始时间
        /// </summary>
        public TimeSpan FromTime
        {
            // TimeSpan(24, 0, 0) is one full day, 1.00:00:00, while EndTime is 08:30:00.
            get { return new TimeSpan(24, 00, 0); }
        }

        /// <summary>
        /// 工作分组
        /// </summary>
        public string GroupName
        {
            get { return null; }
        }

        /// <summary>
        /// 工作执行数据
        /// </summary>
        public int IntevalSecondes
        {
            get { return 5; }
        }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string Name
        {
            get { return "自动翻译商品"; }
        }

        /// <summary>
        /// 后台进程
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {
            get { return _bw; }
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="bw">后台进程，用于报告进度</param>
        public void Run(BackgroundWorker bw)
        {
            // ReportProgress throws InvalidOperationException if the worker was not set up with
            // WorkerReportsProgress.
            _bw = bw;

            using (var db = new ItemsEntities())
            {
                var allProducts =
                    db.Hishop_Products.Where(p => p.DeletionStateCode == 0);

                // When no products match, allCount is 0, the page count is 0, and Run returns
                // without any progress report.
                var allCount = allProducts.Count();

                var pageSize = 100;
                // This is ceiling division. For example, 250 products give 250 / 100 = 2 with a
                // remainder of 50, so 3 pages; 200 products give exactly 2.
                var allPageCount = allCount % pageSize > 0 ? allCount / pageSize + 1 : allCount / pageSize;
                for (int i = 1; i <= allPageCount; i++)
                {
                    // Each page is a fresh query that skips (i - 1) * 100 rows, so page 3 skips
                    // 200. The count was taken once before the loop, so products added or deleted
                    // during the run shift what later pages contain.
                    var products =
                        db.Hishop_Products.Where(m => m.DeletionStateCode == 0).OrderByDescending(m => m.CreatedOn).Skip((i - 1)*pageSize).
                            Take(pageSize).ToList();

                    _bw.ReportProgress(1, "开始翻译商品");

                    // A new TranslationService is created for each page and shared by all products
                    // on that page.
                    var translateService = new TranslationService();

                    foreach (var item in products)
                    {
                        // Loaded per product so that the checks below can see which languages
                        // already have a row.
                        var productNames =
                            db.Hishop_ProductsLocalizations.Where(s => s.ProductId == item.ProductId).ToList();

                        _bw.ReportProgress(50, string.Format("开始添加翻译后商品 -- {0}", item.ProductName));

                        //EN
                        if (productNames.FirstOrDefault(l=>l.Language.Contains("EN")) == null)
                        {
                            // A language counts as present when any existing row's Language
                            // contains the code, so a stored value such as "EN-US" would also
                            // prevent a new English row. Only missing languages cause a Fetch
                            // call.
                            var enName = translateService.Fetch(item.ProductName, "EN");
                            // New rows use id 0 and the same system name for both creator and
                            // modifier. ModifiedOn and CreatedOn each read DateTime.Now
                            // separately.
                            var model = new Hishop_ProductsLocalizations
                            {
                                ProductId = item.ProductId,
                                ProductName = enName,
                                Language = "EN",
                                DeletionStateCode = 0,
                                UniqueId = Guid.NewGuid(),
                                ModifiedById = 0,
                                ModifiedByName = "自动系统翻译添加",
                                ModifiedOn = DateTime.Now,
                                CreatedById = 0,
                                CreatedByName = "自动系统翻译添加",
                                CreatedOn = DateTime.Now
                            };

                            // AddObject only queues the insert in the context, and nothing reaches
                            // the database until the SaveChanges call for this product.
                            db.Hishop_ProductsLocalizations.AddObject(model);
                        }

                        //KH
                        if (productNames.FirstOrDefault(l => l.Language.Contains("KH")) == null)
                        {
                            // The translation is requested with "KM", but the row is stored with
                            // Language "KH", which matches the "KH" check above on later runs.
                            var khName = translateService.Fetch(item.ProductName, "KM");
                            var model = new Hishop_ProductsLocalizations
                            {
                                ProductId = item.ProductId,
                                ProductName = khName,
                                Language = "KH",
                                DeletionStateCode = 0,
                                UniqueId = Guid.NewGuid(),
                                ModifiedById = 0,
                                ModifiedByName = "自动系统翻译添加",
                                ModifiedOn = DateTime.Now,
                                CreatedById = 0,
                                CreatedByName = "自动系统翻译添加",
                                CreatedOn = DateTime.Now
                            };

                            db.Hishop_ProductsLocalizations.AddObject(model);
                        }

                        //TH
                        if (productNames.FirstOrDefault(l => l.Language.Contains("TH")) == null)
                        {
                            var thName = translateService.Fetch(item.ProductName, "TH");
                            var model = new Hishop_ProductsLocalizations
                            {
                                ProductId = item.ProductId,
                                ProductName = thName,
                                Language = "TH",
                                DeletionStateCode = 0,
                                UniqueId = Guid.NewGuid(),
                                ModifiedById = 0,
                                ModifiedByName = "自动系统翻译添加",
                                ModifiedOn = DateTime.Now,
                                CreatedById = 0,
                                CreatedByName = "自动系统翻译添加",
                                CreatedOn = DateTime.Now
                            };

                            db.Hishop_ProductsLocalizations.AddObject(model);
                        }

                        //VN
                        if (productNames.FirstOrDefault(l => l.Language.Contains("VN")) == null)
                        {
                            // Requested as "VI" but stored and checked as "VN".
                            var vnName = translateService.Fetch(item.ProductName, "VI");
                            var model = new Hishop_ProductsLocalizations
                            {
                                ProductId = item.ProductId,
                                ProductName = vnName,
                                Language = "VN",
                                DeletionStateCode = 0,
                                UniqueId = Guid.NewGuid(),
                                ModifiedById = 0,
                                ModifiedByName = "自动系统翻译添加",
                                ModifiedOn = DateTime.Now,
                                CreatedById = 0,
                                CreatedByName = "自动系统翻译添加",
                                CreatedOn = DateTime.Now
                            };

                            db.Hishop_ProductsLocalizations.AddObject(model);
                        }

                        //ID
                        if (productNames.FirstOrDefault(l => l.Language.Contains("ID")) == null)
                        {
                            var idName = translateService.Fetch(item.ProductName, "ID");
                            var model = new Hishop_ProductsLocalizations
                            {
                                ProductId = item.ProductId,
                                ProductName = idName,
                                Language = "ID",
                                DeletionStateCode = 0,
                                UniqueId = Guid.NewGuid(),
                                ModifiedById = 0,
                                ModifiedByName = "自动系统翻译添加",
                                ModifiedOn = DateTime.Now,
                                CreatedById = 0,
                                CreatedByName = "自动系统翻译添加",
                                CreatedOn = DateTime.Now
                            };

                            db.Hishop_ProductsLocalizations.AddObject(model);
                        }

                        // Saving per product means that products handled before an exception keep
                        // their rows. A result of 0 occurs when every language already had a row,
                        // since nothing was queued, and that case reports the failure message.
                        if (db.SaveChanges() > 0)
                        {
                            _bw.ReportProgress(100, string.Format("添加翻译后商品 --{0} 成功", item.ProductId));
                        }
                        else
                        {
                            _bw.ReportProgress(100, string.Format("添加翻译后商品 --{0}失败", item.ProductId));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
