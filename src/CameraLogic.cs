/*
 * Keeps the main camera centred between the two trains and sizes its orthographic view so the
 * whole train stays visible. Awake stores the instance in the static S. Start works out the
 * train's half length and fixes the camera's x and depth. Each Update either runs a timed random
 * shake, or zooms out when the train's ends near the view edges and in when they sit well inside,
 * then re-centres. Calling Shake() restarts the countdown.
 */
using System;
using UnityEngine;

public class CameraLogic : MonoBehaviour
{
	public GameObject trainTop;

	public GameObject trainBottom;

	private float depth;

	public static CameraLogic S;

	private float trainLength;

	private float camStartX;

	public float shake;

	private float baseShake;

	public float zoomSpeed = 0.1f;

	public float growBounds = 0.1f;

	public float shrinkBounds = 0.05f;

	public float startingZoom = 5f;

	private float minZoom = 5f;

	private float maxZoom = 6f;

	public float shakeTime = 0.7f;

	public float shakeAmount = 0.7f;

	private void Awake()
	{
		CameraLogic.S = this;
	}

	private void Start()
	{
		// Half the train's width in world units: 2.666 per car times the starting car count,
		// halved, so 3 cars give 3.999. This reads the trainBottom set in the inspector, before
		// the Find calls below replace it.
		this.trainLength = 2.666f * this.trainBottom.GetComponent<TrainData>().trainCarNumStart / 2f;
		this.depth = base.transform.position.z;
		Camera.main.orthographicSize = this.startingZoom;
		this.trainTop = GameObject.Find("Train_top");
		this.trainBottom = GameObject.Find("Train_bottom");
		this.camStartX = this.trainTop.transform.position.x;
		this.baseShake = this.shakeAmount;
	}

	private void Update()
	{
		// Only MENU resets zoom; every other state runs shake, zoom and follow.
		if (GameManager.S.cur_state != GameManager.STATE.MENU)
		{
			if (this.shake > 0f)
			{
				// The random offset replaces the whole local position, and its radius shrinks by
				// deltaTime each frame. Follow and zoom are skipped until shake counts down past
				// zero.
				Vector3 offset = UnityEngine.Random.insideUnitCircle * this.shakeAmount;
				offset.z = -10f;
				base.transform.localPosition = offset;
				this.shakeAmount -= Time.deltaTime;
				this.shake -= Time.deltaTime;
			}
			else
			{
				if (this.IsGrowable())
				{
					Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, this.maxZoom, this.zoomSpeed);
				}
				if (this.IsReducable())
				{
					Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, this.minZoom, this.zoomSpeed);
				}
				base.transform.position = new Vector3(this.camStartX, (this.trainTop.transform.position.y + this.trainBottom.transform.position.y) / 2f, this.depth);
			}
		}
		else
		{
			Camera.main.orthographicSize = this.startingZoom;
		}
	}

	private bool IsGrowable()
	{
		Vector3 rightEnd = this.trainTop.transform.position;
		rightEnd.x += this.trainLength;
		Vector3 leftEnd = this.trainTop.transform.position;
		leftEnd.x -= this.trainLength;
		Vector3 rightView = Camera.main.WorldToViewportPoint(rightEnd);
		Vector3 leftView = Camera.main.WorldToViewportPoint(leftEnd);
		// Zoom out when either end lies more than growBounds from the viewport centre: with 0.1,
		// the right end past 0.6 or the left end below 0.4.
		return rightView.x >= 0.5f + this.growBounds || leftView.x <= 0.5f - this.growBounds;
	}

	private bool IsReducable()
	{
		Vector3 centreView = Camera.main.WorldToViewportPoint(this.trainTop.transform.position);
		// The train's half length in viewport units, as the ends are compared in IsGrowable.
		float halfLength = Camera.main.WorldToViewportPoint(this.trainTop.transform.position + Vector3.right * this.trainLength).x - centreView.x;
		return centreView.x + halfLength < 0.5f + this.shrinkBounds && centreView.x - halfLength > 0.5f - this.shrinkBounds && Camera.main.orthographicSize > this.minZoom;
	}

	public void Shake()
	{
		// Resets shakeAmount because Update decays it during every shake.
		this.shake = this.shakeTime;
		this.shakeAmount = this.baseShake;
	}
}
