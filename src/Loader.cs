/*
 * Loads a scene by build index in the background and shows the loading object with a percentage
 * while the load runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour {

	public static Loader instance
	{
		// Each access searches the scene by object name; there is no caching.
		get{return GameObject.Find("SpecialLoading").GetComponent<Loader>();}
	}

	public GameObject goLoading;
	public Text txtLoading;

	public void load(int level) 
	{
		goLoading.SetActive(true);
		StartCoroutine(LoadLevelAsync(level));
	}

	IEnumerator LoadLevelAsync(int level)
	{
		string progString;
		AsyncOperation async = SceneManager.LoadSceneAsync(level);

		while (!async.isDone)
		{
			yield return new WaitForEndOfFrame();
			// The fractional part is cut by splitting on the dot, so a progress of 0.456 shows
			// "45%".
			progString = (async.progress*100).ToString();
			txtLoading.text = "Loading... "+progString.Split('.')[0]+"%";
		}
		yield return async;
	}
}
