/*
 * Fills one friend row with name, rank shown as "N." and level, then shows the user's avatar. The
 * avatar appears at once if the user already holds fb_image, otherwise after its onImageLoaded
 * event, and the row downloads image_url itself when that event brings no image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookFriendItem : MonoBehaviour {

	public UILabel labelName;
	public UILabel labelIndex;
	public UILabel labelLevel;
	public UITexture textureItem;
	private FacebookUser user;
	// Use this for initialization
	void Start () {
		
	}

	public void Init(FacebookUser user)
	{
		this.user = user;
		labelName.text = user.fb_name;
		labelIndex.text = (user.index)+".";
		labelLevel.text = "[ffff99]★[-] Level "+user.level;
		if (user.fb_image == null) user.onImageLoaded += OnTextureLoaded;
		else textureItem.mainTexture = user.fb_image;
	}

	void OnTextureLoaded()
	{
		// Unity's overloaded null check is false for a destroyed row, so an event that arrives
		// late is ignored.
		if (this!=null)
		{
			if (user.fb_image != null)
				textureItem.mainTexture = user.fb_image;
			else if (user.image_url != string.Empty)
			{
				StartCoroutine(LoadAvatar());
			}
		}
	}
	
	private IEnumerator LoadAvatar()
	{
		var www = new WWW(user.image_url);
		yield return www;
		if (null == www.error)
		{
			textureItem.mainTexture = www.texture;
			user.fb_image = www.texture;
		}
		www.Dispose();
	}
}
