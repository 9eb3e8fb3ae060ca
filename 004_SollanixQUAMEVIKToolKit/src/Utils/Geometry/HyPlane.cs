/*
 * Describes an infinite plane by a point on it and a normal direction (Vi, Vj, Vk), so that points
 * p satisfy n·(p − p0) = 0. The components are stored as given and are normalized only when read
 * through GetNormalVector. Comparisons between planes therefore use unit normals, while the
 * z-solving methods use the raw ratio of components. Point membership, parallelism and coplanarity
 * are decided by tolerance comparisons in MathCalcFunc. The remaining methods derive a
 * steepest-slope direction and solve the plane equation for z at a given x, y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry {
    public class HyPlane {
        #region Fields

        // p = (List[i], List[j], List[k])^T
        // Coplanarity : n * (p - p0) = 0
        private HyPoint3D _point;

        /// <summary>
        /// Normal components, exposed as Vi, Vj and Vk. Any nonzero scaling of them describes the
        /// same plane.
        /// </summary>
        private double List_i;
        private double List_j;
        private double List_k;

        #endregion Fields

        #region Constructors

        public HyPlane() {
            _point = new HyPoint3D();
        }

        #endregion Constructors

        #region Properties

        public HyPoint3D Point { get => _point; set => _point = value; }

        public double Vi { get => List_i; set => List_i = value; }

        public double Vj { get => List_j; set => List_j = value; }

        public double Vk { get => List_k; set => List_k = value; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null point counts as lying on the plane. Otherwise the point is rejected only when its
        /// distance exceeds zero by more than ep_zero.
        /// </summary>
        public bool CheckPointOn(HyPoint3D point, double ep_zero = 1e-6) {
            if (point != null) {
                if (MathCalcFunc.CompareValue(MathCalcFunc.Distance(point, this, ep_zero), 0, ep_zero) > 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The cross product of the two unit normals is near zero for both same and opposite
        /// normals. Parallel planes are coplanar only if the other plane's Point also lies on this
        /// plane. A null plane yields true.
        /// </summary>
        public bool Coplanarity(HyPlane plane, double ep_zero = 1e-6) {
            if (plane != null) {
                Vector3D cross = Vector3D.CrossProduct(this.GetNormalVector(), plane.GetNormalVector());
                if (MathCalcFunc.CompareValue(cross.Length, 0, ep_zero) != 0) {
                    return false;
                }
                // plane.Point is not on plane
                if (!CheckPointOn(plane.Point, ep_zero)) {
                    return false;
                }

            }

            return true;
        }

        public Vector3D GetNormalVector() {
            Vector3D normal = new Vector3D(Vi, Vj, Vk);
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Uses the same cross-product test as Coplanarity without the point check, so coplanar
        /// planes also count as parallel. A null plane yields false.
        /// </summary>
        public bool Parallel(HyPlane plane, double ep_zero = 1e-6) {
            if (plane != null) {

                Vector3D cross = Vector3D.CrossProduct(this.GetNormalVector(), plane.GetNormalVector());
                if (MathCalcFunc.CompareValue(cross.Length, 0, ep_zero) == 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the direction changes; Point is kept, so the plane rotates about that point.
        /// </summary>
        public void ResetNormal(double Vi, double Vj, double Vk) {
            this.Vi = Vi;
            this.Vj = Vj;
            this.Vk = Vk;
        }

        /// <summary>
        /// 计算平面的最大下降方向向量，该向量在z轴上的投影等于1
        /// </summary>
        /// <returns></returns>
        public Vector3D CalculatePlaneSlopeVector(double angleErr = 1.0E-5) {
            // A near-vertical plane (normal Z about 0) has no defined downhill direction and
            // yields the zero vector. Otherwise the plane is cut with z = 0. The cut line is
            // horizontal and lies in this plane, so crossing its direction with the normal gives
            // the in-plane steepest direction. That direction is unit length and flipped so its Z
            // is not negative. Example: normal (0,1,1)/√2 with line direction (1,0,0) gives
            // (0,-1/√2,1/√2), which is returned as is.
            Vector3D normal = new Vector3D(Vi, Vj, Vk);
            normal.Normalize();
            if (MathCalcFunc.CompareValue(normal.Z, 0, angleErr) == 0) {
                return new Vector3D(0, 0, 0);
            }
            try {
                HyPlane base_plane = new HyPlane();
                base_plane.ResetNormal(0, 0, 1);
                base_plane.Point = new HyPoint3D(0, 0, 0);
                TGLine3D intersect_line = new TGLine3D();
                if (MathCalcFunc.Intersect(base_plane, this, ref intersect_line, angleErr)) {
                    Vector3D slopeVector = Vector3D.CrossProduct(new Vector3D(intersect_line.l, intersect_line.m, intersect_line.n), normal);
                    slopeVector.Normalize();
                    if (MathCalcFunc.CompareValue(slopeVector.Z, 0.0, angleErr) >= 0) {
                        return slopeVector;
                    }
                    else {
                        return -slopeVector;
                    }
                }
            }
            catch (Exception) {
                return new Vector3D(0, 0, 0);
            }

            return new Vector3D(0, 0, 0);
        }

        /// <summary>
        /// 根据出入的平面方向向量坐标，计算点云在z轴的投影值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public double CalculateZ(double x, double y) {
            // Solves n·(p − p0) = 0 for z. Example: Point (0,0,1) and normal (0,1,1) at x=0, y=2
            // give 1 - (0 + 2)/1 = -1. When Vk is about 0 the plane is vertical and z is
            // undetermined, so 0 is returned; 0 is also returned if an exception occurs, such as
            // with a null Point.
            if (MathCalcFunc.CompareValue(Vk, 0, 1.0E-5) == 0) {
                return 0;
            }
            try {
                return Point.Z - (Vi * (x - Point.X) + Vj * (y - Point.Y)) / Vk;
            }
            catch (Exception) {
                return 0;
            }
        }

        /// <summary>
        /// 根据出入的平面的位置和方向信息，计算在给定的x，y值时，z轴值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="ep_zero"></param>
        /// <returns></returns>
        public double GetZAxisValue(double x, double y, double ep_zero = 1e-6) {
            // Same formula as CalculateZ, but the vertical-plane test uses ep_zero instead of a
            // fixed 1e-5. NaN comes back only when the calculation throws, while a vertical plane
            // still yields 0.
            double z = double.NaN;
            if (MathCalcFunc.CompareValue(Vk, 0, ep_zero) == 0) {
                z = 0;
            }
            else {
                try {
                    z = Point.Z - (Vi * (x - Point.X) + Vj * (y - Point.Y)) / Vk;
                }
                catch (Exception) {
                    z = double.NaN;
                }
            }
            return z;
        }

        #endregion Methods
    }
}
