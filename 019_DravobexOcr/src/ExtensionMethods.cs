using System;
using System.Windows;

namespace Dravobex.Ocr.ExtensionMethods
{
    public static class RectangleExtensions
    {
        public static Rect ToRect(this IronSoftware.Drawing.Rectangle rectangle)
        {
            return new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public static Rect[] ToRectArray(this IronSoftware.Drawing.Rectangle rectangle)
        {
            return new[] { rectangle.ToRect() };
        }
    }

    public static class RectExtensions
    {
        /// <summary>
        /// True when the overlap of the two rectangles covers at least the given share of the larger one, so a
        /// rectangle holding 90% of the other's area inside it is equal at 0.9.
        /// </summary>
        public static bool IsSimilarEnoughToBeConsideredEqual(this Rect rect, Rect other, float minimumShare)
        {
            Rect overlap = Rect.Intersect(rect, other);
            if (overlap.IsEmpty)
            {
                return false;
            }

            double larger = Math.Max(rect.Width * rect.Height, other.Width * other.Height);
            return larger > 0 && overlap.Width * overlap.Height >= minimumShare * larger;
        }

        /// <summary>
        /// Whether the rectangles share some area. Unlike Rect.IntersectsWith, rectangles that only touch along an
        /// edge or a corner do not intersect.
        /// </summary>
        public static bool IntersectsWith_CORRECT(this Rect rect, Rect other)
        {
            if (rect.IsEmpty || other.IsEmpty)
            {
                return false;
            }

            return rect.Left < other.Right && other.Left < rect.Right && rect.Top < other.Bottom && other.Top < rect.Bottom;
        }
    }

    public static class StringExtensions
    {
        /// <summary>The enum member of that name.</summary>
        public static T Parse<T>(this string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
