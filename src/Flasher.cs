/*
 * Swaps a sprite's material to matFlash and back, once or repeatedly. Start finds the
 * SpriteRenderer on this object or a child and saves its material as matDefault, so it has to run
 * before any flash. FlashOneShot runs a coroutine that holds matFlash for a given or default time.
 * StartIndefiniteFlash alternates the materials until StopIndefiniteFlash clears isFlashing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flasher : MonoBehaviour, IFlashable
{
	public Material matFlash;

	public float flashOneShotDuration;

	public float flashActiveDuration;

	public float flashInactiveDuration;

	public bool _________________;

	public bool isFlashing;

	private SpriteRenderer sprend;

	private float flashOneShotArgument;

	public Material matDefault;

	public virtual void Start()
	{
		// -1 means no one-shot duration was passed, and FlashCoroutine then uses
		// flashOneShotDuration.
		this.flashOneShotArgument = -1f;
		this.sprend = base.gameObject.GetComponent<SpriteRenderer>();
		if (!this.sprend)
		{
			this.sprend = base.GetComponentInChildren<SpriteRenderer>();
		}
		this.matDefault = this.sprend.material;
	}

	public virtual Material GetFlashMaterial()
	{
		return this.matFlash;
	}

	public virtual void FlashOneShot(float duration)
	{
		this.flashOneShotArgument = duration;
		base.StartCoroutine("FlashCoroutine");
	}

	public virtual void FlashOneShot()
	{
		base.StartCoroutine("FlashCoroutine");
	}

	public virtual void StartIndefiniteFlash()
	{
		this.isFlashing = true;
		base.StartCoroutine("IndefiniteFlashCoroutine");
	}

	public virtual void StopIndefiniteFlash()
	{
		this.isFlashing = false;
		// Restores the material at once. The loop coroutine only sees the cleared flag after its
		// current wait.
		this.sprend.material = this.matDefault;
	}

	public virtual bool IsFlashing()
	{
		return this.isFlashing;
	}

	public virtual void SetFlashActiveDuration(float dur)
	{
		// A zero or negative duration is ignored, and the previous value is kept.
		if (dur > 0f)
		{
			this.flashActiveDuration = dur;
		}
	}

	public virtual void SetFlashInactiveDuration(float dur)
	{
		if (dur > 0f)
		{
			this.flashInactiveDuration = dur;
		}
	}

	private IEnumerator IndefiniteFlashCoroutine()
	{
		for (;;)
		{
			if (!this.isFlashing)
			{
				break;
			}
			this.sprend.material = this.matFlash;
			yield return new WaitForSeconds(this.flashActiveDuration);
			this.sprend.material = this.matDefault;
			yield return new WaitForSeconds(this.flashInactiveDuration);
		}
		yield break;
	}

	private IEnumerator FlashCoroutine()
	{
		this.sprend.material = this.matFlash;
		// The passed duration is used once and reset to -1, so the next call without an argument
		// falls back to flashOneShotDuration.
		if (this.flashOneShotArgument > 0f)
		{
			yield return new WaitForSeconds(this.flashOneShotArgument);
			this.flashOneShotArgument = -1f;
		}
		else
		{
			yield return new WaitForSeconds(this.flashOneShotDuration);
		}
		this.sprend.material = this.matDefault;
		yield break;
	}
}
