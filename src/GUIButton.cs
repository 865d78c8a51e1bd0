/*
 * Turns a click into a reflective call of the parameterless method named functionName on the type
 * named className: statically when instance is unset, otherwise on instance's component of that
 * class name.
 */
using UnityEngine;
using System.Reflection;
using System;

public class GUIButton : MonoBehaviour
{
	public GameObject instance;
	public string className;
	public string functionName;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnClick ()
	{
		if (this.instance == null)
		{
			MethodInfo methodInfo = Type.GetType(this.className).GetMethod(this.functionName);
			// A null target only works when the looked-up method is static.
			methodInfo.Invoke(null, null);
			return;
		}
		MonoBehaviour instanceMonoBehaviour = this.instance.GetComponent(this.className) as MonoBehaviour;
		MethodInfo instanceMethodInfo = Type.GetType(this.className).GetMethod(this.functionName);
		instanceMethodInfo.Invoke(instanceMonoBehaviour, null);		
	}
}
