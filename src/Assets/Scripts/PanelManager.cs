/*
 * Declares serializable enums for potions, camera, data center, dictionary, pet viewer, exchange,
 * donate reward and factory modes.
 */
using System;

[Serializable]
public enum PotionType
{
	DOUBLE_COIN,
	DOUBLE_EXP,
	DOUBLE_MINERAL,
	HP_RECOVERY,
	MAXHP_UP,
	PWR_UP,
	DEF_UP,
	DIG_UP,
	DEX_UP,
	LUK_UP,
	COIN_UP,
	EXP_UP
}
[Serializable]
public enum CamMode
{
	PLAYER,
	CRITICAL
}
[Serializable]
public enum DataCenterMode
{
	VIEW,
	UPLOAD,
	DOWNLOAD
}
[Serializable]
public enum DictionaryMode
{
	MINERAL,
	MONSTER,
	ARMOR,
	HELMET,
	TOOL,
	SWORD,
	GUN,
	BULLET,
	GEM
}
[Serializable]
public enum PetViewerMode
{
	NONE,
	DETAIL_VIEW,
	UPGRADE_VIEW
}
[Serializable]
public enum ExchangeMode
{
	CRAFT,
	MELT,
	SELL,
	BUY,
	BUY_MINERAL
}
[Serializable]
public enum DonateReward
{
	/// <summary>
	/// INCOMPLETE is 0, so a default DonateReward field reads as not yet ready.
	/// </summary>
	INCOMPLETE,
    READY, // 보상 받을 준비 됨(광고 보면 보상 주어짐)
	COMPLETE // 보상 받음
}
[Serializable]
public enum FactoryMode
{
	PRODUCT,
	STORAGE
}
