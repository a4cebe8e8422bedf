using UnityEngine;

public class GameSoundScript : MonoBehaviour
{
	/// <summary>
	/// Plays the AudioSource on this sound's own GameObject.
	/// </summary>
	public void PlaySound()
	{
		GetComponent<AudioSource>().Play();
	}
}
