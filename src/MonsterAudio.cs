/*
 * Serializable set of audio event names for one monster: one background-music event plus arrays of
 * attack, hit, feedback and megazone sound effects.
 */
using UnityEngine;
using System;

[Serializable]
public class MonsterAudio
{
	[AudioEventAttribute(false, true)]
	public string BackgroundMusic;
	
	[AudioEventAttribute(true, false)]
	public string[] AttackSFX;
	
	[AudioEventAttribute(true, false)]
	public string[] HitSFX;
	
	[AudioEventAttribute(true, false)]
	public string[] FeedbackSFX;
	
	[AudioEventAttribute(true, false)]
	public string[] MegazoneSFX;
}
