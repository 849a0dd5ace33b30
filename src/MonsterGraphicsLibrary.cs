/*
 * Per-monster MonsterGraphics entries, plus four city rondel portrait sprites held once for the
 * whole library rather than per monster.
 */
using UnityEngine;

public class MonsterGraphicsLibrary : IMonsterResourceLibrary<MonsterGraphics>
{
	// City UI
	public Sprite RondelCityPortraitBronze;
	public Sprite RondelCityPortraitSilver;
	public Sprite RondelCityPortraitGold;
	public Sprite RondelCityPortraitDiamond;
}
