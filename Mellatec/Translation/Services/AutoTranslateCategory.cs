/*
 * Fills in one missing translated name per category row on each run. Run counts the
 * Hishop_Categories rows whose Name is non-empty and that lack at least one of five target names.
 * It then enumerates the same query, asks a TranslationService for the first empty column in the
 * order KH, EN, TH, VN, ID, and saves all changes together. No batch limit applies, so every
 * matching category is visited in a single run.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mellatec.Data.Items.SqlClient;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Translation.Services
{
    /// <summary>
    /// 商品类目自动翻译
    /// </summary>
    public class AutoTranslateCategory : IAsyncWorker
    {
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
            // EndTime 23:30:00 and FromTime 07:00:00 both fall within a single day, unlike the
            // 24-hour FromTime used by the other workers here.
            get { return new TimeSpan(23, 30, 0); }
        }

        /// <summary>
        /// 加载开始时间
        /// </summary>
        public TimeSpan FromTime
        {
            get { return new TimeSpan(7, 00, 0); }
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
            // 3600 seconds is one hour.
            get { return 3600; }
        }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string Name
        {
            get { return "自动翻译类目"; }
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
        /// <param name="bw"></param>
        public void Run(BackgroundWorker bw)
        {
            _bw = bw;
            using (var db = new ItemsEntities())
            {
                // The query is left unmaterialized. Count() runs it once as a count, and the
                // foreach runs it again to load and track the entities.
                var allCategories =
                    db.Hishop_Categories.Where(
                        m =>
                            !string.IsNullOrEmpty(m.Name) &&
                            (string.IsNullOrEmpty(m.KHName) || string.IsNullOrEmpty(m.ENName) ||
                             string.IsNullOrEmpty(m.VNName) ||
                             string.IsNullOrEmpty(m.THName) || string.IsNullOrEmpty(m.IDName)));

                int allCount = allCategories.Count();
                _bw.ReportProgress(5, string.Format("开始翻译类目,当前待同步数量{0}", allCount));

                if (allCount > 0)
                {
                    var translateService = new TranslationService();
                    foreach (var item in allCategories)
                    {
                        // The else-if chain fills only the first empty column, so a category
                        // missing all five names takes five runs: KH on the first, then EN, TH, VN
                        // and ID. KH is requested as "KM" and VN as "VI".
                        if (string.IsNullOrEmpty(item.KHName))
                        {
                            var khName = translateService.Fetch(item.Name, "KM");
                            item.KHName = khName;
                        }
                        else if (string.IsNullOrEmpty(item.ENName))
                        {
                            var enName = translateService.Fetch(item.Name, "EN");
                            item.ENName = enName;
                        }
                        else if (string.IsNullOrEmpty(item.THName))
                        {
                            var thName = translateService.Fetch(item.Name, "TH");
                            item.THName = thName;
                        }
                        else if (string.IsNullOrEmpty(item.VNName))
                        {
                            var vnName = translateService.Fetch(item.Name, "VI");
                            item.VNName = vnName;
                        }
                        else if (string.IsNullOrEmpty(item.IDName))
                        {
                            var idName = translateService.Fetch(item.Name, "ID");
                            item.IDName = idName;
                        }

                        // Progress stays at 50 for every category, so only the message changes.
                        _bw.ReportProgress(50, string.Format("添加翻译后类目 - {0}", item.Name));
                    }

                    // When the save writes nothing, no final message is reported at all.
                    if (db.SaveChanges() > 0)
                    {
                        _bw.ReportProgress(100, "翻译类目完成");
                    }
                }
            }
        }

        #endregion
    }
}
