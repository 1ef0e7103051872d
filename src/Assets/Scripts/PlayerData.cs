using System;
using UnityEngine;

/// <summary>
/// Stats are plain serialized fields; every t-prefixed total is recomputed on each read and never
/// stored.
/// </summary>
[Serializable, CreateAssetMenu]
public class PlayerData : ScriptableObject
{
	public PlayerType characterType;

	public int level; // 경험치에 의한 게임레벨

	public double coin; // 보유하고 있는 돈

	public int hp;
	public int maxHp;
	public int exp; // 축적된 경험치
	public int maxExp; // 다음 레벨로 넘어가기 위한 경험치
	public int remainPoints; // 레벨업 후 남은 스킬 포인트
	public int remainPotion; // 남은 물약 수
	public int strength;
	public int defence;
	public int mining;
	public int avoid;
	public int luck;

	public string weapon;
	public string tool;
	public string armor;
	public string helmet;
	public string gem;

	public string sword;
	public string gun;

	public Gate startSceneName;
	public Gate startScenePosition;
	public Gate mineType;
	public int currentFloor;

	public float weaponRange;
	public float weaponAttackRate;
	public int weaponDamage;
	public string bullet; // 총알
	public int weaponPercent; // 무기 추가 공격력 %
	public int holdWeaponType; // 0: default 1: sword 2: gun 3: drone

	public int miningPower;
	public int miningAccuracy;
	public int miningLuck;
	public int miningPercent; // 채굴력 % 보너스 아이템

	public int armorDefence;
	public int armorAvoid; // 몸방 회피율 증가
	public int armorBonusHp;
	public int armorPercent; // 몸방 방어력 % 보너스 아이템

	public int helmetDefence;
	public int helmetLuck;
	public int helmetBonusHp;
	public int helmetHpPercent; // 머리방어구 체력 % 보너스 아이템

	public int hpPercent; // 체력 % 보너스 아이템

	public int defencePercent;

	// 젬
	public int gemPower;
	public int gemDefence;
	public int gemMining;
	public int gemAvoid;
	public int gemBonusHp;
	public int gemLuck;

	public int gemCoin; // 돈 증가량
	public int gemMiningExp; // 채굴 경험치 증가량
	public int gemEnemyExp; // 몹 경험치 증가량
	public int gemRecovery; // 체력 회복 증가량

	public int gemPowerPercent;
	public int gemDefensePercent;
	public int gemMiningPercent;
	public int gemHpPercent; // 체력 % 보너스 젬 아이템(최대 체력만 뻥튀기 됨)

	public int gemCoinPercent; // 돈 추가 배율 보너스 젬 아이템
	public int gemMiningExpPercent; // 채굴 경험치 추가 배율 보너스 젬 아이템
	public int gemEnemyExpPercent; // 몹 사냥 경험치 추가 배율 보너스 젬 아이템
	public float gemMoveSpeed; // 이동 속도 증가량

	public string factory;
	public int bossChance; // 보스 상대 누적 패배 수

	//. Equipped Stats
	// 공격력
	public int eDamage
	{
		// Flat attack before percent bonuses; tDamage scales this value by pDamage.
		get { return (strength + weaponDamage + gemPower); }
	}

	// 공격력 %
	public int pDamage
	{
		get { return (weaponPercent + gemPowerPercent); }
	}

	// 총 공격력

	public int tDamage
	{
		// The percent part is cast to int, dropping the fraction: eDamage 150 with pDamage 15
		// gives 150 + 22 = 172.
		get { return (eDamage + (int)((eDamage * (pDamage * 0.01f)))); }
	}

	// 방어력
	public int eDefence
	{
		get { return (armorDefence + defence + gemDefence + helmetDefence); }
	}

	// 방어력 %
	public int pDefence
	{
		// The three percent sources add rather than multiply: 10, 5 and 5 give 20 percent.
		get { return (defencePercent + armorPercent + gemDefensePercent); }
	}

	// 총 방어력
	public int tDefence
	{
		get { return (eDefence + (int)((eDefence * (pDefence * 0.01f)))); }
	}

	// 채굴력
	public int eMining
	{
		get { return (mining + miningPower + gemMining); }
	}

	// 채굴력 %
	public int pMining
	{
		get { return (miningPercent + gemMiningPercent); }
	}

	// 총 채굴력
	public int tMining
	{
		get { return (eMining + (int)((eMining * (pMining * 0.01f)))); }
	}

	// 최대 체력
	public int eMaxHp
	{
		get { return (maxHp + armorBonusHp + gemBonusHp + helmetBonusHp); }
	}

	// 최대 체력 %
	public int pMaxHp
	{
		get { return (hpPercent + gemHpPercent + helmetHpPercent); }
	}

	// 총 체력
	public int tMaxHp
	{
		// eMaxHp 200 with pMaxHp 25 gives 200 + 50 = 250.
		get { return (eMaxHp + (int)((eMaxHp * (pMaxHp * 0.01f)))); }
	}

	// 회피율
	public int eAvoid
	{
		get { return (avoid + armorAvoid + gemAvoid); }
	}

	// 회피율 %
	public int pAvoid
	{
		// Always 0, so tAvoid always equals eAvoid.
		get { return (0); }
	}

	// 총 회피율
	public int tAvoid
	{
		get { return (eAvoid + (int)((eAvoid * (pAvoid * 0.01f)))); }
	}

	// 행운
	public int eLuck
	{
		get { return (luck + miningLuck + gemLuck + helmetLuck); }
	}

	// 행운 %
	public int pLuck
	{
		get { return (0); }
	}

	// 총 행운
	public int tLuck
	{
		// Returns eLuck as is, so pLuck is never applied.
		get { return (eLuck); }
	}
}
