/*
 * Loads images from URLs and keeps each download as a file under Application.persistentDataPath. A
 * saved copy is read instead of the network while it is younger than maxCacheHours. Start launches
 * a sweep that, off the main thread, deletes the oldest files once the directory's total size
 * passes maxCacheSize. Each load runs as a coroutine on CoroutineQueue and hands the caller's
 * callback a texture, or null on error.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

// Downloads and stores images

public class WWWImageCache : MonoSingleton<WWWImageCache>
{
	/// <summary>
	/// 10000 hours is roughly 416 days.
	/// </summary>
	const int maxCacheHours = 10000;
	const int maxCacheSize = 50000000; // 50MB
	/// <summary>
	/// How many of the oldest files one sweep removes once the cache is over its size limit.
	/// </summary>
	const int numFilesToDelete = 50;
	const int textureAnisoLevel = 2;

    private static string logClass;
    private string[] cacheSweepFilters = new string[] { "*" };

	// Use this for initialization
	void Start () 
	{
		logClass = this.GetType ().Name;
		StartCacheSweep();
	}

	public void AttemptImageLoadFromCache(string url, UnityEngine.Events.UnityAction<Texture2D> OnComplete)
	{

		Uri fullUri =  new Uri(url);
		// The host plus the path and query, passed through PathFormatter, names the cache file;
		// the scheme and port are not part of it.
		string relativeUri = PathFormatter.RemoveIllegalCharsFromUriPath(fullUri.Host + fullUri.PathAndQuery);
		string filePath = string.Format( "{0}/{1}", Application.persistentDataPath, relativeUri);

		// A cache hit needs the file to exist and to have been last written within maxCacheHours.
		bool isCached = File.Exists(filePath) ? !IsCachedFileStale(filePath) : false;

		if(IsCachedFileStale(filePath))
			File.Delete( filePath );

		string textureUrl = isCached ? string.Format("file://{0}", filePath) : url;

		// mainthread only
		MonoSingleton<CoroutineQueue>.Instance.Run ( LoadImageIntoTexture( new WWW( textureUrl ), filePath, isCached, OnComplete ) );
	}

	private bool IsCacheFull( string cacheDir )
	{
		return FileProcessing.DirSize ( new DirectoryInfo( cacheDir ) ) > maxCacheSize; // Max size of 50MB
	}

	private bool IsCachedFileStale( string filePath )
	{
		DateTime fileLastWriteTime = File.GetLastWriteTimeUtc( filePath );
		return DateTime.UtcNow.Subtract( fileLastWriteTime ).TotalHours > maxCacheHours;
	}

	private int DeleteOldestNFiles(FileInfo[] files, int offset)
	{
		int deleteCount = 0;
		// Sorting newest first and skipping offset files leaves only the oldest ones to delete.
		foreach (FileInfo file in files.OrderByDescending( fileInfo => fileInfo.LastWriteTime ).Skip(offset))
		{
			file.Delete();
			deleteCount++;
		}

		return deleteCount;
	}

	private void StartCacheSweep()
	{
		StartCoroutine(CacheSweep(Application.persistentDataPath, numFilesToDelete));
	}

	// The cache does not support LRU - it is FIFO based.
	private IEnumerator CacheSweep( string path, int numToDelete)
	{
		int deleteCount = 0;
		// The size check and deletions run in WaitForThreadedTask so the main thread is not
		// blocked. deleteCount is written inside the lambda and read after the yield for the log
		// line.
		yield return new WaitForThreadedTask(() => {

			if(IsCacheFull(path))
			{
				FileInfo[] files = FileProcessing.GetFileInfoFromDir(path, cacheSweepFilters, false);
				// With 120 files and 50 to delete, the offset is 70: the 70 newest stay and the 50
				// oldest go. With 30 files the offset is 0 and all 30 are deleted.
				int offset =  files.Length > numToDelete ? files.Length - numToDelete : 0;
				deleteCount = DeleteOldestNFiles(files, offset );
			}

		}, System.Threading.ThreadPriority.Normal);

		MonoSingleton<Logger>.Instance.Log(logClass +"_CacheSweep", "Cached Files Deleted= " + deleteCount);
	}

	private IEnumerator LoadImageIntoTexture(WWW www, string filePath, bool isCached, UnityEngine.Events.UnityAction<Texture2D> OnComplete)
	{
		yield return www;

		// The 2x2 size is only a starting size; LoadImageIntoTexture replaces it with the image's
		// own dimensions.
		Texture2D downloadedTexture = new Texture2D (2, 2);
        downloadedTexture.anisoLevel = textureAnisoLevel;

        string imageUrl = www.url;

        if (string.IsNullOrEmpty (www.error)) 
		{
			// Only network downloads are saved. The bytes are read here, and the file is written
			// on a separate thread that the coroutine does not wait for.
			if (!isCached) 
			{
				byte[] bytes = www.bytes;
				System.Threading.Thread worker = new System.Threading.Thread(() => File.WriteAllBytes(filePath, bytes));
   				// Start executing the worker thread.
   				worker.Start();
			}

            www.LoadImageIntoTexture (downloadedTexture);
		} 
		else 
		{
			MonoSingleton<Logger>.Instance.LogWarning (logClass, "WWW ERROR " + www.error);
			// Removing the file after an error means the next request for this URL goes to the
			// network again instead of retrying the local copy.
			File.Delete( filePath );
			Destroy(downloadedTexture);
			downloadedTexture = null;

		}

        www.Dispose();
        // The callback always runs, receiving null when the load failed.
        OnComplete.Invoke (downloadedTexture);
	}
}
