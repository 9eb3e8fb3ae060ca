/*
 * Computes the 2D convex hull of a point list with a monotone-chain scan. GetConvexHull first
 * drops points within pointtol of an earlier kept point. ConvexHull then sorts the rest by X and
 * then Y, with both compared through SgnOf's vectol band, and builds an upper and a lower chain
 * that are joined into one counterclockwise ring with no repeated endpoints. The GeomTol given to
 * the constructor supplies both tolerances, so its values decide which points merge and which
 * turns count as straight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class HullConvexAlgorithm
    {
        GeomTol geomTol = new GeomTol();


        public HullConvexAlgorithm(GeomTol geomTol)
        {
            this.geomTol = geomTol;
        }


        /// <summary>
        /// 求离散二维点的凸包算法，muchCAD提供list<point2>类型的离散化点；
        /// 凸包算法实现。函数入参：离散点集，函数出参：组成凸包的点集，Ruslt:成功与否
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool ConvexHull(
            List<point2> input,
            ref List<point2> output
            )
        {
            //上回+基变换法构造
            Func<List<point2>, bool, List<point2>> buildChain = (list, up) =>
            {
                var tempList = new List<point2>();
                tempList.Add(list[0]);
                tempList.Add(list[1]);
                var index = 2;
                // Works as a stack over the sorted points. A pop does not advance index, so the
                // same point is tried again against the new last two. list[0] is never popped,
                // because a pop needs two kept points and removes only the last.
                while (index < list.Count)
                {
                    // Reached when pops have left a single kept point; the next point is pushed
                    // without a turn test.
                    if (tempList.Count < 2)
                    {
                        tempList.Add(list[index]);
                        index++;
                    }
                    else
                    {
                        var pt1 = tempList[tempList.Count - 2];
                        var pt2 = tempList[tempList.Count - 1];
                        var pt3 = list[index];
                        var vectorFront = new vector2(pt2.X - pt1.X, pt2.Y - pt1.Y).normal;
                        var vectorBehind = new vector2(pt3.X - pt2.X, pt3.Y - pt2.Y).normal;
                        // Both vectors are unit length, so the cross product is the sine of the
                        // turn and vectol bounds an angle, not a distance. With up=true, front
                        // (1,0) and behind (0,1) give +1 and the point is pushed, so left turns
                        // are kept and the chain is the lower hull; up=false flips the sign and
                        // gives the upper hull.
                        var x13 = (up ? 1 : -1) * Cross(vectorFront.X, vectorFront.Y, vectorBehind.X, vectorBehind.Y);
                        if (SgnOf(x13) < 0)
                        {
                            tempList.RemoveAt(tempList.Count - 1);
                        }
                        else if (SgnOf(x13) == 0)
                        {
                            // A straight step replaces the middle point with pt3, so collinear
                            // points inside a hull edge are dropped.
                            tempList.RemoveAt(tempList.Count - 1);
                            tempList.Add(pt3);
                            index++;
                        }
                        else
                        {
                            tempList.Add(pt3);
                            index++;
                        }
                    }
                }
                // The lower chain already holds the leftmost and rightmost points, so the upper
                // chain loses both and runs right to left. With two input points it becomes empty
                // and the hull is just those two.
                if (!up)
                {
                    tempList.RemoveAt(0);
                    tempList.Reverse();
                    tempList.RemoveAt(0);
                }
                return tempList;
            };
            try
            {
                // buildChain reads list[0] and list[1] unconditionally, so at least two points are
                // required.
                if (input.Count < 2)
                {
                    return false;
                }
                // Sorts the caller's list in place through ref, so a direct caller sees its input
                // reordered; GetConvexHull passes a fresh filtered list instead.
                directSort(ref input);
                var up = buildChain(input, false);
                var down = buildChain(input, true);
                down.AddRange(up);
                output = down;
                return true;
            }
            catch (Exception ex)
            {
                var strEx = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 筛选坐标点
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public HullConvex2 GetConvexHull(List<point2> input)
        {
            // Null means fewer than two distinct points remained or the hull build threw.
            List<point2> filterList = Filter(input);
            List<point2> outputList = new List<point2>();
            if (ConvexHull(filterList, ref outputList))
            {
                return new HullConvex2(outputList);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 二维叉积
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="b1"></param>
        /// <param name="a2"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        private double Cross(double a1, double b1, double a2, double b2)
        {
            return a1 * b2 - a2 * b1;
        }

        /// <summary>
        /// 二维点相乘
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="b1"></param>
        /// <param name="a2"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        private double Dot(double a1, double b1, double a2, double b2)
        {
            return a1 * a2 + b1 * b2;
        }

        /// <summary>
        /// 提供数学符号
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private int SgnOf(double input)
        {
            // Values within vectol of zero count as zero; for a vectol of 1e-6, 5e-7 gives 0 and
            // -2e-6 gives -1.
            if (Math.Abs(input) < geomTol.vectol)
            {
                return 0;
            }
            if (input <= 0)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 排序算法
        /// </summary>
        /// <param name="ptList"></param>
        private void directSort(ref List<point2> ptList)
        {
            Comparison<point2> edSort = (pt1, pt2) =>
            {
                // X differences inside vectol are ties that fall through to Y, so nearly vertical
                // groups are ordered bottom to top.
                return SgnOf(pt1.X - pt2.X) == 0 ? SgnOf(pt1.Y - pt2.Y) : SgnOf(pt1.X - pt2.X);
            };
            ptList.Sort(edSort);
        }

        /// <summary>
        /// 剔除重复坐标点；考虑公差
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<point2> Filter(List<point2> list)
        {

            Func<List<point2>, point2, bool> addIfDistinct = (ptList, pt) =>
            {
                var isDuplicate = false;
                foreach (var item in ptList)
                {
                    // Each point is checked against every kept point, so cost grows with the
                    // square of the count; the first of a near-coincident group survives.
                    if (item.DistanceTo(pt) < geomTol.pointtol)
                    {
                        isDuplicate = true;
                        return false;
                    }
                }
                if (!isDuplicate)
                {
                    // Kept points are new copies, so the hull shares no point objects with the
                    // caller's list.
                    ptList.Add(new point2(pt.X, pt.Y));
                    return true;
                }
                return false;
            };
            var tempList = new List<point2>();
            foreach (var item in list)
            {
                addIfDistinct(tempList, item);
            }
            return tempList;
        }

    }
}
