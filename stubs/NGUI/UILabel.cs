// Stand-in for NGUI's UILabel: a text widget (text and color only).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}
