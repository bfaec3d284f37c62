/*
 * Colour helpers. Two of them tint a GameObject's sprites or UI Images white with a given alpha,
 * and TransformHSV shifts a colour's hue, saturation and value.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Utilities
{
	public static void set_object_alpha(GameObject go, float alpha)
	{
		SpriteRenderer component = go.GetComponent<SpriteRenderer>();
		if (component != null)
		{
			// The tint becomes white, so any earlier colour is lost. GetComponentsInChildren also
			// returns the root's own component, so the root is set twice.
			component.color = new Color(1f, 1f, 1f, alpha);
		}
		foreach (SpriteRenderer spriteRenderer in go.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.color = new Color(1f, 1f, 1f, alpha);
		}
	}

	public static void set_image_alpha(GameObject go, float alpha)
	{
		Image component = go.GetComponent<Image>();
		if (component != null)
		{
			component.color = new Color(1f, 1f, 1f, alpha);
		}
		foreach (Image image in go.GetComponentsInChildren<Image>())
		{
			image.color = new Color(1f, 1f, 1f, alpha);
		}
	}

	public static Color TransformHSV(Color c, float H, float S, float V)
	{
		// Rotates hue by H degrees around a luma axis weighted 0.299, 0.587 and 0.114, scales
		// chroma by S and everything by V. With S = 0 the result is grey luma times V. With H = 0,
		// S = 1 and V = 1, c comes back almost unchanged, since blue picks up -0.001 of red and
		// green. Alpha is always 1.
		float vsCos = V * S * Mathf.Cos(H * Mathf.PI / 180f);
		float vsSin = V * S * Mathf.Sin(H * Mathf.PI / 180f);
		return new Color
		{
			r = (0.299f * V + 0.701f * vsCos + 0.168f * vsSin) * c.r + (0.587f * V - 0.587f * vsCos + 0.33f * vsSin) * c.g + (0.114f * V - 0.114f * vsCos - 0.497f * vsSin) * c.b,
			g = (0.299f * V - 0.299f * vsCos - 0.328f * vsSin) * c.r + (0.587f * V + 0.413f * vsCos + 0.035f * vsSin) * c.g + (0.114f * V - 0.114f * vsCos + 0.292f * vsSin) * c.b,
			b = (0.299f * V - 0.3f * vsCos + 1.25f * vsSin) * c.r + (0.587f * V - 0.588f * vsCos - 1.05f * vsSin) * c.g + (0.114f * V + 0.886f * vsCos - 0.203f * vsSin) * c.b,
			a = 1f
		};
	}
}
