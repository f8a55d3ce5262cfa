/*
 * Customer wraps one row of the local customer table, reading each column by key through the base
 * object's indexer and converting it with extension helpers. Instances come from GetInstance,
 * which either loads a row by id or starts a blank record with a zeroed parameter string, or from
 * SearchBarcode, which builds one from a reader row. Static members run SQL against the local
 * database through SfaDb: counting today's planned visits, stamping or clearing visit dates,
 * checking risk limits, and summing unsent sales and collections. Computed properties fetch
 * related data such as balance, promotions, price lists and bank on demand, and three of them
 * cache their result in private fields for the object's lifetime.
 */
using System;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using System.Text;
using ORD;
using PRD;
using PRM;
using CUS;
using ACC;

namespace CUS
{
	/// <summary>
	/// Only DsAnsweredSurvey, FlPosMandatory and FlGpsApproved have setters, and they write into
	/// the same keyed values the getters read.
	/// </summary>
	[Serializable]
	public class Customer : CyrivexDbObject
	{
		#region DB FIELDS
		public int? IdCustomer {
			get { return this ["IdCustomer"].ToNullable<int> (); }
		}
		
		public int? IdDealer {
			get { return this ["IdDealer"].ToNullable<int> (); }
		}
		
		public int? IdEntity {
			get { return this ["IdEntity"].ToNullable<int> (); }
		}
		
		public int? IdPriceListType {
			get { return this ["IdPriceListType"].ToNullable<int> (); }
		}
		
		public string DsTitle {
			get { return this ["DsTitle"].ToString(); }
		}
		
		public string DsSignboard {
			get { return this ["DsSignboard"].ToString(); }
		}
		
		public string DsTaxOffice {
			get { return this ["DsTaxOffice"].ToString(); }
		}
		
		public string DsTaxNo {
			get { return this ["DsTaxNo"].ToString(); }
		}
		
		public string DsIndustryCode1 {
			get { return this ["DsIndustryCode1"].ToString(); }
		}
		
		public string DsIndustryCode2 {
			get { return this ["DsIndustryCode2"].ToString(); }
		}
		
		public string DsIndustryCode3 {
			get { return this ["DsIndustryCode3"].ToString(); }
		}
		
		public string DsRegistryNo1 {
			get { return this ["DsRegistryNo1"].ToString(); }
		}
		
		public string DsRegistryNo2 {
			get { return this ["DsRegistryNo2"].ToString(); }
		}
		
		public string DsBarcode {
			get { return this ["DsBarcode"].ToString (); }
		}
		
		/// <summary>
		/// Builds a new list on every read, in the fixed order cash, credit card, cheque, bond,
		/// with one entry for each flag that is set; it is empty when no flag is set.
		/// </summary>
		public List<PaymentType> ValidPaymentTypes {
			get {
				List<ACC.PaymentType> list = new List<ACC.PaymentType> ();
				if (FlPaymentTypeCash)
					list.Add (ACC.PaymentType.GetInstance (ACC.PaymentTypes.Cash.ToInt32 ()));
				if (FlPaymentTypeCreditCard)
					list.Add (ACC.PaymentType.GetInstance (ACC.PaymentTypes.CreditCard.ToInt32 ()));
				if (FlPaymentTypeCheque)
					list.Add (ACC.PaymentType.GetInstance (ACC.PaymentTypes.Cheque.ToInt32 ()));
				if (FlPaymentTypeBond)
					list.Add (ACC.PaymentType.GetInstance (ACC.PaymentTypes.Bond.ToInt32 ()));
				return list;
			}
		}
		
		/// <summary>
		/// FlPaymentTypes is a positional string of flag characters: index 0 cash, 1 credit card, 2
		/// cheque, 3 bond. A flag is true only when its character is exactly "1", so "1010" enables
		/// cash and cheque. The string needs at least four characters, because Substring throws
		/// when the index is past its end.
		/// </summary>
		public bool FlPaymentTypeCash {
			get { return this ["FlPaymentTypes"].ToString ().Substring (0, 1) == "1"; }
		}
		
		public bool FlPaymentTypeCreditCard {
			get { return this ["FlPaymentTypes"].ToString ().Substring (1, 1) == "1"; }
		}
		
		public bool FlPaymentTypeCheque {
			get { return this ["FlPaymentTypes"].ToString ().Substring (2, 1) == "1"; }
		}
		
