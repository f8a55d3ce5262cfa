using Android.Content;
using Android.Views;

namespace iSalesDroid
{
	/// <summary>
	/// Pages added with AddView are screens side by side, each filling the display, so one screen
	/// is shown at a time, starting with the first. ScreenChanged is raised when another screen
	/// becomes current.
	/// </summary>
	public class iSalesHorizontalPager : ViewGroup
	{
		public event ScreenChangedEventHandler ScreenChanged;

		public int CurrentScreen { get; private set; }

		public iSalesHorizontalPager(Context context, Display display) : base(context)
		{
			this.CurrentScreen = 0;
		}

		/// <summary>
		/// A page added after the current one starts hidden.
		/// </summary>
		public override void AddView(View child)
		{
			base.AddView(child);
			child.Visibility = (this.ChildCount - 1 == this.CurrentScreen) ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// The screen is clamped to the pages there are. Moving to the screen already shown does
		/// nothing, so a listener that sets the screen again does not loop. There is no scrolling,
		/// so animate has no effect.
		/// </summary>
		public void SetCurrentScreen(int currentScreen, bool animate)
		{
			if (this.ChildCount == 0)
				return;

			var screen = System.Math.Max(0, System.Math.Min(currentScreen, this.ChildCount - 1));
			if (screen == this.CurrentScreen)
				return;

			this.GetChildAt(this.CurrentScreen).Visibility = ViewStates.Gone;
			this.GetChildAt(screen).Visibility = ViewStates.Visible;
			this.CurrentScreen = screen;

			if (this.ScreenChanged != null)
				this.ScreenChanged(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Finds the page whose Tag holds the given number, as set with Page.Tag = IdQuestion.
		/// </summary>
		public View FindViewWithTag(int? tag)
		{
			for (int i = 0; i < this.ChildCount; i++)
			{
				var page = this.GetChildAt(i);
				if (page.Tag != null && tag.HasValue && page.Tag.ToInt32() == tag.Value)
					return page;
			}
			return null;
		}
	}
}
