/*
 * Holds one Facebook user's id, name, level and picture, built from an id alone, a game-server
 * record or an SDK score entry. For the logged-in user, GetProfile fills in the id and name, then
 * LoadImage takes the picture from the cache or downloads and caches it. Each picture path sets
 * imgIsLoaded, runs onImageLoaded and, when the user is the current SDK user, raises
 * SlotEventFBLoggedIn again.
 */
using UnityEngine;
using System;

public class FacebookUser {

     public enum EFBSource {fb,server}
     
     public int index;
     public string fb_id = string.Empty;
     public string fb_name = string.Empty;
     public int level = 1;
     public string image_url = string.Empty;
     
     public Texture2D fb_image;
    
    public FacebookUser(string id){
		fb_id = id;
	}
    
    /// <summary>
    /// Server records carry index, facebook_id, name and level, and start a picture URL lookup. SDK
    /// score entries nest the user, so {"score":7,"user":{"id":"5","name":"A"}} gives level 7 and
    /// fb_id "5".
    /// </summary>
    public FacebookUser(JSON json, EFBSource source)
    {
        if(source == EFBSource.server){
			index = json.ToInt("index");
			fb_id = json.ToString("facebook_id");
			fb_name = json.ToString("name");
			level = json.ToInt("level");
			GetUserPicture();
		} else {
			level = json.ToInt("score");
			fb_name = json.ToJSON("user").ToString("name");
			fb_id = json.ToJSON("user").ToString("id");
		}
	}
	
    public void GetProfile()
    {
        FB.API("me?fields=id,name,picture", Facebook.HttpMethod.GET, onGetProfile);
    }
    
    public void GetUserPicture()
    {
		FB.API(fb_id + "/picture?redirect=false", Facebook.HttpMethod.GET, OnGetUserPicture);
	}
    
    void onGetProfile (FBResult result)
    {
		// On an SDK error, both the profile update and the image load are skipped.
		if( result.Error != null)
			return;
		
		JSON json = new JSON (result.Text);
		
        if (json.fields.ContainsKey("id"))
            fb_id = json.ToString ("id");
        if (json.fields.ContainsKey("name"))
            fb_name = json.ToString ("name");
        LoadImage();
    }
    
    public System.Action onImageLoaded;
    public bool imgIsLoaded = false;
    
    /// <summary>
    /// Handlers add up with each call. Both the cached path and the download invoke onImageLoaded.
    /// </summary>
    public void LoadImage(System.Action onLoaded = null){
		
		onImageLoaded += onLoaded;
		
		// Cache entries are keyed by fb_id plus ".jpg".
		if( CacheManager.isCached(fb_id + ".jpg") ){
			
			fb_image = CacheManager.LoadTexture(fb_id + ".jpg");
			imgIsLoaded = true;
			
			if( onImageLoaded != null ) onImageLoaded();
			
			if( fb_id == FB.UserId )
				 EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoggedIn);
			
			return;
		}
		
		FB.API(fb_id + "/picture?redirect=true", Facebook.HttpMethod.GET, OnLoadImage);
    }

	bool is_blank_image = false;
    
    void OnLoadImage (FBResult res) {
		
		// On an error fb_image keeps its old value, but imgIsLoaded is still set and the handlers
		// still run.
		if (string.IsNullOrEmpty (res.Error)) {
			fb_image = res.Texture;
			CacheManager.SaveTexture( fb_image, fb_id + ".jpg" );
		}
		
		imgIsLoaded = true;
		
		if( onImageLoaded != null ) onImageLoaded();
		
		if( fb_id == FB.UserId )
			 EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoggedIn);
    }
    
    /// <summary>
    /// With redirect=false the reply is JSON whose data.url is stored in image_url; no texture is
    /// loaded here.
    /// </summary>
    void OnGetUserPicture (FBResult res) {
		JSON json = new JSON (res.Text);
		image_url = json.ToJSON ("data").ToString ("url");
		imgIsLoaded = true;
        if( onImageLoaded != null ) onImageLoaded();
        
        if( fb_id == FB.UserId )
			 EventAggregator.CallEvent(ESlotEvent.SlotEventFBLoggedIn);
    }
}
