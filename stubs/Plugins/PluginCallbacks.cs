// Stands in for the plug-ins' native side answering through the main loop: queued answers are
// delivered on the next frame by a kept object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks instance;
	List<Action> queue = new List<Action>();

	public static void Later(Action answer)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("Plugin Callbacks");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<PluginCallbacks>();
		}
		instance.queue.Add(answer);
	}

	void Update()
	{
		List<Action> now = queue;
		queue = new List<Action>();
		foreach (Action answer in now) answer();
	}
}