		public bool FlPaymentTypeBond {
			get { return this ["FlPaymentTypes"].ToString ().Substring (3, 1) == "1"; }
		}
		
		public short? MtPaymentDue {
			get { return this ["MtPaymentDue"].ToNullable<short> (); }
		}
		
		public int IdChannel1 {
			get { return this ["IdChannel1"].ToInt32 (); }
		}
		
		public int IdChannel2 {
			get { return this ["IdChannel2"].ToInt32 (); }
		}
		
		public int IdChannel3 {
			get { return this ["IdChannel3"].ToInt32 (); }
		}
		
		public int IdChannel4 {
			get { return this ["IdChannel4"].ToInt32 (); }
		}
		
		public short? IdDiscountType {
			get { return this ["IdDiscountType"].ToNullable<short> (); }
		}
		
		/// <summary>
		/// CheckCustomerRisk returns the customer's stored action when the limit is exceeded and
		/// Allow otherwise, so NotSet can also come back from that check.
		/// </summary>
		public enum RiskActions
		{
			NotSet = 0,
			Warning = 1,
			Disallow = 2,
			Allow = 3
		}
		
		public RiskActions IdRiskAction {
			get { return this ["IdRiskAction"].ObjectToEnum<RiskActions> (); }
		}
		
		/// <summary>
		/// Each value selects which open amounts CheckCustomerRisk adds to the balance; NotSet
		/// matches no case there and so never triggers the risk action.
		/// </summary>
		public enum RiskTypes
		{
			NotSet = 0,
			Balance = 1,
			Balance_Cheque = 2,
			Balance_Bond = 3,
			Balance_Cheque_Bond = 4
		}
		
		public RiskTypes IdRiskType {
			get { return this ["IdRiskType"].ObjectToEnum<RiskTypes> (); }
		}
		
		/// <summary>
		/// A missing limit reads as 0, so with a risk type set, any positive total exceeds the
		/// limit.
		/// </summary>
		public decimal MtRiskLimit {
			get { return (this ["MtRiskLimit"].ToNullable<decimal> () ?? 0); }
		}
		
		public enum AccountTypes
		{
			SingleAccount = 1,
			MainAccount_FullDependent = 2,
			MainAccount_Independent = 3
		}
		
		public AccountTypes IdAccountType {
			get { return this ["IdAccountType"].ObjectToEnum<AccountTypes> (); }
		}
		
		public int? IdMainCustomer {
			get { return this ["IdMainCustomer"].ToNullable<int> (); }
		}
		
