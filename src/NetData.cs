using System;
using System.Security;
using System.Security.Cryptography;
using Ionic.Zip;

/// <summary>
/// Player-facing message IDs. No member sets its own value except None, so each number is the
/// member's position counting from 0. Inserting, removing or reordering a member shifts every later
/// number. That matters anywhere these IDs are kept or exchanged as integers.
/// </summary>
public enum MsgId
{
	/// <summary>
	/// MsgNoGold is 0. The Korean trailing comments show each message's wording, including
	/// placeholders such as &lt;%1&gt; and &lt;&amp;1&gt;.
	/// </summary>
	MsgNoGold,				// 골드가 충분하지 않다.
	MsgNoStar,				// 별이 충분하지 않습니다.
	MsgBdMove,				// 정말로 건물을 이동 시키겠습니까?
	MsgBdSell,				// 정말로 건물을 판매 하시겠습니까?
	MsgBdStore,				// 건물을 창고에 되돌려 놓겠습니까?
	MsgBdInstantBuild,		// 즉시건설을 <%1>별에 완료 하시겠습니까?
	MsgBdInstantUpgrade,	// 즉시건설을 <%1>별에 완료 하시겠습니까?
	MsgBdBuildCancel,		// 건설을 1/2 로 완료 합니다.
	MsgProductInstantPlant,	// 즉시재배를 <%1>별에 완료 하시겠습니까?
	MsgProductPlantCancel,	// 수확물을 버리고 재배를 조기 완료 하시겠습니까?
	MsgRewardInstantGet,	// 즉시수확을 <%1>별에 완료 하시겠습니까?
	/// <summary>
	/// The 1 and 2 variants are separate IDs even where their text matches, so each keeps its own
	/// number.
	/// </summary>
	MsgHeroInstantTrain1,	// 즉시훈련을 <%1>별에 완료 하시겠습니까?
	MsgHeroTrainCancel1,	// 훈련을 취소하시겠습니까.
	MsgHeroInstantTrain2,	// 즉시훈련을 <%1>별에 완료 하시겠습니까?
	MsgHeroTrainCancel2,	// 훈련을 취소하시겠습니까.
	MsgHeroAlreadyTraining,	// 이미 훈련을 받고 있는 용사가 포함되어있습니다.
	MsgSoldierAlreadyTraining,	// 이미 병영 건물에서 훈련중인 병사는 훈련을 시킬 수 없습니다.
	MsgSoldierInstantTrain,	// 즉시훈련을 <%1>별에 완료 하시겠습니까?
	MsgSoldierTrainCancel,	// 훈련을 취소하시겠습니까.
	MsgHeroCure,			// 용사를 치료하시겠습니까?
	MsgHeroCureNotice,
	MsgHeroCureNotSelectNotice,
	MsgHeroAllCure,			// 모든 용사들을 치료합니다.
	MsgHeroAllCureNotice,	// 중상 <&1>명, 경상 <&2>명
	MsgBdBuildLockForLevel,	//사용자 레벨 10이 되어져야 합니다..
	MsgBdBuildLockForGold,	//골드가 부족합니다.
	MsgBdBuildLockForStar,	//별이 부족합니다.
	MsgExpandLockForLevel,	//마을 레벨(1)이 데이
	MsgExpandLockForGold,	//골드(장정)가 부족합
	MsgExpandLockForStar,	//별(5)이 부족합니다.
	MsgWallUpgradeLockForLevel,	//식당이 레벨 5 이
	MsgWallUpgradeLockForGold,	//골드가 부족합니다
	MsgWallUpgradeLockForStar,	//별이 부족합니다.
	MsgHeroScoutGetHigh,	// 상급 용사를 스카우트 진행 합니다.
	MsgHeroScoutGetMid,		// 중급 용사를 스카우트 진행 합니다.
	MsgHeroScoutGetLow,		// 하급 용사를 스카우트 진행 합니다.
	MsgHeroScoutGetComplete, 	// 더 이상 구입할 수 용사가 없습니다.
	MsgHeroTradeGet,	// <%1> 용사를 획득 하시겠습니까 ?
	MsgDungeonEnterConfirm,	// 던전에 진입하시겠습니까?
	MsgDungeonEnterNotOpen,	// 던전은 아직 개방 되지 않았습니다.
	MsgShopItemBuy,			// 아이템을 구매 하시겠습니까?
	MsgShopItemSell,	// 아이템을 판매 하시겠습니까?
	MsgShopExpandLand,	// 경작지 확장
	MsgShopExpandWall,	// 가공소 확장
	MsgShopExpandLandLowLevel,	// 경작지 확장
	MsgShopExpandWallLowLevel,	// 가공소 확장
	MsgUnitHeroStatPointMax,	// 전투력 스탯 포인트는 20을 초과할 수 없습니다.
	MsgUnitHeroStatPointNone,	// 보유하고 있는 스탯 포인트가 없습니다.
	MsgUnitHeroAddStatPoint,	// 스탯 포인트를 추가하시려면 저장을 눌러주셔야 합니다.
	MsgUnitHeroAddStatNone,	// 추가된 스탯 포인트가 없습니다.
	MsgUnitHeroResetStat,	// 초기화 하면 모드 스탯이 0이 됩니다.
	MsgUnitHeroResetStatNone,	// 초기화 할 스탯 포인트가 없습니다.
	MsgUnitHeroResetStatNotice,	// <%1>별을 소모합니다.
	MsgUnitHeroSkillPointNone,	// 보유하고 있는 스킬 포인트가 없습니다.
	MsgUnitHeroAddSkillPoint,	// 스킬 포인트를 추가하시려면 저장을 눌러주셔야 합니다.
	MsgUnitHeroAddSkillNone,	// 추가된 스킬 포인트가 없습니다.
	MsgUnitHeroAddSkillLimit,	// 우선 지배 스킬을 획득 해야 합니다.
	MsgUnitHeroResetSkill,	// 초기화 하면 사용한 스킬 포인트를 전부 획득 합니다.
	MsgUnitHeroResetSkillNone,	// 스킬 포인트가 없습니다.
	MsgUnitHeroResetSkillNotice,	// <%1>별을 소모하여 스킬을 초기화 합니다.
	MsgUnitHeroMaxSkillPoint,	// 스킬 포인트는 12를 초과할 수 없습니다.
	MsgUnitHeroSkillNeedLevel,	// 용사의 레벨이 6레벨이상일때 스킬 레벨 추가가 가능합니다.
	MsgEquipHeroUsedAttackFromDefense,	// 방어형동맹이 공격형동맹 전력으로 사용되어 있어 <%1>으로 변경합니다.
	MsgEquipHeroUsedDefenseFromAttack,	// 공격형동맹이 방어형동맹 전력으로 사용되어 있어 <%1>으로 변경합니다.
	MsgSpecialRepairNoNeed,	// 도움의 필요가 없습니다.
	MsgSpecialRepairConfirm,	// 즉시 수리하겠습니까?
	MsgSpecialRepairNoGold,	// 골드가 충분하지 않습니다
	MsgBdUpgradeMax,	// 더 이상 업그레이드 할 수 없는 레벨입니다.
	MsgBdUpgradeNoGold,	// 말썽쟁이 돼지덕방에서 사용한 골드를 회수해가는 바람에 사용가능한 골드가 <&1> 줄었습니다.
	MsgBdUpgradeConfirm,	// <%1> Lv.<%2>의 업그레이드를 진행합니다.\n업그레이드를 시작하시겠습니까?
	MsgBdUpgradGoing,	// 진행중입니다.
	MsgBdBuildOnlyOne,	// 해당 건물은 최대 1개입니다.
	MsgBdBuildLimit,			// 건물은 최대 20개까지 지을 수 있습니다.
	MsgBattleAttackCannotReadyByNoHero,	// 공격에 출전한 용사가 없어 전투를 개시 할 수 없습니다.
	MsgBattleAttackCannotReadyByNoSoldier,	// 공격에 출전한 병사가 없어 전투를 개시 할 수 없습니다.
	MsgBattleAttackBattleStartSelect,	// 전투를 시작 하시겠습니까?
	MsgBattleAttackObserveEnemyHero,	// 관전한 적의 용사로 진행 되지만 전투에서는 소모되지 않습니다.
	MsgBattleDefenseMsgBattle,	// 전투 메시지를 확인하려면 클릭 해주세요.
	MsgTutorialQuest1Done,		// 감사합니다 <#00f>교관님<-> 이제 예전의 천둥치는 동맹으로 돌아갈 수 있습니다.
	MsgTutorialFarmSelect,		// 농장을 건설하시려면 클릭 해주세요.\n지금으로선 다른 시설들을 이용하시기 힘드실 겁니다.
	MsgBattleHeroCardReady,		// 동맹에 용사가 없어 전투를 개시 할 수 없습니다.
	MsgNoticeOnTheFire,		// 점검 중
	/// <summary>
	/// This differs from MsgStarshopBuyGold further down only in letter case. Both are distinct
	/// members with different numbers.
	/// </summary>
	MsgStarShopBuyGold,				// 골드를 구매하시겠습니까?
	MsgStarShopBuyStar,				// 상자를 구매하시겠습니까?
	MsgStarShopBuyCash,				// 현금으로 구매 하시겠습니까?
	MsgProductFarmLackLevel,		// 감자 수확 완료\n응용력이 1 증가합니다.
	MsgProductLoggingLackLevel,		// 나무 벌목 완료\n응용력이 1 증가합니다.
	MsgProductStockLackLevel,		// 가축 사육 완료\n응용력이 1 증가합니다.
	MsgProductMineLackLevel,		// 광석 가공 완료\n응용력이 1 증가합니다.
	MsgProductLackGold,		// 골드가 부족합니다.
	MsgSmetItemUpgradeGoldNopanulty, 	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>골드를 획득합니다.
	MsgSmetItemUpgradeGoldPanulty,   	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>골드를 획득하지만, 미성공시 <%4>골드를 차감합니다.
	MsgSmetItemUpgradeGoldDestroy,   	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>골드를 획득합니다.\n미성공시 아이템을 소멸합니다.
	MsgSmetItemUpgradeStarNopanulty, 	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>별을 획득합니다.
	MsgSmetItemUpgradeStarPanulty,   	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>별을 획득하지만, 미성공시 <%4>별을 차감합니다.
	MsgSmetItemUpgradeStarDestroy,   	// <#11ddff><%1><-> 재료를 사용하여 <%2>에 보상하시겠습니까?\n성공시 <%3>별을 획득합니다.\n미성공시 아이템을 소멸합니다.
	MsgSmetItemUpgradeMiss,	// 제련 실패\n룬 강화에 실패하였습니다.
	MsgSmetItemUpgradeMissPanulty,	// 제련 실패\n룬 강화에 실패하며, 차감되었습니다.
	MsgSmetItemUpgradeMissDestroy,	// 제련 실패\n룬 강화에 실패하였으며, 아이템이 소멸되었습니다.
	MsgSmetItemUpgradeMax,		//제련 레벨이 최대치입니다.
	MsgBtlStarShopUseItem,		// 은하상점 아이템을 <%1>지급하였습니다. 해당 은하상점 아이템은 은하상점에 사용중임을 주의바랍니다.
	MsgBtlStarShopRechargeStar,		// 결제를 통해 일정 금액의 별을 즉시 보유합니다.
	MsgBtlStarShopCoolNotice,		// 아이템을 <%1>잠시 후에 사용가능합니다.
	MsgNoGoldNoStar,		// <#ff0000>자원이 부족하여 본성의 기능을 사용할 수 없습니다.
	MsgSoldierBuyConfirm,		// 구입하겠습니까?
	MsgSoldierBuyUserLevelLow,	// 사용자가 낮아 구입 할 수 없습니다.
	MsgSoldierBuyBdLevelLow,		// 병영이 낮아 병사를 구입 할 수 없습니다.
	MsgSoldierBuyBdNone,	// 병영이 없습니다.
	MsgQuitSaveFail,		// 게임을 저장하여 연결 상태를 정리하고 난후에 종료해 주세요.
	MsgAskAddFriend,		// 동맹 친구를 추가하시겠습니까?
	MsgAskDelFriend,		// 선택하신 친구를 친구목록에서 삭제 하시겠습니까?
	MsgAskVisitFriendTown,	// 친구의 마을에 방문하겠습니까?
	MsgNothingRandomFriend,			// 같은 동맹원이 없습니다.
	MsgNothingSearchFriend,			// 같은 친구가 없습니다.
	MsgFriendAddComplate,	// 친구가 추가되었습니다.
	MsgFriendAddFailExist,	// 이미 등록된 친구입니다.
	MsgAskMarkingFavorite,	// 우호 동맹으로 등록하시겠습니까?
	MsgMsgSendFail,	// 메시지를 보낼 수 없습니다.
	MsgClipItemMsgRecieveFail,	// 이미지 전송 실패
	MsgNetError,			// 통신장애입니다.
	MsgNetErrorCode,	// 통신장애 40
	MsgQuestInfoFinishedNow,		// 즉시보상을 <%1>별에 완료 하시겠습니까?
	MsgAskReturnHome,	// 마을로 돌아가시겠습니까?
	MsgReturnHomeFail,	// 마을로 돌아갈 수 없습니다.
	MsgSocialCmdZero,		//서버 개방을 기다려주세요
	MsgSocialCmdRuned,		//다른 유저가 대상으로 입니다
	MsgNoticeOnTheFireSystem,		// 점검 중
	MsgNoticeCanNotUseSystem,		// 사용 중
	MsgLogOut,				// 게임을 종료하겠습니까?
	MsgEndGame,				// 게임을 종료합니다.
	MsgLoginIDMiss,				// 아이디를 입력해주세요.
	MsgLoginPWMiss,				// 비밀번호를 입력해주세요.
	MsgDecoBuyNow,			// 장식을 구매하겠습니까?
	MsgSoldierBuyNow,		// 도르래가 구입하였습니다.
	MsgAddPotion, 			// 마왕에게 받은 포션을 다른 동맹원에게 선물하고 싶다면, 목록에서 원하는 동맹원을 선택해주세요. (영구 소지 가능)
	MsgAlertMaxPotion,		// 포션은 100개를 초과할 수 없어 <%1>명의 동맹원에게 전달하지 못했습니다.
	MsgAskSendPotion,		// <@FF0000>[%1]<->님에게 선물하시겠습니까?
	MsgNotUsePotion,		// 보유하고 있는 포션이 없습니다!

