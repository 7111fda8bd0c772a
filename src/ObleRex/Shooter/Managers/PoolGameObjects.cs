/*
 * Keeps a list of objects created from one chosen prefab. An object is reused while it is
 * inactive. GetObject drops destroyed entries and returns the first inactive one, creating a new
 * instance only when none is free. The position overload then places the object and sets its
 * active state. Disabling the pool destroys every object it made.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ObleRex.Shooter.Managers
{
	public class PoolGameObjects : MonoBehaviour
	{
		/// <summary>
		/// 1 - Prefab , not change all,
		/// 2 - Any last model
		/// 3 - >=2 math.random
		/// </summary>
		public GameObject[] goPrefabs;
		public int currentIndex;
		public bool isRandomRange; 
		
		private List<GameObject> m_listGameObjects = new List<GameObject>();

		/// <summary> List GameObject </summary>
		public List<GameObject> GetList { get { return m_listGameObjects; } }

		private List<GameObject> m_listTemp = new List<GameObject>();

		private void Start()
		{
			if (isRandomRange)
			{
				// With an empty array this is Range(0, 0), which gives 0, so index 0 still fits
				// the first-child fallback assigned next.
				currentIndex = Random.Range (0, goPrefabs.Length);
			}

			if (goPrefabs.Length == 0)
			{
				goPrefabs = new GameObject[] { transform.GetChild(0).gameObject };
			}
		}
		private void OnDisable()
		{
			foreach (var go in m_listGameObjects)
			{
				if (go)
				{
					Destroy (go);
				}
			}
			m_listGameObjects.Clear ();
			m_listTemp.Clear ();
		}

		public GameObject CreateNoActiveObject(Transform newParent)
		{
			GameObject go = Object.Instantiate(goPrefabs[currentIndex]);
			go.transform.parent = newParent;
			m_listGameObjects.Add(go);

			return go;
		}

		/// <summary>
		/// Найти первый не используемый элемент из списка
		/// </summary>
		/// <param name="newParent"></param>
		/// <returns></returns>
		public GameObject GetObject(Transform newParent)
		{
			GameObject go = null;

			// Rebuilds the list through the temp list so destroyed objects, which compare equal to
			// null in Unity, are dropped before the activeSelf checks below.
			m_listTemp.Clear();
			foreach (var goList in m_listGameObjects)
			{
				if (goList != null)
				{
					m_listTemp.Add (goList);
				}
			}
			m_listGameObjects.Clear();

			foreach (var goTemp in m_listTemp)
			{
				m_listGameObjects.Add(goTemp );
			}


			foreach (var goList in m_listGameObjects)
			{
				// A reused object keeps its old parent; newParent is applied only to a new
				// instance.
				if (!goList.activeSelf)
				{
					go = goList;
					break;
				}
			}

			// Not Found
			if (go == null)
			{
				// Every pooled object comes from the same prefab index chosen in Start.
				go = Object.Instantiate(goPrefabs[currentIndex]);
				go.transform.parent = newParent;
				m_listGameObjects.Add(go);
			}
		
			return go;

		}

		public GameObject GetObject(Vector3 position, Quaternion rotation, bool state,Transform newParent = null)
		{
			GameObject go = GetObject(newParent);

			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(state);

			return go;
		}

		public int GetActiveObjects()
		{
			int count = 0;
			foreach (var goList in m_listGameObjects)
			{
				if (goList != null)
				{
					if (goList.activeSelf)
					{
						count++;
					}
				}
			}
			return count;
		}
	}
}
