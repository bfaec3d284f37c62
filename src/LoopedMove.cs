/*
 * Scrolls an object left by speed world units on each physics step, but only in the MAIN and
 * GAMEOVER states. When its right edge passes the screen's left edge, it is either destroyed
 * (despawn) or moved one width to the right of its partner other, so two such pieces tile without
 * end.
 */
using System;
using UnityEngine;

public class LoopedMove : MonoBehaviour
{
	public bool despawn;

	public float speed = 10f;

	public GameObject other;

	private SpriteRenderer sprend;

	private float width;

	private void Start()
	{
		this.despawn = false;
		this.speed = Constants.BackgroundScrollSpeed;
		this.sprend = base.GetComponent<SpriteRenderer>();
		this.width = 0f;
		this.CalculateObjectWidth();
	}

	private void Update()
	{
		if (GameManager.S.cur_state != GameManager.STATE.MAIN && GameManager.S.cur_state != GameManager.STATE.GAMEOVER)
		{
			this.speed = 0f;
		}
		else
		{
			this.speed = Constants.BackgroundScrollSpeed;
		}
	}

	private void FixedUpdate()
	{
		// World x of the bottom-left screen pixel. Half the width is added because position is the
		// object's centre.
		float screenLeft = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)).x;
		if (base.transform.position.x + this.width / 2f < screenLeft)
		{
			if (this.despawn)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			// Placing it relative to other, not by a fixed distance, keeps gaps from building up.
			// The move below still applies on this same step.
			base.transform.position = new Vector3(this.other.transform.position.x + this.width, base.transform.position.y, base.transform.position.z);
		}
		base.transform.position = new Vector3(base.transform.position.x - this.speed, base.transform.position.y, base.transform.position.z);
	}

	private void CalculateObjectWidth()
	{
		if (base.transform.childCount == 0 && this.sprend)
		{
			this.width = this.sprend.bounds.size.x;
		}
		else if (base.transform.childCount > 0)
		{
			// With children, the width is the sum of each child's first sprite width. That matches
			// the real span only if they sit side by side without overlap.
			for (int i = 0; i < base.transform.childCount; i++)
			{
				GameObject child = base.transform.GetChild(i).gameObject;
				SpriteRenderer childRenderer = child.GetComponentInChildren<SpriteRenderer>();
				this.width += childRenderer.bounds.size.x;
			}
		}
		else
		{
			Debug.Log("Looped move: not covered");
		}
	}
}
