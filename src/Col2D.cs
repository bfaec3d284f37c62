/*
 * Static helpers that test small rectangles for 2D physics overlaps. The point overloads check a
 * square reaching 0.1 from (x, y) on each side. The GameObject overloads treat (x, y) as the
 * top-left corner of the object's sprite bounds and shrink that box by 0.1 on every side, so
 * colliders that only touch its edges don't count. Overloads that take a layer name query only
 * that layer, while the others test all layers. is_place_free reports whether nothing overlaps,
 * get_collider_place returns the overlapping collider, and get_object_place returns that
 * collider's GameObject.
 */
using UnityEngine;

public static class Col2D
{
	public static bool is_place_free(float x, float y, GameObject go, string layerName)
	{
		Vector2 topLeft = new Vector2(x + 0.1f, y - 0.1f);
		SpriteRenderer component = go.GetComponent<SpriteRenderer>();
		// Width and height come from the sprite's world bounds, and the box extends downward from
		// y. A 1×1 sprite at (0, 0) gives the area (0.1, -0.1) to (0.9, -0.9).
		Vector2 bottomRight = new Vector2(x + component.bounds.size.x - 0.1f, y - component.bounds.size.y + 0.1f);
		// Shifting 1 left by the layer index builds a mask that selects only the named layer.
		Collider2D collider2D = Physics2D.OverlapArea(topLeft, bottomRight, 1 << LayerMask.NameToLayer(layerName));
		if (collider2D == null)
		{
			return true;
		}
		return false;
	}

	public static bool is_place_free(float x, float y, GameObject go)
	{
		Vector2 topLeft = new Vector2(x + 0.1f, y - 0.1f);
		SpriteRenderer component = go.GetComponent<SpriteRenderer>();
		Vector2 bottomRight = new Vector2(x + component.bounds.size.x - 0.1f, y - component.bounds.size.y + 0.1f);
		Collider2D collider2D = Physics2D.OverlapArea(topLeft, bottomRight);
		if (collider2D == null)
		{
			return true;
		}
		Debug.Log("col ):");
		return false;
	}

	public static bool is_place_free(float x, float y)
	{
		Vector2 bottomLeft = new Vector2(x - 0.1f, y - 0.1f);
		Vector2 topRight = new Vector2(x + 0.1f, y + 0.1f);
		// No layer mask, so a collider on any layer, the caller's own included, makes the place
		// count as occupied.
		Collider2D collider2D = Physics2D.OverlapArea(bottomLeft, topRight);
		if (collider2D == null)
		{
			return true;
		}
		Debug.Log("col ):");
		return false;
	}

	public static bool is_place_free(float x, float y, string layerName)
	{
		Vector2 bottomLeft = new Vector2(x - 0.1f, y - 0.1f);
		Vector2 topRight = new Vector2(x + 0.1f, y + 0.1f);
		Collider2D collider2D = Physics2D.OverlapArea(bottomLeft, topRight, 1 << LayerMask.NameToLayer(layerName));
		if (collider2D == null)
		{
			return true;
		}
		return false;
	}

	public static Collider2D get_collider_place(float x, float y, string layerName)
	{
		Vector2 bottomLeft = new Vector2(x - 0.1f, y - 0.1f);
		Vector2 topRight = new Vector2(x + 0.1f, y + 0.1f);
		// Returns null when nothing on that layer overlaps the square.
		return Physics2D.OverlapArea(bottomLeft, topRight, 1 << LayerMask.NameToLayer(layerName));
	}

	public static Collider2D get_collider_place(float x, float y, GameObject go, string layerName)
	{
		Vector2 topLeft = new Vector2(x + 0.1f, y - 0.1f);
		SpriteRenderer component = go.GetComponent<SpriteRenderer>();
		Vector2 bottomRight = new Vector2(x + component.bounds.size.x - 0.1f, y - component.bounds.size.y + 0.1f);
		return Physics2D.OverlapArea(topLeft, bottomRight, 1 << LayerMask.NameToLayer(layerName));
	}

	public static GameObject get_object_place(float x, float y, string layerName)
	{
		Vector2 bottomLeft = new Vector2(x - 0.1f, y - 0.1f);
		Vector2 topRight = new Vector2(x + 0.1f, y + 0.1f);
		Collider2D collider2D = Physics2D.OverlapArea(bottomLeft, topRight, 1 << LayerMask.NameToLayer(layerName));
		return collider2D.gameObject;
	}

	public static GameObject get_object_place(float x, float y, GameObject go, string layerName)
	{
		Vector2 topLeft = new Vector2(x + 0.1f, y - 0.1f);
		SpriteRenderer component = go.GetComponent<SpriteRenderer>();
		Vector2 bottomRight = new Vector2(x + component.bounds.size.x - 0.1f, y - component.bounds.size.y + 0.1f);
		Collider2D collider2D = Physics2D.OverlapArea(topLeft, bottomRight, 1 << LayerMask.NameToLayer(layerName));
		return collider2D.gameObject;
	}
}
