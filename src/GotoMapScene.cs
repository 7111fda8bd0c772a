/*
 * Once the button handler raises the static flag, Update waits just over 0.1 seconds, hides the
 * listed objects, shows the map object and puts the main menu into its Levels state.
 */
using UnityEngine;

public class GotoMapScene : MonoBehaviour
{
	public static bool isMapScene;
	public GameObject[] dectives;
	public GameObject goMapScene;
	private float lastTime;

	private void Update()
	{
		if (isMapScene)
		{
			lastTime += Time.deltaTime;
			// The flag is static, so every instance running this Update reacts to one click.
			if (lastTime > 0.1f)
			{
				foreach (var dective in dectives)
				{
					if (dective)
					{
						dective.SetActive(false);
					}
				}
				if (goMapScene)
				{
					goMapScene.SetActive(true);
				}
				MainMenu.Instance.state = MainMenu.State.Levels;
				isMapScene = false;
			}
		}
	}

	public void OnBtnClick_GoToMapScene()
	{
		isMapScene = true;
		lastTime = 0;
	}
}
