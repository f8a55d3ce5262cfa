/*
 * Declares shared enumerations for list item order and type, report and data source identifiers
 * and list item layouts, plus the IAction contract and two event handler delegates; it holds no
 * logic.
 */
using Android.App;

namespace iSalesDroid
{
	/// <summary>
	/// SyncErrors tags the first and last rows First and Last, and a lone row One.
	/// </summary>
	public enum ItemOrder
	{
		Normal,First,Last,One
	}
	/// <summary>
	/// Child = None gives Child the value 0, so the two compare equal and cannot be told apart at
	/// run time.
	/// </summary>
	public enum ItemType { None, Default, Seperator, Navigation, HeaderDetail, Action, Button, OrderSummary, OrderItem, Save, Cancel, Spinner, Child = None }

	public enum ReportId
	{
		RouteKpi = 0,
		Penetration = 1,
		Stock = 2,
		Order = 3,
		Product = 4,
		Document = 5,
		DailySales = 6,
        BrandCategory = 7,
	}

	public enum DataSourceTypes
	{
		CustomerSearch,
		CustomerMessages,
		AccountingHistoryPayments,
		AccountingHistoryInvoices,
		SalesHistory,
		OrderProducts,
		Basket,
		Survey
	}

	public enum ListItemLayoutTypes
	{
		/// <summary>
		/// Header holds a fixed number while the others reuse generated Resource.Layout IDs;
		/// several members share an ID, such as CustomerMessages, SalesHistoryChild and
		/// CustomerInfo, so ToString on such a value may return any of those names.
		/// </summary>
		Header = 2130903068,
		Button = Resource.Layout.Button,
		CustomerInfo = Resource.Layout.CustomerInfo,
		CustomerSearch = Resource.Layout.CustomerSearch,
		CustomerMessages = Resource.Layout.CustomerInfo,
		CustomerPromotions = Resource.Layout.CustomerPromotions,
		AccountingHistoryPayments = Resource.Layout.AccountingHistoryPayments,
		AccountingHistoryInvoices = Resource.Layout.CustomerPromotions,
		SalesHistoryChild = Resource.Layout.CustomerInfo,
		SalesHistoryHeader = Resource.Layout.Button,
		OrderHeader = Resource.Layout.Button,
        Survey = Resource.Layout.Survey
	}

	/// <summary>
	/// Implementers supply enabled and disabled drawable IDs and the work done by PerformAction.
	/// </summary>
	public interface IAction
	{
		int Drawable { get; }
		int DrawableDisabled { get; }
		void PerformAction();
	}

	public delegate void ScreenChangedEventHandler(object sender, System.EventArgs e);
	public delegate void ValueChangedEventHandler(object sender, System.EventArgs e);
}
