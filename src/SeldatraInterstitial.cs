/*
 * Fetches an ad from the game server, downloads its image and shows it as a clickable full-size
 * sprite with a close button. Control runs in order: Start requests data, OnGetInterstitialData
 * parses it, LoadImage downloads, and Show builds the view. Every failure (failed request, no "ad"
 * field, parse exception, download error) raises onInterstitialLoadFiled and destroys the object.
 * Clicking the image opens the ad's url and closes it, while the close button only closes it.
 * Either way, onInterstitialClosed fires before the object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class SeldatraInterstitial : UIDialogBase {

	/// <summary>
	/// Static callbacks that outside code subscribes to; each one is null-checked before it is
	/// invoked.
	/// </summary>
	public static Action onInterstitialClosed;
	public static Action onInterstitialShow;
	public static Action onInterstitialLoadFiled;

	private Texture2D interstitial_image;
	private string banner_url;
	private string url;

	/// <summary>
	/// Builds a root object that survives scene loads; its own Start then begins the request.
	/// </summary>
	public static void CreateInterstitial() {
		GameObject ai = new GameObject("SeldatraInterstitial", new System.Type[]{typeof(SeldatraInterstitial)});
		DontDestroyOnLoad(ai);
		ai.transform.localScale = new Vector3(0.0025f, 0.0025f, 1f);
	}

	void Start () {
		Dictionary<string, object> postData = new Dictionary<string, object> ();
		postData.Add ("os", GetOS ());
		// The posted "os" value is always "Android", since GetOS returns a constant.
		GameServer.current.Request ("ad/get_banner", "POST", postData, OnGetInterstitialData);
	}

	void OnGetInterstitialData(RequestData req)
	{
		if (req.isSuccess) {
			try{
				// A successful reply with no "ad" field counts as a load failure.
				if(req.Result.fields.ContainsKey("ad")) {
					JSON interData = req.Result.ToJSON("ad");
					banner_url = interData.ToString("banner_url");
					url = interData.ToString("url");
					StartCoroutine (LoadImage ());
				}
				else {
					if(onInterstitialLoadFiled!=null) onInterstitialLoadFiled();
					Destroy(this.gameObject);
				}
			}
			catch(Exception) {
				if(onInterstitialLoadFiled!=null) onInterstitialLoadFiled();
				Destroy(this.gameObject);
			}
		} else {
			if(onInterstitialLoadFiled!=null) onInterstitialLoadFiled();
			Destroy(this.gameObject);
		}
	}

	private string GetOS() {
		return "Android";
	}

	IEnumerator LoadImage() {

		WWW www = new WWW (banner_url);
		yield return www;
		
		if (www.error == null) {
			interstitial_image = www.texture;
			Show();
		} else {
			if(onInterstitialLoadFiled!=null) onInterstitialLoadFiled();
			Destroy(this.gameObject);
		}
	}

	void Show() {
		// The sprite uses a centre pivot and one pixel per unit, so its size in local units equals
		// the texture size in pixels; sorting order 40 puts it below the close button at 41.
		SpriteRenderer interObj = NGUITools.AddChild<SpriteRenderer>(gameObject);
		interObj.sortingOrder = 40;

		interObj.sprite = Sprite.Create (interstitial_image, new Rect (0.0f, 0.0f, interstitial_image.width, interstitial_image.height), Vector2.one*0.5f, 1f);

		// The collider matches the image size in pixels, so the whole banner is clickable.
		BoxCollider boxCol = NGUITools.AddWidgetCollider(interObj.gameObject);
		boxCol.size = new Vector2 (interstitial_image.width, interstitial_image.height);

		UIButton btn = interObj.gameObject.AddComponent<UIButton>();
		// NGUI looks up the handler by its method name, so renaming OnClickDelegate breaks the
		// banner click.
		EventDelegate evtdel = new EventDelegate (this, "OnClickDelegate");
		btn.onClick.Add (evtdel);


		AddCloseButton (interObj);
		if(onInterstitialShow!=null) onInterstitialShow();
	}

	void AddCloseButton(SpriteRenderer texture){
		SpriteRenderer closebtn = NGUITools.AddChild<SpriteRenderer>(texture.gameObject);
		// Loads a texture from Resources at "textures/but_close"; that asset must exist, or the
		// width lookup below fails.
		Texture2D closeTexture = (Texture2D) Resources.Load("textures/but_close");
		closebtn.sprite = Sprite.Create (closeTexture, new Rect (0.0f, 0.0f, closeTexture.width, closeTexture.height), Vector2.one*0.5f, 1f);
		closebtn.sortingOrder = 41;

		BoxCollider boxCol = NGUITools.AddWidgetCollider(closebtn.gameObject);
		boxCol.size = new Vector2 (closeTexture.width, closeTexture.height);
		
		UIButton btn = closebtn.gameObject.AddComponent<UIButton>();
		EventDelegate evtdel = new EventDelegate (this, "OnBackClick");
		btn.onClick.Add (evtdel);

		// Places the close button's centre near the banner's top-right corner, so the button
		// overlaps the edge. For example, a 600x400 banner and a 100x100 button give (300+40,
		// 200+40) = (340, 240).
		Vector2 pos2 = new Vector2 (texture.sprite.texture.width * 0.5f + closeTexture.width * 0.4f, texture.sprite.texture.height * 0.5f + closeTexture.height * 0.4f);
		closebtn.transform.localPosition = pos2;

		// Adds a 2000 by 2000 collider on the root at z 1, behind the banner and button colliders.
		BoxCollider boxCollider = NGUITools.AddWidgetCollider(gameObject);
		boxCollider.size = new Vector2 (2000f, 2000f);
		boxCollider.center = new Vector3 (0f, 0f, 1f);
		boxCollider.enabled = false;
		boxCollider.enabled = true;
	}


	void OnLevelLoaded(int level){
	}

	public override void OnBackClick(){
		CloseInterstitial ();
	}
	public void OnClickDelegate(){
		Application.OpenURL(url);
		CloseInterstitial ();
	}

	/// <summary>
	/// Raises onInterstitialClosed first, then destroys the object; both banner and close clicks
	/// end here.
	/// </summary>
	public void CloseInterstitial() {
		
		if (onInterstitialClosed != null) {
			onInterstitialClosed ();
		}
		Destroy (this.gameObject);
	}

	private void OnDestroy(){
	}

}
