using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ForestHunt
{
	/// <summary>
	/// Ends the hunt when the warden finds no licence or when the food runs out; credits the gold
	/// of collected animals.
	/// </summary>
	public class GameBehavior : MonoBehaviour
	{
		public Player player;
		public GameObject goGameOver;

		private int goldCredited;

		public void OnEndAnimationEger()
		{
			if (!player.magazine.HaveLicensed())
			{
				GameOver();
			}
		}

		void OnGetWildfow()
		{
			int gold = GetComponent<WildfowlCollector>().GetGoldFromDieAnimals();
			AchievementsManager.AddGold(gold - goldCredited);
			goldCredited = gold;
		}

		void OnEndFood()
		{
			GameOver();
		}

		void GameOver()
		{
			player.PlayerPause(true);
			goGameOver.SetActive(true);
		}
	}
}
