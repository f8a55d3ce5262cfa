// Stands in for Android.Widget: the text, button, list, spinner, tab and media widgets and their adapters.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public virtual string Text
		{
			get => text;
			set
			{
				var before = text;
				text = value ?? "";
				// The event fires only when the text really changes; Android notifies its text
				// listeners on every assignment, even of identical text.
				if (before != text) TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
			}
		}

		public InputTypes InputType { get; set; } = InputTypes.ClassText;
		internal Color? TextColor { get; private set; }
		internal IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

		public void SetTextColor(Color color) => TextColor = color;
		/// <summary>
		/// Does nothing in this stub; Android applies the style's text size, color and typeface.
		/// </summary>
		public void SetTextAppearance(Context context, int resId) { }
		/// <summary>
		/// The filters are stored but never applied when Text is set, unlike Android, where setting
		/// the text runs it through the input filters.
		/// </summary>
		public void SetFilters(IInputFilter[] filters) => Filters = filters ?? new IInputFilter[0];

		internal override string Describe() => "\"" + Text + "\"";
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				(ParentView as RadioGroup)?.ChildChecked(this);
			}
		}

		public virtual void Toggle() => Checked = !Checked;

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		internal override string Describe() => base.Describe() + (Checked ? " checked" : "");

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		// A radio button is checked by a tap, never unchecked.
		public override void Toggle() { if (!Checked) Checked = true; }
	}

	public class CheckedTextView : TextView
	{
		public CheckedTextView(Context context) : base(context) { }
		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Checked { get; set; }
		internal void Toggle() => Checked = !Checked;

		internal override string Describe() => base.Describe() + (Checked ? " checked" : "");
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// These three image calls do nothing here, so no bitmap, resource or alpha is kept, unlike
		/// Android's ImageView.
		/// </summary>
		public void SetImageBitmap(Bitmap bm) { }
		public void SetImageResource(int resId) { }
		public void SetAlpha(int alpha) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		int progress;
		public virtual int Progress
		{
			get => progress;
			set => SetProgressValue(Math.Max(0, Math.Min(Max, value)), false);
		}

		/// <summary>
		/// Lowering Max leaves Progress as it is in this stub: progress 80 stays 80 after Max is
		/// set to 50, whereas Android clamps the progress down to 50.
		/// </summary>
		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; }

		internal virtual void SetProgressValue(int value, bool fromUser) => progress = value;

		internal override string Describe() => Indeterminate ? null : Progress + "/" + Max;
	}

	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar(Context context) : base(context) { }
		protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class SeekBar : AbsSeekBar
	{
		IOnSeekBarChangeListener listener;

		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;

		internal override void SetProgressValue(int value, bool fromUser)
		{
			var changed = value != Progress;
			base.SetProgressValue(value, fromUser);
			if (changed) listener?.OnProgressChanged(this, value, fromUser);
		}

		// A drag of the thumb to a position.
		internal void Seek(int value)
		{
			listener?.OnStartTrackingTouch(this);
			SetProgressValue(Math.Max(0, Math.Min(Max, value)), true);
			listener?.OnStopTrackingTouch(this);
		}

		public interface IOnSeekBarChangeListener
		{
			void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
			void OnStartTrackingTouch(SeekBar seekBar);
			void OnStopTrackingTouch(SeekBar seekBar);
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TableLayout : LinearLayout
	{
		public TableLayout(Context context) : base(context) { }
		public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TableRow : LinearLayout
	{
		public TableRow(Context context) : base(context) { }
		public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		internal void ChildChecked(CompoundButton button)
		{
			if (!button.Checked) return;
			foreach (var other in Children.OfType<RadioButton>().Where(b => b != button)) other.Checked = false;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
			public int CheckedId { get; }
		}
	}

	// ---- adapters ----

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter
	{
		bool IsEnabled(int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public interface IExpandableListAdapter
	{
		int GroupCount { get; }
		int GetChildrenCount(int groupPosition);
		Java.Lang.Object GetGroup(int groupPosition);
		Java.Lang.Object GetChild(int groupPosition, int childPosition);
		long GetGroupId(int groupPosition);
		long GetChildId(int groupPosition, int childPosition);
		View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		bool IsChildSelectable(int groupPosition, int childPosition);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal event Action Changed;

		protected BaseAdapter() { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual bool IsEnabled(int position) => true;
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
		public virtual bool HasStableIds => false;

		public virtual void NotifyDataSetChanged() => Changed?.Invoke();
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter() { }

		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromValue(this[position]);
	}

	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly List<T> items;
		readonly int resource;
		int dropDownResource;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			Context = context;
			resource = dropDownResource = textViewResourceId;
			// The items are copied, so later changes to the caller's list are never seen;
			// Android's ArrayAdapter keeps and reads the caller's list itself.
			items = new List<T>(objects);
		}

		public Context Context { get; }
		public override int Count => items.Count;
		public override T this[int position] => items[position];
		public override long GetItemId(int position) => position;

		public void SetDropDownViewResource(int resource) => dropDownResource = resource;

		public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, resource);
		public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, dropDownResource);

		View Bind(int position, View convertView, ViewGroup parent, int res)
		{
			var view = convertView ?? LayoutInflater.From(Context).Inflate(res, parent, false);
			// A row that is neither a TextView nor holds one with the text1 id keeps its text
			// unset here, whereas Android throws IllegalStateException when the layout is not a
			// TextView; a null item likewise gives empty text here rather than an exception.
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			if (text != null) text.Text = items[position]?.ToString();
			return view;
		}
	}

	public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		internal event Action Changed;

		protected BaseExpandableListAdapter() { }

		public abstract int GroupCount { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);
		public abstract bool HasStableIds { get; }

		public virtual void NotifyDataSetChanged() => Changed?.Invoke();
	}

	// ---- adapter views ----

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal abstract IAdapter RawAdapter { get; }

		public virtual int Count => RawAdapter?.Count ?? 0;
		public virtual int SelectedItemPosition { get; protected set; } = -1;
		public virtual Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < Count ? GetItemAtPosition(SelectedItemPosition) : null;
		public virtual long SelectedItemId => SelectedItemPosition >= 0 && SelectedItemPosition < Count ? GetItemIdAtPosition(SelectedItemPosition) : long.MinValue;

		public virtual Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);
		public virtual long GetItemIdAtPosition(int position) => RawAdapter == null || position < 0 || position >= Count ? long.MinValue : RawAdapter.GetItemId(position);

		public virtual void SetSelection(int position) => SelectedItemPosition = position;

		// The rows as the screen would lay them out.
		internal virtual IEnumerable<View> Rows()
		{
			var a = RawAdapter;
			if (a == null) yield break;
			for (int i = 0; i < a.Count; i++) yield return a.GetView(i, null, this);
		}

		internal bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal bool PerformItemLongClick(View view, int position, long id)
		{
			if (ItemLongClick == null) return false;
			var e = new ItemLongClickEventArgs(true, this, view, position, id);
			ItemLongClick(this, e);
			return e.Handled;
		}

		internal void FireItemSelected(View view, int position, long id)
		{
			if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
		{
			public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
			public View TargetView { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemPosition { get; private set; } = -1;
		readonly HashSet<int> checkedItems = new HashSet<int>();

		internal bool IsItemChecked(int position) => checkedItems.Contains(position);

		internal void SetItemChecked(int position, bool value)
		{
			if (ChoiceMode == ChoiceMode.Single)
			{
				checkedItems.Clear();
				CheckedItemPosition = value ? position : -1;
			}
			if (value) checkedItems.Add(position); else checkedItems.Remove(position);
		}

		// A row of a choice list shows whether it is checked: the row itself when it is checkable, else its check marks.
		internal View ShowChecked(View row, int position)
		{
			if (ChoiceMode == ChoiceMode.None || row == null) return row;
			var isChecked = IsItemChecked(position);
			if (row is CheckedTextView rc) rc.Checked = isChecked;
			else if (row is CompoundButton rb) rb.Checked = isChecked;
			else foreach (var c in Descendants(row).OfType<CheckedTextView>()) c.Checked = isChecked;
			return row;
		}

		static IEnumerable<View> Descendants(View v)
		{
			yield return v;
			if (v is ViewGroup g) foreach (var c in g.Children) foreach (var d in Descendants(c)) yield return d;
		}

		// A tap on a row marks it in a choice list (before the click listener hears of it, as on a device).
		internal void ChoiceClick(int position)
		{
			if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
			else if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsItemChecked(position));
		}
	}

	public class ListView : AbsListView
	{
		internal readonly List<View> HeaderViews = new List<View>();
		IListAdapter adapter;

		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IListAdapter Adapter
		{
			get => adapter;
			set => adapter = value;
		}

		internal override IAdapter RawAdapter => adapter;
		public override int Count => HeaderViews.Count + (adapter?.Count ?? 0);

		public void AddHeaderView(View v) => HeaderViews.Add(v);

		public override Java.Lang.Object GetItemAtPosition(int position) => position < HeaderViews.Count ? null : adapter?.GetItem(position - HeaderViews.Count);
		public override long GetItemIdAtPosition(int position) => position < HeaderViews.Count ? -1 : adapter == null ? long.MinValue : adapter.GetItemId(position - HeaderViews.Count);

		internal override IEnumerable<View> Rows()
		{
			for (int i = 0; i < Count; i++) yield return RowAt(i);
		}

		internal View RowAt(int position) => position < HeaderViews.Count ? HeaderViews[position] : ShowChecked(adapter?.GetView(position - HeaderViews.Count, null, this), position);
		internal bool RowEnabled(int position) => position < HeaderViews.Count || adapter == null || adapter.IsEnabled(position - HeaderViews.Count);
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IListAdapter Adapter { get; set; }
		internal override IAdapter RawAdapter => Adapter;

		internal override IEnumerable<View> Rows() => base.Rows().Select((row, i) => ShowChecked(row, i));
	}

	public class ExpandableListView : ListView
	{
		IExpandableListAdapter expandableAdapter;
		internal readonly HashSet<int> Expanded = new HashSet<int>();

		public ExpandableListView(Context context) : base(context) { }
		public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void SetAdapter(IExpandableListAdapter adapter) { expandableAdapter = adapter; Expanded.Clear(); }
		public bool ExpandGroup(int groupPos) => Expanded.Add(groupPos);
		internal bool CollapseGroup(int groupPos) => Expanded.Remove(groupPos);

		public override int Count => FlatPositions().Count;

		// Each visible row as (group, child), child -1 for a group row.
		internal List<(int Group, int Child)> FlatPositions()
		{
			var list = new List<(int, int)>();
			var a = expandableAdapter;
			if (a == null) return list;
			for (int g = 0; g < a.GroupCount; g++)
			{
				list.Add((g, -1));
				if (Expanded.Contains(g)) for (int c = 0; c < a.GetChildrenCount(g); c++) list.Add((g, c));
			}
			return list;
		}

		internal View FlatRow((int Group, int Child) p)
		{
			var a = expandableAdapter;
			return p.Child < 0 ? a.GetGroupView(p.Group, Expanded.Contains(p.Group), null, this)
				: a.GetChildView(p.Group, p.Child, p.Child == a.GetChildrenCount(p.Group) - 1, null, this);
		}

		internal override IEnumerable<View> Rows() => FlatPositions().Select(FlatRow).ToList();
	}

	public abstract class AbsSpinner : AdapterView
	{
		protected AbsSpinner(Context context) : base(context) { }
		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		ISpinnerAdapter adapter;
		int notifiedPosition = -1;

		public ISpinnerAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter is BaseAdapter old) old.Changed -= DataChanged;
				adapter = value;
				if (adapter is BaseAdapter b) b.Changed += DataChanged;
				notifiedPosition = -1;
				SelectedItemPosition = Count > 0 ? 0 : -1;
				SelectionChanged();
			}
		}

		internal override IAdapter RawAdapter => adapter;

		void DataChanged()
		{
			if (SelectedItemPosition >= Count) SelectedItemPosition = Count - 1;
			if (SelectedItemPosition < 0 && Count > 0) SelectedItemPosition = 0;
			SelectionChanged();
		}

		public override void SetSelection(int position)
		{
			SelectedItemPosition = position >= 0 && position < Count ? position : (Count > 0 && position >= Count ? SelectedItemPosition : -1);
			SelectionChanged();
		}

		// Like a device, the selection listener hears of a new selection after the current work on the UI thread.
		void SelectionChanged() => Device.Post(() =>
		{
			var p = SelectedItemPosition;
			if (p == notifiedPosition) return;
			notifiedPosition = p;
			FireItemSelected(p >= 0 ? adapter?.GetView(p, null, this) : null, p, p >= 0 ? GetItemIdAtPosition(p) : long.MinValue);
		});

		internal override string Describe() => SelectedItemPosition >= 0 ? "\"" + Device.RowText(adapter.GetView(SelectedItemPosition, null, this)) + "\"" : "(none)";
	}

	public class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string Prompt { get; set; }

		internal override IEnumerable<View> Rows()
		{
			var a = Adapter;
			if (a == null) yield break;
			for (int i = 0; i < a.Count; i++) yield return a.GetDropDownView(i, null, this);
		}
	}

	// ---- tabs ----

	public class TabWidget : LinearLayout
	{
		public TabWidget(Context context) : base(context) { }
		public TabWidget(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TabHost : FrameLayout
	{
		internal readonly List<TabSpec> Tabs = new List<TabSpec>();
		int current = -1;

		public TabHost(Context context) : base(context) { }
		public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<TabChangeEventArgs> TabChanged;

		public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

		public void AddTab(TabSpec tabSpec)
		{
			Tabs.Add(tabSpec);
			var content = FindViewById(tabSpec.ContentId);
			if (content != null) content.Visibility = ViewStates.Gone;
			if (current == -1) CurrentTab = 0;
		}

		public int CurrentTab
		{
			get => current;
			set
			{
				if (value < 0 || value >= Tabs.Count || value == current) return;
				if (current >= 0) { var old = FindViewById(Tabs[current].ContentId); if (old != null) old.Visibility = ViewStates.Gone; }
				current = value;
				var now = FindViewById(Tabs[current].ContentId);
				if (now != null) now.Visibility = ViewStates.Visible;
				TabChanged?.Invoke(this, new TabChangeEventArgs(Tabs[current].Tag));
			}
		}

		public class TabSpec : Java.Lang.Object
		{
			internal TabSpec(string tag) { Tag = tag; }
			public string Tag { get; }
			internal string Label { get; private set; }
			internal int ContentId { get; private set; } = -1;
			/// <summary>
			/// The icon is ignored; Android shows it in the tab indicator beside the label.
			/// </summary>
			public TabSpec SetIndicator(string label, Drawable icon) { Label = label; return this; }
			public TabSpec SetContent(int viewId) { ContentId = viewId; return this; }
		}

		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs(string tabId) { TabId = tabId; }
			public string TabId { get; }
		}
	}

	// ---- media ----

	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context) { }
		public MediaController(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class VideoView : View
	{
		public VideoView(Context context) : base(context) { }
		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal Android.Net.Uri VideoUri { get; private set; }
		internal bool Playing { get; private set; }

		public void SetVideoURI(Android.Net.Uri uri) => VideoUri = uri;
		/// <summary>
		/// Does nothing here; Android attaches the controller so it can show playback controls.
		/// </summary>
		public void SetMediaController(MediaController controller) { }
		/// <summary>
		/// Only marks the view as playing; no video is opened or played, unlike Android.
		/// </summary>
		public void Start() => Playing = true;

		internal override string Describe() => "video " + VideoUri + (Playing ? " playing" : "");
	}

}
