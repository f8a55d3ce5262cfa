/*
 * Supplies list, spinner and expandable-list adapters that turn in-memory data into Android row
 * views. GenericListAdapter<T> and GenericExpandableListViewAdapter<T> take a DataSourceTypes
 * value at construction and branch on it in their callbacks. They cast their generic list to the
 * one element type that value implies, so the caller must pass a matching pair.
 * GenericSpinnerAdapter<T> instead asks caller-supplied delegates for each row's id and text, and
 * maps null items to a placeholder. NavigationListViewAdapter and SimpleListViewAdapter work on
 * fixed item types: the first shapes row backgrounds by position, and the second reuses rows
 * through a holder kept in the view's tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using MobileLibrary;

namespace iSalesDroid
{
	/// <summary>
	/// Row model for generic lists; it derives from Java.Lang.Object so an instance can be returned
	/// from an adapter's GetItem, as NavigationListViewAdapter does.
	/// </summary>
	public class GenericDataItem : Java.Lang.Object
	{
		public int			IdItem			{ get; set; }
		public string		DsItem			{ get; set; }
		public string		DsItem2			{ get; set; }
		public string		DsItem3			{ get; set; }
		public string		DsItem4			{ get; set; }
		public Bitmap		Image			{ get; set; }
		public ItemType		ItemType		{ get; set; }
		public ItemOrder	ItemStyle		{ get; set; }
		public bool			FlActive		{ get; set; }
		public bool			Clickable		{ get; set; }

		public GenericDataItem()
		{
			// Rows made with the parameterless constructor are clickable by default.
			Clickable = true;
		}

		public GenericDataItem(int _idItem, string _dsItem, string _dsItem2, ItemOrder _itemStyle = ItemOrder.Normal, ItemType _itemType = ItemType.Default, bool _clickable = true)
		{
			IdItem			= _idItem;
			DsItem			= _dsItem;
			DsItem2			= _dsItem2;
			ItemStyle		= _itemStyle;
			ItemType		= _itemType;
			Clickable 		= _clickable;
		}
		
		/// <summary>
		/// Image-row constructor; Clickable is not assigned here, so it keeps the bool default of
		/// false.
		/// </summary>
		public GenericDataItem(int _idItem, string _dsItem, Bitmap _image, bool _flActive = true)
		{
			IdItem			= _idItem;
			DsItem			= _dsItem;
			Image			= _image;
			FlActive		= _flActive;
		}
	}

	/// <summary>
	/// Single-level list adapter whose element type is fixed by dataSourceType. Each callback casts
	/// itemList with 'as' to the list type that value implies; for example, CustomerSearch needs T
	/// = CUS.CustomerSearch and Survey needs T = SUR.Survey.
	/// </summary>
	public class GenericListAdapter<T> : BaseAdapter
	{
		  private Context						context;
		  private List<T>						itemList;
		  private DataSourceTypes				dataSourceType;

		  public GenericListAdapter(Context _context, List<T> _itemList, DataSourceTypes _dataSourceType)
		  {
				this.context			= _context;
				this.itemList			= _itemList;
				this.dataSourceType		= _dataSourceType;
		  }

		  public override int Count
		  {
				get { return itemList.Count; }
		  }
		  
		  public override Java.Lang.Object GetItem(int position)
 		  {
				return new GenericDataItem();
		  }

		  public override long GetItemId(int position)
		  {
				// Ids come from each element's own key for the listed sources; any other source
				// gets 1 for every row, so ids are not distinct there.
				switch(dataSourceType)
				{
				case DataSourceTypes.CustomerSearch:
					return (itemList as List<CUS.CustomerSearch>)[position].IdCustomer.Value.ToInt64();

				case DataSourceTypes.CustomerMessages:
					return (itemList as List<HHT.Message>)[position].IdMessage.ToInt64();

				case DataSourceTypes.AccountingHistoryPayments:
					return (itemList as List<ACC.TransactionHistory>)[position].IdTransaction.Value.ToInt64();

				case DataSourceTypes.AccountingHistoryInvoices:
					ACC.TransactionHistory.CustomerDebits ch = (itemList as List<ACC.TransactionHistory.CustomerDebits>)[position];
					return ch.IdTransactionDebit.Value.ToInt64();

				case DataSourceTypes.Survey:
					return (itemList as List<SUR.Survey>)[position].IdSurvey.Value.ToInt64();

				default:
					return 1;
				}      	
		  }

		  /// <summary>
		  /// A fresh row is inflated on every call and convertView is overwritten, so recycled rows
		  /// are not reused; each branch picks a layout and fills its text views.
		  /// </summary>
		  public override View GetView(int position, View convertView, ViewGroup parent)
		  {
				LayoutInflater				inflater				= LayoutInflater.From(context);

				// Accounting History
				if(dataSourceType == DataSourceTypes.AccountingHistoryPayments)
				{
					convertView = inflater.Inflate(ListItemLayoutTypes.AccountingHistoryPayments.ToInt32(), null);
					
					ACC.TransactionHistory				th				= (itemList as List<ACC.TransactionHistory>)[position];
					
					TextView							lblDate			= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1);
					lblDate.Text 	= th.DtTransaction.Value.ToShortDateString();
					lblDate.SetTextColor(Color.Black);
					
					TextView							lblDsDocNumber	= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText2);
					lblDsDocNumber.Text			= th.DsDocNumber;
					lblDsDocNumber.SetTextColor(Color.Gray);
					
					TextView							lblMtCredit		= convertView.FindViewById<TextView>(Resource.Id.accounting_history_payment_mtcredit);
					lblMtCredit.Text			= th.MtCredit.ToString();
					lblMtCredit.SetTextColor(Color.Blue);
				}
				else if(dataSourceType == DataSourceTypes.AccountingHistoryInvoices)
				{
					// Invoice rows use the CustomerPromotions layout and fill four cells: the date
					// in black, the document number in gray, the unclosed amount in blue and the
					// debit in red.
					convertView = inflater.Inflate(ListItemLayoutTypes.CustomerPromotions.ToInt32(), null);
					
					ACC.TransactionHistory.CustomerDebits		ch				= (itemList as List<ACC.TransactionHistory.CustomerDebits>)[position];
					
					TextView							lblDtTransaction	= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1);
					lblDtTransaction.Text 	= ch.DtTransaction;
					lblDtTransaction.SetTextColor(Color.Black);
					
					TextView							lblDsDocNumber	= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText2);
					lblDsDocNumber.Text			= ch.DsDocNumber;
					lblDsDocNumber.SetTextColor(Color.Gray);
					
					TextView							lblMtUnclosed	= convertView.FindViewById<TextView>(Resource.Id.accounting_history_payment_mtcredit);
					lblMtUnclosed.Text			= ch.MtUnclosed.ToString();
					lblMtUnclosed.SetTextColor(Color.Blue);
					
					TextView							lblMtDebit		= convertView.FindViewById<TextView>(Resource.Id.accounting_history_invoice_mtdebit);
					lblMtDebit.Text				= ch.MtDebit.ToString();
					lblMtDebit.SetTextColor(Color.Red);
				}
				// Customer Messages
				if(dataSourceType == DataSourceTypes.CustomerMessages)
				{
					convertView = inflater.Inflate(ListItemLayoutTypes.CustomerInfo.ToInt32(), null);

					HHT.Message				message				= (itemList as List<HHT.Message>)[position];										
					TextView				lblMessage			= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1);
					lblMessage.Text							= message.DsMessage;
					// The large text appearance is applied before the color, because
					// SetTextAppearance also sets a text color, which the next line then
					// overrides.
					lblMessage.SetTextAppearance(context, Android.Resource.Attribute.TextAppearanceLarge);
					lblMessage.SetTextColor(Color.Black);
				}
				// Survey
				else if(dataSourceType == DataSourceTypes.Survey)
				{
					convertView = inflater.Inflate(ListItemLayoutTypes.Survey.ToInt32(), null);
					
					SUR.Survey				survey				= (itemList as List<SUR.Survey>)[position];										
					TextView				lblSurvey			= convertView.FindViewById<TextView>(Resource.Id.navitemlist_item);
					lblSurvey.Text							= survey.DsSurvey;
				}

				convertView.FindViewById<RelativeLayout>(Resource.Id.infoRowCellLayout);
				
				return convertView;
		  }
		  
		  /// <summary>
		  /// Only CustomerSearch and Survey rows respond to taps; for every other source, rows are
		  /// shown disabled.
		  /// </summary>
		  public override bool IsEnabled(int position)
		  {
		  		switch(dataSourceType)
		  		{
		  		case DataSourceTypes.CustomerSearch:
		  		case DataSourceTypes.Survey:
		  				return true;
		  		default:
	  					return false;
		  		}
		  }
	}

	/// <summary>
	/// Plain string spinner that uses the platform's simple item layout for the closed spinner and
	/// the drop-down item layout for the open list.
	/// </summary>
	public class GenericSpinnerAdapter : ArrayAdapter<string>
	{
		public GenericSpinnerAdapter(Context _context, List<string> dataList) : base(_context, Android.Resource.Layout.SimpleSpinnerItem, dataList)
		{ 
		    SetDropDownViewResource (Android.Resource.Layout.SimpleSpinnerDropDownItem);
		}
	}

	/// <summary>
	/// Spinner adapter for any element type: the caller supplies how to get an id and a label from
	/// an element, and the adapter never inspects T itself.
	/// </summary>
	public class GenericSpinnerAdapter<T> : BaseAdapter<T>
	{
		public delegate	long	IdDelegate(T t);
		public delegate string	TextDelegate(T t);

		public GenericSpinnerAdapter<T>.IdDelegate		GetIdDelegate		{ get; set; }
		public GenericSpinnerAdapter<T>.TextDelegate	GetTextDelegate		{ get; set; }

		/// <summary>
		/// Rebuilt on each access and reads GetIdDelegate at call time, so a delegate replaced
		/// after construction is picked up; a null element yields long.MinValue instead of reaching
		/// the caller's delegate.
		/// </summary>
		private	GenericSpinnerAdapter<T>.IdDelegate	GetSafeIdDelegate	=> new GenericSpinnerAdapter<T>.IdDelegate  (t => t == null ? long.MinValue : GetIdDelegate.Invoke(t)); 
		/// <summary>
		/// A null element shows EmptyItemText, so a null entry in DataList can act as a "no
		/// selection" row; with the four-argument constructor that row renders as an empty string.
		/// </summary>
		private GenericSpinnerAdapter<T>.TextDelegate	GetSafeTextDelegate	=> new GenericSpinnerAdapter<T>.TextDelegate(t => t == null ? EmptyItemText   : GetTextDelegate.Invoke(t));

		private Context				Context	{ get; set; }
		public IEnumerable<T>		DataList{ get; set; }
		public string				EmptyItemText { get; set; }

		/// <summary>
		/// Shorter form that passes string.Empty as the empty-item text.
		/// </summary>
		public GenericSpinnerAdapter(Context _context, IEnumerable<T> dataList, GenericSpinnerAdapter<T>.IdDelegate idDelegate, GenericSpinnerAdapter<T>.TextDelegate textDelegate) : this(_context,dataList,idDelegate,textDelegate,string.Empty) {}
		public GenericSpinnerAdapter(Context context, IEnumerable<T> dataList, GenericSpinnerAdapter<T>.IdDelegate idDelegate, GenericSpinnerAdapter<T>.TextDelegate textDelegate, string emptyItemText)
		{ 
			// Both delegates are required because every id and label goes through them; checking
			// here makes a null argument fail at construction rather than later while rows are
			// drawn.
			if (idDelegate == null)
				throw new ArgumentNullException("idDelegate");

			if (textDelegate == null)
				throw new ArgumentNullException("textDelegate");
			
			this.Context				= context; 
			this.DataList				= dataList; 
			this.GetIdDelegate			= idDelegate; 
			this.GetTextDelegate		= textDelegate; 
			this.EmptyItemText			= emptyItemText; 
		} 
		          

		/// <summary>
		/// ElementAt and Count() walk DataList when it is not a list, so a lazily evaluated
		/// sequence is re-run on each lookup.
		/// </summary>
		public override T this[int position] => this.DataList.ElementAt(position);
		public override int Count 			 => this.DataList.Count();
		
		public override long GetItemId(int position) => this.GetSafeIdDelegate.Invoke(this[position]);
		public string GetItemValue(int position)	 => this.GetSafeTextDelegate.Invoke(this[position]);

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Reuses convertView when the spinner passes one back, and inflates the platform item
			// layout only for new rows; Text1 is the text view id in that layout.
			var view	= convertView ?? LayoutInflater.FromContext(this.Context).Inflate(Android.Resource.Layout.SimpleSpinnerItem, null); 
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = GetSafeTextDelegate.Invoke(this[position]); 
            return view; 
		} 
		          
		public override View GetDropDownView(int position, View convertView, ViewGroup parent) 
		{ 
			// Same as GetView, but uses the drop-down item layout for the open list.
			var view	= convertView ?? LayoutInflater.FromContext(this.Context).Inflate(Android.Resource.Layout.SimpleSpinnerDropDownItem, null); 
			view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = GetSafeTextDelegate.Invoke(this[position]); 
            return view; 
		}
	}

	/// <summary>
	/// Two-level list adapter in which dataSourceType selects the group type. SalesHistory groups
	/// are HHT.CustomerStatistics with Details as children; OrderProducts groups are
	/// PRD.ProductList with Products as children. Casts go through object because a type parameter
	/// cannot be cast straight to an unrelated class.
	/// </summary>
	public class GenericExpandableListViewAdapter<T> : BaseExpandableListAdapter
	{
		private Context							context;
		private List<T>							groupItems;
		private DataSourceTypes					dataSourceType;
		private LayoutInflater					inflator;

		public GenericExpandableListViewAdapter(Context _context, List<T> _groupItems, DataSourceTypes _dataSourceType)
		{
			context					= _context;
			groupItems				= _groupItems;
			dataSourceType			= _dataSourceType;
			inflator				= LayoutInflater.From(context);
		}

		public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
		{
			return null;
		}
		public override long GetChildId(int groupPosition, int childPosition)
		{
			// Child ids are the detail or product key; other sources return 1.
			if(dataSourceType == DataSourceTypes.SalesHistory)
			{
				return ((HHT.CustomerStatistics)(object)groupItems[groupPosition]).Details[childPosition].IdDetail;
			}
			else if(dataSourceType == DataSourceTypes.OrderProducts)
			{
				return ((PRD.ProductList)(object)groupItems[groupPosition]).Products[childPosition].IdProduct;
			}
			else
				return 1;
		}
		/// <summary>
		/// For sources other than these two, each group reports exactly one child.
		/// </summary>
		public override int GetChildrenCount(int groupPosition)
		{
			if(dataSourceType == DataSourceTypes.SalesHistory)
				return ((HHT.CustomerStatistics)(object)groupItems[groupPosition]).Details.Count;
			else if(dataSourceType == DataSourceTypes.OrderProducts)
				return	((PRD.ProductList)(object)groupItems[groupPosition]).Products.Count;
			else
				return 1;
		}
		/// <summary>
		/// Only SalesHistory children are built here; for other sources the incoming convertView is
		/// returned unchanged.
		/// </summary>
		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			if(dataSourceType == DataSourceTypes.SalesHistory)
			{
				convertView = inflator.Inflate(ListItemLayoutTypes.CustomerInfo.ToInt32(), parent, false);
				HHT.CustomerStatisticsDetail	detail		= ((HHT.CustomerStatistics)(object)groupItems[groupPosition]).Details[childPosition];
				
				TextView						lblInfo1	= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1);
				
				// Details with a visit date show it in long form; otherwise the category name is
				// shown.
				if(detail.DtVisit != null)
				{
					lblInfo1.Text						= detail.DtVisit.Value.ToLongDateString();
				}
				else
				{
					lblInfo1.Text						= detail.DsCategory;
				}
				
				TextView						lblInfo2	= convertView.FindViewById<TextView>(Resource.Id.infoRowCellText2);
				lblInfo2.Text							= detail.MtShow.ToString();            	
				
	         	RelativeLayout					vg			= convertView.FindViewById<RelativeLayout>(Resource.Id.infoRowCellLayout);
	            vg.SetBackgroundResource(Resource.Drawable.defselector_center);
			}
			
            return convertView;
		}
		
		public override Java.Lang.Object GetGroup(int groupPosition)
		{
			return null;
		}
		public override int GroupCount
		{
			get
			{
				return groupItems.Count;
			}
		}
		/// <summary>
		/// SalesHistory uses IdCategory, with 0 when it is null; OrderProducts uses IdBrand.
		/// </summary>
		public override long GetGroupId(int groupPosition)
		{
			if(dataSourceType == DataSourceTypes.SalesHistory)
			{
				return ((HHT.CustomerStatistics)(object)groupItems[groupPosition]).IdCategory.GetValueOrDefault(0);
			}
			else if(dataSourceType == DataSourceTypes.OrderProducts)
			{
				return ((PRD.ProductList)(object)groupItems[groupPosition]).IdBrand;
			}
			else
				return 1;
		}
		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			if(dataSourceType == DataSourceTypes.SalesHistory)
			{
				convertView = inflator.Inflate(ListItemLayoutTypes.Button.ToInt32(), parent, false);
                HHT.CustomerStatistics 	customerStatistics = (HHT.CustomerStatistics)(object)groupItems[groupPosition];
                
                if(customerStatistics.DtVisit != null)
                	convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1).Text = customerStatistics.DtVisit.Value.ToLongDateString();
                else
                	convertView.FindViewById<TextView>(Resource.Id.infoRowCellText1).Text = customerStatistics.DsCategory; 
               		                
				convertView.SetBackgroundColor(Color.SlateGray);
				convertView.SetPadding(0, 10, 0, 10);
			}
			else if(dataSourceType == DataSourceTypes.OrderProducts)
			{
				PRD.ProductList 	productList = (PRD.ProductList)(object)groupItems[groupPosition];
				
				// An IdBrand of -1 selects the first header layout filled with DsBrand; any other
				// id selects the second header layout filled with DsCategoryBrand.
				if(GetGroupId(groupPosition) == -1)
				{
					convertView 			= inflator.Inflate(Resource.Layout.GenericGroupView_1, parent, false);
					convertView.FindViewById<TextView>(Resource.Id.header_1_text1).Text = productList.DsBrand;
				}
				else
				{
					convertView 			= inflator.Inflate(Resource.Layout.GenericGroupView_2, parent, false);
					convertView.FindViewById<TextView>(Resource.Id.header_2_text1).Text = productList.DsCategoryBrand;							
				}
				                
				return convertView;
			}
            
            return convertView;
		}
		
		/// <summary>
		/// Tells the expandable list that group and child ids keep identifying the same items
		/// across data changes, which it can use to preserve expansion and selection state.
		/// </summary>
		public override bool HasStableIds
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Sales history rows cannot be selected; children of every other source can.
		/// </summary>
		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			if(dataSourceType == DataSourceTypes.SalesHistory)
			{
				return false;
			}
			else
				return true;
		}
	}

	#region NavigationListView

	/// <summary>
	/// Adapter for a navigation list of GenericDataItem rows, where each row's background depends
	/// on its place in the list.
	/// </summary>
	public class NavigationListViewAdapter : BaseAdapter
	{
		private Context							context;
		private List<GenericDataItem>			dataList;
		private LayoutInflater					inflater;
		
		public NavigationListViewAdapter(Context _context, List<GenericDataItem> _dataList)
		{
			context					= _context;
			dataList				= _dataList;
			inflater				= LayoutInflater.FromContext(context);
		}
		
		public override int Count
		{
			get
			{
				return dataList.Count;
			}
		}
		public override Java.Lang.Object GetItem(int position)
		{
			return dataList[position];							
		}
		public override long GetItemId(int position)
		{
			// The row id is the item's IdItem, so click handlers receive that value as the id.
			return dataList[position].IdItem;				
		}
		public override	View GetView(int position, View convertView, ViewGroup parent)
		{
			// A new row is inflated each time, so the image background set for an earlier FlActive
			// item cannot carry over to another row.
			convertView = inflater.Inflate(Resource.Layout.NavListViewItem, null);
			if(dataList != null)
			{
	    		convertView.FindViewById<TextView>(Resource.Id.navitemlist_item).Text = dataList[position].DsItem;
	    		if(dataList[position].FlActive)	    		
	    			convertView.FindViewById<ImageView>(Resource.Id.navitemlist_image).SetBackgroundResource(Resource.Drawable.navitemlist_circle);	
			}

	    	// Picks the drawable by position: a single item gets the full shape; with three items,
	    	// rows 0, 1 and 2 get top, center and bottom.
	    	if(dataList.Count == 1)
				convertView.SetBackgroundResource(Resource.Drawable.navitemlist_bg_full);
			else if(position == 0)
		       	convertView.SetBackgroundResource(Resource.Drawable.navitemlist_top);
			else if(position == dataList.Count - 1)
		       	convertView.SetBackgroundResource(Resource.Drawable.navitemlist_bottom);
	    	else
	    		convertView.SetBackgroundResource(Resource.Drawable.navitemlist_center);

			return convertView;			
		}
	}

	#endregion

	#region SimpleListView

	public class SimpleListViewItem
	{
		public Int32			IdItem				{ get; set; }
		public string 			DsItem				{ get; set; }		
	}

	/// <summary>
	/// List of SimpleListViewItem rows that recycles row views through a holder stored in each
	/// view's tag.
	/// </summary>
	public class SimpleListViewAdapter : BaseAdapter<SimpleListViewItem>
	{
		private Context							AdapterContext			{ get; set; }
		private List<SimpleListViewItem>		DataList				{ get; set; }		
		/// <summary>
		/// Holds only the item being bound in the current GetView call; each call overwrites it.
		/// </summary>
		private SimpleListViewItem				RowItem 				{ get; set; }
		private LayoutInflater					Inflater				{ get; set; }
		
		/// <summary>
		/// Derives from Java.Lang.Object because SetTag only stores Java objects.
		/// </summary>
		internal class RowHolder : Java.Lang.Object
		{
			public TextView						lblText					{ get; set; }
		}
		
		public SimpleListViewAdapter(Context context, List<SimpleListViewItem> dataList)
		{
			AdapterContext			= context;
			DataList				= dataList;
			Inflater				= LayoutInflater.FromContext(AdapterContext);
		}

		public override SimpleListViewItem this[int position]
		{
			get
			{
				return DataList[position];
			}
		}
		
		public override int Count
		{
			get
			{
				return DataList.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return DataList[position].IdItem;
		}
		
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			RowItem					= DataList[position];
			
			RowHolder				holder				= null;						
			
			if(convertView == null)			
			{
				convertView			= Inflater.Inflate(Resource.Layout.SimpleListViewItem, parent, false);
				holder				= new RowHolder();
				holder.lblText		= convertView.FindViewById<TextView>(Resource.Id.navitemlist_item);
				// The tag is keyed by Resource.Id.holder, so GetTag below must use the same key to
				// get the holder back.
				convertView.SetTag(Resource.Id.holder, holder);
			}
			else
			{
				holder				= convertView.GetTag(Resource.Id.holder) as RowHolder;
			}
				
			holder.lblText.Text		= RowItem.DsItem;							
			
			return convertView;
		}
		
		public override bool IsEnabled(int position)
		{
			// Every row is disabled, so the list shows its items but does not react to taps.
			return false;
		}
	}

	#endregion
}
