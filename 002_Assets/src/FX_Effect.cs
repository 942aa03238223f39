/*
 * A reusable effect that starts inactive. Show places and activates it, restarts every particle
 * system, and starts two coroutines: one plays its sound after soundDelay and one hides it after
 * lifeTime seconds. Hidden reports whether the effect is inactive and free to be handed out again.
 */
using System.Collections;
using UnityEngine;

public class FX_Effect : MonoBehaviour
{
	public float lifeTime = 2;
	public eSoundFX sound;
	public float soundDelay;

	public ParticleSystem[] particle;

	Vector3 speed;

	public bool useSpeed;

	public void Awake()
	{
		gameObject.SetActive(false);
	}

	public bool Hidden()
	{
		return !gameObject.activeSelf;
	}

	public void Update()
	{
		if (useSpeed)
		{
			transform.position += speed * Time.deltaTime;
			speed = Vector3.Lerp(speed, Vector3.zero, Time.deltaTime * 2);
		}

		if (follow != null)
		{
			transform.position = follow.position + offset;
		}
	}

	public void Show(Vector3 pos, Vector3 sp)
	{
		// Drift is used only for speeds above 1 unit per second. Update then eases the speed
		// toward zero each frame.
		useSpeed = sp.sqrMagnitude > 1;
		speed = sp;
		follow = null;

		transform.position = pos;
		gameObject.SetActive(true);

		StartCoroutine(PlaySound());
		
		foreach (ParticleSystem p in particle)
		{
			p.time = 0;
			p.Play();
		}
		
		StartCoroutine(HideAfterLifeTime());
	}
	
	IEnumerator HideAfterLifeTime()
	{
		yield return new WaitForSeconds(lifeTime);
		Hide();
	}

	public IEnumerator PlaySound()
	{
		if (soundDelay > 0)
		{
			yield return new WaitForSeconds(soundDelay);
		}

		SoundManager.Play(sound, gameObject);
	}

	public void Hide()
	{
		follow = null;

		if (gameObject == null)
			return;
		
		gameObject.SetActive(false);
	}


	Transform follow;
	Vector3 offset;

	public void Follow(Transform t)
	{
		follow = t;
		// The offset keeps the effect's current distance from t, so Update moves the effect along
		// with t until Show or Hide clears follow.
		offset = transform.position - follow.position;
	}
}
