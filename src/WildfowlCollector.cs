/*
 * Counts killed animals per type and turns the counts into a total and gold. It can snapshot and
 * restore the counts, and it records each pickup.
 */
using UnityEngine;
using System;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine.UI;

public class WildfowlCollector : MonoBehaviour {

	[Serializable]
	public class AnimalData
	{
		public string nameAnimal;
		public int cost;
		public int countDie;
		public int countStoryDie;
	}

	public Text textCountWildfow;

	public GameObject goSenderFood;
	public AnimalData[] animalData;

	public string msgFunctionFood = "OnGetWildfow";

	public int countWildfowl
	{
		get {
			int all = 0;
			foreach(AnimalData d in animalData)
			{
				all+=d.countDie;
			}
			
			return all;
		}
	}

	public int GetGoldFromDieAnimals()
	{
		int r = 0;
		foreach(AnimalData d in animalData)
		{
			// For example, cost 10 with 3 kills plus cost 5 with 2 kills gives 40.
			r+= d.cost * d.countDie;
		}

		return r;
	}

	public void StoryCounterDie()
	{
		foreach(AnimalData d in animalData)
		{
			// Copies the live counts into the saved slot; ReStoryCounterDie copies them back.
			d.countStoryDie = d.countDie;
		}
	}

	public void ReStoryCounterDie()
	{
		foreach(AnimalData d in animalData)
		{
			d.countDie = d.countStoryDie;
		}
	}

	public void ClearCounterDie()
	{
		foreach(AnimalData d in animalData)
		{
			d.countDie = 0;
		}
	}

	public void OnGetWildfowl(string nameAnimal)
	{
		foreach(AnimalData d in animalData)
		{
			// This is a substring test across all entries, so one name can raise several counters,
			// or none.
			if(nameAnimal.Contains(d.nameAnimal))
			{
				d.countDie ++;
			}
		}
		textCountWildfow.text = countWildfowl.ToString();

		goSenderFood.SendMessage(msgFunctionFood);

		// Progress is added once per call, even when no entry matched.
		AchievementsManager.AddProgress("GetAnimals",1);
	}
}
