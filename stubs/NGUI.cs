//stand-in for NGUI: the label and the one helper the game calls
using UnityEngine;

public class UILabel : MonoBehaviour { public string text; }

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) { go.active = state; }
}
