/*
 * Renders the attached camera into textures in two ways. Setting takeHiResShot makes OnGUI render
 * one frame at the camera's pixel size into a texture, show it on imageBackGroundImage and switch
 * the camera off, so the still image takes the place of live rendering. TakeScreenShot, also on
 * the context menu, sets a flag that LateUpdate turns into a fixed-size PNG file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class TakeScreensShotBakground : MonoBehaviour {
	private Camera mainCamera;

	public RawImage imageBackGroundImage; //Картинка с фоном.
	
	public bool takeHiResShot = false;

	public LayerMask layerMaskUI;

	public LayerMask LayerMaskMainCamera;

	public bool isTakeScreenShotFromPostRenderer = false;

	private bool takeFileShot = false;
	void Start () {
		mainCamera = GetComponent<Camera>();
	}
	
	void OnGUI(){
		if(takeHiResShot){
			takeHiResShot = false;

			int resWidth = mainCamera.pixelWidth;
			int resHeight = mainCamera.pixelHeight;
			
			RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
			
			mainCamera.targetTexture = rt;
			Texture2D tex = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

			//Включить рендер.
			mainCamera.Render();
			// ReadPixels copies from the active RenderTexture, so rt must be active before the
			// read.
			RenderTexture.active = rt;
			tex.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			tex.Apply();
			
			imageBackGroundImage.texture = tex;
			// Sends rendering back to the screen before rt is released.
			mainCamera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			mainCamera.enabled = false;

		}
	}

	public static string ScreenShotName(int width, int height) {
		// Example: a 2208 by 1242 shot is named screen_2208x1242_ plus a timestamp, inside a
		// screenshots folder under Application.dataPath.
		return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", 
		                     Application.dataPath, 
		                     width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
		
	[ContextMenu("Take Screen")]
	public void TakeScreenShot(){
		takeFileShot = true;
	}
	private int shotWidth = 2208;
	private int shotHeight = 1242;



	void LateUpdate() {
	    if(takeFileShot){
			takeFileShot = false;
			
	    	// The file shot uses the fixed shotWidth and shotHeight, whatever the screen size.
	    	RenderTexture rt = new RenderTexture(shotWidth, shotHeight, 24);
		    mainCamera.targetTexture = rt;
			Texture2D tex = new Texture2D(shotWidth, shotHeight, TextureFormat.RGB24, false);
	   
		    mainCamera.Render();
		    RenderTexture.active = rt;
		    tex.ReadPixels(new Rect(0, 0, shotWidth, shotHeight), 0, 0);
	    	mainCamera.targetTexture = null;
			RenderTexture.active = null;
	   		Destroy(rt);
		    byte[] bytes = tex.EncodeToPNG();
		    Destroy(tex);
		    string filename = ScreenShotName(shotWidth, shotHeight);
		    System.IO.File.WriteAllBytes(filename, bytes);
			Debug.Log(String.Format("Took screenshot to: {0}", filename));
		    takeHiResShot = false;
		}
	}
}
