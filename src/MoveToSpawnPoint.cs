/*
 * On Start, if a PathWayPoints is assigned, this recomputes its points and moves this object onto
 * one of them.
 */
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using UnityEngine;
using Random = UnityEngine.Random;

public class MoveToSpawnPoint : MonoBehaviour {

    public PathWayPoints useSpawnPointsWithLevels = null;
    public bool isRandomMoving = false;
	// Use this for initialization
	void Start ()
	{
	    if (useSpawnPointsWithLevels)
	    {
	        LoadAtLevel();
	    }
    }

	void LoadAtLevel()
	{
        useSpawnPointsWithLevels.CalculatePoint();
	    // A random index covers the whole points array; otherwise
	    // ManagerLocation.currentIndexLocation must be a valid index into it.
	    transform.position = useSpawnPointsWithLevels.points[isRandomMoving ? Random.Range(0, useSpawnPointsWithLevels.points.Length) : ManagerLocation.currentIndexLocation].position;
	}
}
