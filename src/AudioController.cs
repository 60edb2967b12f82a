/*
 * Plays one-shot clips for ping, refuel and braking on a shared source. The thruster sound runs on
 * its own source, and StartThrust does nothing while it is playing, so calling it every frame does
 * not restart it.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
	[SerializeField] AudioClip pingClip;
	[SerializeField] AudioClip refuelClip;
	[SerializeField] AudioClip breakingClip;

	[SerializeField] AudioSource source;
	[SerializeField] AudioSource thrusterSource;

	public void PlayPing()
	{
		source.PlayOneShot(pingClip);
	}

	public void PlayRefuel()
	{
		source.PlayOneShot(refuelClip);
	}

	public void PlayBreaking()
	{
		source.PlayOneShot(breakingClip);
	}

	public void StartThrust()
	{
		if (thrusterSource.isPlaying)
		{
			return;
		}

		thrusterSource.Play();
	}

	public void StopThrust()
	{
		thrusterSource.Stop();
	}
}
