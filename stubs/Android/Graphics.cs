// Stand-in for Android.Graphics: the drawing types the renderers name; nothing is drawn.
using System;

namespace Android.Graphics
{
    public enum PixelFormat { Opaque = -1, Transparent = -2, Translucent = -3 }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, UnderlineText = 8, StrikeThruText = 16 }

    public class Paint : Java.Lang.Object { }

    public class Bitmap : Java.Lang.Object { }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction { Cw, Ccw }

        public void Reset() { }
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
        public void Close() { }
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Always 1 here; Android returns the save count before this call.
        /// </summary>
        public int Save() => 1;
        public bool ClipPath(Path path) => true;
        public void Restore() { }
    }
}
