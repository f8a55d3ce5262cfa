using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace iSalesDroid
{
	/// <summary>
	/// Bar at the top of a screen with a logo, a title and a row of action icons on the right. Each
	/// action is an ActionBarItem view; a tap runs the action's PerformAction.
	/// </summary>
	public class ActionBar : LinearLayout
	{
		private ImageView BarLogo { get; set; }
		private TextView BarTitle { get; set; }
		private LinearLayout Container { get; set; }
		private Dictionary<IAction, ImageView> ActionViews { get; set; }

		public ActionBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			LayoutInflater.From(context).Inflate(Resource.Layout.ActionBar, this);

			this.BarLogo = this.FindViewById<ImageView>(Resource.Id.BarLogo);
			this.BarTitle = this.FindViewById<TextView>(Resource.Id.BarTitle);
			this.Container = this.FindViewById<LinearLayout>(Resource.Id.Container);
			this.ActionViews = new Dictionary<IAction, ImageView>();
		}

		public void SetTitle(string title)
		{
			this.BarTitle.Text = title;
		}

		public void SetLogo(int resId)
		{
			this.BarLogo.SetImageResource(resId);
		}

		/// <summary>
		/// Actions are placed left to right in the order they are added.
		/// </summary>
		public void AddAction(IAction action, bool enabled)
		{
			var view = LayoutInflater.From(this.Context).Inflate(Resource.Layout.ActionBarItem, this.Container, false);
			var item = view.FindViewById<ImageView>(Resource.Id.ActionBarItem);
			item.Click += (sender, e) => action.PerformAction();

			this.Container.AddView(view);
			this.ActionViews.Add(action, item);
			this.SetActionEnabled(action, enabled);
		}

		public void EnableAction(IAction action)
		{
			this.SetActionEnabled(action, true);
		}

		public void DisableAction(IAction action)
		{
			this.SetActionEnabled(action, false);
		}

		/// <summary>
		/// A disabled action shows its DrawableDisabled icon, or its normal icon when it has none
		/// (-1), and takes no taps.
		/// </summary>
		private void SetActionEnabled(IAction action, bool enabled)
		{
			var item = this.ActionViews[action];
			item.Enabled = enabled;
			item.SetImageResource(!enabled && action.DrawableDisabled != -1 ? action.DrawableDisabled : action.Drawable);
		}
	}
}
