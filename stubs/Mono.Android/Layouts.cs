// Stands in for the device's resource system: the app's Resources folder (layout/*.xml, values/*.xml) read through its Resource id classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
	public static partial class Device
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		// The app's resource ids by kind ("Id", "Layout", "String", "Color", "Drawable"): name → id and id → name.
		sealed class ResourceTable
		{
			public readonly Dictionary<string, Dictionary<string, int>> ByName = new Dictionary<string, Dictionary<string, int>>();
			public readonly Dictionary<string, Dictionary<int, string>> ById = new Dictionary<string, Dictionary<int, string>>();
			public readonly Dictionary<string, string> Strings = new Dictionary<string, string>();
			public readonly Dictionary<string, string> Colors = new Dictionary<string, string>();
			public readonly Dictionary<string, XDocument> Layouts = new Dictionary<string, XDocument>(StringComparer.OrdinalIgnoreCase);
			public string Folder;
			public int NextId = 0x7f990000;

			public void Add(string kind, string name, int id)
			{
				if (!ByName.TryGetValue(kind, out var n)) { ByName[kind] = n = new Dictionary<string, int>(); ById[kind] = new Dictionary<int, string>(); }
				if (!n.ContainsKey(name)) n[name] = id;
				if (!ById[kind].ContainsKey(id)) ById[kind][id] = name;
			}

			public string Name(string kind, int id) => ById.TryGetValue(kind, out var m) && m.TryGetValue(id, out var s) ? s : null;
			public int? Id(string kind, string name) => ByName.TryGetValue(kind, out var m) && m.TryGetValue(name, out var i) ? i : (int?)null;
		}

		static ResourceTable table;
		internal static Content.Res.Resources Resources { get; } = new Content.Res.Resources();

		static void ResetResources() => table = null;

		static ResourceTable Table => table ?? (table = LoadTable());

		// The Resources folder: $ISALES_RESOURCES, else Resources beside the app assembly.
		public static string ResourcesFolder
		{
			get
			{
				var env = System.Environment.GetEnvironmentVariable("ISALES_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return env;
				return Path.Combine(Path.GetDirectoryName(app?.Location ?? typeof(Device).Assembly.Location), "Resources");
			}
		}

		static ResourceTable LoadTable()
		{
			var t = new ResourceTable { Folder = ResourcesFolder };
			if (app != null)
			{
				var kinds = new[] { "Id", "Layout", "String", "Color", "Drawable" };
				var classes = app.GetTypes().Where(c => kinds.Contains(c.Name) && c.DeclaringType?.Name == "Resource");
				foreach (var c in classes)
					foreach (var f in c.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						t.Add(c.Name, f.Name, (int)f.GetValue(null));
			}
			foreach (var f in typeof(Android.Resource.Id).GetFields()) t.Add("AndroidId", f.Name.ToLowerInvariant(), (int)f.GetValue(null));
			var values = Path.Combine(t.Folder, "values");
			if (Directory.Exists(values))
				foreach (var file in Directory.GetFiles(values, "*.xml"))
					foreach (var e in XDocument.Load(file).Root.Elements())
					{
						var name = (string)e.Attribute("name");
						if (name == null) continue;
						if (e.Name.LocalName == "string") t.Strings[name] = Unescape(e.Value);
						else if (e.Name.LocalName == "color") t.Colors[name] = e.Value.Trim();
					}
			return t;
		}

		static string Unescape(string s) => Regex.Replace(s.Trim().Trim('"'), @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);

		// ---- names of ids for the shell and tests ----

		// The name of a view id as the app's Resource.Id knows it (android ids as "android:name").
		public static string IdName(int id)
		{
			var t = Table;
			return t.Name("Id", id) ?? (t.Name("AndroidId", id) is string s ? "android:" + s : null);
		}

		// The view id of a name in the app's Resource.Id ("android:name" for the platform's ids).
		public static int? IdOf(string name)
		{
			var t = Table;
			return name.StartsWith("android:") ? t.Id("AndroidId", name.Substring(8).ToLowerInvariant()) : t.Id("Id", name);
		}

		// ---- values ----

		internal static string ResourceString(int id)
		{
			var t = Table;
			var name = t.Name("String", id) ?? throw new InvalidOperationException("Resources.NotFoundException: no string resource with id " + id + " in Resource.String");
			return t.Strings.TryGetValue(name, out var s) ? s : throw new InvalidOperationException("Resources.NotFoundException: string '" + name + "' is not in " + Path.Combine(t.Folder, "values"));
		}

		internal static Graphics.Color ResourceColor(int id)
		{
			var t = Table;
			var name = t.Name("Color", id) ?? throw new InvalidOperationException("Resources.NotFoundException: no color resource with id " + id + " in Resource.Color");
			if (!t.Colors.TryGetValue(name, out var s)) throw new InvalidOperationException("Resources.NotFoundException: color '" + name + "' is not in " + Path.Combine(t.Folder, "values"));
			return s.StartsWith("@color/") ? ResourceColor(t.Id("Color", s.Substring(7)) ?? 0) : Graphics.Color.ParseColor(s);
		}

		// ---- layouts ----

		internal static View Inflate(Context context, int layout, ViewGroup root, bool attachToRoot)
		{
			View view;
			switch (layout)
			{
				case Android.Resource.Layout.SimpleSpinnerItem:
				case Android.Resource.Layout.SimpleListItem1:
					view = new TextView(context) { Id = Android.Resource.Id.Text1 };
					break;
				case Android.Resource.Layout.SimpleSpinnerDropDownItem:
					view = new CheckedTextView(context) { Id = Android.Resource.Id.Text1 };
					break;
				default:
					var doc = LayoutFile(layout);
					view = Build(doc.Root, context);
					break;
			}
			// When attachToRoot is false, root is not used at all here, while Android still uses
			// it to give the view its layout parameters.
			if (attachToRoot && root != null) { root.AddView(view); return root; }
			return view;
		}

		static XDocument LayoutFile(int layout)
		{
			var t = Table;
			var name = t.Name("Layout", layout) ?? throw new InvalidOperationException("Resources.NotFoundException: no layout with id " + layout + " in Resource.Layout");
			lock (t.Layouts)
			{
				if (t.Layouts.TryGetValue(name, out var doc)) return doc;
				var dir = Path.Combine(t.Folder, "layout");
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
				if (file == null) throw new InvalidOperationException("Resources.NotFoundException: layout file " + Path.Combine(dir, name + ".xml") + " is missing");
				return t.Layouts[name] = XDocument.Load(file);
			}
		}

		sealed class XmlAttributeSet : IAttributeSet
		{
			readonly XElement e;
			public XmlAttributeSet(XElement e) { this.e = e; }
			public string GetAttributeValue(string namespaceUri, string name) => (string)e.Attribute(XName.Get(name, namespaceUri ?? ""));
		}

		// Makes the view of a layout element (and its children).
		static View Build(XElement e, Context context)
		{
			var tag = e.Name.LocalName;
			var view = Create(tag, context, e);
			ApplyAttributes(view, e, context);
			if (view is ViewGroup g)
				foreach (var c in e.Elements()) g.AddView(Build(c, context));
			var isChecked = Attr(e, "checked");
			if (isChecked == "true" && view is CompoundButton cb) cb.Checked = true;
			return view;
		}

		static string Attr(XElement e, string name) => (string)e.Attribute(AndroidNs + name);

		/// <summary>
		/// Dotted tags are looked up ignoring case, where Android's inflater loads the class by its
		/// exact name.
		/// </summary>
		static System.Type ViewType(string tag)
		{
			if (tag.Contains('.'))
				return app?.GetType(tag, false, true) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag, false, true)).FirstOrDefault(x => x != null)
					?? throw new InvalidOperationException("Binary XML: Error inflating class " + tag);
			var own = typeof(View).Assembly;
			return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => own.GetType(ns + tag)).FirstOrDefault(x => x != null && typeof(View).IsAssignableFrom(x) && !x.IsAbstract);
		}

		/// <summary>
		/// Android's inflater throws InflateException for a tag it finds no class for; this stub
		/// does not.
		/// </summary>
		static View Create(string tag, Context context, XElement e)
		{
			// A tag the stand-in has no class for is laid out as a plain view (a container when it has children).
			var type = ViewType(tag) ?? (e.HasElements ? typeof(LinearLayout) : typeof(View));
			var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (withAttrs != null) return (View)withAttrs.Invoke(new object[] { context, new XmlAttributeSet(e) });
			var plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InvalidOperationException(type.FullName + " has no (Context) or (Context, IAttributeSet) constructor");
			return (View)plain.Invoke(new object[] { context });
		}

		/// <summary>
		/// Only the attributes read below take effect; sizes, margins, gravity, styles and other
		/// layout attributes are ignored here, unlike Android's inflater.
		/// </summary>
		static void ApplyAttributes(View view, XElement e, Context context)
		{
			var id = Attr(e, "id");
			if (id != null) view.Id = ResolveId(id);
			switch (Attr(e, "visibility"))
			{
				case "gone": view.Visibility = ViewStates.Gone; break;
				case "invisible": view.Visibility = ViewStates.Invisible; break;
				case "visible": view.Visibility = ViewStates.Visible; break;
			}
			if (Attr(e, "enabled") == "false") view.Enabled = false;
			var tag = Attr(e, "tag");
			if (tag != null) view.Tag = Java.Lang.Object.FromValue(tag);
			if (view is TextView tv)
			{
				var text = Attr(e, "text");
				if (text != null) tv.Text = ResolveText(text);
			}
			if (view is ProgressBar pb)
			{
				if (int.TryParse(Attr(e, "max"), out var max)) pb.Max = max;
				if (int.TryParse(Attr(e, "progress"), out var progress)) pb.Progress = progress;
				if (Attr(e, "indeterminate") == "true") pb.Indeterminate = true;
			}
			if (view is Spinner sp && Attr(e, "prompt") is string prompt) sp.Prompt = ResolveText(prompt);
			if (view is AbsListView list)
				switch (Attr(e, "choiceMode"))
				{
					case "singleChoice": list.ChoiceMode = ChoiceMode.Single; break;
					case "multipleChoice": list.ChoiceMode = ChoiceMode.Multiple; break;
				}
		}

		static int ResolveId(string s)
		{
			var t = Table;
			var name = s.Substring(s.IndexOf('/') + 1);
			if (s.StartsWith("@android:id/"))
				return t.Id("AndroidId", name.ToLowerInvariant()) ?? throw new InvalidOperationException("unknown id " + s);
			var id = t.Id("Id", name);
			if (id != null) return id.Value;
			// An id the app's Resource.Id lacks gets a fresh number, as the resource compiler would give it.
			lock (t) { id = t.Id("Id", name); if (id == null) { id = t.NextId++; t.Add("Id", name, id.Value); } }
			return id.Value;
		}

		static string ResolveText(string s)
		{
			if (s.StartsWith("@string/"))
			{
				var name = s.Substring(8);
				return Table.Strings.TryGetValue(name, out var v) ? v : throw new InvalidOperationException("Resources.NotFoundException: string '" + name + "' (used by a layout) is missing");
			}
			// Only ok and cancel give the platform's text; any other android string shows its own
			// name, where Android would give its value.
			if (s.StartsWith("@android:string/")) return s.Substring(16) == "ok" ? "OK" : s.Substring(16) == "cancel" ? "Cancel" : s.Substring(16);
			return s.StartsWith("\\@") ? s.Substring(1) : s;
		}
	}
}
