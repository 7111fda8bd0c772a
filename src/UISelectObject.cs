/*
 * Moves this object onto the clicked element, but only when gameObjectsUI lists it.
 */
using UnityEngine;

public class UISelectObject : MonoBehaviour {
    public GameObject [] gameObjectsUI;
    public void OnClick(GameObject sender){
        foreach(GameObject t in gameObjectsUI){
            if(t == sender)
                transform.position = sender.transform.position;
        }
    }
}
