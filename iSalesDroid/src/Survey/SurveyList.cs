/*
 * Lists the customer's surveys from UIFacade.CustomerSurveys and marks those the selected customer
 * already answered with a tick image. Tapping a row opens SurveyAnswer for that survey, and when
 * it returns a saved result, the row's image becomes the tick. With no surveys, a notification is
 * shown and the screen closes once it is dismissed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Content.PM;

using MobileLibrary;


using iSalesDroid.Adapters;

namespace iSalesDroid.Survey
{
	/// <summary>
	/// SurveyList class, class which represents Survey List view of the application
	/// </summary>
    [Activity (Label = "Survey List", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    public class SurveyList : Activity
	{
		#region Properties

		private ListView lvwSurvey 
		{ 
			get;
			set;
		}

		private List<NavigationEntry> DataList 
		{ 
			get;
			set;
		}
		
		private NavigationEntry SelectedItem 
		{ 
			get;
			set;
		}

		private NavigationAdapter SurveyAdapter 
		{ 
			get;
			set;
		}

		#endregion

		#region Inherited Events

		/// <summary>
		/// On screen record creation method
		/// </summary>
		/// <param name="bundle">Last View State</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			this.Title = Resources.GetString(Resource.String.Survey);
			// The window feature is requested before SetContentView, the order Android requires
			// for window features.
			this.RequestWindowFeature(WindowFeatures.IndeterminateProgress);

			this.SetContentView (Resource.Layout.SurveyList);
			this.Window.SetFeatureDrawableResource(WindowFeatures.IndeterminateProgress, Resource.Drawable.ProgressBar);

			//Init controls
			this.lvwSurvey 		     = FindViewById<ListView> (Resource.Id.lvwSurvey);
			this.lvwSurvey.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.lvwSurvey_ItemClick);

			this.DataList 		     = new List<NavigationEntry> ();

			this.StartUp ();
		}

		#endregion

		/// <summary>
		/// Go to selected view after click over an item
		/// </summary>
		/// <param name="sender">Object driven of Event</param>
		/// <param name="e">Event Handler Throwed</param>
		private void lvwSurvey_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Remembers the tapped entry so that OnActivityResult can change its image. Matching
			// on e.Id assumes the adapter's item ids are the survey ids, which are also sent to
			// SurveyAnswer as "IdSurvey".
			this.SelectedItem = DataList.Where(k => k.IdEntry == e.Id).First();
             
            StartActivityForResult(new Intent(this, typeof(SurveyAnswer)).PutExtra("IdSurvey", e.Id.ToInt32()), 1);
		}
		
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// This class starts only one activity for a result, so the request code is not
			// checked. When the result is not Ok, as after leaving with Back, the short-circuit
			// skips reading the Intent, which may then be null.
			if (resultCode == Result.Ok && data.GetBooleanExtra("ReturnData", false))
			{
				this.SelectedItem.Image = BitmapFactory.DecodeResource(Resources, Resource.Drawable.Tick);
				this.SurveyAdapter.NotifyDataSetChanged ();
			}
			
			base.OnActivityResult(requestCode, resultCode, data);
		}
		
		/// <summary>
		/// Fills surveys list
		/// </summary>
		private void StartUp()
		{
			// SurveyAdapter is created only in this branch. With no surveys it stays null, and the
			// activity finishes after the notice.
			if (UIFacade.CustomerSurveys.Any())
			{
				this.DataList = UIFacade.CustomerSurveys.Select(e => new NavigationEntry
				{
					IdEntry    = e.IdSurvey.Value,
					DsEntry    = e.DsSurvey,
					Image      = e.AlreadyAnswered(UIFacade.Visit.SelectedCustomer) ? BitmapFactory.DecodeResource(Resources, Resource.Drawable.Tick) : null,
					IdItemType = ItemType.Navigation
				}).ToList();
				
				this.SurveyAdapter = new NavigationAdapter(this, this.DataList);
				this.lvwSurvey.Adapter = this.SurveyAdapter;
			}
			else
			{
				Utils.NotificationShow (this, Resource.String.NoSurveyFound, Resource.String.Registration, () => {
					this.Finish ();
				});
			}
		}
	}
}