	MsgSuccessSendPotion,	// [<color #ff0000FF>%1<->]님에게 3시간 동안 효과를 지속하는 축복포션을 선물하였습니다!
	MsgNetErrorCmd004Tutorial,		// 메인 튜토리얼 정보 획득 실패
	MsgNetErrorCmd006Tutorial,		// 메인 튜토리얼 정보 수정 실패
	MsgNetErrorCmd006CheckDef,		// 방어유저 정보 획득 실패
	MsgNetErrorCmd028CheckDef,		// 방어유저 정보 수정 실패
	MsgNetErrorCmd008DungeonLoad,	// 던전 맵 정보 획득 실패
	MsgNetErrorCmd008SaveMap,		// 마을 정보 설정 실패
	MsgNetErrorCmd028SaveMap,		// 마을 정보 수정 실패
	MsgNetErrorCmd010Account,		// 수확물 정보 획득 실패
	MsgNetErrorCmd018Account,		// 수확물 판매 실패
	MsgNetErrorCmd028Account,		// 수확물 정보 수정 실패
	MsgNetErrorCmd028BtlMsg,		// 메세지 읽음 설정 실패
	MsgNetErrorCmd010ShopClose,		// 상점 매식 정보 획득 실패
	MsgNetErrorCmd028ShopClose,		// 상점 매상 정보 수정 실패
	MsgNetErrorCmd022BtlList,		// 적 리스트 정보 획득 실패
	MsgNetErrorCmd006UserSave,		// 사용자 정보 수정 실패
	MsgNetErrorCmd028UserSave,		// 사용자 정보 수정 실패
	MsgNothingDefLog,		// 방어 결과가 없습니다.
	MsgNooneEquipLv,	// 착용중인 용사가 없습니다.
	MsgHeroTradeExistItem,	// 해당 용사는 장비 아이템을 가지고 있어 트레이드 불가입니다.
	MsgExpandLockForMax,	// 더이상 확장 할 수 없습니다.
	MsgHeroScoutGoldTicket,	// 해당 용사는 <@FF0000><%1><-> 권이 필요합니다.
	MsgBattleExistDeadUnit,	// 죽은 용사가 존재하여 세트 변경 불가
	MsgBattleExistSameUnit,	// 이미 전장에 출전한 용사입니다.
	MsgScoutLimitHero,		// 이미 촬영한 용사이거나 영웅 슬롯에 공간이 없습니다.
	/// <summary>
	/// These Starshop members differ only by case from the StarShop ones above and are separate
	/// IDs.
	/// </summary>
	MsgStarshopBuyGold,		// <%1><@FF0000>골드<->를 획득합니다.
	MsgStarshopBuyStar,		// <%1><@FF0000>별(구매제외)<->을 획득합니다.
	MsgStarshopBuyTicket,	// <%1><@FF0000>스카우트권<->을 획득합니다.
	MsgStarshopBuySlot,		// <@FF0000>용사 슬롯<-> 공간을 획득합니다.
	MsgStarshopBuySetItem,	// <@00b0ff>장비 25종<->이 포함되어 있으며 활성화 시 <#ffff00ff>능력치 이전 가능<-> 제품입니다.
	MsgTrainingLimitLevel,	// 훈련시키려는 병사의 레벨 제한을 초과하였습니다.
	MsgGameContinue,		// 작전을 계속하시겠습니까?
	MsgGameContinueNeedStar,// 작전을 계속하시려면 <label>별</label>이 더 필요합니다.
	MsgTimeError,		// 기기에 설정된 시간이 현재 시간과 맞지 않습니다.
	MsgLimitDateOver,		// 점검에 진입하였습니다.
	MsgBtlStarShopNoStar,	// 보유한 별이 없습니다.
	MsgLostTrade,				// 트레이드 대상이 없어 리스트에서 차감 되었습니다.
	MsgUsedHeroTraininig,	// 트레이닝 중인 용사는 선택할 수 없습니다.
	MsgHubDatabaseError,	// 데이터베이스 연결 실패
	MsgHubRequestInvalid,	// 요청 정보 부족
	MsgHubUnknownError,		// 그 외 오류
	MsgUsedHeroTdade,	// 해당 용사는 이미 트레이드가 설정된 상태입니다.
	MsgHubNeedLogin,		// 로그인이 필요합니다.
	MsgHubNeedLoginFriend,	// 친구가 로그인이 필요합니다.
	MsgBdBuildNumLimit,		// 건물은 최대 <%1>개까지 지을 수 있습니다
	MsgLoginQuitCmd001End,		// CMD001 종료 : 클라이언트 초기화값
	MsgLoginQuitCmd004Tutorial,	// CMD004 종료 : 튜토리얼 정보
	MsgLoginQuitBattleMenuDef,	// BattleMenu 종료 : 방어 정보
	MsgLoginQuitUserData,		// 계정정보 종료
	MsgLoginQuitAttackMenu,		// 출전 종료
	MsgLoginQuitBattleMenuDungeon,	// BattleMenu 종료 : 던전 정보
	MsgLoginQuitMapUIMgr,			// 맵종료
	MsgLoginQuitShopMenuItemMgr,	// MsgLoginQuitShopMenuItemMgr
	MsgLoginQuitCmd010ItemAdd,	// CMD001 종료 : 구입실패
	MsgLoginQuitBtlCtrl,		// 튜토리얼 전투
	MsgLoginQuitCmd010BattleMenu,	// 010 신고 네트워크 실패
	MsgNetErrorCmd010BattleMenu,	// 010 신고 네트워크 실패
	MsgDrbLack,					// 아이템 재료가 부족합니다.
	MsgExpandBuyNow,		// 확장비용을 지불하겠습니까?
	MsgNoticeMaxStat,		// 병사 슬롯 한계로 용사의 전투력을 베이스로 분배를 시작합니다.
	MsgCombineFail,		// 합성 실패
	MsgRewardInstantGetExp,		// 즉시수확을 <%1>별에 완료 하시겠습니까?
	MsgCanNotOpenOption,			// 클라이언트 초기화값이 없어 옵션 화면을 열 수 없습니다.
	MsgGiveUp,	// 정말로 포기하시겠습니까?
	MsgResetMyGame,	// 정말로 초기화 하시겠습니까?
	MsgGameReseted,		// 게임이 초기화 되었습니다.
	MsgResetQuitCmd004,		// 초기화 실패
	MsgWrongResetCode,			// 인식 코드가 틀렸습니다.\n개발자님새의 피드백을 기다리세요
	MsgUseNotTutorial,			// 튜토리얼 부터 실행해보는 것을 추천합니다
	MsgCanNotMeSearch,		// 자신을 검색 할 수 없습니다.
	MsgCannotBuySlotpackItem,	// 슬롯 아이템이 포함된 세트는 추가 슬롯에 사용할 수 없습니다.
	MsgNothingBattleUser,		// 전투할 대상이 없습니다.
	MsgClipItemMsgRecieved,		// 포션 발송 완료
	MsgResetNotExistUser,			// 초기화할 대상이 없습니다.
	MsgLoginQuitStarShop,		// 은하상점 진입 실패
	MsgLoginQuitFriendInfo,		// 데이터 획득 실패
	MsgLoginQuitSocialMenu,		// 데이터 획득 실패
	MsgLoginQuitMainMessage,		// 메세지 화면 진입 실패
	MsgReviewGuide,				// 본게임 가이드
	MsgReviewGuideGoogle,		// 구글본부 심사받기
	MsgNoGoldEmpty,				// 골드가 없습니다.
	MsgNoStarEmpty,				// 보유한 별이 없습니다.
	MsgLastFriendPage,			// 마지막 페이지입니다.
	MsgTakeGold,					// <%1>을 획득 이펙트 추가
	MsgTakeStar,					// <%1>을 획득 이펙트 추가
	MsgNetworkNotReachable,			// 네트워크의 연결 상태를 확인해 주세요.
	MsgRetrySwapLoad,				// 추가 이미지 조회 실패
	MsgNetErrorCmd010ScoutMenu,		// 020 스카우트 실패
	MsgLoginQuitScoutMenu,	// 용사 스카우트 진입 실패
	MsgMaxLevel,			// 최대 레벨 입니다.
	MsgBuyPotion,			// 해당 아이템은 은하상점에서 구매가능합니다.
	MsgNetErrorCmd010Trade,	// 트레이드 진입 실패
	MsgLoginQuitCmd010Trade,	// 트레이드 진입 실패
	MsgNetErrorCmd010SmeltMenu,	// 010 제련 정보 네트워크 실패
	MsgLoginQuitCmd010SmeltMenu,// 010 제련 정보 화면 실패
	MsgHubJoinNotice,		// 가입인사
	MsgLoginBaneCmd001End,		// CMD001 종료 : 클라이언트 초기화값
	MsgRecallStar,				// 선착순 특별 보상 지급
	MsgRecallGold,				// 선착순 특별 보상 지급
	MsgFreeMsg,					// *마왕님에게 전하는 클린 아이템 *건에 대해 서버 와츠 202905272 -- 30시간 유저 수치 이슈로인해 트리거 수동 지급 패치
	MsgDungeonEnter,			// 던전 입장권 선착순 *건, 별조각 *건 콤보 *콤보, 불명예포인트 *건, 트렌드 체크 리셋권 *건 (202907101 -- 던전 입장권 수동지급건에 대한 트리거 수동 지급건)
	MsgResetDungeonCoolTime,	// 동맹원 *명에게 던전 입장권 초기화권 선편순 250건 지급 \n(202910211) – 트리거 누락적용건
	MsgSaleHero,				// 동맹원 *명에게 은하용사 판매권 선착순 150건 지급 \n(202910211) – 트리거 누락적용건
	MsgHeroSaleExistItem,		// 해당 용사는 장비 아이템을 전부 분리하고 <@FF0000>은하용사 판매권<->이 필요합니다.
	MsgNetErrorCmd010,		// 오류: 전투 네트워크 진입 실패 
	MsgLoginQuitCmd010,		// 오류: 전투 진입 실패
	MsgTradeNotice,			// <%1> 님의 <%2>을 해당 용사로 트레이드 처리 해주세요.
	MsgResetObserve,		// 관찰 대상 초기화
	MsgGuideShop,			// 성에 방어 시설, 해정농장, 벌목장, 사육장, 채광장을 추가로 건설할 수 있습니다.
	MsgGuideHeroItem,		// 아이템을 획득하여 용사의 전투력을 강화 시킬 수 있습니다. 용사의 상세정보 > 용사의 장비를 참고해주세요!
	MsgGuideHeroSet,		// 용사의 장비에 따라 세트 효과가 발동됩니다.  세트 효과용사들은 풀스탯으로 출전을 시킬 시 추가적인 세트 효과가 됩니다! 장비에 대한 자세한 정보는 장비 정보를 참고해 주세요!
	MsgGuideItemUpgrade,	// 아이템은 강화소에서 강화를 진행하며, 아이템의 이전은 융해로를 통해 진행 가능합니다. 강화소와 융해로 2가지 이미지를 통해 건물의 자세한 정보를 확인해주세요!
	MsgGuideScout,			// 식당 에 견습용사, 스카우트 화면, 용사의 트레이드 등을 통해 보유 중인 용사가 10명 이상 가지고 있어야 습득 할 수 있으며, 용사의 장비를 정비하게 되면 분리 불가 아이템이 포함되어 있다는 메시지가 표시되니, 착용 해제 장비는 꼭 창고에 넣어 두신 후 정비 부탁드립니다!
	MsgBackBonus,			// *월부터 *시까지 복귀 보상 강화 라는 이벤트 진행 중이며, 보너스 보상 강화[202909181] – 이벤트 확률 수치를 낮추었으므로 참고 해 주세요!
	MsgHeroSlotPlus,		// 이미 공격대기 중인 적이 다수 존재합니다. \n성벽강화 또는 병영건설로 병사 슬롯을 확장해주세요.\n방어대기 중인 적은 확대된 슬롯에 할당됩니다!
	/// <summary>
	/// This is the last implicitly numbered member, so it is 253.
	/// </summary>
	MsgAskAddFriendDelMsg,		// 동맹 친구를 추가하시겠습니까?
	/// <summary>
	/// None is pinned to 254, so it stays put when members above it change. The implicit list
	/// already ends at 253, so one more member added here would also get 254. It would then compare
	/// equal to None.
	/// </summary>
	None = 254,
}

