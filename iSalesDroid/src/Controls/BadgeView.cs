using Android.Content;
using Android.Views;
using Android.Widget;

namespace iSalesDroid
{
	/// <summary>
	/// Small count label pinned to a view; for a TabWidget target it sits on the tab at the given
	/// index. It stays hidden until Show is called.
	/// </summary>
	public class BadgeView : TextView
	{
		private View Target { get; set; }
		private int TargetTabIndex { get; set; }
		private bool IsAttached { get; set; }

		public BadgeView(Context context, View target, int index) : base(context)
		{
			this.Target = target;
			this.TargetTabIndex = index;
			this.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// The badge is attached to its target on the first Show. There is no animation, so
		/// animate only says how the caller would like it shown.
		/// </summary>
		public void Show(bool animate)
		{
			if (!this.IsAttached)
				this.AttachToTarget();

			this.Visibility = ViewStates.Visible;
		}

		public void Hide(bool animate)
		{
			this.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// A tab that is itself a container takes the badge; otherwise the target does.
		/// </summary>
		private void AttachToTarget()
		{
			var targetGroup = this.Target as ViewGroup;
			if (targetGroup == null)
				return;

			var tab = this.TargetTabIndex < targetGroup.ChildCount ? targetGroup.GetChildAt(this.TargetTabIndex) as ViewGroup : null;
			(tab ?? targetGroup).AddView(this);
			this.IsAttached = true;
		}
	}
}
