/*
 * Represents planar boundaries as chains of 3D line segments and groups them into faces. HyLoop
 * keeps an ordered edge list in which each segment must start where the one before it ends; Add,
 * InsertFirst and AddRange enforce this, and whether the chain closes is checked separately by
 * Closed. Vertices, area, centroid, perimeter, bounding box and supporting plane are all derived
 * from that edge list, with each edge's start point used as a polygon vertex. HyPlanarFace holds
 * several loops and combines their results: it sums areas, merges boxes and takes its plane from
 * the first loop able to yield one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media.Media3D;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry {
    [DataContract(Namespace = "")]
    public class HyLoop {
        #region Fields

        /// <summary>
        /// Ordered edges, serialized as "Edges". Chain rule: each edge's EndPoint2 matches the next
        /// edge's EndPoint1 within the tolerance used when it was added.
        /// </summary>
        [DataMember(Name = "Edges")]
        private List<HyLineSeg3D> _edgeList;

        /// <summary>
        /// When set, Area returns its result negated, so a face summing its loops treats this loop
        /// with the opposite sign.
        /// </summary>
        [DataMember(Name = "IL")]
        private bool _innerLoop;

        #endregion Fields

        #region Constructors

        public HyLoop() {
            _edgeList = new List<HyLineSeg3D>();
            _innerLoop = false;
        }

        #endregion Constructors

        #region Properties

        public int Count { get => _edgeList.Count; }

        /// <summary>
        /// Shoelace formula on the XY projection of the vertices: each term a = x0*y1 - x1*y0 adds
        /// to twice the signed area and weights the edge's coordinate sums. Example: for the square
        /// (0,0),(1,0),(1,1),(0,1) the terms a are 0,1,1,0, so Area = 2 * 0.5 = 1, c.X = 3/6 = 0.5
        /// and c.Y = 3/6 = 0.5.
        /// </summary>
        public HyPoint3D Centroid {
            get {
                HyPoint3D c = new HyPoint3D(0, 0, 0);
                double Area = 0.0;
                double x0 = 0.0;
                double y0 = 0.0;
                double x1 = 0.0;
                double y1 = 0.0;
                double a = 0.0;
                int i;
                List<HyPoint3D> pts = GetLoopPoints();
                for (i = 0; i < pts.Count; i++) {
                    x0 = pts[i].X;
                    y0 = pts[i].Y;
                    x1 = pts[((i + 1) % pts.Count)].X;
                    y1 = pts[((i + 1) % pts.Count)].Y;
                    a = x0 * y1 - x1 * y0;
                    Area += a;
                    c.X += (x0 + x1) * a;
                    c.Y += (y0 + y1) * a;
                    // Overwritten on every pass, so the result carries the last vertex's Z rather
                    // than an average.
                    c.Z = pts[i].Z;
                }

                Area *= 0.5;
                c.X /= (6.0 * Area);
                c.Y /= (6.0 * Area);
                return c;
            }
        }

        public bool InnerLoop { get => _innerLoop; set => _innerLoop = value; }

        /// <summary>
        /// Reads outside 0..Count-1 return null instead of throwing, and writes outside that range
        /// are silently ignored. A write replaces the edge without checking that the chain stays
        /// continuous.
        /// </summary>
        public HyLineSeg3D this[int i] {
            get {
                // out of range
                if (i > _edgeList.Count - 1 || i < 0) {
                    return null;
                }

                return _edgeList[i];
            }
            set {
                if (i >= 0 && i < _edgeList.Count) {
                    _edgeList[i] = value;
                }
            }
        }

        #endregion Properties

        #region Methods

        /*! \brief Add a line segment to end
		 *         
		 *	If the there is no line in loop, simply add line, else check the consistency 
		 *  with last line segment and current new one, if consistent (last line end point 
		 *  coincident with current new line first point, add it ),otherwise return false
		 */
        public bool Add(HyLineSeg3D lineSeg, double ep_zero = 1e-6) {
            if (lineSeg == null) return false;
            if (_edgeList.Count == 0) {
                _edgeList.Add(lineSeg);
                return true;
            }
            // Last one
            if (MathCalcFunc.CheckIsSamePoint(_edgeList[_edgeList.Count - 1].EndPoint2, lineSeg.EndPoint1, ep_zero)) {
                _edgeList.Add(lineSeg);
            }
            else { // inconsistent with last one
                return false;
            }
            return true;
        }

        /*! \brief Add a lines contained in a surface loop
		 *         
		 *	Add more lines to end
		 *  \attention if the given segment list is not an unempty one and
		 *  the loop is unempty, the insertion may fail
		 */
        public bool AddRange(List<HyLineSeg3D> segList) {
            // Each segment is rebuilt through the HyLineSeg3D constructor before Add, so the loop
            // holds its own objects. When segment i is rejected, the i segments this call already
            // appended are removed from the end. The loop is then back in its prior state, since
            // the rejected segment was never added.
            for (int i = 0; i < segList.Count; ++i) {
                HyLineSeg3D line = new HyLineSeg3D(segList[i]);
                if (!Add(line, 1e-6)) {
                    for (int j = 0; j < i; ++j) {
                        _edgeList.RemoveAt(_edgeList.Count - 1);
                    }
                    return false;
                }
            }
            return true;
        }

        /*! \brief Loop area
		 *         
		 *	if result positive,normal vector is upwards,if nagative,normal vector is downwards
		 */
        public double Area() {
            // Vertices are the edge start points, the same as GetLoopPoints. For an inner loop the
            // sign is flipped, so inner loops enter a face's total with the opposite sign to the
            // one GetPolygonArea gives.
            double area = 0.0;
            List<HyPoint3D> pts = new List<HyPoint3D>();
            for (int i = 0; i < _edgeList.Count; i++) {
                pts.Add(_edgeList[i].EndPoint1);
            }

            area = MathCalcFunc.GetPolygonArea(pts);

            if (InnerLoop == true) {
                area = -area;
            }
            return area;
        }

        /*! \brief Assignment operator
		 *          
		 *	Copy body of given loop to current loop
		 */
        public void Assign(HyLoop srcLoop) {
            // A null source leaves this loop untouched. Edges go through AddRange, so they become
            // new segment objects. If the source chain breaks, the rollback leaves this loop empty
            // while still carrying the source's InnerLoop flag.
            if (srcLoop != null) {
                _edgeList.Clear();
                _innerLoop = srcLoop.InnerLoop;
                AddRange(srcLoop.GetEdgeList());
            }
        }

        /*! \brief Clear the loop's content
		 *         
		 *	This function simply empty the loop list
		 */
        public void Clear() {
            // Only the edges are removed; InnerLoop keeps its value.
            _edgeList.Clear();
        }

        public bool Closed(double ep_zero = 1e-4) {
            // Fewer than three edges never count as closed. The default tolerance of 1e-4 is
            // looser than the 1e-6 that Add uses for joints.
            if (this._edgeList.Count < 3) return false;
            HyLineSeg3D firstLine = this._edgeList[0];
            HyLineSeg3D lastLine = this._edgeList[this._edgeList.Count - 1];
            return MathCalcFunc.CheckIsSamePoint(firstLine.EndPoint1, lastLine.EndPoint2, ep_zero);
        }

        /*! \brief Get the loops contained in a surface
		 *  
		 *	Return loop list
		 */
        public List<HyLineSeg3D> GetEdgeList() {
            // Returns the internal list itself, so callers that change it bypass the continuity
            // checks in Add and InsertFirst.
            return _edgeList;
        }

        public List<HyPoint3D> GetLoopPoints() {
            List<HyPoint3D> ptsList = new List<HyPoint3D>();
            for (int i = 0; i < _edgeList.Count; ++i) {
                // Only start points are taken. The last edge's end point is left out, because in a
                // closed loop it repeats the first vertex.
                HyPoint3D pts = new HyPoint3D(_edgeList[i].EndPoint1);
                ptsList.Add(pts);
            }
            return ptsList;
        }

        /*! \brief Get the plane location and direction
		 *         
		 *	If failed, return null
		 */
        public HyPlane GetPlane(double ep_zero = 1e-6) {
            // The first edge supplies two points. The scan then picks the first endpoint of a
            // later edge that is not collinear with them within ep_zero. The result is null with
            // fewer than two edges, or when MakePlane reports failure.
            if (_edgeList.Count < 2) {
                return null;
            }

            HyPlane plane = new HyPlane();
            HyPoint3D firstPt = _edgeList[0].EndPoint1;
            HyPoint3D seconddPt = _edgeList[0].EndPoint2;
            HyPoint3D thirdPt = null;
            for (int i = 1; i < _edgeList.Count; ++i) {
                HyLineSeg3D curLineSeg = _edgeList[i];
                if (!MathCalcFunc.CheckCollinear(firstPt, seconddPt, curLineSeg.EndPoint1, ep_zero)) {
                    thirdPt = curLineSeg.EndPoint1;
                    break;
                }
                if (!MathCalcFunc.CheckCollinear(firstPt, seconddPt, curLineSeg.EndPoint2, ep_zero)) {
                    thirdPt = curLineSeg.EndPoint2;
                    break;
                }
            }

            if (!MathCalcFunc.MakePlane(firstPt, seconddPt, thirdPt, out plane, ep_zero)) {
                return null;
            }
            return plane;
        }

        /// <summary>
        /// Mirror of Add at the front: the new segment's EndPoint2 must meet the current first
        /// edge's EndPoint1. An empty loop accepts any non-null segment.
        /// </summary>
        public bool InsertFirst(HyLineSeg3D lineSeg, double ep_zero = 1e-6) {
            if (lineSeg == null) return false;
            if (_edgeList.Count == 0) {
                _edgeList.Add(lineSeg);
            }
            else if (MathCalcFunc.CheckIsSamePoint(_edgeList[0].EndPoint1, lineSeg.EndPoint2, ep_zero)) {// Mind the position of line
                _edgeList.Insert(0, lineSeg);
            }
            else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shifts each edge in place through the segment's own Move; the InnerLoop flag is
        /// unaffected.
        /// </summary>
        public void Move(double offsetX, double offsetY, double offsetZ) {
            foreach (HyLineSeg3D item in _edgeList) {
                item.Move(offsetX, offsetY, offsetZ);
            }
        }

        public double Perimeter() {
            double length = 0.0;
            foreach (HyLineSeg3D item in _edgeList) {
                length += item.GetLength();
            }
            return length;
        }

        /// <summary>
        /// Starts from the box left by Init and widens a bound only when an edge's box exceeds it
        /// by more than 1e-6. With no edges, the Init box is returned unchanged.
        /// </summary>
        public HyBox GetBox() {
            HyBox box = new HyBox();
            box.Init();
            foreach (HyLineSeg3D item in _edgeList) {
                HyBox itemBox = item.GetBox();
                if (MathCalcFunc.CompareValue(itemBox.MinX, box.MinX, 1.0E-6) < 0) {
                    box.MinX = itemBox.MinX;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxX, box.MaxX, 1.0E-6) > 0) {
                    box.MaxX = itemBox.MaxX;
                }
                if (MathCalcFunc.CompareValue(itemBox.MinY, box.MinY, 1.0E-6) < 0) {
                    box.MinY = itemBox.MinY;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxY, box.MaxY, 1.0E-6) > 0) {
                    box.MaxY = itemBox.MaxY;
                }
                if (MathCalcFunc.CompareValue(itemBox.MinZ, box.MinZ, 1.0E-6) < 0) {
                    box.MinZ = itemBox.MinZ;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxZ, box.MaxZ, 1.0E-6) > 0) {
                    box.MaxZ = itemBox.MaxZ;
                }
            }
            return box;
        }

        #endregion Methods
    }

    /// <summary>
    /// Loops are stored as given. No closure, orientation or coplanarity check is made here, and
    /// this class carries no data contract attributes, unlike HyLoop.
    /// </summary>
    public class HyPlanarFace {
        #region Fields

        private List<HyLoop> _loopList;

        #endregion Fields

        #region Constructors

        public HyPlanarFace() {
            _loopList = new List<HyLoop>();
        }

        #endregion Constructors

        #region Properties

        public List<HyLoop> LoopList { get => _loopList; set => _loopList = value; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sums the signed loop areas. Loops flagged InnerLoop are negated by HyLoop.Area before
        /// they are added.
        /// </summary>
        public double GetArea() {
            double result = 0;
            foreach (HyLoop item in LoopList) {
                result += item.Area();
            }
            return result;
        }

        /// <summary>
        /// Same tolerance-based widening as HyLoop.GetBox, applied to each loop's box. An empty
        /// face returns the Init box.
        /// </summary>
        public HyBox GetBox() {
            HyBox box = new HyBox();
            box.Init();
            foreach (HyLoop item in _loopList) {
                HyBox itemBox = item.GetBox();
                if (MathCalcFunc.CompareValue(itemBox.MinX, box.MinX, 1.0E-6) < 0) {
                    box.MinX = itemBox.MinX;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxX, box.MaxX, 1.0E-6) > 0) {
                    box.MaxX = itemBox.MaxX;
                }
                if (MathCalcFunc.CompareValue(itemBox.MinY, box.MinY, 1.0E-6) < 0) {
                    box.MinY = itemBox.MinY;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxY, box.MaxY, 1.0E-6) > 0) {
                    box.MaxY = itemBox.MaxY;
                }
                if (MathCalcFunc.CompareValue(itemBox.MinZ, box.MinZ, 1.0E-6) < 0) {
                    box.MinZ = itemBox.MinZ;
                }
                if (MathCalcFunc.CompareValue(itemBox.MaxZ, box.MaxZ, 1.0E-6) > 0) {
                    box.MaxZ = itemBox.MaxZ;
                }
            }
            return box;
        }

        /*! \brief Get the plane location and direction
		 *         
		 *	If failed, return null
		 */
        public HyPlane GetPlane(double ep_zero = 1e-6) {
            // Loops are tried in list order, each with a 1e-6 tolerance. The first non-null plane
            // wins, and the result is null if there are no loops or every loop fails.
            if (_loopList.Count == 0) {
                return null;
            }

            HyPlane plane = null;
            // For Each Loop
            foreach (HyLoop l in LoopList) {
                plane = l.GetPlane(1e-6);
                if (plane != null) {
                    break;
                }
            }
            return plane;
        }

        #endregion Methods
    }
}
