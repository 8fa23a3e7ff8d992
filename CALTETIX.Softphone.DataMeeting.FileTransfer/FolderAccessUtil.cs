/*
 * Tests whether a folder is writable by creating a small text file in it, writing a line, and
 * deleting the file.
 */
using System;
using System.IO;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
	public static class FolderAccessUtil
	{
		/// <summary>書き込み可能か(かんたん)</summary>
		/// <returns>true:書き込みあり/保存可能 false:書き込み無し保存不可</returns>
		public static bool CanSave(string dirPath)
		{
			StreamWriter sw = null;
			try
			{
				DirectoryInfo dirinfo = new DirectoryInfo(dirPath);
				// A missing folder returns false before any probe file is created.
				if(dirinfo.Exists == false)
					return false;
				
				// The new GUID name keeps the probe from overwriting an existing file.
				Guid guid = System.Guid.NewGuid();
				string fileName = guid.ToString() + ".txt";
				String testPath = System.IO.Path.Combine(dirPath, fileName);

				try
				{
					using (sw = File.CreateText(testPath))
					{
						if (sw == null)
							return false;
						
						sw.WriteLine("file access test");
						sw.Close();
					}
					File.Delete(testPath);
				}
				catch
				{
					if(sw != null)
					{
						sw.Close();
						File.Delete(testPath);
					}
					return false;
				}
			}
			catch
			{
				// Any exception, such as one from a malformed path, gives false instead of
				// propagating.
				return false;
			}

			return true;
		}
	}
}
