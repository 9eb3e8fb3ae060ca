/*
 * Wall helpers: one turns a wall's side face references for the given shell layer into faces, the
 * other tests for a wall with a surface analytical model.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class HyWallUtils
    {
        /// <summary>
        /// 获取墙身侧面
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="layerType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Face> GetSideFaces(this Wall wall, ShellLayerType layerType)
        {
            // Empty for a null wall or when no reference resolves to a Face.
            List<Face> result = new List<Face>();
            if (wall != null)
            {
                HostObject host = (HostObject)wall;
                var faceRefs = HostObjectUtils.GetSideFaces(host, layerType);
                if (faceRefs != null)
                {
                    foreach (Reference faceRef in faceRefs)
                    {
                        Face face = host.GetGeometryObjectFromReference(faceRef) as Face;
                        if (face != null)
                        {
                            result.Add(face);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 检查是否为承重墙
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsStructualWall(Element element)
        {
            if (element == null)
            {
                return false;
            }
            // True only for a Wall whose analytical model is an AnalyticalModelSurface; other
            // elements and walls without one give false.
            if (element is Wall wall && wall.GetAnalyticalModel() is AnalyticalModelSurface)
            {
                return true;
            }
            return false;
        }
    }
}
