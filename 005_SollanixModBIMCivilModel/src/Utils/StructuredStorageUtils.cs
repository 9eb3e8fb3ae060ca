/*
 * Reads a four-character tag from a Revit file. The file is checked as OLE structured storage
 * through StgIsStorageFile. Its "Contents" stream is then read whole via StructuredStorageRoot and
 * decoded as UTF-16. The text right after a Format tag is returned, and any failure yields an
 * empty string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class StructuredStorageUtils
	{
		[DllImport("ole32.dll", EntryPoint = "StgIsStorageFile")]
		private static extern int StgIsStorageFile([MarshalAs(UnmanagedType.LPWStr)] string fileName);

		public static string GetRevitBuidVersion(string pathToRevitFile)
		{
			string result;
			try
			{
				if (IsFileStucturedStorage(pathToRevitFile))
				{
					byte[] bytes = GetBytes(pathToRevitFile);
					string content = Encoding.Unicode.GetString(bytes);
					// If the decoded text contains this marker, the fixed string "2018" is
					// returned without searching for a tag.
					if (!content.Contains("Contents（预处理）"))
					{
						string formatTag = "Format-";
						// The longer Format-Preprocessed tag is preferred when present; otherwise
						// the plain Format- prefix is searched for.
						if (content.Contains("Format-Preprocessed"))
						{
							formatTag = "Format-Preprocessed";
						}
						else if (content.Contains("Format-"))
						{
							formatTag = "Format-";
						}
						int index = content.IndexOf(formatTag);
						if (index >= 0)
						{
							index += formatTag.Length;
							// Returns the four characters after the tag. Example: "Format-" found
							// at index 10 gives characters 17 to 20. If fewer than four characters
							// follow, Substring throws and the catch returns an empty string.
							result = content.Substring(index, 4);
						}
						else
						{
							result = string.Empty;
						}
					}
					else
					{
						result = "2018";
					}
				}
				else
				{
					result = string.Empty;
				}
			}
			catch (Exception)
			{
				result = string.Empty;
			}
			return result;
		}

		public static bool IsFileStucturedStorage(string fileName)
		{
			// StgIsStorageFile returns 0 (S_OK) for a storage file and 1 (S_FALSE) for any other
			// existing file. Every other code, such as a missing file, is reported here as
			// FileNotFoundException.
			int num = StgIsStorageFile(fileName);
			if (num == 0)
			{
				return true;
			}
			if (num != 1)
			{
				throw new FileNotFoundException("指定的文件未找到", fileName);
			}
			return false;
		}

		private static byte[] GetBytes(string fileName)
		{
			if (!IsFileStucturedStorage(fileName))
			{
				throw new NotSupportedException("目标文件不是结构化文件");
			}
			byte[] result;
			using (StructuredStorageRoot structuredStorageRoot = new StructuredStorageRoot(fileName))
			{
				if (!structuredStorageRoot.BaseRoot.StreamExists("Contents"))
				{
					throw new NotSupportedException(string.Format("结构化文件中不存在\"{0}\"字节流", "Contents"));
				}
				using (Stream stream = structuredStorageRoot.BaseRoot.GetStreamInfo("Contents").GetStream(FileMode.Open, FileAccess.Read))
				{
					// The whole stream is loaded into one array sized by its Length.
					byte[] array = new byte[stream.Length];
					stream.Read(array, 0, array.Length);
					result = array;
				}
			}
			return result;
		}
	}
}
