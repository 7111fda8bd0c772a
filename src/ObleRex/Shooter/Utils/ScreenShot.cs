/*
 * Saves numbered screenshots from the component's context menu and toggles a set of weapon objects
 * whenever stateWeapons changes.
 */
using UnityEngine;
using System;

namespace ObleRex.Shooter.Utils
{
public class ScreenShot : MonoBehaviour {
	private const string strFormat = "{0}\\Screenshot_{1}.png";
	public string path = @"C:\Users\admin\Desktop\StarStrike_скрины";
	public int superSize = 0;

	public GameObject[] goWeapons;
	public bool stateWeapons;

	private bool lastStateWeapons;
	/// <summary>
	/// The counter starts at zero each session, so file names repeat across sessions.
	/// </summary>
	private int count;

	[ContextMenu("PrintSreen")]
	private void PrintScreen()
	{
		count+=1;
		Application.CaptureScreenshot(String.Format(strFormat,path,count),superSize);
	}

	void Start () {

		lastStateWeapons = stateWeapons;
	}

	void Update () {
		
		// Update only compares against the last applied value, so changing stateWeapons in the
		// Inspector at runtime triggers State once per change.
		if(lastStateWeapons != stateWeapons)
		{
			lastStateWeapons = stateWeapons;
			State(lastStateWeapons);
		}
	}

	public void State(bool isWeapons)
	{
		foreach(GameObject g in goWeapons)
		{
			g.SetActive(isWeapons);
		}
	}
}

}