/// <summary>
/// Categories for logging currency changes, numbered implicitly from 0 in blank-line groups of
/// five. For example, Gold is 0, AccountReward is 5 and ShopCloseAccont is 6. Adding or moving a
/// member renumbers everything after it.
/// </summary>
public enum NetLogId
{
	Gold,
	Star,
	DefMsgRecieve,
	DungionCost,
	BuildCostGold,
	
	AccountReward,
	ShopCloseAccont,
	BtlOserberCost,
	ContinueCost,
	BtlShopBuyCost,
	
	QuestFinishCost,
	AchivementReward,
	TutorialReward,
	QuestReward,
	GradeUpReward,
	
	UserLevelUpReward,
	StarshopCost,
	StarshopBuyGold,
	StarshopBuyTicket,
	StarshopBuySlot,
	
	StarshopBuySlayerSet,
	StarshopBuyDestroyerSet,
	StarshopBuyLancerSet,
	StarshopBuyFighterSet,
	StarshopBuyMagicianSet,
	
	StarshopBuyHunterSet,
	StarBuildCost,
	StarUpgradeCost,
	StarPlantingCost,
	StarRewardingCost,
	
	StarTraining1Cost,
	MedicalAllCost,
	ExpandLandCost,
	HeroScoutCost,
	ItemUpgradeCost,
	
