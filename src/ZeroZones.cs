/*
 * Tests whether a transform's position lies strictly inside the BoxCollider of any listed zone
 * object.
 */
using UnityEngine;

public class ZeroZones : MonoBehaviour {

	public GameObject [] zeroZones; //Не выходить за эти зоны.

	public bool IsZeroZones(Transform targetTransform) {
		//Проверить попадание не врея в нулевые зоны.
		foreach(GameObject go in zeroZones){
			if(PointInOABB(targetTransform.position,go.GetComponent<BoxCollider>()))
				return true;
		}
		return false;
	}
	
	bool PointInOABB(Vector3 point, BoxCollider box) {
	   // Moving the point into the box's local space and subtracting its center lets a plain
	   // half-size check handle rotated and scaled boxes; a point on a face counts as outside.
	   point = box.transform.InverseTransformPoint(point) - box.center;
	    
	    float halfX = (box.size.x * 0.5f);
	    float halfY = (box.size.y * 0.5f);
	    float halfZ = (box.size.z * 0.5f);
	    if (point.x < halfX && point.x > -halfX &&
	       point.y < halfY && point.y > -halfY &&
	       point.z < halfZ && point.z > -halfZ)
	        return true;
	    else
	        return false;
	}
}
