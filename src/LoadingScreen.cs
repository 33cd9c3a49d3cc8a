/*
 * Loads the scene named in GameManager.level asynchronously and draws a full-screen splash with a
 * progress bar while it loads. Start launches the loading coroutine, and OnGUI draws only after
 * that coroutine has created the async operation.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {

	private AsyncOperation async = null;
	private string level;
	
	private Texture2D emptyProgressBar;
	private Texture2D fullProgressBar;
	
	public Texture2D splashHorizontal;
	public Texture2D splashVertical;
	public Texture2D loadingbar;
	public Texture2D loadingColor;
	
	private int ScreenWidth = 960;
	private int ScreenHeight = 640;
	
	void Awake()
	{
		// One-pixel solid textures; Apply uploads the pixel set by SetPixel to the GPU.
		emptyProgressBar = new Texture2D(1, 1);
		emptyProgressBar.SetPixel(0,0, Color.gray);
		emptyProgressBar.Apply();
		
		fullProgressBar = new Texture2D(1,1);
		fullProgressBar.SetPixel(0,0, Color.red);
		fullProgressBar.Apply();
	}
	
	void Start()
	{
		StartCoroutine(DisplayLoadingScreen(GameManager.level));
	}
	
	private IEnumerator DisplayLoadingScreen(string level)
	{				
		async = Application.LoadLevelAsync(GameManager.level);
		// Polls once per frame until loading ends; Unity switches to the loaded scene when it
		// completes.
		while(!async.isDone)
			yield return null;
	}
	
	void OnGUI()
	{
		
		// async stays null until the coroutine runs, so OnGUI draws nothing before loading begins.
		if(async == null)
			return;
		// Only LandscapeLeft uses the horizontal splash; every other orientation gets the vertical
		// one.
		if (Screen.orientation == ScreenOrientation.LandscapeLeft) 
		{
			GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), splashHorizontal, ScaleMode.StretchToFill);
		}
		else
		{	
			GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), splashVertical, ScaleMode.StretchToFill);
		}
		
		GUI.DrawTexture(new Rect(Screen.width/2f - 202, Screen.height - 202, 402, 102), loadingbar);
		// The fill width grows with progress from 0 to 1, so at 0.5 it is 200 px wide, inset 2 px
		// inside the 402x102 frame.
		GUI.DrawTexture(new Rect(Screen.width/2f - 200, Screen.height - 200, 400 * async.progress, 100), loadingColor);
		
		AutoResize();
	}
	
	Matrix4x4 AutoResize()
	{			
		Vector2 ratio = new Vector2((float)Screen.width / ScreenHeight, (float)Screen.height / ScreenWidth);
		return Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
		                     new Vector3(Screen.width / ratio.x, Screen.height / ratio.y, 1));       
	}
}
