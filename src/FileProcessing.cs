using System;
using System.IO;
using System.Collections.Generic;

public class FileProcessing
{
	///Takes array of very specific file extension patterns to query from the path param.
	///Returns an array of the matching file paths.
	public static string[] GetFilesFromDir(string searchFolder, string[] filters, bool isRecursive)
	{
		List<string> filesFound   = new List<string>();
		SearchOption searchOption = isRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
		foreach (string filter in filters)
		{
			// Filters are bare extensions: "png" becomes "*.png". A file matching two filters is
			// listed twice, and an empty filter array returns an empty result.
			filesFound.AddRange(Directory.GetFiles(searchFolder, string.Format("*.{0}", filter), searchOption));
		}
		return filesFound.ToArray();
	}

	public static FileInfo[] GetFileInfoFromDir(string searchFolder, string[] filters, bool isRecursive)
	{
		List<FileInfo> filesFound = new List<FileInfo>();
		SearchOption   searchOption = isRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
		foreach (var filter in filters)
		{
			// Same filter rules as GetFilesFromDir, but returns FileInfo so sizes and dates need
			// no further lookup.
			filesFound.AddRange(new DirectoryInfo(searchFolder).GetFiles(String.Format("*.{0}", filter),searchOption));
		}
		return filesFound.ToArray();
	}

	/// <summary>
	/// Total bytes of all files under the directory, recursing into every subdirectory. A missing
	/// directory throws.
	/// </summary>
	public static long DirSize(DirectoryInfo directory)
	{
		long fileSize = 0;

		// Add file sizes.
		FileInfo[] fis = directory.GetFiles();
		foreach (FileInfo fi in fis)
		{
			fileSize += fi.Length;
		}     

		// Add subdirectory sizes
		DirectoryInfo[] dis = directory.GetDirectories();
		foreach (DirectoryInfo di in dis)
		{
			fileSize += DirSize(di);   
		}
		return(fileSize);
	}
}
