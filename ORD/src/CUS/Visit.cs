/*
 * Represents one customer visit stored in CUS_VISIT: start and end times, location, no-sale and
 * barcode reasons, amounts and a sent flag, all kept in the base class value store. The static
 * methods find visits still waiting to be sent: all of them, the one for a given customer, or the
 * one started but not finished. When none exists they return a new, unsaved Visit.
 * FirstVisitElapsedTime formats the time since the day's first visit. The customer-related
 * properties load data once and keep it in private fields, and several of them reach the visit
 * through MobileLibrary.UIFacade.Visit rather than through this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mono.Data.Sqlite;
using System.Data;
using MobileLibrary;

namespace CUS
{
    /// <summary>
    /// Customer'a gidilip gidilmediğine ilişkin satınalamayla direk alakası olmayan 
    /// verileri ihtiva eder.
    /// </summary>
    [Serializable]
    public class Visit : CyrivexDbObject
    {
        /// <summary>
        /// Per-instance caches filled on first read by the properties below. The nullable bools use
        /// null to mean "not yet computed".
        /// </summary>
        Customer _SelectedCustomer;
        bool? _isDependentBranch = null;
        bool? _isChainDelivery = null;
        List<SUR.Survey> _customerSurveys;
        List<int> _customerRestrictedProductIDs;
        List<int> _customerChainStoreCodes;

        public int? IdVisit
        {
            get { return this["IdVisit"].ToNullable<int>(); }
            set { this["IdVisit"] = value; }
        }

        /// <summary>
        /// Satınalma için girilen giriş tarih saatini tutar.
        /// </summary>
        public DateTime? DtVisitStart
        {
            get { return this["DtVisitStart"].ToNullable<DateTime>(); }
            set { this["DtVisitStart"] = value; }
        }
        /// <summary>
        /// Satınalma için girilen çıkış tarih saatini tutar.
        /// </summary>
        public DateTime? DtVisitEnd
        {
            get { return this["DtVisitEnd"].ToNullable<DateTime>(); }
            set { this["DtVisitEnd"] = value; }
        }

        /// <summary>
        /// Ziyaret için girilince, ziyaretin başlama anındaki enlem bilgisi
        /// </summary>
        public decimal? DsLatitude
        {
            get { return this["DsLatitude"].ToNullable<decimal>(); }
            set { this["DsLatitude"] = value; }
        }

        /// <summary>
        /// Ziyaret için girilince, ziyaretin başlama anındaki boylam bilgisi
        /// </summary>
        public decimal? DsLongitude
        {
            get { return this["DsLongitude"].ToNullable<decimal>(); }
            set { this["DsLongitude"] = value; }
        }

        /// <summary>
        /// Ziyaret edilen Customer Id'sini tutar
        /// </summary>
        public int? IdCustomer
        {
            get { return this["IdCustomer"].ToNullable<int>(); }
            set { this["IdCustomer"] = value; }
        }

        /// <summary>
        /// Eğer satınalma yapılmamışsa eğer varsa satınalmamayla sonuçlanan nedenin Id'sini tutar.
        /// </summary>
        public int? IdNosalesReason
        {
            get { return this["IdNosalesReason"].ToNullable<int>(); }
            set { this["IdNosalesReason"] = value; }
        }

        /// <summary>
        /// Barkod okunamaması hali için sebep
        /// </summary>
        public int? IdBarcodeReason
        {
            get { return this["IdBarcodeReason"].ToNullable<int>(); }
            set { this["IdBarcodeReason"] = value; }
        }


        /// <summary>
        /// Ziyareti yapan kullanıcı tarafından ziyarete ilişkin eklenebilecek not alanı
        /// </summary>
        public string DsNote
        {
            get { return this["DsNote"].ToString(); }
            set { this["DsNote"] = value; }
        }

        /// <summary>
        /// Bu ziaretin hangi RouteAgent sonucunda yapıldığının Id'sini tutar
        /// </summary>
        public int? IdRoute
        {
            get { return this["IdRoute"].ToNullable<int>(); }
            set { this["IdRoute"] = value; }
        }

        /// <summary>
        /// Mobil tarafından oluşturulan verinin Cyrivex sunucusuna gönderilmiş ise true gönderilmemiş ise false değer alır
        /// </summary>
        public bool FlSent
        {
            // Written as 1 or 0 under VrFlSent. The queries below treat VR_FL_SENT = 0 as not yet
            // sent.
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }

        /// <summary>
        /// The four amounts use ToDecimal rather than a nullable conversion, so callers always
        /// receive a decimal value.
        /// </summary>
        public decimal MtOrder
        {
            get { return this["MtOrder"].ToDecimal(); }
            set { this["MtOrder"] = value; }
        }

        public decimal MtSalesInvoice
        {
            get { return this["MtSalesInvoice"].ToDecimal(); }
            set { this["MtSalesInvoice"] = value; }
        }

        public decimal MtReturnInvoice
        {
            get { return this["MtReturnInvoice"].ToDecimal(); }
            set { this["MtReturnInvoice"] = value; }
        }

        public decimal MtCollection
        {
            get { return this["MtCollection"].ToDecimal(); }
            set { this["MtCollection"] = value; }
        }

        /// <summary>
        /// Ziyaretin planlı olup olmadığını tutar.
        /// </summary>
        public bool FlPlanned
        {
            get { return this["FlPlanned"].ToBoolean(); }
            set { this["FlPlanned"] = value ? 1 : 0; }
        }

        /// <summary>
        /// Bazı hallerde visit oluşturulurken customerdan bağımsız gps bilgisi alınmak istenebilir. 
        /// </summary>
        public bool FlExclusiveGps
        {
            // Stored as 1 or 0, like FlSent and FlPlanned.
            get { return this["FlExclusiveGps"].ToBoolean(); }
            set { this["FlExclusiveGps"] = value ? 1 : 0; }
        }



        /// <summary>
        /// Returns every visit that still has VR_FL_SENT = 0, in the order the database returns
        /// them.
        /// </summary>
        public static List<Visit> RetrieveAll()
        {
            List<Visit> retVal = new List<Visit>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_VISIT WHERE VR_FL_SENT = 0"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                while (reader.Read()) retVal.Add(new Visit(reader));
            }
            return retVal;
        }

        public static Visit GetInstance(int? idVisit = null)
        {
            return new Visit(idVisit);
        }
        
        private Visit(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// An id loads the stored visit through GetIt. Null gives an empty object for a new visit.
        /// </summary>
        private Visit(int? idVisit)
        {
            if (idVisit.HasValue)
                GetIt(idVisit);
            else
                Initialize(null);
        }

        /// <summary>
        /// Verilen müşteriye göndermemiş ziyaretin varsa döndürür
        /// </summary>
        /// <param name="idCustomer"></param>
        /// <returns></returns>
        public static Visit Retrieve(int idCustomer)
        {
            // Only the first unsent row for the customer is used. When there is none, a new visit
            // is returned with IdCustomer set and FlSent false; this method does not save it.
            string q = "select * from CUS_VISIT where ID_CUSTOMER=@id_customer and VR_FL_SENT=0";

            Visit retVal = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        retVal = new Visit(reader);
                    }
                    else
                    {
                        retVal = Visit.GetInstance(null);
                        retVal.IdCustomer = idCustomer;
                        retVal.FlSent = false;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// dtstart not null olup henüz dtend 'i olmayan bir visit kaydı varsa onu döndürür yoksa yeni bir visit hazırlar.
        /// </summary>
        /// <returns></returns>
        public static Visit RetrieveUnfinishedVisit()
        {
            // A visit counts as unfinished when it has a start time, no end time and is unsent.
            // When none exists, the new visit returned has no customer set.
            string q = "select * from CUS_VISIT where DT_VISIT_START is not null and DT_VISIT_END is null and VR_FL_SENT=0";

            Visit retVal = null;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        retVal = new Visit(reader);                        
                    }
                    else
                    {
                        retVal = Visit.GetInstance(null);
                        retVal.FlSent = false;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// İlk visit zamanından bu yana geçen süreyi döndürür.
        /// </summary>
        /// <returns></returns>
        public static string FirstVisitElapsedTime()
        {
            // Takes the earliest start after today's midnight, so visits from earlier days are
            // ignored. With no such visit the reference time becomes now, and the result is
            // normally "00:00:00".
            string q = "select min(DT_VISIT_START) FIRST_VISIT_DATE from CUS_VISIT where DT_VISIT_START>@DT_TODAY ";
            DateTime firstVisitDate = new DateTime();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "DT_TODAY", DbType.DateTime, DateTime.Today);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    // MIN without GROUP BY always returns one row, and its column is NULL when
                    // nothing matched. The DBNull check catches that case.
                    if (reader.Read() && !object.ReferenceEquals(reader["FIRST_VISIT_DATE"], DBNull.Value))
                    {
                        firstVisitDate = Convert.ToDateTime(reader["FIRST_VISIT_DATE"]);
                    }
                    else
                    {
                        firstVisitDate = DateTime.Now;
                    }
                }
            }

            // Seconds are truncated to an int and split into hours, minutes and seconds. For
            // example, 3725 s gives 1, 62 % 60 = 2 and 5, shown as "01:02:05". Hours are not
            // capped, so 100 hours show as "100".
            int sn = (int)DateTime.Now.Subtract(firstVisitDate).TotalSeconds;
            string retVal = null;
            retVal = (sn / 3600).ToString().PadLeft(2, '0') + ":" + (sn / 60 % 60).ToString().PadLeft(2, '0') + ":" + (sn % 60).ToString().PadLeft(2, '0');

            return retVal;
        }
        /// <summary>
        /// SelectedCustomer uygun Customer nesnesini temsil eden
        /// referansı ihtiva eder.
        /// </summary>
        public Customer SelectedCustomer
        {
            get
            {
                // The customer is loaded once. While IdCustomer is null nothing is cached, and
                // each read returns null.
                if (_SelectedCustomer == null)
                {
                    if (IdCustomer.HasValue)
                        _SelectedCustomer = Customer.GetInstance(IdCustomer);
                }

                return _SelectedCustomer;
            }
        }
        /// <summary>
        /// Seçili Customer'un ana müşterisi tam bağımlı ana hesap ise true döner
        /// </summary>
		public bool IsDependentBranch
		{
			get
			{
				// True only when the customer held by UIFacade.Visit has a main customer whose
				// account type is MainAccount_FullDependent. The first result is cached in this
				// instance and is not recomputed if that customer changes later.
				if (!_isDependentBranch.HasValue)
					_isDependentBranch = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer.HasValue
											&& Customer.GetInstance(MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer).
											IdAccountType == Customer.AccountTypes.MainAccount_FullDependent;									

				return _isDependentBranch.Value;
			}
		}
        public bool IsChainDelivery
		{
			get
			{
				// The && stops before loading the main customer when UIFacade.IsDependentBranch is
				// false. Otherwise the result is true when that main customer has no dealer id.
				if (!_isChainDelivery.HasValue)
					_isChainDelivery = MobileLibrary.UIFacade.IsDependentBranch 
                        && !Customer.GetInstance(MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer).IdDealer.HasValue;
				return _isChainDelivery.Value;
			}
		}
        
        public List<SUR.Survey> CustomerSurveys
        {
            get
            {
                // A null from Surveys leaves the cache empty, so the next read asks again. The
                // same holds for the two lists below.
                if (_customerSurveys == null) _customerSurveys = MobileLibrary.UIFacade.Visit.SelectedCustomer.Surveys;
                return _customerSurveys;
            }
        }

        public List<int> CustomerRestrictedProductIDs
        {
            get
            {
                if (_customerRestrictedProductIDs == null) _customerRestrictedProductIDs = MobileLibrary.UIFacade.Visit.SelectedCustomer.RestrictedProductIDs;
                return _customerRestrictedProductIDs;
            }
        }

        public List<int> CustomerChainStoreCodes
        {
            get
            {
                if (_customerChainStoreCodes== null) _customerChainStoreCodes= MobileLibrary.UIFacade.Visit.SelectedCustomer.ChainStoreCodes;
                return _customerChainStoreCodes;
            }
        }
    }
}
