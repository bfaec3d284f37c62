/*
 * Destroys its GameObject once lifeTime seconds of scaled game time have passed since it began
 * updating.
 */
using System;
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
	public float lifeTime = 0.5f;

	private float timer;

	private void Update()
	{
		this.timer += Time.deltaTime;
		if (this.timer >= this.lifeTime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
