/*
 * Holds two enumerations, one for a turn's starting angle and one for its direction. Static
 * helpers map a stored integer index back to an enum value. Each helper switches on the enums' own
 * underlying values, so the indexes 0 to 3 round-trip, and any other integer falls back to a fixed
 * default instead of producing an undefined enum value.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Const
{
    /// <summary>
    /// ModelDeepening常量
    /// </summary>
    public class ModelDeepeningConst
    {
        /// <summary>
        /// 拐弯角度类别
        /// </summary>
        public enum StartTurnOverAngleType
        {
            /// <summary>
            /// 30度
            /// </summary>
            ThirtyDegree = 0,

            /// <summary>
            /// 45度
            /// </summary>
            FortyFiveDegree = 1,

            /// <summary>
            /// 60度
            /// </summary>
            SixtyDegree = 2,

            /// <summary>
            /// 其他度数
            /// </summary>
            OtherDegree = 3,
        }

        /// <summary>
        /// 拐弯方向
        /// </summary>
        public enum TurnDirectionType
        {
            /// <summary>
            /// 向上
            /// </summary>
            TurnUp = 0,

            /// <summary>
            /// 向下
            /// </summary>
            TurnDown = 1,

            /// <summary>
            /// 向左
            /// </summary>
            TurnLeft = 2,

            /// <summary>
            /// 向右
            /// </summary>
            TurnRight = 3,
        }

        /// <summary>
        /// 获取拐弯方向
        /// </summary>
        /// <param name="typeValue">
        /// The type Value.
        /// </param>
        /// <returns>
        /// The <see cref="TurnDirectionType"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TurnDirectionType GetDirectionType(int typeValue)
        {
            // Out-of-range input such as -1 or 7 returns TurnUp, the member whose value is 0.
            switch (typeValue)
            {
                // The case labels are casts of the enum members, so renumbering a member changes
                // which integers map to it.
                case (int)TurnDirectionType.TurnUp:
                    return TurnDirectionType.TurnUp;
                case (int)TurnDirectionType.TurnDown:
                    return TurnDirectionType.TurnDown;
                case (int)TurnDirectionType.TurnLeft:
                    return TurnDirectionType.TurnLeft;
                case (int)TurnDirectionType.TurnRight:
                    return TurnDirectionType.TurnRight;
                default:
                    return TurnDirectionType.TurnUp;
            }
        }

        /// <summary>
        /// 获取拐弯角度
        /// </summary>
        /// <param name="typeValue">拐弯角度索引</param>
        /// <returns>拐弯角度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StartTurnOverAngleType GetAngelType(int typeValue)
        {
            // Values 0 to 3 map one to one; for example, 2 gives SixtyDegree.
            switch (typeValue)
            {
                case (int)StartTurnOverAngleType.ThirtyDegree:
                    return StartTurnOverAngleType.ThirtyDegree;
                case (int)StartTurnOverAngleType.FortyFiveDegree:
                    return StartTurnOverAngleType.FortyFiveDegree;
                case (int)StartTurnOverAngleType.SixtyDegree:
                    return StartTurnOverAngleType.SixtyDegree;
                case (int)StartTurnOverAngleType.OtherDegree:
                    return StartTurnOverAngleType.OtherDegree;
                // Unlike GetDirectionType, the fallback here is FortyFiveDegree (value 1) rather
                // than the zero member, so 9 yields 45 degrees.
                default:
                    return StartTurnOverAngleType.FortyFiveDegree;
            }
        }
    }
}
