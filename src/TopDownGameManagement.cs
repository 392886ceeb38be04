using UnityEngine;

public class TopDownGameManagement : MonoBehaviour {

	public Texture2D cursorTexture;
	void Awake()
	{
		// The hotspot uses the width for both axes, so a 32-wide texture gives (16, 16).
		Cursor.SetCursor(cursorTexture, Vector2.one * cursorTexture.width * 0.5f, CursorMode.Auto); // Set the cursor's texture, a hotspot at its center, and how the cursor should be displayed
	}
}
