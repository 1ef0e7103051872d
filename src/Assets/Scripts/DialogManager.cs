using System;

/// <summary>
/// Unity stores enum fields as numbers. Each group base keeps later groups fixed when an earlier
/// group grows, as long as it stays below the next base.
/// </summary>
[Serializable]
public enum DialogEventType
{
	UNDEFINED,
	TRAIN_STATION_DEPARTURE,

	//. 튜토리얼
	___________TUTORIAL = 100,
	TUTORIAL_GIVE_TOOL,
	TUTORIAL_GIVE_SWORD,
	TUTORIAL_END,
	TUTORIAL_AUTO_HEAL,
	TUTORIAL_LEVEL_UP,

	//. NPC
	___________NPC = 300,
	/// <summary>
	/// The first NPC value is 301; inserting in the middle of the group renumbers every later
	/// entry.
	/// </summary>
	OPEN_RANDOM_BOX,			// 랜덤 보상 상자 열기
	TAKE_AUTO_PLAY_TICKET,	// 오토플레이 이용권
	HP_RECOVERY,				// 체력 풀로 회복
	BACK_TO_MAINSCENE,		// 시작하던 STATION방로 돌아가기
	RESTART_AT_LAST_SAVEPOINT,// 마지막 저장지점에서 재시작
	DONATE,					// 기부하기!
	REWARD_TELEVISION,		// 유명해지기
	ENGLAND_SWINDLER,			// 영국 사기꾼
	APP_REVIEW,				// 보상받고 앱 별점주기 원하는 사람?

	//---NEW YEAR EVENT
	NEW_YEAR_PRESENT,			// 새해 선물 받으라

	//---SNS 커뮤니티
	OPEN_COMMUNITY,

	// GAME MASTER
	RESET_STAT_DEVELOPER,
	BACK_TO_MYHOME,

	// 해병 부활권
	UNLIMITED_REVIVAL_PACKAGE_REQUIRED,

	//---화성
	MISSION_TO_MARS,
	REFILL_HP_POTION,
	PURE_WATER_TECH_NPC,
    BACTERIAL_EXTRACT_TECH_NPC, // 팀장 만나러 가라
    BACTERIAL_SCIENTIST,        // 팀장 해결해라
    MISSION_SAVE_THE_EARTH_COMPLETE,
    DONATION_CENTER,
    DRAGON_LAB,

	//. 퀘스트
	___________QUEST = 500,
	CentralAsiaHaystack,

	//. 게임
	___________GAME = 700,
	GAME_MATH,
	GAME_CURLING,
	GAME_REMEMBER,
	GAME_SNIPER
}
[Serializable]
public enum RewardVideo {NONE, TRAIN_STATION, REVIVAL, DRONE_REPAIR, EXTRA_CHANCE, HEALING_POTION } // 광고로 보상받는 곳 종류
