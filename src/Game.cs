/*
 * Acts as the persistent root object for the app. Awake fixes the number format, publishes the
 * static instance and subscribes dialog, lock and win handlers to the event aggregator, and
 * OnDestroy unsubscribes them. Start initializes the player and, through its callback, Facebook,
 * prices and the lobby. Update routes Escape and follows landscape rotation. The static load and
 * download helpers run coroutines on the instance and report progress through three static
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class Game : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake. Every static loader starts its coroutine on this instance, so it must exist
	/// first.
	/// </summary>
	public static Game current;
	
	public bool use_facebook = true;
	
	public Font def_font;
	public UIFont dig_font;
		
	public bool m_Debug;
	public bool m_Srv_Debug;
	
	public static bool debug
	{
		// Reports true when no Game instance exists yet.
		get { return (current == null) ? true : current.m_Debug; }
	}
	public static bool srv_debug
	{
		get { return (current == null) ? true : current.m_Srv_Debug; }
	}
	
	/// <summary>
	/// Holds the bundle from the last LoadScene download. LoadPrefab instantiates from it, and each
	/// new LoadScene or LoadForWeb unloads it first.
	/// </summary>
	AssetBundle currentBundle;
	
	[Space(10)]
	public int client_version = 1;
	
	public string package_name = string.Empty;
	
    [Space(10)]
	public string AD_MOB_ID_WP8 = string.Empty;

 	
	public GameObject ExitConfirmWindow;
	
    [Space(10)]
	public GameSettings gameSettings = new GameSettings();

	[Space(10)]	
	private GameObject ExitConfirmWindowInstance;

    /// <summary>
    /// Loader hooks: start, then progress from 0 to 1, then finish.
    /// </summary>
    public static System.Action loadLevelStartAction;
    public static System.Action<float> loadLevelProgressAction;
    public static System.Action loadLevelFinishAction;
	
    void Awake () {
		// The current culture is cloned and given "." as decimal separator, so number formatting
		// and parsing on this thread no longer depend on the device locale.
		var culture= (CultureInfo) System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
		culture.NumberFormat. NumberDecimalSeparator = ".";
		System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		current = this;
		// The aggregator is initialized before any listener is added.
		EventAggregator.InitEventAggregator();
		EventAggregator.AddListener(ESlotEvent.SlotEventSettingsClick,OnSettingsClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventFBButtonFriendsClick,OnFBFriendsClick);
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons,LockButton);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons,UnlockButton);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventShowLevelUpWin,ShowLevelUp);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowGameAvailableWin,ShowNewGameAvailableUp);
		
		EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin,ShowFreeSpinsResult);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowRateUsWin,ShowRateUsWindow);
		 
		EventAggregator.AddListener(ESlotEvent.SlotEventWin,OnWin);
    }

    void OnDestroy() {
        // Removes exactly the handlers added in Awake.
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSettingsClick, OnSettingsClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFBButtonFriendsClick, OnFBFriendsClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, LockButton);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, UnlockButton);

        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowLevelUpWin, ShowLevelUp);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowGameAvailableWin,ShowNewGameAvailableUp);
		
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin, ShowFreeSpinsResult);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowRateUsWin,ShowRateUsWindow);
		
        EventAggregator.RemoveListener(ESlotEvent.SlotEventWin,OnWin);
    }

    void Start () 
	{
		Transition.Set(true);
		// The object survives scene loads, so its listeners and coroutines stay alive across
		// scenes.
		DontDestroyOnLoad(gameObject);

		// OnPlayerInited runs after the player is ready, initializes components and then opens the
		// lobby.
		Player.Init(OnPlayerInited);

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	/// <summary>
	/// Caches the last device orientation; Update calls AdjustOrientation whenever the device
	/// reports a different one.
	/// </summary>
	DeviceOrientation orientation = DeviceOrientation.LandscapeLeft;
	void AdjustOrientation()
	{
		orientation = Input.deviceOrientation;	
		// Only the two landscape orientations change the screen, while any other orientation is
		// just cached.
		if(orientation == DeviceOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
		else if(orientation == DeviceOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
	}
	
	void OnFacebookInitedWeb () {	
		Player.InitWeb(OnPlayerInited);
	}
	void OnPlayerInited () {
		InitComponents();
		LoadLobby();
	}
	
	
	// Update is called once per frame
	void Update () {
	
		// Escape is handled in this order: an ad on screen ignores it, then the first dialog found
		// handles it. In the lobby it opens the exit dialog, and any other scene except the wheel
		// returns to the lobby unless buttons are locked.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (AdsController.current.adIsShowed())
				return;
			
			UIDialogBase[] dialogs = FindObjectsOfType<UIDialogBase>();
			
			if(dialogs.Length > 0) {
				dialogs[0].OnBackClick();
				return;
			}
            if (Application.loadedLevelName == "lobby")
				ShowConfirmExitDialog();
			else if(Application.loadedLevelName != "daily_bonus_wheel" && !butonsIsLocked)
			{
				Transition.Set(true);
				LoadLobby ();
			}
        }
		if(orientation != Input.deviceOrientation) AdjustOrientation();
	}
	
	void ShowConfirmExitDialog ()
	{
		// Each call creates a new exit window under the UI camera, with position and scale reset.
		ExitConfirmWindowInstance = Instantiate(ExitConfirmWindow) as GameObject;
		ExitConfirmWindowInstance.transform.parent = FindObjectOfType<UICamera>().transform;
		ExitConfirmWindowInstance.transform.localPosition = Vector3.zero;
		ExitConfirmWindowInstance.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Set and cleared by the lock events and reset on every scene load; while set, Escape does not
	/// leave the scene.
	/// </summary>
	bool butonsIsLocked = false;
	void LockButton(EventMessage mes){
		butonsIsLocked = true;
	}
	void UnlockButton(EventMessage mes){
		butonsIsLocked = false;
	}
	
	
	void OnLevelWasLoaded(int level)
	{
		butonsIsLocked = false;
	}
	
	void InitComponents () {
		// Facebook is initialized only when use_facebook is set, while prices are always
		// initialized.
		if(use_facebook)
		FacebookManager.Init();

        PriceManager.Init();
	}
	
	public static void LoadBuildInGame(string name) {
		Transition.Set(true);
		// Loads the named scene through LoadSceneAsync, with no bundle download.
		current.StartCoroutine(current.LoadSceneAsync(name));
	}
	
	IEnumerator WaitAndLoadBuildInGame(string name) {
		
		AsyncOperation unload = Resources.UnloadUnusedAssets();
		
		while(!unload.isDone)
			yield return new WaitForSeconds(0.1f);
			
		string url = Application.streamingAssetsPath + "/" + name + ".u3d";
		if(Application.isEditor) url = "file://" + url;
		
		current.StartCoroutine(current.LoadScene(null, url, name, true));
	}
	
	public static void LoadLobby() {
		Transition.Set(true);
		current.StartCoroutine(current.LoadSceneAsync("lobby"));
	}
	
	IEnumerator WaitAndLoadLobby() {
		
		AsyncOperation unload = Resources.UnloadUnusedAssets();
		
		while(!unload.isDone)
			yield return new WaitForSeconds(0.1f);
			
		string url = Application.streamingAssetsPath + "/lobby.u3d";
		if(Application.isEditor) url = "file://" + url;
		
		current.StartCoroutine(current.LoadScene(null, url, "lobby", true));
		
	}

	/// <summary>
	/// Unlike LoadLobby it does not set the transition itself, but LoadSceneAsync sets it on its
	/// first step.
	/// </summary>
	public static void LoadWheel() {
		current.StartCoroutine(current.LoadSceneAsync("daily_bonus_wheel"));
	}

    /// <summary>
    /// Reports progress from 0 to 1 straight from the async operation. If LoadLevelAsync fails,
    /// the cover is lifted and the current scene stays.
    /// </summary>
    private IEnumerator LoadSceneAsync(string sceneName)
    {
        Transition.Set(true);
		
		if(loadLevelStartAction != null) loadLevelStartAction.Invoke();
		
		AsyncOperation async = null;
		try{
			async = Application.LoadLevelAsync(sceneName);
		}catch(Exception e){ if(debug) Debug.LogWarning(e.Message); }
		if(async == null) Transition.Set(false);
	    while (async != null && !async.isDone)
        {
			if(loadLevelProgressAction != null) loadLevelProgressAction(async.progress);
            yield return null;
    	}
		
		if(loadLevelFinishAction != null) loadLevelFinishAction.Invoke();
	}
	
	IEnumerator WaitAndLoadWheel() {
		while(UILobbyGameItem.loadProcess) yield return new WaitForSeconds(0.1f);
		Transition.Set(true);
		string url = Application.streamingAssetsPath + "/daily_bonus_wheel.u3d";
		if(Application.isEditor) url = "file://" + url;
		
		current.StartCoroutine(current.LoadScene(null, url, "daily_bonus_wheel", true));
	}
	
	
	public static void LoadGame (GameItemInfo gameInfo, bool buildin = false) {
		
		// A player below the game's minimum level goes back to the lobby, or stays there if it is
		// already loaded.
		if(gameInfo.minLevel > Player.current.level)
		{
			if(Application.loadedLevelName != "lobby") LoadLobby();
			return;
		}
		
		current.StartCoroutine(current.LoadScene(gameInfo, gameInfo.cacheUrl, gameInfo.sceneName, buildin));
	}
	
	
	/// <summary>
	/// Frees the held bundle and fetches the game's bundle by version through the cache, reporting
	/// download progress as 0 to 0.5. It neither stores the bundle nor loads a scene.
	/// </summary>
	IEnumerator LoadForWeb(GameItemInfo gameInfo) {
		
		if(loadLevelStartAction != null) loadLevelStartAction.Invoke();
		
		if(currentBundle != null) currentBundle.Unload(true);
		currentBundle = null;
		
		WWW www = WWW.LoadFromCacheOrDownload(gameInfo.loadUrl, gameInfo.bundleVersion);
		while(!www.isDone) {
			if(loadLevelProgressAction != null) loadLevelProgressAction(www.progress * 0.5f);
			yield return null;
		}
		
		yield return www;
	}
	
	public static void DownloadGame (GameItemInfo gameInfo, System.Action onDownloadFinish) {
		
		current.StartCoroutine(current.DownloadAndSave(gameInfo, onDownloadFinish));
	}
	
	public static void DownloadAndRun (GameItemInfo gameInfo) {
		current.StartCoroutine(current.DownloadAndSave(gameInfo, null, true));
	}
	 
	public static void LoadPrefab(string name) {
	
		// Does nothing when no bundle is held.
		if(current.currentBundle != null) {
			GameObject prefab = current.currentBundle.Load(name, typeof(GameObject)) as GameObject;
			GameObject inst = Instantiate(prefab) as GameObject;
			
			inst.transform.parent = UICamera.current.transform;
			inst.transform.localScale = Vector3.one;
			inst.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Progress is split in halves: the download reports 0 to 0.5 and scene loading reports 0.5 to
	/// 1. For example, 40% downloaded reports 0.2, and 60% of the scene reports 0.8. In the editor,
	/// unless buildin is set, the download is skipped and progress starts at 0.5.
	/// </summary>
	IEnumerator LoadScene(GameItemInfo gameInfo, string loadUrl, string sceneName, bool buildin = false) {
		if(debug) Debug.LogWarning(loadUrl + " ==  " + sceneName);
		
		if(loadLevelStartAction != null) loadLevelStartAction.Invoke();
		
		// Unload(true) also destroys objects created from the previous bundle.
		if(currentBundle != null) currentBundle.Unload(true);
		currentBundle = null;
		
		WWW www = null;
		
		if(!Application.isEditor || buildin) {
			www = new WWW(loadUrl);
			while(!www.isDone) {
				if(loadLevelProgressAction != null) loadLevelProgressAction(www.progress * 0.5f);
				yield return null;
			}
			
			yield return www;
			
			
			if(www.error == null) { 
				currentBundle = www.assetBundle;
				// Loads every asset of the bundle before the scene load needs them.
				currentBundle.LoadAll();
			}else {
				// On a download error the scene load is still attempted by name.
				if(debug) Debug.LogWarning("LoadScene ERROR " + www.error);
			}
		}
		
		
		AsyncOperation async = null;
		try{
			async = Application.LoadLevelAsync(sceneName);
		}catch(Exception e){ if(debug) Debug.LogWarning(e.Message); }
		
		// A scene that fails to load leaves the current one, with its cover lifted.
		if(async == null) Transition.Set(false);
		while(async != null && !async.isDone) {
			if(loadLevelProgressAction != null) loadLevelProgressAction(0.5f + async.progress * 0.5f);
			yield return null;
		}
		
		// Unload(false) frees the bundle data but keeps the objects of the scene that just loaded; a
		// failed download has no bundle.
		if(www != null) { 
			if(www.error == null) www.assetBundle.Unload(false);
			www.Dispose();
			www = null;
		}
		
		if(loadLevelFinishAction != null) loadLevelFinishAction.Invoke();
	}
	
	/// <summary>
	/// With run set, the transition covers the screen and the start hook fires; otherwise only
	/// input is blocked. The download is exposed on gameInfo.loader while in flight and cleared
	/// afterwards. The bytes are saved only when there is no error, while the callback fires either
	/// way.
	/// </summary>
	IEnumerator DownloadAndSave(GameItemInfo gameInfo, System.Action onDownloadFinish, bool run = false) {
		if(run){
			Transition.Set(true);
			if(loadLevelStartAction != null) loadLevelStartAction.Invoke();
		}else {
			Transition.SetLockCollider(true);
		}
		
		if(debug)Debug.LogWarning("#### " + gameInfo.loadUrl);
		
		WWW www = new WWW(gameInfo.loadUrl);
		// Low priority keeps the background download from competing with the running game.
		www.threadPriority = UnityEngine.ThreadPriority.Low;
		gameInfo.loader = www;
		while(!www.isDone) {
			if(loadLevelProgressAction != null) loadLevelProgressAction(www.progress);
			gameInfo.loader = www;
			yield return null;
		}
		yield return www;
		
		gameInfo.loader = null;
		
		if(www.error == null)
			ResourcesTools.SaveGame(gameInfo, www.bytes);
		
		if(onDownloadFinish != null) onDownloadFinish();
		
		www.Dispose();
		www = null;
	
		if(run) {
			if(loadLevelFinishAction != null) loadLevelFinishAction.Invoke();
		}else {
			Transition.SetLockCollider(false);
		}
		
		// The run path then goes through LoadGame, so the minimum-level check still applies.
		if(run) LoadGame(gameInfo, gameInfo.isBuildIn);
	}
	
	void OnSettingsClick(EventMessage mes){
		GameObject prefab = Resources.Load("prefabs/SettingsWindow", typeof(GameObject)) as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}
	
	void OnFBFriendsClick(EventMessage mes) {
		GameObject prefab = Resources.Load("prefabs/FacebookFriendsWindow", typeof(GameObject)) as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}
	
	void ShowFreeSpinsResult(EventMessage mes) {
		// The event must carry a MessageFreeSpinsResult.
		MessageFreeSpinsResult m = (MessageFreeSpinsResult) mes;
		if(!m.hide_result){
			GameObject prefab = Resources.Load("prefabs/FreeSpinsResultDialog", typeof(GameObject)) as GameObject;
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = UICamera.currentCamera.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.GetComponent<UIFreeSpinsResultWindow>().Init(m);
		}else {
			// With the result hidden, no dialog is shown and the event queue resumes after 0.5 s.
			StartCoroutine(WaitAndEndFreeSpins());
		}
	}
	
	IEnumerator WaitAndEndFreeSpins() {
		yield return new WaitForSeconds(0.5f);
		EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
	}
	
	void ShowLevelUp(EventMessage mes) {
		MessageLevelUpWindow m = (MessageLevelUpWindow) mes;
		GameObject prefab = Resources.Load("prefabs/LevelUpDialog", typeof(GameObject)) as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<UILevelUpDialog>().Init(m);
	}
	
	void ShowNewGameAvailableUp(EventMessage mes) {
		MessageGameAvailable m = (MessageGameAvailable) mes;
		GameObject prefab = Resources.Load("prefabs/GameAvailableDialog", typeof(GameObject)) as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<UINewGameAvailable>().Init(m);
	}
	

	void ShowRateUsWindow(EventMessage mes)
    {
		GameObject prefab = Resources.Load("prefabs/RateUsDialog", typeof(GameObject)) as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UICamera.currentCamera.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}
	
	void OnWin(EventMessage mes)
    {
		MessageSpinResult m = (MessageSpinResult) mes;
		// Only a positive total win plays the win sound, after a 0.5 s delay.
		if(m.total_win > 0) {
			StartCoroutine(WaitAndPlayWin());
		}
	}
	
	IEnumerator WaitAndPlayWin() {
		yield return new WaitForSeconds(0.5f);
		
		SoundFX.PlaySound(onWinStandart, false, true);
	}
	
	IEnumerator SetWebBeckground() {
		// Requests the layout path on the game server domain and yields until the request
		// completes.
		string url = GameServer.current.domain + "/api/v1/facebook/layout_js";

		WWW www = new WWW(url);
		yield return www;
	}
	
	/// <summary>
	/// onWinStandart is the clip that WaitAndPlayWin plays.
	/// </summary>
	[Space(10)]
	public AudioClip dialogOpen;
	public AudioClip dialogClose;
	public AudioClip onWinStandart;
}
