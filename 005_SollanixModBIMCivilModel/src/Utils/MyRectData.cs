/*
 * Stores a rectangle as four edge coordinates and tests two rectangles for overlap by checking, on
 * each axis, whether an edge of either one falls inside the other's span.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class MyRectData
	{
		public double _front;

		public double _left;

		public double _rear;

		public double _right;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MyRectData(double right, double front, double left, double rear)
		{
			_right = right;
			_front = front;
			_left = left;
			_rear = rear;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IntersectsWith(MyRectData param1, MyRectData param2)
		{
			bool flag = IsWithinRange(param1._left, param2._left, param2._right) || IsWithinRange(param2._left, param1._left, param1._right);
			bool flag2 = IsWithinRange(param1._right, param2._left, param2._right) || IsWithinRange(param2._right, param1._left, param1._right);
			bool flag3 = IsWithinRange(param1._front, param2._front, param2._rear) || IsWithinRange(param2._front, param1._front, param1._rear);
			bool flag4 = IsWithinRange(param1._rear, param2._front, param2._rear) || IsWithinRange(param2._rear, param1._front, param1._rear);
			// Rectangles intersect only when the left/right axis matches and either the front or
			// rear test matches; e.g. spans 0..5 and 3..8 pass because 3 lies within 0..5.
			if (!flag && !flag2)
			{
				return false;
			}
			if (!flag3)
			{
				return flag4;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsWithinRange(double value, double min, double max)
		{
			// Swapping lets edges arrive in either order.
			if (min > max)
			{
				double num = min;
				min = max;
				max = num;
			}
			// A span of 0.0001 or less counts as empty, so a flat rectangle never intersects
			// anything.
			if (max - min <= 0.0001)
			{
				return false;
			}
			if (min > value)
			{
				return false;
			}
			// Both ends are inclusive, so touching edges count.
			return max >= value;
		}
	}
}
