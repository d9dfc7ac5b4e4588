// Stand-in for Android.Views and Android.Widget: a tree of views with ids, the app's layouts
// inflated from its Resources/layout files, clicks, and toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public LayerType LayerType { get; private set; }

        public event EventHandler Click;

        /// <summary>
        /// The paint argument is ignored; Android uses it when compositing the layer.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint) { LayerType = layerType; }

        /// <summary>A tap on the view.</summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        /// <summary>
        /// Nothing in this stub calls these two, unlike Android, which calls them when visibility
        /// or size changes.
        /// </summary>
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        public virtual void Draw(Canvas canvas) { }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public IReadOnlyList<View> Children => children;

        /// <summary>
        /// The child gets no parent and may be added twice, unlike Android, which throws when the
        /// child already has a parent.
        /// </summary>
        public void AddView(View child) => children.Add(child);

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var child in children)
            {
                var found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; }
            public int Height { get; }
        }
    }

    /// <summary>
    /// Builds a view tree from the app's layout file: Resources/layout/NAME.xml, embedded in the app
    /// as layout/NAME.xml; ids are the app's Resource.Id values (its ResourceDesigner).
    /// </summary>
    internal static class LayoutInflater
    {
        private static readonly Dictionary<string, Func<Context, View>> Views = new Dictionary<string, Func<Context, View>>
        {
            ["View"] = c => new View(c),
            ["FrameLayout"] = c => new Android.Widget.FrameLayout(c),
            ["LinearLayout"] = c => new Android.Widget.LinearLayout(c),
            ["RelativeLayout"] = c => new Android.Widget.RelativeLayout(c),
            ["TextView"] = c => new Android.Widget.TextView(c),
            ["ImageButton"] = c => new Android.Widget.ImageButton(c),
            ["WebView"] = c => new Android.Webkit.WebView(c),
        };

        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static View Inflate(Context context, int layoutResId)
        {
            var (app, designer) = FindDesigner();
            string name = ResourceName(designer, "Layout", layoutResId)
                ?? throw new ArgumentException("no layout with id " + layoutResId);
            using (var stream = app.GetManifestResourceStream("layout/" + name + ".xml")
                ?? throw new FileNotFoundException("Resources/layout/" + name + ".xml"))
            {
                return Build(context, designer, XDocument.Load(stream).Root);
            }
        }

        private static View Build(Context context, Type designer, XElement element)
        {
            string tag = element.Name.LocalName;
            tag = tag.Substring(tag.LastIndexOf('.') + 1);
            if (!Views.TryGetValue(tag, out var create))
                throw new InvalidOperationException("the stand-in has no view " + element.Name.LocalName);
            var view = create(context);

            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = ResourceValue(designer, "Id", id.Substring(id.IndexOf('/') + 1));
            // Only android:id and, on a TextView, android:text are read; Android applies every
            // attribute the element carries.
            if (view is Android.Widget.TextView text)
                text.Text = (string)element.Attribute(AndroidNs + "text");
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(context, designer, child));
            return view;
        }

        private static (Assembly, Type) FindDesigner()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attribute = assembly.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                if (attribute != null && attribute.IsApplication)
                    return (assembly, assembly.GetType(attribute.FullName));
            }
            throw new InvalidOperationException("no app resources (ResourceDesigner) loaded");
        }

        private static string ResourceName(Type designer, string kind, int value)
        {
            var fields = designer.GetNestedType(kind).GetFields(BindingFlags.Public | BindingFlags.Static);
            return fields.FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;
        }

        private static int ResourceValue(Type designer, string kind, string name)
        {
            return (int)designer.GetNestedType(kind).GetField(name).GetValue(null);
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public PaintFlags PaintFlags { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;
        private readonly ToastLength duration;

        private Toast(string text, ToastLength duration) { this.text = text; this.duration = duration; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            Console.WriteLine("[Toast " + duration + "] " + text);
            // Nothing appears on screen; the text is printed and recorded in
            // ActivityThread.Current.Toasts.
            ActivityThread.Current.Toasts.Add(text);
        }
    }
}