	StatUpCost,
	StatResetCost,
	SkillUpCost,
	SkillResetCost,
	SocialCare,
	
	SocialSupport,
	SocialSteal,
	RepairCost,
	BdUpgrade,
	MedicalCost,
	
	PlantSetCost,
	TrainingCost,
	BotHireCost,
	Havest,
	DungionReset,
	
	/// <summary>
	/// SaleHero follows ten full groups of five, so it is 50.
	/// </summary>
	SaleHero,
	/// <summary>
	/// Unlike MsgId.None, this None has no fixed value. It is 51 now and moves up by one for every
	/// member added before it.
	/// </summary>
	None,
}

/// <summary>
/// The records below are structs, so assigning one copies all its fields. Changing a copy, such as
/// an element read out of a list, leaves the stored one unchanged.
/// </summary>
public static class NetData
{
	public enum MsgSocialType { Support = 2, Care = 3, Steal = 4 }
	public struct NoticePosterData
	{
		public string		posterUrl;
	}

	/// <summary>
	/// In default(UserData) every string is null, every int is 0 and isPush is false.
	/// </summary>
	public struct UserData
	{
		public string		userCode;
		public string		userID;
		public	string		macAddress;
		public string		os;
		public string		hubUID;
		public string		country;
		public string		gender;
		public	int			userLevel;
		public string 		faceImageUrl;
		public int			userWin;
		public int			userBattle;
		public string		userComment;
		public int			favorite;
		public bool			isPush;
		/// <summary>
		/// Both this date and MsgData.sendDate are plain strings, unlike the DateTime fields in the
		/// event records. They must be parsed before any date comparison.
		/// </summary>
		public	string		lastPotionDate;
		public int			cureCount;
		public int			supportCount;
		public int			stealCount;
	}

