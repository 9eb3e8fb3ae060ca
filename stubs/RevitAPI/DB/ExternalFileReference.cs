// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ExternalFileReference, the file a link or import type comes from.
namespace Autodesk.Revit.DB
{
    public class ExternalFileReference
    {
        private readonly ModelPath path;

        internal ExternalFileReference(ModelPath path) { this.path = path; }

        public LinkedFileStatus GetLinkedFileStatus() => System.IO.File.Exists(ModelPathUtils.ConvertModelPathToUserVisiblePath(GetAbsolutePath())) ? LinkedFileStatus.Loaded : LinkedFileStatus.NotFound;
        public ModelPath GetAbsolutePath() => new FilePath(System.IO.Path.GetFullPath(ModelPathUtils.ConvertModelPathToUserVisiblePath(path)));
    }
}
