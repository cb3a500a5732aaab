// Stand-in for NGUI's UISprite (a Unity UI plug-in): only the fill that MapControll's bars set.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public float fillAmount;
}
