// Stand-in for NGUI's UISprite: a sprite widget (color, width, fill amount).
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public float fillAmount = 1f;
}
