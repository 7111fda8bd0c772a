/*
 * Once per second, checks whether the bot player is dead. If it is, the row animation is shown,
 * and once the main player comes within 4 units, the kill is reported to the collector and this
 * object is destroyed.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine.UI;

public class GetWildfowl : MonoBehaviour {
	public Player mainPlayer,botPlayer;
	public GameObject goRowAnimation;

	Transform trMainPlayer,trBotPlayer;

	float lastTime;

	void Start () {
		trMainPlayer = mainPlayer.transform;
		trBotPlayer = botPlayer.transform;
	}
	
	// Update is called once per frame
	void Update () {
		lastTime +=Time.deltaTime;
		if(lastTime >= 1)
		{
			// Setting the timer to zero drops the overshoot, so checks run slightly more than 1 s
			// apart.
			lastTime =0;
			if(botPlayer.isDeath)
			{
				if(!goRowAnimation.activeSelf)
				{
					goRowAnimation.SetActive(true);
				}
				if(CheckDistanceBot())
				{
					GetBot();
				}
			}
			else
			{
				if(goRowAnimation.activeSelf)
				{
					goRowAnimation.SetActive(false);
				}
			}
		}
	}
	
	bool CheckDistanceBot()
	{
		float d = Vector3.Distance(trMainPlayer.position,trBotPlayer.position);
		if(d <= 4)
		{
			return true;
		}

		return false;
	}
	
	void GetBot()
	{
		// The object's name is passed on because the collector matches it by substring against its
		// animal names.
		GameObject.Find("GameBehavior").GetComponent<WildfowlCollector>().OnGetWildfowl(name);
		Destroy(gameObject);
	}
}
