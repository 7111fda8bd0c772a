/*
 * Cycles an index through dataPoint entries. Each entry accumulates frame time until it exceeds
 * its timePath (50 s by default), then resets to zero and the index advances, wrapping to the
 * first entry.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using System;

public class ChangepathPoints : MonoBehaviour {

	[System.Serializable]
	public class DataPoint
	{
		public PathWayPoints points;
		public float currentTimePath;
		public float timePath = 50;
	}

	public DataPoint[] dataPoint;
	int indexPoint;

	//change path points.
	float lastTime;

	void Start () {
	
	}

	void Update () {

		// dataPoint needs at least one element, or this indexing throws.
		dataPoint[indexPoint].currentTimePath+=Time.deltaTime;
		if(dataPoint[indexPoint].currentTimePath >  dataPoint[indexPoint].timePath)
		{
			dataPoint[indexPoint].currentTimePath = 0;
			indexPoint ++;
			if(indexPoint >= dataPoint.Length)
			{
				indexPoint = 0;
			}
		}
	}
}
