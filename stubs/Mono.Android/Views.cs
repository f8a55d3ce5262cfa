// Stands in for Android.Views (View, ViewGroup, LayoutInflater, Window, menus) and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum WindowFeatures { NoTitle = 1, Progress = 2, LeftIcon = 3, RightIcon = 4, IndeterminateProgress = 5, ContextMenu = 6, CustomTitle = 7 }

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
		AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48,
	}

	public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }

	public class View : Java.Lang.Object
	{
		readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();

		public View(Context context) { Context = context; }
		/// <summary>
		/// The attribute set is ignored, unlike Android, where a view built from layout XML takes
		/// its id, visibility and other settings from these attributes.
		/// </summary>
		public View(Context context, IAttributeSet attrs) : this(context) { }

		public Context Context { get; }
		public int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public ScrollbarStyles ScrollBarStyle { get; set; }
		public IBinder ApplicationWindowToken => Device.WindowToken;
		internal ViewGroup ParentView { get; set; }
		internal int BackgroundResource { get; private set; }
		internal Color? BackgroundColor { get; private set; }

		public event EventHandler Click;

		public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;
		public Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var t) ? t : null;

		public virtual bool PerformClick()
		{
			if (Click == null) return false;
			Click(this, EventArgs.Empty);
			return true;
		}


		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
		internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

		public void SetBackgroundResource(int resid) => BackgroundResource = resid;
		public void SetBackgroundColor(Color color) => BackgroundColor = color;
		/// <summary>
		/// Padding is dropped in this stub; Android stores it on the view and uses it in layout.
		/// </summary>
		public void SetPadding(int left, int top, int right, int bottom) { }
		/// <summary>
		/// Always reports true here, whereas Android returns false when the view cannot take focus.
		/// </summary>
		public bool RequestFocus() { Device.Focus(this); return true; }
		public bool ShowContextMenu() => Device.ShowContextMenu(this, null);

		// What `show` prints for this view beside its id and type.
		internal virtual string Describe() => null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int ChildCount => Children.Count;
		public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

		public virtual void AddView(View child) => AddView(child, -1);

		public virtual void AddView(View child, int index)
		{
			// A child that already has a parent is moved here from its old group, whereas Android
			// throws IllegalStateException for such a child.
			child.ParentView?.Children.Remove(child);
			if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
			child.ParentView = this;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var c in Children) c.ParentView = null;
			Children.Clear();
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id) return this;
			foreach (var c in Children.ToArray())
			{
				var v = c.FindViewTraversal(id);
				if (v != null) return v;
			}
			return null;
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		internal LayoutInflater(Context context) { this.context = context; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root) => Device.Inflate(context, resource, root, root != null);
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(context, resource, root, attachToRoot);
	}

	public class Window : Java.Lang.Object
	{
		internal Window() { }
		/// <summary>
		/// Both calls do nothing here; on Android they set the window's feature icon and its pixel
		/// format.
		/// </summary>
		public void SetFeatureDrawableResource(WindowFeatures featureId, int resId) { }
		public void SetFormat(Format format) { }
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	// The screen: a phone-sized portrait display.
	public class Display : Java.Lang.Object
	{
		internal Display() { }
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		int GroupId { get; }
		bool HasSubMenu { get; }
		ISubMenu SubMenu { get; }
		string Title { get; }
		bool IsEnabled { get; }
		IMenuItem SetEnabled(bool enabled);
	}

	public interface IMenu
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem Add(int groupId, int itemId, int order, int titleRes);
		ISubMenu AddSubMenu(string title);
		IMenuItem GetItem(int index);
	}

	public interface ISubMenu : IMenu
	{
	}

	public interface IContextMenu : IMenu
	{
		IContextMenu SetHeaderTitle(int titleRes);
	}

	public interface IContextMenuContextMenuInfo { }
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager() { }
		/// <summary>
		/// The token and flags are ignored and the result is always true; Android acts on the
		/// window's keyboard and returns whether the request took effect.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}
