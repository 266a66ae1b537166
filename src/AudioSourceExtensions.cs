using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pause, resume and play-then-call-back for the music source of UISoundController.
/// </summary>
public static class AudioSourceExtensions
{
	/// <summary>
	/// Sources stopped by PauseAudio: playAudio keeps waiting on them instead of reporting the end
	/// of the track.
	/// </summary>
	private static HashSet<AudioSource> s_pausedSources = new HashSet<AudioSource>();

	public static void PauseAudio(this AudioSource aSource)
	{
		s_pausedSources.Add(aSource);
		aSource.Stop();
	}

	/// <summary>
	/// Plays the clip again; the engine stand-in keeps no play position, so it starts over.
	/// </summary>
	public static void ResumeAudio(this AudioSource aSource)
	{
		s_pausedSources.Remove(aSource);
		aSource.Play();
	}

	/// <summary>
	/// Coroutine: plays the clip and calls aCallback once it has ended. A pause in between does
	/// not count as the end; another clip put on the source ends the wait without the call.
	/// </summary>
	public static IEnumerator playAudio(this AudioSource aSource, Action aCallback)
	{
		AudioClip clip = aSource.clip;
		s_pausedSources.Remove(aSource);
		aSource.Play();
		while (aSource.clip == clip && (aSource.isPlaying || s_pausedSources.Contains(aSource)))
		{
			yield return null;
		}
		if (aSource.clip == clip)
		{
			aCallback();
		}
	}
}
