using UnityEngine;

/// <summary>
/// Бесмертный объект для показа фона всегда.
/// </summary>

public class PreLoadData : MonoBehaviour {
    private static GameObject instance = null;
    /// <summary>
    /// Префаб.
    /// </summary>
    public GameObject goPrefab;

    public int lvlActive = 1;
    /// <summary>
    /// The background prefab is created only once per run and parented here. The static guard stops
    /// scene reloads from duplicating it. This component itself is not singleton-guarded.
    /// </summary>
    void Awake(){
        if (instance == null){
            instance = Instantiate(goPrefab, goPrefab.transform.position, goPrefab.transform.rotation);
            instance.transform.parent = transform;
        }
        DontDestroyOnLoad(this);
    }
}