		public int? IdPassiveReason {
			get { return this ["IdPassiveReason"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode1 {
			get { return this ["IdGroupCode1"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode2 {
			get { return this ["IdGroupCode2"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode3 {
			get { return this ["IdGroupCode3"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode4 {
			get { return this ["IdGroupCode4"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode5 {
			get { return this ["IdGroupCode5"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode6 {
			get { return this ["IdGroupCode6"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode7 {
			get { return this ["IdGroupCode7"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode8 {
			get { return this ["IdGroupCode8"].ToNullable<int> (); }
		}
		
		public int? IdGroupCode9 {
			get { return this ["IdGroupCode9"].ToNullable<int> (); }
		}
		
		public int? IdDynamicVolume1 {
			get { return this ["IdDynamicVolume1"].ToNullable<int> (); }
		}
		
		public int? IdDynamicVolume2 {
			get { return this ["IdDynamicVolume2"].ToNullable<int> (); }
		}
		
		public int? IdDynamicVolume3 {
			get { return this ["IdDynamicVolume3"].ToNullable<int> (); }
		}
		
		public int? IdDynamicVolume4 {
			get { return this ["IdDynamicVolume4"].ToNullable<int> (); }
		}
		
		public int? IdDynamicVolume5 {
			get { return this ["IdDynamicVolume5"].ToNullable<int> (); }
		}
		
		public decimal? MtDynamicVolume1 {
			get { return this ["MtDynamicVolume1"].ToNullable<int>(); }
		}
		
		public decimal? MtDynamicVolume2 {
			get { return this ["MtDynamicVolume2"].ToNullable<int>(); }
		}
		
		public decimal? MtDynamicVolume3 {
			get { return this ["MtDynamicVolume3"].ToNullable<int>(); }
		}
		
		public decimal? MtDynamicVolume4 {
			get { return this ["MtDynamicVolume4"].ToNullable<int>(); }
		}
		
		public decimal? MtDynamicVolume5 {
			get { return this ["MtDynamicVolume5"].ToNullable<int>(); }
		}
		
		public int? MtMultiSelect1 {
			get { return this ["MtMultiSelect1"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect2 {
			get { return this ["MtMultiSelect2"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect3 {
			get { return this ["MtMultiSelect3"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect4 {
			get { return this ["MtMultiSelect4"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect5 {
			get { return this ["MtMultiSelect5"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect6 {
			get { return this ["MtMultiSelect6"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect7 {
			get { return this ["MtMultiSelect7"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect8 {
			get { return this ["MtMultiSelect8"].ToNullable<int> (); }
		}
		
		public int? MtMultiSelect9 {
			get { return this ["MtMultiSelect9"].ToNullable<int> (); }
		}
		
		/// <summary>
		/// Seven-character visit-day mask in which position 1 is Monday and position 7 is Sunday.
		/// IsVisitPlanned and NextVisitDate look for "1", while PlannedVisitsQuantity counts any
		/// character other than "0".
		/// </summary>
		public string DsDays {
			get { return this ["DsDays"].ToString (); }
		}
		
		public decimal MtMinOrderAmount {
			get { return this ["MtMinOrderAmount"].ToDecimal (); }
		}
		
		/// <summary>
		/// Visit cycle length in weeks; values above 1 switch on the week check against DtInitial,
		/// and NextVisitDate treats 0 as 1.
		/// </summary>
		public short MtFrequency {
			get { return this ["MtFrequency"].ToInt16 (); }
		}
		
		public short MtSeq1 {
			get { return this ["MtSeq1"].ToInt16 (); }
		}
		
		public short MtSeq2 {
			get { return this ["MtSeq2"].ToInt16 (); }
		}
		
		public short MtSeq3 {
			get { return this ["MtSeq3"].ToInt16 (); }
		}
		
		public short MtSeq4 {
			get { return this ["MtSeq4"].ToInt16 (); }
		}
		
		public short MtSeq5 {
			get { return this ["MtSeq5"].ToInt16 (); }
		}
		
		public short MtSeq6 {
			get { return this ["MtSeq6"].ToInt16 (); }
		}
		
		public short MtSeq7 {
			get { return this ["MtSeq7"].ToInt16 (); }
		}
		
		/// <summary>
		/// Anchor date of the visit cycle; week parity in the visit checks is measured from it.
		/// </summary>
		public DateTime DtInitial {
			get { return this ["DtInitial"].ToDateTime (); }
		}
		
		public int IdCustomerAddress {
			get { return this ["IdCustomerAddress"].ToInt32 (); }
		}
		
		public string DsAddress {
			get { return this ["DsAddress"].ToString (); }
		}
		
		public string DsAddressDescription {
			get { return this ["DsAddressDescription"].ToString (); }
		}
		
		public string DsZipCode {
			get { return this ["DsZipCode"].ToString (); }
		}
		
		public string DsCity {
			get { return this ["DsCity"].ToString (); }
		}
		
		public string DsTown {
			get { return this ["DsTown"].ToString (); }
		}
		
		public string DsRegion {
			get { return this ["DsRegion"].ToString (); }
		}
		
		public string DsTelephone {
			get { return this ["DsTelephone"].ToString (); }
		}
		
		public string DsPassiveCode {
			get { return this ["DsPassiveCode"].ToString (); }
		}
		
		public string DsAnsweredSurvey {
			get { return this ["DsAnsweredSurvey"].ToString (); }
			set { this ["DsAnsweredSurvey"] = value; }
		}
		
		public decimal? MtLatitude {
			get { return this ["MtLatitude"].ToNullable<decimal> (); }
		}
		
		public decimal? MtLongitude {
			get { return this ["MtLongitude"].ToNullable<decimal> (); }
		}
		
		public bool FlMemAuditFound {
			get { return this ["FlMemAuditFound"].ToBoolean (); }
		}
		
		public int? IdCustomerAgreement {
			get { return this ["IdCustomerAgreement"].ToNullable<int> (); }
		}
		
		public string DsAgreementNo {
			get { return this ["DsAgreementNo"].ToString (); }
		}
		
		public DateTime? DtValidFrom {
			get { return this ["DtValidFrom"].ToNullable<DateTime> (); }
		}
		
		public DateTime? DtValidTo {
			get { return this ["DtValidTo"].ToNullable<DateTime> (); }
		}
		#endregion
		
		/// <summary>
		/// The reader must already be positioned on a row by Read before it is passed in.
		/// </summary>
		private Customer(SqliteDataReader reader)
		{
			Initialize (reader);
		}
		
		/// <summary>
		/// Without an id, DsParameter is filled with twenty "0" characters so that every AppFields
		/// flag reads false instead of failing in Substring on a missing value.
		/// </summary>
		private Customer(int? idCustomer)
		{
			if (idCustomer.HasValue) {
				GetIt (idCustomer.HasValue ? (long?)idCustomer.Value : null);
			} else {
				Initialize (null);
				this ["DsParameter"] = "00000000000000000000";
			}
		}
		
		/// <summary>
		/// Same blank record as the null-id branch above.
		/// </summary>
		private Customer()
		{
			Initialize (null);
			this ["DsParameter"] = "00000000000000000000";
		}
		
		/// <summary>
		/// Only the first matching row is used, and null is returned when none matches. Rows whose
		/// day mask is NULL are excluded.
		/// </summary>
		public static Customer SearchBarcode(string dsBarcode)
		{
			Customer customer = null;
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_CUSTOMER WHERE DS_BARCODE = @DS_BARCODE AND DS_DAYS IS NOT NULL")) {
				SfaDb.AddInParameter (cmd, "DS_BARCODE", DbType.String, dsBarcode);
				using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd)) {
					if (reader.Read())
						customer = new Customer(reader);
				}
			}
			return customer;
		}
		
		/// <summary>
		/// Counts customers whose day mask has a character other than "0" at today's position. .NET
		/// numbers Sunday 0 and Monday 1 through Saturday 6, so Sunday is remapped to 7, giving
		/// Monday 1 to Sunday 7 as the 1-based substring position; a Wednesday reads position 3.
		/// Rows with a NULL mask give NULL in the comparison and are not counted.
		/// </summary>
		public static object PlannedVisitsQuantity()
		{
            string sql = "select count(*) from CUS_CUSTOMER cus " +
				"where substring(cus.DS_DAYS, @DAY_OF_WEEK, 1) <>'0'";
			SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql);
			try {
				SfaDb.AddInParameter (cmd, "DAY_OF_WEEK", DbType.Int32, DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? 7 : DateTime.Today.DayOfWeek.ToInt32 ());
				return Convert.ToInt32 (SfaDb.ExecuteScalar (cmd));
			} finally {
				if (cmd != null)
					cmd.Dispose ();
			}
		}
		
		/// <summary>
		/// Loads the customer and a fresh balance, adds the proposed amount to the balance plus the
		/// open amounts chosen by IdRiskType, and returns the stored action only when the sum is
		/// strictly greater than MtRiskLimit. Example: balance 800, open cheques 150, amount 100
		/// and limit 1000 give 1050 under Balance_Cheque, so the action is returned; under Balance
		/// the sum is 900, so the result is Allow.
		/// </summary>
		public static Customer.RiskActions CheckCustomerRisk(int idCustomer, decimal mtAmount)
		{
			Customer.RiskActions retValue = RiskActions.Allow;
			Customer customer = Customer.GetInstance(idCustomer);
			ACC.CustomerBalance cb = null;
			cb = CustomerBalance.GetInstance (customer.IdCustomer);
			switch (customer.IdRiskType) {
				case RiskTypes.Balance:
					if (cb.MtBalance + mtAmount > customer.MtRiskLimit) {
						retValue = customer.IdRiskAction;
					}
					break;
				case RiskTypes.Balance_Cheque:
					if (cb.MtBalance + cb.MtOpenCheque + mtAmount > customer.MtRiskLimit) {
						retValue = customer.IdRiskAction;
					}
	
					break;
				case RiskTypes.Balance_Bond:
					if (cb.MtBalance + cb.MtOpenBond + mtAmount > customer.MtRiskLimit) {
						retValue = customer.IdRiskAction;
					}
	
					break;
				case RiskTypes.Balance_Cheque_Bond:
					if (cb.MtBalance + cb.MtOpenCheque + cb.MtOpenBond + mtAmount > customer.MtRiskLimit) {
						retValue = customer.IdRiskAction;
					}
					break;
			}
			customer = null;
			return retValue;
		}
		
		/// <summary>
		/// A default value (0 and null) means no customer discount applies.
		/// </summary>
		public struct CustomerDiscount
		{
			public decimal MtDiscount;
			public string DsDiscount;
		}
		
		/// <summary>
		/// Only the customer-discount promotion with the latest DtValidFrom is consulted. Within
		/// it, the first discount whose group equals the product's discount group is used; if none
		/// matches, older promotions are not tried. The matched discount's MtDiscount must have a
		/// value, since .Value throws on null.
		/// </summary>
		public static Customer.CustomerDiscount RetrieveCustomerDiscount(List<PRM.Promotion> promos, PRD.Product product)
		{
			Customer.CustomerDiscount retValue = new Customer.CustomerDiscount ();
			PRM.Promotion promotion = promos.Where (e => e.IdPromotionType.Equals (PRM.PromotionTypes.CustomerDiscount)).OrderByDescending (e => e.DtValidFrom).FirstOrDefault ();
			if (promotion != null) {
				PRM.PromotionDiscount promoDiscount = promotion.Discounts.Where (e => e.IdDiscountGroup.Equals (product.IdDiscountGroup)).FirstOrDefault ();
				if (promoDiscount != null) {
					retValue.MtDiscount = promoDiscount.MtDiscount.Value;
					retValue.DsDiscount = promoDiscount.DsDiscount;
				}
			}
			return retValue;
		}
		
		/// <summary>
		/// Gets the selected customer instance from local db
		/// </summary>
		/// <returns>Instance of the Customer with provided it in database scope
		/// If idCustomer is null, a new instance ois returned.</returns>
		public static Customer GetInstance(int? idCustomer)
		{
			return new Customer(idCustomer);
		}
		
		public static void ClearVisitDates()
		{
			// Resets the last-visit stamp on every customer row at once.
			string sql = "update CUS_CUSTOMER set DT_LAST_VISIT = NULL";
			SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql);
			SfaDb.ExecuteNonQuery(cmd);
		}
		
		/// <summary>
		/// Stamps the current local time, not only the date.
		/// </summary>
		public static void FlagVisit(int idCustomer)
		{
			string sql = "update CUS_CUSTOMER set DT_LAST_VISIT = @dt_last_visit where ID_CUSTOMER = @id_customer";
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql)) {
				SfaDb.AddInParameter (cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
				SfaDb.AddInParameter (cmd, "DT_LAST_VISIT", DbType.DateTime, DateTime.Now);
				SfaDb.ExecuteNonQuery (cmd);
			}
		}
		
		/// <summary>
		/// Returns the overall sales total first, then one entry per category, then the collection
		/// total. Sales are net price plus tax over valid detail lines of unsent, non-cancelled
		/// orders, excluding orders booked against the agent's own customer id. Each category
		/// amount is rounded to two places before being added, so the total equals the sum of the
		/// shown values: 10.004 and 5.006 show as 10.00 and 5.01, with a total of 15.01.
		/// </summary>
		public static List<KeyValuePair<string, string>> RetrieveStatistics()
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append (" select ");
			sb.Append ("    cat.DS_CATEGORY, sum (detail.MT_PRICE_NET + detail.MT_TAX_AMOUNT) AMOUNT ");
			sb.Append (" from ");
			sb.Append ("    ORD_ORDER_HEADER ord, ORD_ORDER_DETAIL detail, PRD_PRODUCT product, PRD_CATEGORY cat");
			sb.Append (" where ");
			sb.Append ("    ord.VR_FL_SENT = 0 ");
			sb.Append ("    and detail.ID_ORDER = ord.ID_ORDER and detail.VALID = 1 ");
			sb.Append ("    and ord.ID_ORDER_STATUS <> @ID_ORDER_STATUS");
			sb.Append ("    and product.ID_PRODUCT = detail.ID_PRODUCT ");
			sb.Append ("    and cat.ID_CATEGORY = product.ID_CATEGORY ");
			sb.Append ("    and ord.ID_CUSTOMER <> @ID_CUSTOMER");
			sb.Append (" group by cat.DS_CATEGORY");
			List<KeyValuePair<string, string>> returnValue = new List<KeyValuePair<string, string>> ();
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sb.ToString())) {
				SfaDb.AddInParameter (cmd, "ID_ORDER_STATUS", DbType.Int32, ORD.OrderStatuses.Cancelled.ToInt32 ());
				SfaDb.AddInParameter (cmd, "ID_CUSTOMER", DbType.Int32, Utils.SfaAgentId);
				decimal amount = 0;
				using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd)) {
					while (reader.Read()) {
						returnValue.Add (new KeyValuePair<string, string> (reader ["DS_CATEGORY"].ToString (), Math.Round (Convert.ToDecimal (reader ["AMOUNT"]), 2).ToString ()));
						amount = amount + Math.Round (Convert.ToDecimal (reader ["AMOUNT"]), 2);
					}
					// Inserted at index 0 after the loop, because the total is only known once
					// every category row has been read.
					returnValue.Insert (0, new KeyValuePair<string, string> ("общий Реализация", amount.ToString ()));
				}
				// Clears the builder so it can be reused for the second query.
				sb.Length = 0;
				sb.Append (" select ");
				sb.Append ("    sum (MT_CREDIT) AMOUNT ");
				sb.Append (" from ");
				sb.Append ("    ACC_TRANSACTION acc");
				sb.Append (" where ");
				sb.Append ("    acc.ID_TRANSACTION_STATUS = @ID_TRANSACTION_STATUS");
				sb.Append ("    and acc.VR_FL_SENT = 0");
				using (SqliteCommand cmd2 = SfaDb.GetSqlStringCommand(sb.ToString())) {
					SfaDb.AddInParameter (cmd2, "ID_TRANSACTION_STATUS", DbType.Int32, ACC.TransactionStatuses.Posted.ToInt32 ());
					using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd2)) {
						// SUM returns NULL when no posted, unsent transaction exists, and that
						// case is reported as 0.
						if (reader.Read () && !object.ReferenceEquals (reader ["AMOUNT"], System.DBNull.Value))
							amount = Math.Round (Convert.ToDecimal (reader ["AMOUNT"]), 2);
						else
							amount = 0;
						returnValue.Add (new KeyValuePair<string, string> ("общий Сбор", amount.ToString ()));
					}
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Changes only the stored row; the FlPosMandatory value of any Customer already loaded
		/// stays as it was.
		/// </summary>
		public static void MarkAsPosCounted(int idCustomer)
		{
			string sql = "update CUS_CUSTOMER set FL_POS_MANDATORY=0 where ID_CUSTOMER=@id_customer";
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql)) {
				SfaDb.AddInParameter (cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
				SfaDb.ExecuteNonQuery (cmd);
			}
		}
		
		#region AppFields
		/// <summary>
		/// DsParameter is a positional flag string: indexes 0 to 6 and 8 to 10 are read below, and
		/// a flag is true only for the character "1".
		/// </summary>
		public bool FlShowSignboardAtInvoice {
			get { return this ["DsParameter"].ToString ().Substring (0, 1) == "1"; }
		}
		
		public bool FlShowNetPriceAtInvoice {
			get { return this ["DsParameter"].ToString ().Substring (1, 1) == "1"; }
		}

		public bool FlDontShowBalanceAtInvoice {
			get { return this ["DsParameter"].ToString ().Substring (2, 1) == "1"; }
		}
		
		public bool FlFreeOfTax {
			get { return this ["DsParameter"].ToString ().Substring (3, 1) == "1"; }
		}
		
		public bool FlDontApplyPromotion {
			get { return this ["DsParameter"].ToString ().Substring (4, 1) == "1"; }
		}
		
		public bool FlStopSales {
			get { return this ["DsParameter"].ToString ().Substring (5, 1) == "1"; }
		}
		
		public bool FlTaxNoNotExists {
			get { return this ["DsParameter"].ToString ().Substring (6, 1) == "1"; }
		}
		
		public bool FlRequiresProductQualityCertificates {
			get { return this ["DsParameter"].ToString ().Substring (8, 1) == "1"; }
		}
		
		public bool FlDistributeFreeGoods {
			get { return this ["DsParameter"].ToString ().Substring (9, 1) == "1"; }
		}
		
		public bool FlDefaultPriceListForPricelessProducts {
			get { return this ["DsParameter"].ToString ().Substring (10, 1) == "1"; }
		}

		/// <summary>
		/// Stores 1 or 0 in memory rather than a boolean.
		/// </summary>
		public bool FlPosMandatory {
			get { return this ["FlPosMandatory"].ToBoolean (); }
			set {
				this ["FlPosMandatory"] = (value ? 1 : 0);
			}
		}
		public bool FlGpsApproved {
			get { return this ["FlGpsApproved"].ToBoolean (); }
			set {
				this ["FlGpsApproved"] = (value ? 1 : 0);
			}
		}

		/// <summary>
		/// Loads the main customer on every read; when there is no main customer id, this reads the
		/// title of a blank record.
		/// </summary>
		public string DsMainCustomer {
			get {
				Customer customer = GetInstance (IdMainCustomer);
				return customer.DsTitle;
			}
		}
		
		/// <summary>
		/// Fetches a fresh balance record on each read; nothing is cached.
		/// </summary>
		public decimal MtBalance {
			get {
				ACC.CustomerBalance cb = CustomerBalance.GetInstance (IdCustomer);
				return cb.MtBalance;
			}
		}
		
		public decimal MtOverduedAmount {
			get {
				ACC.CustomerBalance cb = CustomerBalance.GetInstance (IdCustomer);
				return cb.MtOverduedAmount;
			}
		}
		
		/// <summary>
		/// The record whose id equals the agent id gets the agent's promotions, and every other
		/// customer gets its own; both are evaluated for today and are not cached.
		/// </summary>
		public List<Promotion> Promotions {
			get {
				if (IdCustomer == Utils.SfaAgentId && IdCustomer != null)
					return Promotion.RetrieveByAgent (this, DateTime.Today);
				return Promotion.RetrieveByCustomer (this, DateTime.Today);
			}
		}
		
		/// <summary>
		/// Cache filled on the first read and kept for the life of the object.
		/// </summary>
		List<FavoriteDetail> _favoriteProducts;
		public List<FavoriteDetail> FavoriteProducts {
			get {
				if (_favoriteProducts == null)
					_favoriteProducts = FavoriteDetail.RetrieveByCustomer (this);
				return _favoriteProducts;
			}
		}
		
		public List<SUR.Survey> Surveys {
			get { return SUR.Survey.RetrieveByCustomer (this); }
		}
		
		/// <summary>
		/// The agent's own record has no restricted products.
		/// </summary>
		public List<int> RestrictedProductIDs {
			get {
				if (IdCustomer == Utils.SfaAgentId && IdCustomer != null)
					return new List<int> ();
				return PRD.ProductGroup.RestrictedProductIDs (this, DateTime.Today);
			}
		}
		
		/// <summary>
		/// Uses the main customer's id, so all customers under the same main account get the same
		/// list; records without a main customer get an empty list.
		/// </summary>
		public List<int> ChainStoreCodes {
			get {
				List<int> retVal = new List<int> ();
				if (IdCustomer != Utils.SfaAgentId && IdMainCustomer != null)
					retVal = PRD.ChainStoreCode.RetrieveProductIDs(IdMainCustomer.Value);
				return retVal;
			}
		}
		
		/// <summary>
		/// Joins the descriptions of the first two channels with "/"; the third and fourth channels
		/// are not used.
		/// </summary>
		public string DsChannel {
			get {
				return Channel.GetInstance(IdChannel1).DsChannel + "/" + Channel.GetInstance(IdChannel2).DsChannel;
			}
		}

		/// <summary>
		/// num is the number of days from DtInitial's weekday forward to today's weekday (0 to 6),
		/// so DtInitial plus num is the first date on or after DtInitial that falls on today's
		/// weekday. Today is in a visit week when the day gap is a multiple of 7×MtFrequency.
		/// Example: DtInitial a Monday, frequency 2, today a Wednesday: num is (3-1+7)%7 = 2; a gap
		/// of 28 days gives true and 21 days gives false.
		/// </summary>
		public bool IsThisCorrectVisitWeek {
			get {
				bool retVal = true;
				if (this.MtFrequency > 1) {
					int number1 = DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? 7 : DateTime.Today.DayOfWeek.ToInt32();
					int number2 = DtInitial.DayOfWeek == DayOfWeek.Sunday ? 7 : DtInitial.DayOfWeek.ToInt32();
					int num = (number1 - number2 + 7) % 7;
					retVal = DtInitial.AddDays(num).Subtract(DateTime.Today).Days % (7 * MtFrequency) == 0;
				}
				return retVal;
			}

		}

		public bool IsVisitPlanned {
			get {				
				// The day is numbered Monday 1 to Sunday 7, as in PlannedVisitsQuantity, and only
				// the character "1" counts as a visit day.
				bool retVal = (Extension.Mid(DsDays, DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? 7 : ((int)DateTime.Today.DayOfWeek), 1) == "1");
				// The same week check as IsThisCorrectVisitWeek, applied only when today is a
				// visit day.
				if (retVal && MtFrequency > 1)
				{
					int number1 = DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? 7 : DateTime.Today.DayOfWeek.ToInt32();
					int number2 = DtInitial.DayOfWeek == DayOfWeek.Sunday ? 7 : DtInitial.DayOfWeek.ToInt32();
					int num = (number1 - number2 + 7) % 7;
					retVal = DtInitial.AddDays(num).Subtract(DateTime.Today).Days % (7 * MtFrequency) == 0;
				}
				return retVal;
			}
		}
		
		public DateTime NextVisitDate {
			get {
			DateTime retVal = new DateTime ();
			// visitDay is the 1-based position of the first visit day in the mask, or 0 when the
			// mask has no "1".
			int visitDay = DsDays.IndexOf("1") + 1;
			// firstDay is the first date on or after DtInitial that falls on visitDay.
			DateTime firstDay = DtInitial.AddDays((visitDay - (DtInitial.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DtInitial.DayOfWeek) + 7) % 7);
			int frequency = MtFrequency == 0 ? 1 : MtFrequency;
			// Moves forward to the next date in firstDay's cycle, 1 to 7×frequency days ahead;
			// when today is itself a cycle day, a full period is added. Example: frequency 1 and
			// today 9 days after firstDay give 7 - 9%7 = 5 days ahead.
			retVal = DateTime.Today.AddDays(frequency * 7 - DateTime.Today.Subtract(firstDay).Days % (frequency * 7));
			// The search starts at zero-based index (int)DayOfWeek, which under the Monday-1
			// numbering is the position after today's; on Sunday it starts from the beginning of
			// the mask.
			int todayInWeek = DsDays.IndexOf("1", (int)DateTime.Today.DayOfWeek) + 1;
			// A later visit day in the current cycle can come before the date found above.
			// Example: mask "1010000", frequency 1, today Monday: retVal is next Monday,
			// todayInWeek is 3, and next Monday + 2 - 7 is this Wednesday, which is after today
			// and so is chosen.
			if (todayInWeek > 0 && todayInWeek != visitDay) {
				int roundNo = todayInWeek - visitDay;
				DateTime day = retVal.AddDays(roundNo + (frequency * 7 *- 1));
				if (day > DateTime.Today)
					retVal = day;
			}
			return retVal;
			}
		}
		
		/// <summary>
		/// Always returns 0 and reads no column.
		/// </summary>
		public short MtChequeBondPaymentDue {
			get {
				return 0;
			}
		}
		
		List<PriceList> _priceList;
		public List<PriceList> PriceList {
			get {
				if (_priceList == null) {
					// Parameter MtValue.Value throws if the default price list parameter has no
					// value. A customer with no price list type gets the dealer list.
					if (IdPriceListType != null && IdPriceListType != APP.Parameter.GetInstance ("ID_PRICE_LIST_DEFAULT").MtValue.Value) {
						// Customer-specific price list; it is built once and cached in _priceList.
						_priceList = PRD.PriceList.RetrieveByPriceListType (IdPriceListType.Value);
						// Fills gaps from the dealer list only for products the customer list
						// lacks, so the customer's own prices take precedence.
						if (this.FlDefaultPriceListForPricelessProducts) {
							List<int> existingProductIDs = _priceList.Select (e => e.IdProduct).Distinct ().ToList ();
							_priceList.AddRange (Utils.SfaDealerPriceList.Where (e => !existingProductIDs.Contains (e.IdProduct)));
						}
					} else {
						_priceList = Utils.SfaDealerPriceList;
					}
				}
				return _priceList;
			}
		}
		
		CustomerBank _bank;
		/// <summary>
		/// Requires a customer id, since IdCustomer.Value throws InvalidOperationException on a
		/// blank record. The result is cached after the first read.
		/// </summary>
		public CustomerBank Bank {
			get {
				if (_bank == null)
					_bank = CustomerBank.RetrieveByCustomer (IdCustomer.Value);
				return _bank;
			}
		}
		#endregion
	}
}
