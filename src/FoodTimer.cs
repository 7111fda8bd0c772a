using UnityEngine;
using UnityEngine.UI;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

public class FoodTimer : MonoBehaviour {

	public Magazine magazineInventar;
	public float foodCount=180;
	public float foodPerSecond = 1;

	float lastTime;
	public Image imgeFood;
	float perOneSecondFood;

	public GameObject goSenderFood;//игрок которого я кормлю...
	public string msgFunctionFood = "OnEndFood";

	int period = 60;
	int pointDeleteEat;

	/// <summary>
	/// Each food unit lasts 60 seconds; with 3 units foodCount is 180 and the next unit is consumed
	/// at 120.
	/// </summary>
	void OnEnable()
	{
		imgeFood.fillAmount = 1;
		int countFood = magazineInventar.GetFood();
		pointDeleteEat = countFood * period - period;
		foodCount = period *countFood;
		
		perOneSecondFood=1.0f/foodCount;
	}

	void Update ()
	{
		lastTime += Time.deltaTime;
		if(lastTime >= 1)
		{
			// Keeps the carry, so 1.02 leaves 0.02 for the next tick.
			lastTime -= 1;

			foodCount-=1;
			imgeFood.fillAmount -= perOneSecondFood;

			if(foodCount == pointDeleteEat)
			{
				// UseFood returns the count from before the unit was spent; the next mark comes
				// from what is left.
				int t = magazineInventar.UseFood() - 1;
				pointDeleteEat = t * period - period;
				Debug.Log("eat time");
			}
			
			// Ends below zero, one tick after the count reaches zero.
			if(foodCount < 0)
			{
				enabled=false;

				goSenderFood.SendMessage(msgFunctionFood);
			}
		}
	}
}
