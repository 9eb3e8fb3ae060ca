/*
 * Opens an OLE structured storage file or stream as a System.IO.Packaging StorageInfo. The root
 * type is not public, so it is looked up by name in the assembly that defines StorageInfo. Its
 * static create methods and its instance Close are then called by reflection. Failures while
 * opening are rethrown with a message and the original exception as inner exception, and Dispose
 * closes the root.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	public class StructuredStorageRoot : IDisposable
	{
		private StorageInfo m_root;

		public StorageInfo BaseRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_root;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StructuredStorageRoot(Stream stream)
		{
			try
			{
				object[] objectA = new object[1]
				{
					stream
				};
				m_root = (StorageInfo)StorageRootAction(null, "CreateOnStream", objectA);
			}
			catch (Exception innerException)
			{
				throw new Exception("特殊结构化文件读取失败", innerException);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StructuredStorageRoot(string fileName)
		{
			try
			{
				// The file is opened read-only with read sharing, so other processes may read it
				// at the same time.
				object[] objectA = new object[4]
				{
					fileName,
					FileMode.Open,
					FileAccess.Read,
					FileShare.Read
				};
				m_root = (StorageInfo)StorageRootAction(null, "CreateOnFile", objectA);
			}
			catch (Exception innerException)
			{
				throw new Exception("特殊结构化文件读取失败", innerException);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static object StorageRootAction(StorageInfo storageInfo, string actionName, params object[] objectA)
		{
			Assembly assembly = typeof(StorageInfo).Assembly;
			Type type = assembly.GetType("System.IO.Packaging.StorageRoot", true, false);
			// These flags cover static and instance, public and non-public members. That lets one
			// helper serve both the static create calls, with a null target, and Close on m_root.
			return type.InvokeMember(actionName, BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, storageInfo, objectA);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{
			StorageRootAction(m_root, "Close");
		}
	}
}
