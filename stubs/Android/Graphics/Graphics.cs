// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): colours, paints and a canvas
// that keeps what is drawn on it, so the host can read a drawable's text (e.g. a badge on a menu icon):
// var canvas = new Canvas(); drawable.Draw(canvas); canvas.DrawnText.
using System.Collections.Generic;

namespace Android.Graphics
{
    /// <summary>An ARGB colour.</summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    /// <summary>How to draw: colour, text size, alignment.</summary>
    public class Paint
    {
        public enum Align
        {
            Left,
            Center,
            Right,
        }

        public Color Color { get; set; }
        public float TextSize { get; set; }
        public bool AntiAlias { get; set; }
        public Align TextAlign { get; set; }
    }

    /// <summary>A rectangle in pixels.</summary>
    public class Rect
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    /// <summary>A drawing surface that keeps the shapes and texts drawn on it (nothing is rasterised here).</summary>
    public class Canvas
    {
        private readonly List<string> _texts = new List<string>();

        /// <summary>The texts drawn, in order, separated by a space.</summary>
        public string DrawnText => string.Join(" ", _texts);

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint) => _texts.Add(text);
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>Something that can be drawn within its bounds.</summary>
    public abstract class Drawable
    {
        public Rect Bounds { get; } = new Rect(0, 0, 48, 48);

        public abstract void Draw(Canvas canvas);

        public virtual void InvalidateSelf()
        {
        }
    }

    /// <summary>Drawables stacked in layers (drawn first to last); a layer can carry an id.</summary>
    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] _layers;
        private readonly int[] _ids;

        public LayerDrawable(Drawable[] layers)
        {
            _layers = (Drawable[])layers.Clone();
            _ids = new int[layers.Length];
        }

        public int NumberOfLayers => _layers.Length;

        public void SetId(int index, int id) => _ids[index] = id;

        public Drawable FindDrawableByLayerId(int id)
        {
            var index = System.Array.IndexOf(_ids, id);
            return index < 0 ? null : _layers[index];
        }

        public override void Draw(Canvas canvas)
        {
            foreach (var layer in _layers)
            {
                layer?.Draw(canvas);
            }
        }
    }
}
