using UnityEngine;

public class GameManagmentHelper : MonoBehaviour
{
	public const int AWARD_LINEAR = 1;
	public const int AWARD_QUAD = 2;

	public float lifeTime;
	public float gcTime;
	public float firstExpAward;
	public int lifeLevelUpCount;
	public int awardType;
	public float[] awardСfs;
	int M;
	float EXP_B;
	float EXP_A;

	void Start()
	{
		init(lifeTime, gcTime, lifeLevelUpCount, firstExpAward);
	}

	// Update is called once per frame
	void Update()
	{

	}

	/**
	* lifeTime - время жизни персонажа, в минутах = 1 день
	* gcTime - игровое время, равное 1 единице опыта, в минутах = 1 час
	* lifeLevelUpCount - количество уровней, набранных за последний день игрового времени
	* firstExpAward - опыт за первое игровое время
	*/
	public void init(float lifeTime, float gcTime, int lifeLevelUpCount, float firstExpAward)
	{
		// M is the number of game-time units in one life, e.g. lifeTime 1440 and gcTime 60 give
		// 24.
		M = Mathf.RoundToInt(lifeTime / gcTime);
		// EXP_B is chosen so the given number of levels fits the last units of play; lifeTime must
		// be at least gcTime, otherwise M is 0 and 2*M-1 is negative.
		EXP_B = (float)(lifeLevelUpCount * lifeLevelUpCount) / (2 * M - 1);
		EXP_A = firstExpAward;
	}

	public int getMaxLevel()
	{
		int exp = 0;
		for (int i = 0; i < M; ++i)
			exp += getExpAward(i);
		return getLevel(exp);
	}

	/**
	* Вычисление текущего уровня по очкам опыта
	* Если текущего значения exp не достаточно для получения 1 уровня (getExp(1)), то возвращается 0 уровень
	*/
	public int getLevel(int exp)
	{
		int level = 1;
		while (true)
		{
			// Counts the levels from 1 whose threshold is within exp, so exp below getExp(1) gives 0.
			// It never ends if EXP_A or EXP_B is 0 or less.
			if (getExp(level) > exp)
				break;
			++level;
		}
		return level - 1;
	}

	/**
	* Для достижения текущего уровня level необходимо набрать очков опыта = getExp(level)
	*/
	public int getExp(int level)
	{
		// Threshold grows as the sum of squares: level 2 needs EXP_A*EXP_B*5 points.
		return (int)Mathf.Round(EXP_A * EXP_B * level * (level + 1) * (2 * level + 1) / 6.0f);
	}

	public int getExpAward(int level)
	{
		return (int)Mathf.Round(EXP_A * level);
	}

	public float getAward(int gc)
	{
		switch (awardType)
		{
			case AWARD_LINEAR:
				return awardСfs[0] * gc;
			case AWARD_QUAD:
				return awardСfs[0] + awardСfs[1] * gc * gc;
		}
		// An unknown awardType gives no award.
		return 0;
	}

	public float getItemCost(int index, int count)
	{
		// Integer division: each of count items spans M/count units, e.g. M 24, count 5 gives 4.
		// count 0 throws.
		var s = (int)Mathf.Round((M / count)); // на сколько gc растянут
		float cost = 0;
		for (int i = 0; i < s; ++i)
			cost += getAward(s * (index - 1) + i + 1);
		return cost;
	}

	public float getItemCost(int index, int count, float rest, bool random = false)
	{
		var s = (int)Mathf.Round((M / count)); // на сколько gc растянут
		float cost = 0;
		for (int i = 0; i < s; ++i)
			cost += getAward(s * (index - 1) + i + 1);
		var r = Mathf.Max(0, Mathf.Min(1, rest)); // нормированный остаток
		// Without random the share cost*r of the clamped rest (0..1) is taken off; with random a
		// whole amount below cost*r.
		return cost - (random ? Random.Range(0, Mathf.RoundToInt(cost * r)) : cost * r);
	}

}
