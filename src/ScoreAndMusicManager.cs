using UnityEngine;

public class ScoreAndMusicManager : MonoBehaviour {

	public static ScoreAndMusicManager Instance;
	public AudioClip[] stageMusic;
	public AudioClip countDownSound;

	void Awake () {
		Instance=this;
	}

	//plays the music of the stage, 1 to 3
	public void StartLevelSounds(int stage)
	{
		// Stage 1 plays stageMusic[0]; a stage outside 1 to the array's length throws.
		audio.clip=stageMusic[stage-1];
		audio.Play();
	}

	public void CountDown()
	{
		audio.PlayOneShot(countDownSound);
	}

	public bool isSoundsOn()
	{
		// Any volume above zero counts as sound on.
		return AudioListener.volume>0;
	}

	//turns all sound on or off
	public void SetVolume(bool on)
	{
		AudioListener.volume = on ? 1 : 0;
	}
}
