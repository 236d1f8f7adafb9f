using UnityEngine;

/// <summary>
/// Singleton that plays one looping track and crossfades the previous one out on its own
/// AudioSource.
/// </summary>
public class MusicManager : MonoBehaviour 
{
	public enum MusicState
	{
		INTRO,
		LEVEL1,
		LEVEL2,
		LEVEL3,
		LEVEL4,
		END,
		GAMEOVER,

		NONE = -1,
	};

	public AudioClip Intro;
	public AudioClip Level1;
	public AudioClip Level2;
	public AudioClip Level3;
	public AudioClip Level4;
	public AudioClip End;
	public AudioClip GameOver;

	// The singleton
	public static MusicManager Instance;

	public float MusicVolume = 0.5f;
	public float FadeDuration = 1f;

	AudioSource playing;

	float elapsedTime;
	bool sync = false;

	AudioSource fading;
	float fadeRate;

	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			throw new System.ApplicationException( "Class should be singleton" );
		}	
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( playing )
		{
			if( sync )
			{
				elapsedTime += Time.deltaTime;
				// Maximum amount of time we are willing to shift the music to sync it up
				float maxTime = 0.1f;

				// Original frequency of the clip
				float samplesPerSecond = playing.clip.frequency;

				// How many samples have been played since the start of the clip
				float actualSampleCount = playing.timeSamples;
				// Where playback should be if the clip had run at normal speed since the track was
				// started.
				float expectedSampleCount = elapsedTime * samplesPerSecond;

				// How many samples are we off by
				float sampleDiff = expectedSampleCount - actualSampleCount;
			
				float pitch = 1f;

				// Are we more than that nominal error off?
				if( Mathf.Abs( sampleDiff ) > samplesPerSecond * maxTime )
				{
					// Apply variable pitch within that range to sync
					pitch = Mathf.Clamp(sampleDiff / maxTime / samplesPerSecond + 1, 0.99f, 1.01f );
				}

				// Audio is calculated in 'Update', so don't need to worry about fixedTimeScale
				playing.pitch = pitch * Time.timeScale;
			}
			else
			{
				playing.pitch = Time.timeScale;
			}
		}
	}

	void FixedUpdate()
	{
		if( fading )
		{
			float volume = fading.volume;

			// Fade time scales with the starting volume: 0.5 volume at a rate of 0.5 per second is
			// gone after FadeDuration.
			volume -= fadeRate * Time.fixedDeltaTime;
			volume = Mathf.Clamp01( volume );

			fading.volume = volume;

			if( volume <= 0f )
			{
				// The fading AudioSource is removed only once it is silent, so at most two sources
				// exist at once.
				Destroy( fading );
				fading = null;
			}
		}
	}

	public void Reset()
	{
		if( playing )
		{
			playing.volume = 0f;
			playing.Stop();
			Destroy( playing );
			playing = null;
		}

		if( fading )
		{
			fading.volume = 0f;
			fading.Stop();
			Destroy( fading );
			fading = null;
		}
	}

	public void PlayMusic( MusicState state )
	{
		if( playing ) 
		{		
			// A fade still running is cut off immediately so only the latest track fades out.
			if( fading )
			{
				fading.volume = 0f;
				fading.Stop();
				Destroy( fading );
				fading = null;
			}

			fading = playing;
			fadeRate = fading.volume / FadeDuration;
			playing = null;
		}

		// NONE only fades out the current track and starts nothing.
		if( state != MusicState.NONE ) 
		{
			{
				playing = gameObject.AddComponent< AudioSource >();
				playing.loop = true;
				// Sync is always turned off for a new track, so the pitch just follows timeScale.
				sync = false;
				elapsedTime = 0f;

				switch( state )
				{
				case MusicState.INTRO: 
					playing.loop = false;
					playing.clip = Intro;
				break;
				case MusicState.LEVEL1: 
					playing.clip = Level1;
					break;
				case MusicState.LEVEL2:
					playing.clip = Level2;
					break;
				case MusicState.LEVEL3:
					playing.clip = Level3;
					break;
				case MusicState.LEVEL4:
					playing.clip = Level4;
					break;
				case MusicState.END: 
					playing.loop = false;
					playing.clip = End;
					break;
				case MusicState.GAMEOVER: 
					playing.loop = false;
					playing.clip = GameOver;
					break;
				}

				playing.volume = MusicVolume;
				playing.Play();
			}
		}
	}
}
