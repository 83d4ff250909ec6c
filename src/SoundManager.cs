/*
 * Keeps one clip per game sound and plays each once through the AudioSource cached in Awake, so
 * any Play call before Awake would hit a null source. Pause and Resume act on the source itself.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds once each on the AudioSource of its object.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip button;
	public AudioClip nya;
	public AudioClip countThree;
	public AudioClip countTwo;
	public AudioClip countOne;
	public AudioClip countGo;
	public AudioClip hitHard;
	public AudioClip destroy;
	private AudioSource source;

	void Awake () {
		// The object must carry an AudioSource; Scenes adds one together with this manager.
		source = GetComponent<AudioSource>();
	}

	public void PlayButton () { source.PlayOneShot(button); }
	public void PlayNya () { source.PlayOneShot(nya); }
	public void PlayCountThree () { source.PlayOneShot(countThree); }
	public void PlayCountTwo () { source.PlayOneShot(countTwo); }
	public void PlayCountOne () { source.PlayOneShot(countOne); }
	public void PlayCountGo () { source.PlayOneShot(countGo); }
	public void PlayHitHard () { source.PlayOneShot(hitHard); }
	public void PlayDestroy () { source.PlayOneShot(destroy); }

	public void Pause () { source.Pause(); }
	public void Resume () { source.Play(); }
}
