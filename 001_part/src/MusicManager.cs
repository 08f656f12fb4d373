/*
 * Moves a single AudioSource through the game's music states: each Play method sets the loop flag,
 * then runs the coroutine that TSGame.PlayMusic returns for a track name and path. Run and drive
 * tracks are drawn at random from parallel name and path lists, switching to the Casey lists when
 * ChallengeManager reports Casey as the challenging character. The drawn index is stored so the
 * same track can be replayed. Most methods do nothing while musicSource is unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MusicManager : MonoBehaviour
{
	public AudioSource musicSource;

	/// <summary>
	/// Each name list pairs by index with the path list after it, so entry i here goes with entry i
	/// of run_music_paths; all four pairs must match in length and order.
	/// </summary>
	public List<string> run_music_names;

	public List<string> run_music_paths;

	public List<string> casey_run_music_names;

	public List<string> casey_run_music_paths;

	public List<string> drive_music_names;

	public List<string> drive_music_paths;

	public List<string> casey_drive_music_names;

	public List<string> casey_drive_music_paths;

	public string tt_music_name;

	public string tt_music_path;

	public string drive_tt_music_name;

	public string drive_tt_music_path;

	public string tt_trans_music_name;

	public string tt_trans_music_path;

	public string boss_music_name;

	public string boss_music_path;

	public string boss_trans_music_name;

	public string boss_trans_music_path;

	public string drive_boss_music_name;

	public string drive_boss_music_path;

	public string drive_boss_trans_music_name;

	public string drive_boss_trans_music_path;

	public string dead_music_name;

	public string dead_music_path;

	public string wheel_music_name;

	public string wheel_music_path;

	public string victory_music_name;

	public string victory_music_path;

	public string level_trans_music_name;

	public string level_trans_music_path;

	/// <summary>
	/// Index of the run track last played, reused by PlayRun(true); it stays 0 until a run track is
	/// chosen.
	/// </summary>
	private int last_run_song_index;

	private int last_drive_song_index;

	private bool check_dead_finish;

	/// <summary>
	/// Creates the eight track lists empty so they are not null before any data is put in them.
	/// </summary>
	public MusicManager()
	{
		run_music_names = new List<string>();
		run_music_paths = new List<string>();
		casey_run_music_names = new List<string>();
		casey_run_music_paths = new List<string>();
		drive_music_names = new List<string>();
		drive_music_paths = new List<string>();
		casey_drive_music_names = new List<string>();
		casey_drive_music_paths = new List<string>();
	}

	public virtual void Init()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			PlayRun();
		}
	}

	public virtual void PlayRun()
	{
		PlayRun(playLastSong: false);
	}

	/// <summary>
	/// The list is picked again on every call, so a character change between calls swaps track
	/// sets, and playLastSong then reuses the stored index in whichever list is current.
	/// </summary>
	public virtual void PlayRun(bool playLastSong)
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			List<string> list = ((ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) ? casey_run_music_names : run_music_names);
			List<string> list2 = ((ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) ? casey_run_music_paths : run_music_paths);
			// Random.Range with int bounds excludes the maximum, so three tracks give index 0, 1
			// or 2; the chosen list needs at least one entry, as list[index] is read without a
			// check.
			int index = ((!playLastSong) ? UnityEngine.Random.Range(0, list.Count) : last_run_song_index);
			string musicName = list[index];
			string musicPath = list2[index];
			// The coroutine runs on this component, so it ends if this component's GameObject is
			// deactivated.
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, musicName, musicPath));
			last_run_song_index = index;
		}
	}

	public virtual void PlayDrive()
	{
		PlayDrive(playLastSong: false);
	}

	/// <summary>
	/// Same selection as PlayRun(bool), over the drive lists and last_drive_song_index.
	/// </summary>
	public virtual void PlayDrive(bool playLastSong)
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			List<string> list = ((ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) ? casey_drive_music_names : drive_music_names);
			List<string> list2 = ((ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) ? casey_drive_music_paths : drive_music_paths);
			int index = ((!playLastSong) ? UnityEngine.Random.Range(0, list.Count) : last_drive_song_index);
			string musicName = list[index];
			string musicPath = list2[index];
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, musicName, musicPath));
			last_drive_song_index = index;
		}
	}

	/// <summary>
	/// Plays the transition once and returns a fixed 2.8 rather than the clip's length; 0 means
	/// nothing was played.
	/// </summary>
	public virtual float PlayLevelTransition()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = false;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, level_trans_music_name, level_trans_music_path));
			return 2.8f;
		}
		return 0f;
	}

	public virtual void PlayTT_Trans()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, tt_trans_music_name, tt_trans_music_path));
		}
	}

	public virtual void PlayTT_Music()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, tt_music_name, tt_music_path));
		}
	}

	public virtual void PlayBoss_Trans()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, boss_trans_music_name, boss_trans_music_path));
		}
	}

	public virtual void PlayBoss_Music()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, boss_music_name, boss_music_path));
		}
	}

	public virtual void PlayDriveTT_Music()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, drive_tt_music_name, drive_tt_music_path));
		}
	}

	/// <summary>
	/// Unlike the looping on-foot boss transition, the drive boss transition plays once.
	/// </summary>
	public virtual void PlayDriveBoss_Trans()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = false;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, drive_boss_trans_music_name, drive_boss_trans_music_path));
		}
	}

	public virtual void PlayDriveBoss_Music()
	{
		Debug.Log((object)"Drive Boss Music");
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, drive_boss_music_name, drive_boss_music_path));
		}
	}

	/// <summary>
	/// Looping is off so the track ends by itself, which PlayDeadThenPlayWheel waits for.
	/// </summary>
	public virtual void PlayDead()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = false;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, dead_music_name, dead_music_path));
		}
	}

	/// <summary>
	/// Run as a coroutine: after starting the dead track it polls isPlaying once per frame and
	/// starts the wheel music as soon as the source goes silent.
	/// </summary>
	public virtual IEnumerator PlayDeadThenPlayWheel()
	{
		PlayDead();
		while (musicSource.isPlaying)
		{
			yield return null;
		}
		PlayWheel();
	}

	public virtual void PlayVictory()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, victory_music_name, victory_music_path));
		}
	}

	public virtual void PlayWheel()
	{
		if ((bool)musicSource)
		{
			musicSource.loop = true;
			StartCoroutine_Auto(TSGame.GetInstance().PlayMusic(musicSource, wheel_music_name, wheel_music_path));
		}
	}

	public virtual void Stop()
	{
		if ((bool)musicSource)
		{
			musicSource.Stop();
		}
	}

	public virtual void Pause()
	{
		if ((bool)musicSource)
		{
			musicSource.Pause();
		}
	}

	public virtual void UnPause()
	{
		if ((bool)musicSource)
		{
			musicSource.Play();
		}
	}

	/// <summary>
	/// Restarts whatever clip the source holds through TSGame, keeping the loop flag the last Play
	/// method set.
	/// </summary>
	public virtual void Play()
	{
		if ((bool)musicSource)
		{
			TSGame.GetInstance().PlayMusic(musicSource, musicSource.clip);
		}
	}

	public virtual void Main()
	{
	}
}
