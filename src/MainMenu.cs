/*
 * Runs the main menu. Awake finds the NGUI widgets by name and restores the selected mode, and the
 * left and right buttons cycle between the two modes. Play stores the chosen scene name and
 * switches to the loading screen. An exit confirmation panel can be opened from the exit button or
 * the back key; while it is open, the play, exit and link buttons ignore clicks. Ad display goes
 * through CheckInterstitial, which counts calls in GameManager. Screenshot sharing runs as a
 * coroutine guarded by a flag.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	private SoundController soundController;
	
	private UISprite blackBackground;
	private UIWidget pnlMessage;
	private UILabel lblMessage;
	private UIWidget btnYes;
	private UIWidget btnNo;
	private UIWidget btnOK;
	
	private UIWidget btnLeft;
	private UIWidget btnRight;
	private UIWidget btnPlay;
	private UIWidget btnExit;
	
	private UILabel lblGameMode;
	
	public Texture[] backgroundTexture;
	private UITexture imgBackground;
	
	/// <summary>
	/// 0 means street and 1 means stadium; it indexes backgroundTexture, so that array needs at
	/// least two entries.
	/// </summary>
	private int gameIdx;
	
	private UIButton btnAndroidShare;
	
	private bool isAndroidShareProcessing;
	
	// Use this for initialization
	void Awake () {
		soundController = GetComponent<SoundController>();
		// GameObject.Find returns only active objects, so these widgets must be active when Awake
		// runs; the ShowMessage call at the end of Awake then hides the panel.
		blackBackground = (UISprite)GameObject.Find("blackBackground").GetComponent(typeof(UISprite));
		pnlMessage = (UIWidget)GameObject.Find("pnlMessage").GetComponent(typeof(UIWidget));	
		lblMessage = GameObject.Find("lblMessage").GetComponent("UILabel") as UILabel;
		btnYes = (UIWidget)GameObject.Find("btnYes").GetComponent(typeof(UIWidget));
		btnNo = (UIWidget)GameObject.Find("btnNo").GetComponent(typeof(UIWidget));
		btnOK = (UIWidget)GameObject.Find("btnOK").GetComponent(typeof(UIWidget));	
		
		btnPlay = (UIWidget)GameObject.Find("btnPlay").GetComponent(typeof(UIWidget));	
		btnExit = (UIWidget)GameObject.Find("btnExit").GetComponent(typeof(UIWidget));	
		btnLeft = (UIWidget)GameObject.Find("btnLeft").GetComponent(typeof(UIWidget));	
		btnRight = (UIWidget)GameObject.Find("btnRight").GetComponent(typeof(UIWidget));	
		lblGameMode = GameObject.Find("lblGameMode").GetComponent("UILabel") as UILabel;
		
		imgBackground = (UITexture)GameObject.Find("imgBackground").GetComponent(typeof(UITexture));
		
		// Restores the last chosen mode, since GameManager keeps its static values when this scene
		// is reloaded.
		gameIdx = (GameManager.gameMode==Enums.GameMode.street) ? 0 : 1 ;
		
		SetMainTexture();
		
		// Passing false hides the panel and background and shows the menu controls, which is the
		// idle menu state.
		ShowMessage(Enums.MessageType.Exit, "Do you want to Exit?", false);		
	}
	
	// Use this for initialization
	void Start () {
		// On the first visit the count is set to 99, so the CheckInterstitial below exceeds the
		// max and shows an interstitial on mobile. On later visits this happens half the time,
		// because Range(0, 2) returns 0 or 1.
		if (GameManager.firstRun)
		{
			GameManager.interstitialCount = 99;
			GameManager.firstRun = false;
		}
		else if (UnityEngine.Random.Range(0, 2) == 1)
		{
			GameManager.interstitialCount = 99;
		}
		CheckInterstitial();
		
		// ShareOnClick and the share coroutine rely on this reference.
		btnAndroidShare = (UIButton)GameObject.Find("btnAndroidShare").GetComponent(typeof(UIButton));
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The Android back key arrives as Escape. GetKey stays true while the key is held, but
			// the activeSelf check stops repeats once the panel is open.
			if (Input.GetKey(KeyCode.Escape) && pnlMessage.gameObject.activeSelf == false)
			{
				if (UnityEngine.Random.Range(0, 2) == 1)
				{
					GameManager.interstitialCount = 99;
				}
				CheckInterstitial();
				
				ShowMessage(Enums.MessageType.Exit, "Do you want to Exit?", true);
			}
		}
	}
	
	/// <summary>
	/// status true shows the panel and dark background and hides the menu controls; false does the
	/// reverse. The message type then picks the buttons: Exit shows Yes and No, OK shows only OK.
	/// The text is set even when hiding.
	/// </summary>
	private void ShowMessage(Enums.MessageType messageType, string message, bool status)
	{
		lblMessage.text = message;
		
		NGUITools.SetActive(pnlMessage.gameObject, status);
		NGUITools.SetActive(blackBackground.gameObject, status);
		
		NGUITools.SetActive(imgBackground.gameObject, !status);
		NGUITools.SetActive(btnLeft.gameObject, !status);
		NGUITools.SetActive(btnRight.gameObject, !status);
		NGUITools.SetActive(btnPlay.gameObject, !status);
		NGUITools.SetActive(btnExit.gameObject, !status);
	
		switch(messageType)
		{
			case Enums.MessageType.Exit:
				blackBackground.spriteName = "Stripes 3";
				blackBackground.type = UIBasicSprite.Type.Tiled;
				NGUITools.SetActive(btnYes.gameObject, true);
				NGUITools.SetActive(btnNo.gameObject, true);		
				NGUITools.SetActive(btnOK.gameObject, false);
				break;
			case Enums.MessageType.OK:
				blackBackground.spriteName = "Window";
				blackBackground.type = UIBasicSprite.Type.Sliced;
				NGUITools.SetActive(btnYes.gameObject, false);
				NGUITools.SetActive(btnNo.gameObject, false);
				NGUITools.SetActive(btnOK.gameObject, true);
				break;
		}
	}
	
	public void LeftOnClick()
	{
		CheckInterstitial();
		soundController.PlayMenuSound();
		
		// Wraps around: going left from 0 gives -1, which becomes 1.
		gameIdx--;
		
		if(gameIdx <= -1)
		{
			gameIdx = 1;
		}
		
		SetMainTexture();
	}
	
	public void RightOnClick()
	{
		CheckInterstitial();
		soundController.PlayMenuSound();

		gameIdx++;
				
		// Going right from 1 gives 2, which becomes 0; with two modes both buttons just toggle.
		if(gameIdx >= 2)
		{
			gameIdx = 0;
		}
		
		SetMainTexture();
	}
	
	private void SetMainTexture()
	{
		imgBackground.mainTexture = backgroundTexture[gameIdx];
		// Writing the mode back to GameManager keeps it for PlayOnClick and for later visits to
		// the menu.
		GameManager.gameMode = (gameIdx==0) ? Enums.GameMode.street : Enums.GameMode.stadium;
		lblGameMode.text = (gameIdx==0) ? "STREET" : "STADIUM";
	}
	
	public void PlayOnClick()
	{
		// Clicks are ignored while the confirmation panel is open.
		if(pnlMessage.gameObject.activeSelf == true)
		{
			return;
		}
		
		soundController.PlaySelectSound();		
		// Counts a play toward the next interstitial without showing one here.
		GameManager.interstitialCount++;
		
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AdMobManager.instance.BannerHide();
		}
		
		System.GC.Collect();
		
		// LoadingScreen reads this name and loads that scene asynchronously once the LoadingScreen
		// scene is up.
		GameManager.level = (GameManager.gameMode==Enums.GameMode.street) ? "Street" : "Stadium" ;
		Application.LoadLevel("LoadingScreen");
	}
	
	public void ExitOnClick()
	{
		if(pnlMessage.gameObject.activeSelf == true)
		{
			return;
		}
		
		soundController.PlayMenuSound();
		
		if (UnityEngine.Random.Range(0, 2) == 1)
		{
			GameManager.interstitialCount = 99;
		}
		CheckInterstitial();
		
		ShowMessage(Enums.MessageType.Exit, "Do you want to Exit?", true);
	}
	
	public void YesOnClick()
	{
		Application.Quit();
	}
	
	public void NoOnClick()
	{
		ShowMessage(Enums.MessageType.Exit, "Do you want to Exit?", false);
		soundController.PlayMenuSound();
	}
	
	public void OkOnClick()
	{
		CheckInterstitial();
		ShowMessage(Enums.MessageType.Exit, "Do you want to Exit?", false);
		soundController.PlayMenuSound();
	}
	
	public void RateOnClick()
	{
		if(pnlMessage.gameObject.activeSelf == true)
		{
			return;
		}
		
		GameManager.OpenApplicationPage();
	}
	
	public void FacebookOnClick()
	{
		if(pnlMessage.gameObject.activeSelf == true)
		{
			return;
		}
		
		GameManager.OpenFacebookPage();
	}
	
	public void TwitterOnClick()
	{
		if(pnlMessage.gameObject.activeSelf == true)
		{
			return;
		}
		
		GameManager.OpenTwitterPage();
	}

	public void ShareOnClick()
	{
		// The button stays hidden until the coroutine finishes and reactivates it.
		NGUITools.SetActive(btnAndroidShare.gameObject, false);
		
		if(isAndroidShareProcessing == false)
		{
			StartCoroutine(AndroidShareScreenshot());
		}
	}
	
	public IEnumerator AndroidShareScreenshot()
	{
		isAndroidShareProcessing = true;
		
		// ReadPixels needs the frame to be fully rendered, so capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenTexture.Apply();
		
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy(screenTexture);
		// The PNG is written to the persistent data path under a name built from the local time as
		// yyyy-MM-dd-HHmmss.
		string destination = System.IO.Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString( "yyyy-MM-dd-HHmmss" ) + ".png");        
		System.IO.File.WriteAllBytes(destination, dataToSave);
		
		if(!Application.isEditor)
		{
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
				
				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                intentObject.Call<AndroidJavaObject>("setType", "text/plain");
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), " " + GameManager.productName + " NEW SCORE" );
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
                intentObject.Call<AndroidJavaObject>("setType", "image/png");
	 
                // The intent is started on the current Unity activity taken from UnityPlayer.
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("startActivity", intentObject);
			}
		
		// Resets the flag and shows the button again after the intent has been started.
		isAndroidShareProcessing = false;
		NGUITools.SetActive(btnAndroidShare.gameObject, true);
	}
	
	private void CheckInterstitial()
	{
		// On mobile this shows the banner and increments the counter; past the max it resets the
		// count to 0, sets the max to 4 and shows an interstitial. After the forced 99 the count
		// becomes 100, which is more than 3, so an ad shows and later calls need the count to
		// reach 5. Other platforms do nothing.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					AdMobManager.instance.BannerShow();
					
					GameManager.interstitialCount++;
					
					if (GameManager.interstitialCount > GameManager.interstitialMax)
					{
						GameManager.interstitialCount = 0;
						GameManager.interstitialMax = 4;
						
						AdMobManager.instance.InterstitialShow();
					}
				}
	}
}
