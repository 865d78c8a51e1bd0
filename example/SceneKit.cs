using UnityEngine;

// Helpers for the scene builders: named objects, components, NGUI widgets, buttons and prefabs.
public static class SceneKit
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	// A UIButton with a GUIButton calling functionName on instance's className component (no instance: a static method).
	public static GameObject Button(string name, GameObject parent, GameObject instance, string className, string functionName)
	{
		GameObject go = Obj(name, parent);
		Add<UIButton>(go);
		GUIButton button = Add<GUIButton>(go);
		button.instance = instance;
		button.className = className;
		button.functionName = functionName;
		return go;
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(Obj(name, parent));
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, GameObject parent) { return Add<UISprite>(Obj(name, parent)); }

	public static UISlider Slider(string name, GameObject parent, GameObject receiver = null, string functionName = null)
	{
		UISlider slider = Add<UISlider>(Obj(name, parent));
		slider.eventReceiver = receiver;
		if (functionName != null) slider.functionName = functionName;
		return slider;
	}

	// A new asset object: Instantiate clones it into the scene.
	public static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go;
	}
}
