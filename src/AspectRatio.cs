using UnityEngine;

public class AspectRatio : MonoBehaviour
{
	/// <summary>
	/// Runs once, so later window resizes are not reapplied.
	/// </summary>
	void Start ()
	{
		// Set the target aspect ratio (3:4).
		float targetaspect = 0.75f;

		// Determine the game window's current aspect ratio.
		float windowaspect = (float)Screen.width / (float)Screen.height;

		// Current viewport height should be scaled by this amount.
		float scaleheight = windowaspect / targetaspect;

		// Obtain camera component so we can modify its viewport.
		Camera camera = GetComponent<Camera>();

		// If scaled height is less than current height, add letterbox.
		if (scaleheight < 1.0f)
		{
			Rect rect = camera.rect;

			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			// Centres vertically: a 0.5 window gives height 0.667 and y 0.167.
			rect.y = (1.0f - scaleheight) / 2.0f;

			camera.rect = rect;
		}
		else // Add pillarbox.
		{
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;

			rect.width = scalewidth;
			rect.height = 1.0f;
			// Centres horizontally: a 16:9 window gives width 0.422 and x 0.289.
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0.0f;

			camera.rect = rect;
		}
	}
}
