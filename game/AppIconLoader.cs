/*
 * Shows an app icon on the assigned sprite renderer, either loaded at once from Resources or
 * downloaded by a coroutine; a failed download clears the sprite.
 */
using UnityEngine;
using System.Collections;

public class AppIconLoader : MonoBehaviour {
	public SpriteRenderer target;

	public void LoadAppIcon(string url, bool fromResourcesFolder) {
		if (fromResourcesFolder) {
			Sprite sprite = Resources.Load<Sprite>(url);
			target.sprite = sprite;
		} else {
			StartCoroutine(LoadThumbnailCoro(target, url));
		}
	}

	IEnumerator LoadThumbnailCoro(SpriteRenderer target, string url) {

		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.texture != null) {
			target.sprite = CreateSpriteFromTexture2D(www.texture, new Vector2(100, 100));
		} else {
			target.sprite = null;
		}
	}
	
	Sprite CreateSpriteFromTexture2D(Texture2D texture, Vector2 desiredSize) {
		if (texture == null) {
			return null;
		}

		// The longer side becomes one world unit: a 600x300 texture gives ratio 1/6, so 600 pixels
		// per unit and a 1 by 0.5 unit sprite.
		float ratio = Mathf.Min(desiredSize.x / texture.width, desiredSize.y/texture.height);
		float pixelPerUnit = 100f / ratio;
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, .5f), pixelPerUnit);
		return sprite;
	}
}
