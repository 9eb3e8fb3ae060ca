/*
 * Holds a rectangle as four edge values and tests two rectangles for overlap; left/right form one
 * span and front/rear the other, and each span is checked on its own.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class MyRectData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyRectData(double right, double front, double left, double rear)
        {
            _right = right;
            _front = front;
            _left = left;
            _rear = rear;
        }

        /// <summary>
        ///右Y
        /// </summary>
        public double _right = 0;

        /// <summary>
        ///前X
        /// </summary>
        public double _front = 0;

        /// <summary>
        /// 左Y
        /// </summary>
        public double _left = 0;

        /// <summary>
        /// Pairs with _front as the second span; IntersectsWith compares it only with front and
        /// rear values.
        /// </summary>
        public double _rear = 0;

        /// <summary>
        /// Returns true when, in each direction, an edge of either rectangle lies within the other's
        /// span, so a rectangle wholly containing the other also intersects it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IntersectsWith(MyRectData param1, MyRectData param2)
        {
            bool leftInside = IsInRange(param1._left, param2._left, param2._right) || IsInRange(param2._left, param1._left, param1._right);
            bool rightInside = IsInRange(param1._right, param2._left, param2._right) || IsInRange(param2._right, param1._left, param1._right);
            bool frontInside = IsInRange(param1._front, param2._front, param2._rear) || IsInRange(param2._front, param1._front, param1._rear);
            bool rearInside = IsInRange(param1._rear, param2._front, param2._rear) || IsInRange(param2._rear, param1._front, param1._rear);
            // Example: left/right spans 0..10 and 5..15 give leftInside true through IsInRange(5,
            // 0, 10), so this check is passed.
            if (!leftInside && !rightInside)
            {
                return false;
            }
            // With the left/right spans overlapping, the result is frontInside or rearInside.
            if (!frontInside)
            {
                return rearInside;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsInRange(double value, double bound1, double bound2)
        {
            // The swap lets edges come in either order, so a right value below the left one still
            // forms a valid span.
            if (bound1 > bound2)
            {
                double temp = bound1;
                bound1 = bound2;
                bound2 = temp;
            }
            // A span of 0.0001 or less counts as empty and contains nothing, so a flat rectangle's
            // edges are tested only against the other rectangle's span.
            if (bound2 - bound1 <= 0.0001)
            {
                return false;
            }
            // Both bounds are inclusive, so rectangles that only touch at an edge count as
            // overlapping.
            if (bound1 > value)
            {
                return false;
            }
            return bound2 >= value;
        }
    }
}
