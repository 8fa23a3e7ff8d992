/*
 * Groups file extensions under filter labels and finds which group an extension belongs to.
 * FileExtensionList copies the given array into its own list when it is built. It then offers
 * read-only access by index, a flattened list of every group's extensions in order, and a lookup
 * from an extension to its group.
 */
using System;
using System.Collections.Generic;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
	public struct FileExtension
	{
		public string[] Extensions;
		public string   FilterText;
		
		public FileExtension(string[] extensions, string filterText)
		{
			Extensions = extensions;
			FilterText = filterText;
		}
	}

	public class FileExtensionList
	{
		private List<FileExtension> fileExtList;

		public FileExtensionList(FileExtension[] fileExtension)
		{
			fileExtList = new List<FileExtension>(fileExtension);
		}

		public int Count
		{
			get
			{
				return fileExtList.Count;
			}
		}

		public FileExtension this[int index]
		{
			get
			{
				return fileExtList[index];
			}
		}

		public string[] GetExtensionList()
		{
			List<string> list = new List<string>();

			foreach (FileExtension fe in fileExtList)
			{
				foreach (string s in fe.Extensions)
				{
					list.Add(s);
				}
			}

			return list.ToArray();
		}

		public int FindExtension(string extensionName)
		{
			for (int index = 0; index < fileExtList.Count; index++)
			{
				FileExtension fe = fileExtList[index];

				foreach (string s in fe.Extensions)
				{
					// Both sides are lowercased, so "TXT" matches "txt". The first matching
					// group's index is returned, and -1 means no group matched.
					if (s.ToLower() == extensionName.ToLower())
						return index;
				}
			}

			return -1;
		}
	}
}
