// Stand-in for Xamarin.Forms (not served here): colours, thicknesses, layout options and the enums the app names.
using System;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal }
    /// <summary>
    /// Only None and Bold, unlike Xamarin.Forms, which also has Italic.
    /// </summary>
    [Flags] public enum FontAttributes { None = 0, Bold = 1 }
    public enum TextAlignment { Start, Center, End }
    /// <summary>
    /// Fewer values than Xamarin.Forms' Keyboard, which also offers Chat, Email, Telephone and Url.
    /// </summary>
    public enum Keyboard { Default, Numeric, Text }
    /// <summary>
    /// No AspectFill, which Xamarin.Forms' Aspect has.
    /// </summary>
    public enum Aspect { AspectFit, Fill }
    public enum ListViewSelectionMode { None, Single }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum LayoutAlignment { Start, Center, End, Fill }
    public enum GridUnitType { Absolute, Star, Auto }

    public struct Color : IEquatable<Color>
    {
        readonly bool isDefault;

        public Color(double r, double g, double b, double a = 1)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            isDefault = false;
        }

        Color(bool isDefault) : this()
        {
            this.isDefault = isDefault;
            R = G = B = A = -1;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static readonly Color Default = new Color(true);
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color WhiteSmoke = FromRgb(245, 245, 245);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color Yellow = FromRgb(255, 255, 0);

        public static Color FromRgb(int r, int g, int b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static Color FromRgba(int r, int g, int b, int a)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        }

        // "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".
        public static Color FromHex(string hex)
        {
            // Throws FormatException on text it can't read, where Xamarin.Forms' FromHex returns
            // Color.Default.
            if (!TryFromHex(hex, out var color))
                throw new FormatException("Not a colour: " + hex);
            return color;
        }

        internal static bool TryFromHex(string hex, out Color color)
        {
            color = Default;
            if (string.IsNullOrEmpty(hex))
                return false;
            var digits = hex.Trim().TrimStart('#');
            if (digits.Length == 3 || digits.Length == 4)
                digits = string.Concat(digits.Select(c => new string(c, 2)));
            if ((digits.Length != 6 && digits.Length != 8) ||
                !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var n))
                return false;
            if (digits.Length == 6)
                n |= 0xFF000000;
            color = FromRgba((int)((n >> 16) & 0xFF), (int)((n >> 8) & 0xFF), (int)(n & 0xFF), (int)(n >> 24));
            return true;
        }

        // A colour by name (White, Red …) or by hex, as XAML writes it.
        internal static bool TryParse(string text, out Color color)
        {
            text = text.Trim();
            if (text.StartsWith("#"))
                return TryFromHex(text, out color);
            var field = typeof(Color).GetField(text.StartsWith("Color.") ? text.Substring(6) : text);
            if (field != null && field.IsStatic && field.FieldType == typeof(Color))
            {
                color = (Color)field.GetValue(null);
                return true;
            }
            color = Default;
            return false;
        }

        static double Clamp(double v)
        {
            return v < 0 ? 0 : v > 1 ? 1 : v;
        }

        public bool Equals(Color other)
        {
            return isDefault == other.isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
        }

        public override bool Equals(object obj)
        {
            return obj is Color other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (R, G, B, A, isDefault).GetHashCode();
        }

        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        /// <summary>
        /// Gives "Default" or "#AARRGGBB" in this stub, unlike Xamarin.Forms, whose Color.ToString
        /// lists the A, R, G and B components along with hue, saturation and luminosity.
        /// </summary>
        public override string ToString()
        {
            if (isDefault)
                return "Default";
            int Byte(double v) => (int)Math.Round(v * 255);
            return $"#{Byte(A):X2}{Byte(R):X2}{Byte(G):X2}{Byte(B):X2}";
        }
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        // XAML: "10", "40,0" or "10,0,10,5".
        internal static bool TryParse(string text, out Thickness thickness)
        {
            thickness = default(Thickness);
            var parts = text.Split(',');
            var numbers = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                    return false;
            switch (numbers.Length)
            {
                case 1: thickness = new Thickness(numbers[0]); return true;
                case 2: thickness = new Thickness(numbers[0], numbers[1]); return true;
                case 4: thickness = new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]); return true;
                default: return false;
            }
        }

        public bool Equals(Thickness other)
        {
            return Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        }

        public override bool Equals(object obj) => obj is Thickness other && Equals(other);
        public override int GetHashCode() => (Left, Top, Right, Bottom).GetHashCode();
        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public struct GridLength
    {
        /// <summary>
        /// Takes any value here, unlike Xamarin.Forms, which throws ArgumentException for a
        /// negative or NaN value.
        /// </summary>
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        // XAML: "Auto", "*", "2*" or "100".
        internal static bool TryParse(string text, out GridLength length)
        {
            text = text.Trim();
            length = Auto;
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
                return true;
            if (text.EndsWith("*"))
            {
                var factor = text.Substring(0, text.Length - 1);
                if (factor.Length == 0)
                {
                    length = Star;
                    return true;
                }
                if (!double.TryParse(factor, NumberStyles.Float, CultureInfo.InvariantCulture, out var stars))
                    return false;
                length = new GridLength(stars, GridUnitType.Star);
                return true;
            }
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                return false;
            length = new GridLength(value);
            return true;
        }
    }
}
