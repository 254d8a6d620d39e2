/*
 * Spawns a light prefab every 15 seconds at a random point inside circle areas near the camera.
 * Start groups the CircleArea children of "Darkness" into buckets keyed by x divided by 8.
 * Whenever the camera's x changes, UpdateActiveBuckets lists the existing keys that cover the
 * 64-unit span around it. NewPosition picks a random active bucket, a random circle in it, and a
 * random angle and radius inside that circle. No light spawns while the active list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

internal class DarknessLights : MonoBehaviour
{
	private const float CAMERA_HALF_EXTENT = 32f;
	private const int DIVIDE_SIZE = 8;
	private Dictionary<int, List<CircleArea>> lightSpots = new Dictionary<int, List<CircleArea>>();
	private List<int> activeBucketsIndices = new List<int>();
	/// <summary>
	/// NaN never compares equal, so the first Update always builds the active bucket list.
	/// </summary>
	private float lastCameraX = float.NaN;
	/// <summary>
	/// Starts at 0, so the first light appears once Time.time reaches 15 s and some bucket is
	/// active.
	/// </summary>
	private float lastLightAddedTime;
	private Vector3 NewPosition {
		get{
			List<CircleArea> list = lightSpots[activeBucketsIndices[Random.Range(0, activeBucketsIndices.Count)]];
					
			float theta = Random.value * Mathf.PI * 2f;
			CircleArea circleArea = list[Random.Range(0, list.Count)];
			// The radius is uniform in [0, r], so points fall more densely near the circle's
			// centre than at its edge.
			float radius = Random.value * circleArea.radius;
						
			Vector3 pos = circleArea.transform.position;
			pos.x += Mathf.Cos(theta) * radius;
			pos.y += Mathf.Sin(theta) * radius;
			
			return pos;
		}
	}
	
	private void Start()
	{
		Transform darkness = Identity.GetObject<Transform>("Darkness", false);
		for (int i = 0; i < darkness.childCount; i++)
		{
			Transform child = darkness.GetChild(i);
			// The cast truncates: children at x = 20 and x = 23.9 both go to key 2.
			int key = (int)(child.position.x / DIVIDE_SIZE);
			if (!lightSpots.ContainsKey(key))
			{
				lightSpots[key] = new List<CircleArea>();
			}
			lightSpots[key].Add(child.GetComponent<CircleArea>());
		}
	}

	private void Update()
	{
		if (MonoBehaviourInstance<CameraController>.Instance.transform.position.x != lastCameraX)
		{
			UpdateActiveBuckets();
			lastCameraX = MonoBehaviourInstance<CameraController>.Instance.transform.position.x;
		}

		if (Time.time - lastLightAddedTime >= 15f && activeBucketsIndices.Count > 0)
		{
			GameObject newLight = ResourcesManager.CreateFromPrefab("CrawlSpace/Light" + Random.Range(1, 2));
			newLight.transform.position = NewPosition;
			float randomScale = (Random.Range(.5f, .8f));
			newLight.transform.localScale = new Vector3(randomScale, randomScale, 1);
			lastLightAddedTime = Time.time;
		}
	}

	private void UpdateActiveBuckets()
	{
		int start = (int)Mathf.Floor(MonoBehaviourInstance<CameraController>.Instance.transform.position.x - CAMERA_HALF_EXTENT);
		int end = (int)Mathf.Ceil(MonoBehaviourInstance<CameraController>.Instance.transform.position.x + CAMERA_HALF_EXTENT);
		activeBucketsIndices.Clear();
		// For a camera at x = 40, start is 8, end is 72, intervalHop is 8 and offset is 1, so keys
		// 1 through 8 are checked.
		int intervalHop = (end - start) / DIVIDE_SIZE;
		int offset = start / DIVIDE_SIZE;
		for (int intervalIndex = 0; intervalIndex < intervalHop; intervalIndex++)
		{
			if(lightSpots.ContainsKey(intervalIndex + offset))
				activeBucketsIndices.Add(intervalIndex + offset);
		}
	}
}
