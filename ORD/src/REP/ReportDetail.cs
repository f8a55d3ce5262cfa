/*
 * Supplies the fixed detail levels a report can be shown at, as id and label pairs chosen by
 * report type.
 */
using System.Collections.Generic;

namespace REP
{
    //ReportDetail
    public class ReportDetail
    {
        #region Members

        private int _IdReportDetail;
        private string _DsReportDetail;

        #endregion Members

        #region Properties

        public int IdReportDetail
        {
            get { return _IdReportDetail; }
        }

        public string DsReportDetail
        {
            get { return _DsReportDetail; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Private, so instances come only from RetrieveAll and their values cannot change after
        /// construction.
        /// </summary>
        private ReportDetail(int idReportDetail, string dsReportDetail)
        {
            _IdReportDetail = idReportDetail;
            _DsReportDetail = dsReportDetail;
        }

        /// <summary>
        /// Each handled report type yields exactly two entries with ids 1 and 2, so an id only
        /// means something together with the report type; for example Collection gives 1
        /// "Документы" and 2 "Итого". Any report type not named in the switch returns an empty
        /// list.
        /// </summary>
        public static List<ReportDetail> RetrieveAll(ReportNames idReport)
        {
            List<ReportDetail> resultList = new List<ReportDetail>();

            switch (idReport)
            {
                case ReportNames.Order:
                case ReportNames.Sales:
                case ReportNames.Returns:
                case ReportNames.ChainDelivery:
                    resultList.Add(new ReportDetail(1, "Документы"));
                    resultList.Add(new ReportDetail(2, "Продукты"));
                    break;
                case ReportNames.Collection:
                    resultList.Add(new ReportDetail(1, "Документы"));
                    resultList.Add(new ReportDetail(2, "Итого"));
                    break;
                case ReportNames.StockBalance:
                    resultList.Add(new ReportDetail(1, "Обычные"));
                    resultList.Add(new ReportDetail(2, "Брак"));
                    break;
                case ReportNames.CustomerBalance:
                    resultList.Add(new ReportDetail(1, "Дебет"));
                    resultList.Add(new ReportDetail(2, "Кредит"));
                    break;
            }

            return resultList;
        }

        #endregion Methods
    }
}
