using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ForestHunt
{
	/// <summary>
	/// Ends the hunt when the warden finds no licence or when the food runs out.
	/// </summary>
	public class GameBehavior : MonoBehaviour
	{
		public Player player;
		public GameObject goGameOver;

		public void OnEndAnimationEger()
		{
			if (!player.magazine.HaveLicensed())
			{
				GameOver();
			}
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
