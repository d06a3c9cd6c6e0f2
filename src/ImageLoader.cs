/*
 * Puts pictures into Unity UI Image and RawImage components from a Resources path, an existing
 * texture or a URL handed to WWWImageCache. Each public Start method wraps the matching coroutine
 * and passes it to CoroutineQueue.Instance.Run, and each coroutine does its work before its single
 * yield. The null checks on both the component and the texture leave the component unchanged when
 * either one is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;

class ImageLoader : MonoSingleton< ImageLoader > {
	private static string logClass;

	private void Start() {
		logClass = GetType().Name;
	}

	public void StartLoadRemoteImageIntoImageView(Image img, string url) {
		CoroutineQueue.Instance.Run(LoadRemoteImageIntoImageView(img, url));
	}

	public void StartLoadLocalResourceImageIntoImageView(Image img, string resourcePath) {
		CoroutineQueue.Instance.Run(LoadLocalResourceImageIntoImageView(img, resourcePath));
	}

	public void StartLoadLocalResourceIntoRawImage(RawImage rawImg, Texture2D tex) {
		CoroutineQueue.Instance.Run(LoadLocalResourceImageIntoRawImageView(rawImg, tex));
	}

	public void StartLoadRemoteImageIntoRawImage(RawImage img, string url) {
		CoroutineQueue.Instance.Run(LoadRemoteImageIntoRawImage(img, url));
	}

	private IEnumerator LoadRemoteImageIntoImageView(Image img, string url) {
		UnityAction<Texture2D> OnTextureDownloaded = delegate(Texture2D texture) {
			if (img != null && texture != null) {
				// Pivot (0,0) is the bottom-left corner and pixelsPerUnit equals the texture
				// width, so a 256-pixel-wide texture becomes a sprite one unit wide. Extrude 0
				// with FullRect gives a plain quad mesh.
				img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), texture.width, 0, SpriteMeshType.FullRect);
			}
		};

		WWWImageCache.Instance.AttemptImageLoadFromCache(url, OnTextureDownloaded);
		yield return null;
	}

	private IEnumerator LoadLocalResourceImageIntoImageView(Image img, string resourcePath) {
		// A path that isn't found gives null, which the cast passes through and the check below
		// skips. An asset of another type makes the cast throw an InvalidCastException.
		Texture2D icon = (Texture2D)Resources.Load(resourcePath);
		if (img != null && icon != null) {
			img.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0, 0), icon.width, 0, SpriteMeshType.FullRect);
		}
		yield return null;
	}

	private IEnumerator LoadLocalResourceImageIntoRawImageView(RawImage rawImg, Texture2D tex) {
		if (rawImg != null && tex != null) {
			rawImg.texture = tex;
		}
		yield return null;
	}

	IEnumerator LoadRemoteImageIntoRawImage(RawImage img, string url) {
		UnityAction<Texture2D> OnTextureDownloaded = delegate(Texture2D texture) {
			if (img != null && texture != null) {
				img.texture = texture;
			}
		};

		WWWImageCache.Instance.AttemptImageLoadFromCache(url, OnTextureDownloaded);
		yield return null;
	}
}