	public struct SimpleNotice
	{
		public string		msg;
	}

	public struct StarShopBestData
	{
		public			int		itemID;
		public			string	itemName;
		public			int		buyCount;
	}

	/// <summary>
	/// Carries two independent bonus type and value pairs. startTime and endTime default to
	/// DateTime.MinValue if not filled in.
	/// </summary>
	public struct StarShopEventData
	{
		public int targetID;
		public string bonusType1;
		public int bonusVal1;
		public string bonusType2;
		public int bonusVal2;
		public System.DateTime startTime;
		public System.DateTime endTime;
		public string subCondition;
	}

	/// <summary>
	/// rateVal is a float while the bonus values in StarShopEventData are ints.
	/// </summary>
	public struct PeriodEventData
	{
		public int type;
		public float rateVal;
		public System.DateTime startTime;
		public System.DateTime endTime;
		public string subCondition;
	}

	public struct PeriodPushData
	{
		public string comment;
		public int pushID;
		/// <summary>
		/// pushTime is a bare int with no unit in its type.
		/// </summary>
		public int pushTime;
		public string subCondition;
	}
	
	/// <summary>
	/// isApply and isOpened both start false in a default instance.
	/// </summary>
	public struct MsgData
	{
		public string		msgType;
		public string		senderID;
		public string		senderCode;
		public string		message;
		public string		info;
		public string		sendDate;
		public bool			isApply;
		public bool			isOpened;
	}

	public struct ServerGift
	{
		public string senderID;
		public string giftType1;
		public string giftType2;
		public string reason;
		public string message;
		public string item_type;
		/// <summary>
		/// amount is a string, so arithmetic on it needs parsing first. A null or non-numeric value
		/// fails that parse.
		/// </summary>
		public string amount;
	}
}
