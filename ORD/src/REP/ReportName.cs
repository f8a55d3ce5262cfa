/*
 * Supplies the fixed list of report choices. Each choice pairs a ReportNames value with a display
 * caption, and the list is built in code rather than read from the database.
 */
using System.Collections.Generic;

namespace REP
{
    public class ReportName
    {
        #region private variables

        private ReportNames _IdReportName;
        private string _DsReportName;

        #endregion

        #region public properties

        public ReportNames IdReportName
        {
            get { return _IdReportName; }
        }

        public string DsReportName
        {
            get { return _DsReportName; }
        }

        private ReportName(ReportNames idReportName, string dsReportName)
        {
            _IdReportName = idReportName;
            _DsReportName = dsReportName;
        }

        #endregion

        /// <summary>
        /// Builds a new list on each call, so callers can change the returned list without
        /// affecting anyone else. ReportNames.None comes first as the prompt entry, so a selector
        /// bound to the list starts with no report chosen.
        /// </summary>
        public static List<ReportName> RetrieveAll()
        {
            List<ReportName> list = new List<ReportName>();
            list.Add(new ReportName(ReportNames.None, "Выберите отчет"));
            list.Add(new ReportName(ReportNames.SummaryOfDay, "Отчет за день"));
            list.Add(new ReportName(ReportNames.Order, "Заказы"));
            list.Add(new ReportName(ReportNames.Sales, "Продажи"));
            list.Add(new ReportName(ReportNames.Collection, "Сбор денег"));
            list.Add(new ReportName(ReportNames.StockBalance, "Баланс остатков"));
            list.Add(new ReportName(ReportNames.CustomerBalance, "Баланс по клиенту"));
            list.Add(new ReportName(ReportNames.PriceList, "Прайс листы"));
            list.Add(new ReportName(ReportNames.PromotionList, "Промоакции"));

            return list;
        }
    }
}
