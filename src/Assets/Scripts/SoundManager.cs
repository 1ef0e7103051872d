/*
 * Serializable enums naming background music, environment, weapon and player sound clips; members
 * take values in declaration order from zero.
 */
using System;

[Serializable]
public enum BgmClip
{
	MAIN,
	MINE,
	FIELD
}
[Serializable]
public enum EnviromentClip
{
	INTRO,
	CLICK,
	MESSAGE_POP,
	TAKE_POTION,
	STAGE_CLEAR,
	BREAK_MINERAL,
	MELTING_MINERAL,
	SELL_MINERAL,
	LEVEL_UP,
	CRAFT_MINERAL,
	CLICK_POP,
	NPC,
	PASSWORD,
	TIC_TOK
}
[Serializable]
public enum WeaponClip
{
	SWORD,
	DIGGING,
	MISSILE_FIRE,
	GUN
}
[Serializable]
public enum PlayerClip
{
	DEAD,
	SCREAM
}
