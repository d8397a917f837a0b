/*
 * Averages frames over each interval of updateInterval real seconds and draws the result in black;
 * e.g. 30 frames over 0.5 s shows 60.00. Real time is used, so Time.timeScale has no effect on the
 * count.
 */
using UnityEngine;

public class PrintFPS : MonoBehaviour
{
	private float lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval
	
	private float fps; // The current FPS.
	public float updateInterval = 0.5f; 
	
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}
	
	void OnGUI()
	{
		GUI.color = Color.black;
		GUILayout.Label("                                                                  " + fps.ToString("f2"));
	}
	void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			fps = frames / (timeNow - lastInterval);
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
