/*
 * Points arrows toward distant bots, but only while the camera holds still. Every 0.2 s Update
 * compares the camera pose with the last sample. If the camera moved, every pooled arrow is
 * hidden. Otherwise UpdateArrow grows the arrow pool to match the bot list and places the arrow at
 * each index toward the bot at the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using ObleRex.Shooter.Managers;

public class ArrowsToAnimals : MonoBehaviour {
	public PoolGameObjects poolArrow;
	public SpawnBots spawnBots;
	
	public float distanceParticle = 2.5f;
	public float minTimeShowArrow = 1;

	public Camera mainCamera;

	int countSteps=0;
	public float animalDistance=30;
	public bool isCameraFarDistance=true;
	
	float lastTimeShowArrow;

	Vector3 lastCameraPosition;
	Vector3 lastCameraEuler;

	float updateCameraUI;
	
	void Update () {

		updateCameraUI +=Time.deltaTime;
		// The timer is reset to zero, so any time past 0.2 s is dropped rather than carried over.
		if(updateCameraUI >=0.2f)
		{
			updateCameraUI=0;
			
			Transform cameraTransform = mainCamera.transform;
			Vector3 camPos = cameraTransform.position;
			Vector3 camEuler = cameraTransform.eulerAngles;
			
			bool camPosition = Vector3.Distance(camPos,lastCameraPosition)>1;
			// This compares raw Euler angles, so a wrap from 359 to 1 degree counts as a
			// 358-degree change and hides the arrows for one sample.
			bool camEulerAngles = Vector3.Distance(camEuler,lastCameraEuler)>1;
			
			if(!camPosition && !camEulerAngles)
			{
				UpdateArrow();
			}
			else
			{
				List<GameObject> goArrows = poolArrow.GetList; 
				foreach(GameObject goArrow in goArrows)
				{
					goArrow.SetActive(false);
				}
			}
			
			lastCameraPosition = camPos;
			lastCameraEuler = camEuler;
		}
	}

	void UpdateArrow() {
		List<GameObject> goList = spawnBots.GetList;
		List<GameObject> goArrows = poolArrow.GetList;
		int length = goList.Count;
		int lengthArrows = goArrows.Count;
		countSteps=0;

		// The pool only grows here, and the loop is capped at 10000 creations.
		while(lengthArrows < length)
		{
			poolArrow.CreateNoActiveObject(poolArrow.transform);
			lengthArrows++;

			countSteps+=1;
 			if(countSteps > 10000)
			{
				break;
			}
		}

		goList = spawnBots.GetList;
		goArrows = poolArrow.GetList;

		Vector3 camPos = mainCamera.transform.position;

		// Arrows pair with bots by index, so a count mismatch, for example after the bot list
		// shrinks, skips the whole pass.
		if(goArrows.Count !=goList.Count)
		{
			Debug.Log("err");
			return;
		}

		for(int i=0;i<goList.Count;i++)
		{
			// Unity's bool conversion skips destroyed bots; their arrows keep whatever state they
			// had.
			if(goList[i])
			{
				SetPositionToCamera(camPos,goArrows[i].transform,goList[i].transform);
			}
		}
	}

	void SetPositionToCamera(Vector3 camPos,Transform arrow,Transform trBot)
	{
		Ray ray = new Ray(camPos,trBot.position - mainCamera.transform.position);
		// The arrow sits distanceParticle units from the camera along the line to the bot, so it
		// stays in view and marks the bot's direction.
		arrow.transform.position = ray.GetPoint(distanceParticle);

		if(isCameraFarDistance)
		{
			// For example, with farClipPlane 1000 a bot at 1200 gets an arrow, and one at 800 does
			// not.
			if(Vector3.Distance(trBot.position,camPos)>= mainCamera.farClipPlane)
			{
				arrow.gameObject.SetActive(true);
			}
			else
			{
				arrow.gameObject.SetActive(false);
			}
		}
		else
		{
			if(Vector3.Distance(trBot.position,camPos)>= animalDistance)
			{
				arrow.gameObject.SetActive(true);
			}
			else
			{
				arrow.gameObject.SetActive(false);
			}
		}
	}
}
