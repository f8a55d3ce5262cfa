// Stands in for the touchscreen: the commands of the device shell and tests (tap, type, item, dialog...) and the screen dump of `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Host
{
	public static partial class Device
	{
		// ---- finding views ----

		// The views a finger can reach: the top dialog's while one is open, else the current activity's.
		static View TouchRoot()
		{
			var r = run;
			if (r == null || !r.Running) throw new DeviceCommandException("the app is not running");
			if (r.Scan != null) throw new DeviceCommandException("the scanner is open (scan TEXT or back)");
			if (r.Menu != null) throw new DeviceCommandException("a menu is open (menu N or back)");
			var d = r.Dialogs.LastOrDefault();
			if (d != null) return d.ContentView ?? throw new DeviceCommandException("a dialog is open (dialog N|BUTTON or back)");
			return r.Stack.LastOrDefault()?.ContentView ?? throw new DeviceCommandException("the screen is empty");
		}

		static IEnumerable<View> Visible(View v)
		{
			if (v == null || v.Visibility != ViewStates.Visible) yield break;
			yield return v;
			if (v is ViewGroup g)
				foreach (var c in g.Children.ToList())
					foreach (var x in Visible(c)) yield return x;
		}

		// A view by its name in Resource.Id (or, for a view without an id, by its class name, e.g. EditText in a dialog).
		static View Find(string name)
		{
			var root = TouchRoot();
			var id = IdOf(name);
			var v = id != null ? Visible(root).FirstOrDefault(x => x.Id == id) : Visible(root).FirstOrDefault(x => x.GetType().Name == name);
			if (v != null) return v;
			if (id != null && root.FindViewById(id.Value) != null) throw new DeviceCommandException(name + " is not visible");
			throw new DeviceCommandException("no view " + name + " on the screen");
		}

		static T Find<T>(string name) where T : class
		{
			var v = Find(name);
			return v as T ?? throw new DeviceCommandException(name + " is a " + v.GetType().Name + ", not a " + typeof(T).Name);
		}

		public static T FindView<T>(string name) where T : View => Ui(() => Find<T>(name));

		static void Command(Action action)
		{
			Ui(action);
			WaitIdle();
		}

		static void CheckEnabled(View v, string name)
		{
			// A real screen ignores a touch on a disabled view, but here the command throws
			// DeviceCommandException, so acting on a disabled control fails instead of passing
			// silently.
			if (!v.Enabled) throw new DeviceCommandException(name + " is disabled");
		}

		// ---- commands ----

		public static void Tap(string id) => Command(() =>
		{
			var v = Find(id);
			CheckEnabled(v, id);
			if (v is EditText) Focus(v);
			v.PerformClick();
		});

		public static void TypeText(string id, string text) => Command(() =>
		{
			var v = Find<TextView>(id);
			CheckEnabled(v, id);
			Focus(v);
			foreach (var f in v.Filters) text = f.Filter(text);
			// The whole string replaces the field's contents in one step, rather than being typed
			// key by key.
			v.Text = text;
		});

		public static void Item(string id, int position) => Command(() =>
		{
			var v = Find<AdapterView>(id);
			CheckEnabled(v, id);
			// A spinner's item is chosen by setting the selection directly, and no drop-down opens
			// as it would on a device.
			if (v is AbsSpinner s) { s.SetSelection(position); return; }
			if (position < 0 || position >= v.Count) throw new DeviceCommandException(id + " has no row " + position);
			if (v is ExpandableListView ex)
			{
				var p = ex.FlatPositions()[position];
				if (p.Child < 0 && !ex.CollapseGroup(p.Group)) ex.ExpandGroup(p.Group);
				return;
			}
			View row;
			if (v is ListView lv)
			{
				// A device ignores a tap on a disabled row, while here the command throws.
				if (!lv.RowEnabled(position)) throw new DeviceCommandException("row " + position + " of " + id + " is disabled");
				lv.ChoiceClick(position);
				row = lv.RowAt(position);
			}
			else
			{
				if (v.RawAdapter is IListAdapter la && !la.IsEnabled(position)) throw new DeviceCommandException("row " + position + " of " + id + " is disabled");
				(v as AbsListView)?.ChoiceClick(position);
				row = (v as AbsListView)?.ShowChecked(v.RawAdapter.GetView(position, null, v), position) ?? v.RawAdapter.GetView(position, null, v);
			}
			v.PerformItemClick(row, position, v.GetItemIdAtPosition(position));
		});

		public static void LongItem(string id, int position) => Command(() =>
		{
			var v = Find<AdapterView>(id);
			CheckEnabled(v, id);
			if (position < 0 || position >= v.Count) throw new DeviceCommandException(id + " has no row " + position);
			var row = v is ListView lv ? lv.RowAt(position) : v.RawAdapter.GetView(position, null, v);
			var itemId = v.GetItemIdAtPosition(position);
			if (v.PerformItemLongClick(row, position, itemId)) return;
			if (run.Stack.LastOrDefault()?.ContextMenuViews.Contains(v) == true)
				ShowContextMenu(v, new AdapterView.AdapterContextMenuInfo(row, position, itemId));
		});

		public static void Select(string id, int position) => Command(() =>
		{
			// A radio group's buttons may have no ids of their own: the Nth one is tapped.
			if (Find(id) is RadioGroup g)
			{
				var buttons = g.Children.OfType<RadioButton>().ToList();
				if (position < 0 || position >= buttons.Count) throw new DeviceCommandException(id + " has no button " + position);
				CheckEnabled(buttons[position], id);
				buttons[position].PerformClick();
				return;
			}
			var v = Find<AbsSpinner>(id);
			CheckEnabled(v, id);
			if (position < 0 || position >= v.Count) throw new DeviceCommandException(id + " has no item " + position);
			v.SetSelection(position);
		});

		public static void Check(string id) => Command(() =>
		{
			var v = Find(id);
			CheckEnabled(v, id);
			if (v is CompoundButton b) b.PerformClick();
			else if (v is CheckedTextView c) c.Toggle();
			else throw new DeviceCommandException(id + " can't be checked");
		});

		public static void Seek(string id, int value) => Command(() =>
		{
			var v = Find<SeekBar>(id);
			CheckEnabled(v, id);
			v.Seek(value);
		});

		public static void Tab(int index) => Command(() =>
		{
			var root = TouchRoot();
			var host = Visible(root).OfType<TabHost>().FirstOrDefault() ?? throw new DeviceCommandException("no tabs on the screen");
			if (index < 0 || index >= host.Tabs.Count) throw new DeviceCommandException("no tab " + index);
			host.CurrentTab = index;
		});

		public static void Menu(int index) => Command(() =>
		{
			var menu = run?.Menu ?? throw new DeviceCommandException("no menu is open");
			if (index < 0 || index >= menu.Items.Count) throw new DeviceCommandException("the menu has no item " + index);
			var item = menu.Items[index];
			if (!item.IsEnabled) throw new DeviceCommandException("menu item " + index + " is disabled");
			if (item.HasSubMenu) { run.Menu = (ContextMenu)item.SubMenu; return; }
			run.Menu = null;
			menu.Activity.OnContextItemSelected(item);
		});

		// `dialog N` taps item N of the open dialog's list; `dialog BUTTON` a button by its kind (positive, negative, neutral) or text;
		// on a date picker `dialog yyyy-MM-dd` sets the date.
		public static void DialogAction(string which) => Command(() =>
		{
			var d = run?.Dialogs.LastOrDefault() as AlertDialog ?? throw new DeviceCommandException("no dialog with items or buttons is open");
			if (int.TryParse(which, out var n))
			{
				if (d.Items == null || n < 0 || n >= d.Items.Length) throw new DeviceCommandException("the dialog has no item " + n);
				d.ClickItem(n);
				return;
			}
			if (d is DatePickerDialog dp && DateTime.TryParseExact(which, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
			{
				dp.Date = date;
				return;
			}
			var kinds = new Dictionary<string, int> { ["positive"] = AlertDialog.ButtonPositive, ["negative"] = AlertDialog.ButtonNegative, ["neutral"] = AlertDialog.ButtonNeutral };
			var button = kinds.TryGetValue(which.ToLowerInvariant(), out var k) && d.Buttons.ContainsKey(k) ? k
				: d.Buttons.Where(b => string.Equals(b.Value.Text, which, StringComparison.OrdinalIgnoreCase)).Select(b => (int?)b.Key).FirstOrDefault()
				?? throw new DeviceCommandException("the dialog has no button " + which);
			d.ClickButton(button);
		});

		public static void Back() => Command(() =>
		{
			var r = run;
			if (r == null || !r.Running) throw new DeviceCommandException("the app is not running");
			if (r.Scan != null) { var s = r.Scan; r.Scan = null; s.TrySetResult(null); return; }
			if (r.Menu != null) { r.Menu = null; return; }
			var d = r.Dialogs.LastOrDefault();
			if (d != null) { if (d.Cancelable) d.Cancel(); return; }
			r.Stack.LastOrDefault()?.OnBackPressed();
		});

		// The code the camera reads: answers the open scanner, or the next one the app opens.
		public static void Scan(string text)
		{
			var r = run ?? throw new DeviceCommandException("the app is not running");
			lock (r.Sync)
			{
				if (r.Scan != null) { var s = r.Scan; r.Scan = null; s.TrySetResult(text); }
				else r.Scans.Enqueue(text);
			}
			WaitIdle();
		}

		// One line of the device shell; gives what the command prints (only `show` prints).
		public static string Execute(string line)
		{
			line = line.Trim();
			var sp = line.IndexOf(' ');
			var cmd = sp < 0 ? line : line.Substring(0, sp);
			var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string Arg(int i) => rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(i) ?? throw new DeviceCommandException("usage: " + Usage(cmd));
			int Num(string s) => int.TryParse(s, out var n) ? n : throw new DeviceCommandException("usage: " + Usage(cmd));
			switch (cmd)
			{
				case "": return null;
				case "show": return Show();
				case "tap": Tap(Arg(0)); return null;
				case "type": { var parts = rest.Split(new[] { ' ' }, 2); TypeText(Arg(0), parts.Length > 1 ? parts[1] : ""); return null; }
				case "item": Item(Arg(0), Num(Arg(1))); return null;
				case "longitem": LongItem(Arg(0), Num(Arg(1))); return null;
				case "select": Select(Arg(0), Num(Arg(1))); return null;
				case "check": Check(Arg(0)); return null;
				case "seek": Seek(Arg(0), Num(Arg(1))); return null;
				case "tab": Tab(Num(Arg(0))); return null;
				case "menu": Menu(Num(Arg(0))); return null;
				case "dialog": DialogAction(Arg(0)); return null;
				case "back": Back(); return null;
				case "scan": Scan(rest); return null;
				case "quit": Stop(); return null;
				default: throw new DeviceCommandException("unknown command " + cmd + "; commands: show, tap ID, type ID TEXT, item ID N, longitem ID N, select ID N, check ID, seek ID N, tab N, menu N, dialog N|BUTTON, back, scan TEXT, quit");
			}
		}

		static string Usage(string cmd)
		{
			switch (cmd)
			{
				case "type": return "type ID TEXT";
				case "item": case "longitem": case "select": case "seek": return cmd + " ID N";
				case "tab": case "menu": return cmd + " N";
				case "dialog": return "dialog N|BUTTON";
				default: return cmd + " ID";
			}
		}

		// ---- the screen dump ----

		public static string Show() => Ui(() =>
		{
			var r = run;
			var sb = new StringBuilder();
			if (r == null || !r.Running)
			{
				sb.AppendLine(r?.Crash != null ? "app crashed: " + r.Crash.GetType().FullName + ": " + r.Crash.Message : "app not running");
				return sb.ToString();
			}
			var a = r.Stack.LastOrDefault();
			if (a != null)
			{
				sb.AppendLine("activity: " + a.GetType().FullName + " \"" + a.Title + "\"");
				DumpTree(a.ContentView, sb, "  ");
			}
			foreach (var d in r.Dialogs) DumpDialog(d, sb);
			if (r.Menu != null)
			{
				sb.AppendLine("menu:" + (r.Menu.Header != null ? " \"" + r.Menu.Header + "\"" : ""));
				for (int i = 0; i < r.Menu.Items.Count; i++)
					sb.AppendLine("  [" + i + "] " + r.Menu.Items[i].Title + (r.Menu.Items[i].HasSubMenu ? " >" : "") + (r.Menu.Items[i].IsEnabled ? "" : " disabled"));
			}
			if (r.Scan != null) sb.AppendLine("scanner: \"" + r.ScanTop + "\" \"" + r.ScanBottom + "\" (scan TEXT)");
			foreach (var o in r.Outside) sb.AppendLine("outside: " + o);
			return sb.ToString();
		});

		static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

		static void DumpTree(View v, StringBuilder sb, string indent)
		{
			if (v == null || v.Visibility != ViewStates.Visible) return;
			var name = v.Id == -1 ? null : IdName(v.Id) ?? "#" + v.Id;
			var describe = v.Describe();
			var state = v.Enabled ? "" : " disabled";
			if (name != null || v is EditText || (v is TextView t && t.Text != "") || v is AdapterView || v is WebView || v is VideoView)
				sb.AppendLine(indent + (name ?? "-") + " " + v.GetType().Name + (describe != null ? " " + describe.Replace("\n", "\\n") : "") + state);
			if (v is TabHost host && host.Tabs.Count > 0)
				sb.AppendLine(indent + "  tabs: " + string.Join(", ", host.Tabs.Select((t, i) => "[" + i + "] " + Quote(t.Label ?? t.Tag) + (i == host.CurrentTab ? " *" : ""))));
			if (v is AdapterView av)
			{
				var rows = av.Rows().ToList();
				for (int i = 0; i < rows.Count; i++)
				{
					var marks = "";
					if (v is AbsSpinner s && s.SelectedItemPosition == i) marks += " *";
					if (v is AbsListView l && l.IsItemChecked(i)) marks += " checked";
					if (v is ListView lv ? !(v is ExpandableListView) && !lv.RowEnabled(i) : av.RawAdapter is IListAdapter la && !la.IsEnabled(i)) marks += " disabled";
					if (v is ExpandableListView ex) { var p = ex.FlatPositions()[i]; marks += p.Child < 0 ? (ex.Expanded.Contains(p.Group) ? " (open)" : " (closed)") : ""; if (p.Child >= 0) marks = "  " + marks; }
					sb.AppendLine(indent + "  [" + i + "] " + RowText(rows[i]) + marks);
				}
				return;
			}
			if (v is ViewGroup g)
				foreach (var c in g.Children.ToList()) DumpTree(c, sb, indent);
		}

		// A list row as the texts of its views.
		internal static string RowText(View row) => string.Join(" | ", Visible(row).Select(x =>
			x is CompoundButton cb ? (cb.Checked ? "[x]" : "[ ]") + (cb.Text != "" ? " " + cb.Text : "")
			: x is CheckedTextView ct ? (ct.Checked ? "[x] " : "[ ] ") + ct.Text
			: x is TextView tv ? (tv.Text != "" ? tv.Text : null)
			: x is ProgressBar pb && !pb.Indeterminate ? "[" + pb.Progress + "/" + pb.Max + "]" : null).Where(s => s != null).Select(s => s.Replace("\n", "\\n")));

		static void DumpDialog(Dialog d, StringBuilder sb)
		{
			var ad = d as AlertDialog;
			sb.AppendLine("dialog: " + (d is ProgressDialog ? "(progress) " : d is DatePickerDialog ? "(date) " : ad == null ? "(" + d.GetType().Name + ") " : "") + Quote(d.TitleText));
			if (ad?.Message != null) sb.AppendLine("  message: " + Quote(ad.Message));
			if (d is DatePickerDialog dp) sb.AppendLine("  date: " + dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			if (ad?.Items != null)
				for (int i = 0; i < ad.Items.Length; i++)
				{
					var mark = ad.Choice == ChoiceMode.Single ? (ad.CheckedItem == i ? " *" : "") : ad.Choice == ChoiceMode.Multiple ? (ad.CheckedItems[i] ? " checked" : "") : "";
					sb.AppendLine("  [" + i + "] " + ad.Items[i] + mark);
				}
			DumpTree(d.ContentView, sb, "  ");
			if (ad != null && ad.Buttons.Count > 0)
				sb.AppendLine("  buttons: " + string.Join(", ", ad.Buttons.Reverse().Select(b => (b.Key == AlertDialog.ButtonPositive ? "positive" : b.Key == AlertDialog.ButtonNegative ? "negative" : "neutral") + " " + Quote(b.Value.Text))));
		}

		// A web page's text as a reader sees it.
		internal static string HtmlText(string html)
		{
			if (html == null) return "";
			var s = Regex.Replace(html, @"<(script|style|title)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"<(br|/p|/tr|/div|/h\d|/li)[^>]*>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"<(/td|/th)[^>]*>", " ", RegexOptions.IgnoreCase);
			s = WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]+>", ""));
			return string.Join("\n", s.Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l != ""));
		}
	}
}
