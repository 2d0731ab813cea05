/*
 * Fills in the empty translated name columns of attribute rows from AttributeName. Run loads the
 * 30 highest-ID rows of Hishop_Attributes whose AttributeName is non-empty and that lack at least
 * one of the five target names. It calls a TranslationService once for each empty column and saves
 * all changes with one SaveChanges call. Progress goes through the BackgroundWorker handed to Run,
 * which is kept in _bw for the BackgroundWorker property.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Mellatec.Data.Items.SqlClient;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Translation.Services
{
    /// <summary>
    /// 属性自动翻译
    /// </summary>
    public class AutoTranslateAttributes : IAsyncWorker
    {
        /// <summary>
        /// Assigned only in Run, so the BackgroundWorker property returns null before that.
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
            get { return new TimeSpan(8, 0, 0); }
        }

        /// <summary>
        /// 加载开始时间
        /// </summary>
        public TimeSpan FromTime
        {
            // TimeSpan(24, 0, 0) equals one whole day, 1.00:00:00, while EndTime is 08:00:00.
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
            get { return 3; }
        }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string Name
        {
            get { return "自动翻译属性"; }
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
            // ReportProgress below throws InvalidOperationException unless this worker has
            // WorkerReportsProgress enabled.
            _bw = bw;
            using (var db = new ItemsEntities())
            {
                // Ordering by ID descending before Take(30) picks the highest-ID matching rows. A
                // row leaves the filter only when all five names are non-empty, so a high-ID row
                // whose translations stay empty is selected again on every later run, ahead of
                // lower IDs.
                var allAttributes =
                    db.Hishop_Attributes.Where(
                        m =>
                            !string.IsNullOrEmpty(m.AttributeName) &&
                            (string.IsNullOrEmpty(m.AttributeKHName) || string.IsNullOrEmpty(m.AttributeENName) ||
                             string.IsNullOrEmpty(m.AttributeTHName) || string.IsNullOrEmpty(m.AttributeVNName) ||
                             string.IsNullOrEmpty(m.AttributeIDName)))
                        .OrderByDescending(
                            m => m.ID).Take(30).ToList();

                int allCount = allAttributes.Count();
                _bw.ReportProgress(5, string.Format("开始翻译属性,当前待同步数量{0}", allCount));

                if (allCount > 0)
                {
                    // k starts at 1 and the progress call comes after each row's translations, so
                    // k * 3 reports 3, 6, and so on up to 90 for the thirtieth row.
                    int k = 1;
                    var translateService = new TranslationService();
                    foreach (var item in allAttributes)
                    {
                        //KH
                        if (string.IsNullOrEmpty(item.AttributeKHName))
                        {
                            // Only empty columns are requested, so names already filled are never
                            // overwritten. KH is requested with the code "KM" and VN with "VI".
                            var khName = translateService.Fetch(item.AttributeName, "KM");
                            item.AttributeKHName = khName;
                        }

                        //EN
                        if (string.IsNullOrEmpty(item.AttributeENName))
                        {
                            var enName = translateService.Fetch(item.AttributeName, "EN");
                            item.AttributeENName = enName;
                        }

                        //TH
                        if (string.IsNullOrEmpty(item.AttributeTHName))
                        {
                            var thName = translateService.Fetch(item.AttributeName, "TH");
                            item.AttributeTHName = thName;
                        }

                        //VN
                        if (string.IsNullOrEmpty(item.AttributeVNName))
                        {
                            var vnName = translateService.Fetch(item.AttributeName, "VI");
                            item.AttributeVNName = vnName;
                        }

                        //ID
                        if (string.IsNullOrEmpty(item.AttributeIDName))
                        {
                            var idName = translateService.Fetch(item.AttributeName, "ID");
                            item.AttributeIDName = idName;
                        }

                        _bw.ReportProgress(k * 3, string.Format("开始添加翻译后属性 -- {0}", item.AttributeName));
                        k++;
                    }

                    // One save covers the whole batch. A result of zero gives the message that
                    // names either nothing to translate or a failed add.
                    if (db.SaveChanges() > 0)
                    {
                        _bw.ReportProgress(100, "翻译前30条属性完成");
                    }
                    else
                    {
                        _bw.ReportProgress(100, "没有需要翻译的属性数据 或 添加数据失败！");
                    }
                }
            }
        }

        #endregion
    }
}
