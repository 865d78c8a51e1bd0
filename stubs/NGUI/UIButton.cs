// Stand-in for NGUI's UIButton: only its enabled state (the host sends no click to a disabled button).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
