// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.Application, the factory of objects not tied to a document.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public Options NewGeometryOptions() => new Options();
        public CurveArray NewCurveArray() => new CurveArray();
        public Plane NewPlane(XYZ normal, XYZ origin) => new Plane(normal, origin);
        public Plane NewPlane(XYZ xVec, XYZ yVec, XYZ origin) => new Plane(xVec, yVec, origin);
    }
}
