// Stand-in for Xamarin.Forms (not served here): layouts that hold views (no layout arithmetic).
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// Layouts here only hold child views and arrange nothing, unlike Xamarin.Forms. Padding,
    /// Spacing and the other settings are plain properties, so they cannot be bound and raise no
    /// PropertyChanged.
    /// </summary>
    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout()
        {
            Children = new ElementCollection<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
    }

    public class RelativeLayout : Layout<View>
    {
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View content;

        public View Content
        {
            get { return content; }
            set
            {
                Adopt(content, value);
                content = value;
            }
        }

        internal override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public class Frame : ContentView
    {
        public bool HasShadow { get; set; } = true;
        public Color OutlineColor { get; set; } = Color.Default;
    }

    public class ScrollView : ContentView
    {
        public ScrollOrientation Orientation { get; set; }
    }
}
