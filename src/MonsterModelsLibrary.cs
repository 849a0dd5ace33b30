/*
 * Per-monster MonsterModels entries, looked up by monster ID through the base indexers.
 */
using UnityEngine;

public class MonsterModelsLibrary : IMonsterResourceLibrary<MonsterModels> {}
