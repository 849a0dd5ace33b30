/*
 * Per-monster MonsterAudio entries, looked up by monster ID through the base indexers.
 */
using UnityEngine;

public class MonsterAudioLibrary : IMonsterResourceLibrary<MonsterAudio> {}
