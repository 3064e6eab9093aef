/*
 * Declares the per-instance state of a MapUIManager component attached to a Unity GameObject. It
 * holds one static flag, a large set of object references grouped by screen panel, and fields for
 * current modes, selections, cached values, timers and helper components. No methods are declared
 * here, so each field keeps its initializer or its type's default until something assigns it.
 * Public fields can also be set on the component in the Unity Inspector; the private object
 * references cannot.
 */
using UnityEngine;

public partial class MapUIManager : MonoBehaviour
{

	/// <summary>
	/// Being static, this flag belongs to the class rather than to any one component. Every
	/// MapUIManager instance reads and writes the same value, and the value persists after an
	/// instance is destroyed or a new scene loads.
	/// </summary>
	public static bool isEditMode = false;

	/// <summary>
	/// Unity does not serialize private GameObject fields that lack SerializeField. This reference
	/// and the others like it therefore start as null and cannot be filled from the Inspector.
	/// Reading a member through one of them before it is assigned throws a NullReferenceException.
	/// </summary>
	private GameObject panelPostQuestTopR;
	private GameObject btnPost;
	private GameObject sprPostNew;
	private GameObject btnHub;

	private GameObject panelProfileBot;
	private GameObject btnProfile;
	private GameObject strProfilePhoto;
	private GameObject lblLevel;

	private GameObject panelFriendBot;
	private GameObject btnSocialCare;
	private GameObject btnSocialSupport;
	private GameObject btnSocialSteal;
	private GameObject sprSocialCareNum;
	private GameObject sprSocialSupportNum;
	private GameObject sprSocialStealNum;

	private GameObject panelFriendMainCmdBot;
	private GameObject rootFriendSubMenu;
	private GameObject btnFriendSubMenuHome;
	private GameObject btnFriendSubMenuSocial;
	private GameObject btnFriendSubMenuOption;
	private GameObject sprFriendSubMenuHomeOff;
	private GameObject sprFriendSubMenuSocialOff;
	private GameObject sprFriendSubMenuOptionOff;

	private GameObject panelUserInfoBot;
	private GameObject progExp;
	private GameObject lblStar;
	private GameObject lblGold;
	private GameObject lblPotion;

	private GameObject panelMainCmdBot;
	private GameObject rootSubMenu;
	private GameObject btnSubMenuVillage;
	private GameObject btnSubMenuHero;
	private GameObject btnSubMenuSocial;
	private GameObject btnSubMenuEtc;
	private GameObject sprSubMenuVillageOff;
	private GameObject sprSubMenuHeroOff;
	private GameObject sprSubMenuSocialOff;
	private GameObject sprSubMenuEtcOff;

	private GameObject rootSubVillageMenu;
	private GameObject btnSubVillageBuild;
	private GameObject btnSubVillageDeco;
	private GameObject btnSubVillageEdit;

	private GameObject rootSubHeroMenu;
	private GameObject btnSubHeroHeroes;
	private GameObject btnSubHeroScout;
	private GameObject btnSubHeroCombine;
	private GameObject btnSubHeroItem;
	private GameObject btnSubHeroSoldier;

	private GameObject rootSubSocialMenu;
	private GameObject btnSubSocialFriend;
	private GameObject btnSubSocialAttack;

	private GameObject rootSubEtcMenu;
	private GameObject btnSubEtcStarshop;
	private GameObject btnSubEtcAchivement;
	private GameObject btnSubEtcSetup;

	private GameObject panelBdInfo;
	private GameObject btnEmptyAreaBdInfo;
	private GameObject panelConstructingCtrl;
	private GameObject lblBdName;
	private GameObject btnConstructFinishNow;
	private GameObject btnConstructCancel;
	private GameObject lblBdComent;
	private GameObject lblConstructTimeNum;
	private GameObject lblConstructProgress;
	private GameObject progConstructTime;
	private GameObject panelConstructCost;
	private GameObject lblConstructFinishCost;
	private GameObject sprConstructBdIcon;
	private GameObject panelUpgradingCtrl;
	private GameObject btnUpgradingFinishNow;
	private GameObject btnUpgradingCancel;
	private GameObject lblUpgradingChangeLv;
    private GameObject lblUpgradingTimeNum;
	private GameObject lblUpgradingProgress;
	private GameObject progUpgradingTime;
	private GameObject panelUpgradingCost;
	private GameObject lblUpgradingFinishCost;
	private GameObject sprUpgradeBdIcon;
	private GameObject panelMakingCtrl;
	private GameObject btnMakingFinishNow;
    private GameObject btnMakingCancel;
    private GameObject lblMakingItemName;
    private GameObject lblMakingTimeNum;
    private GameObject lblMakingProgress;
    private GameObject progMakingTime;
    private GameObject sprWorkItem;
	private GameObject panelMakingCost;
	private GameObject lblMakingFinishCost;

	private GameObject panelTrainingCtrl;
	private GameObject btnTrainingFinishNow;
	private GameObject btnTrainingCancel;
	private GameObject lblTrainingItemName;
	private GameObject lblTrainingTimeNum;
	private GameObject lblTrainingProgress;
	private GameObject progTrainingTime;
	private GameObject sprTrainer;
	private GameObject panelTrainingCost;
	private GameObject lblTrainingFinishCost;

	private GameObject panelRewardingCtrl;
	private GameObject btnRewardFinishNow;
	private GameObject btnRewardBdRemove;
	private GameObject lblRewardType;
	private GameObject lblRewardTimeNum;
	private GameObject lblRewardProgress;
	private GameObject progRewardTime;
	private GameObject panelRewardBdCost;
	private GameObject lblRewardBdFinishCost;
	private GameObject sprRewardGoldIcon;
	private GameObject sprRewardExpIcon;

	/// <summary>
	/// Unlike the neighbouring references, this field is public, so Unity serializes it. It can be
	/// wired to a scene Transform directly on the component.
	/// </summary>
	public Transform popupChecker;

	private GameObject panelBdBuild;
	private GameObject btnBdBuild;
	private GameObject btnBdRotate;
	private GameObject btnBdRemove;
	private GameObject sprBdBuildBg;
	private GameObject sprBdRotateBg;
	private GameObject sprBdRemoveBg;
	private GameObject btnEmptyArea;

	private GameObject ancLeft;
	private GameObject panelLeftQuest;
	/// <summary>
	/// Unlike the other members of its group, this field is typed as Transform rather than
	/// GameObject. Its GameObject is reached through the Transform's gameObject property.
	/// </summary>
	private Transform panelLeftQuestScroll;
	private GameObject panelLeftQuestScrollGrid;
	private GameObject panelLeftQuestBtn;
	private GameObject btnQuest;

	private GameObject panelLeftMultyMake;
	private GameObject panelLeftMMakeBase;
	private GameObject btnMMakeHarvest;
	private GameObject lblMMakeHarvest;
	private GameObject btnMMakeBdselect;
	private GameObject lblMMakeBdselect;
	private GameObject btnMMakeMakeSelect;
	private GameObject lblMMakeMakeSelect;
	private GameObject lblBdEA;
	private GameObject panelLeftMMakeBdSelect;
	private GameObject btnBdselectFarm;
	private GameObject lblBdselectFarm;
	private GameObject btnBdselectLumberyard;
	private GameObject lblBdselectLumberyard;
	private GameObject btnBdselectRanch;
	private GameObject lblBdselectRanch;
	private GameObject btnBdselectMine;
	private GameObject lblBdselectMine;
	private GameObject panelLeftHammerBtn;
	private GameObject btnHammer;

	private GameObject panelSimpleNotice;
	private GameObject lblSimpleNotice;

	private GameObject ancEdit;
	private GameObject panelCostUp;
	private GameObject mapThumbnail;
	public Transform curMenuView;
	/// <summary>
	/// Unity serializes public fields whose types it can serialize. For such fields, the value
	/// saved on the component replaces the type's default when the component loads.
	/// </summary>
	public MapUIManager.MapUIMod curMapUIMod;

	public MapUIManager.SubMenuMod curSubMenuMod;
	public MapUIManager.BdInfoType curBdInfoUI;
	public CharacterData curBdInfoTrainingUnit;

	/// <summary>
	/// These public bools have no initializer and start as false unless a saved value is loaded for
	/// them.
	/// </summary>
	public bool subMenuState;
	public bool subMenuAniState;
	public MapUIManager.LastShopView lastShopView;

	private MapManager mapMgr;

	private float bdInfoOpenTime;
	private float bdInfoOpenTimer = 0.1f;
	public GameObject noticePop;

	/// <summary>
	/// These four start at -1 rather than the int default of 0. They therefore differ from any zero
	/// or positive value before their first assignment.
	/// </summary>
	private int oldGold = -1;
	private int oldStar = -1;
	private int oldUserLevel = -1;
	private int oldUserPotion = -1;
	private float autoSaveTime;
	private float moneyRefreshTime;

	/// <summary>
	/// With no initializer, this int starts at 0 and the bool below starts at false.
	/// </summary>
	private int bdSellMode;
	private bool isEndAsk;

	public int topLeftSlideMode;

	public bool isQuestOpened;
	public bool isMultyMakeOpened;
	public bool isSimpleNoticeOpened;

	public int multyMakeMode;
	public int multyMakeSelectedBd;
	public int multyMakeSelectedProduct;
	public float multyMakeRefreshTime;
	/// <summary>
	/// These five floats have distinct nonzero initial values. Because they are private and not
	/// serialized, the Inspector cannot change them; only these initializers or runtime assignments
	/// can.
	/// </summary>
	private float simpleNoticeListTime = 2f;
	private float simpleNoticeListTimeGap = 300f;
	private float simpleNoticeRefreshTime = 5f;
	private float simpleNoticeOpenedTimeGap = 5f;
	private float simpleNoticeClosedTimeGap = 60f;

	public GameObject mapSound;

	private bool interfaceBlocked;
	/// <summary>
	/// Protected, so subclasses of MapUIManager can use these two references. Unity does not
	/// serialize protected fields without SerializeField, so both start unassigned.
	/// </summary>
	protected DebugWindow debugWindow;
	protected ProgressView progressView;

	/// <summary>
	/// These three public references can be assigned in the Inspector and stay unassigned if left
	/// empty there.
	/// </summary>
	public DRATADEXMopubScript mopubModule;
	public DRATADEXTapjoySrcipt tabjoyModule;
	public InAppSampleScript inAppModule;

	/// <summary>
	/// Both strings start as null because they have no initializer.
	/// </summary>
	private string oldLanguage;
	private string curLanguage;
	private bool isSimpleNoticeFirst;

	/// <summary>
	/// Public and initialized to SubMenu.None. If Unity serializes this field, the value saved on
	/// the component takes precedence over the initializer.
	/// </summary>
	public SubMenu selectedSubMenu = SubMenu.None;

	/// <summary>
	/// Both timers start at 1 rather than 0, unlike btnIconRefreshTime and the other uninitialized
	/// floats nearby.
	/// </summary>
	private float dataTimer = 1f;
	private float autoCureTimer = 1f;

	private int heroNewCheckCounter;
	private float btnIconRefreshTime;

	private GameObject btnIconSubMenuHero;
	private GameObject btnIconSubMenuSocial;
	private GameObject btnIconSubMenuEtc;
	private GameObject btnIconSubHeroHeroes;
	private GameObject btnIconSubHeroScout;
	private GameObject btnIconSubHeroCombine;
	private GameObject btnIconSubHeroItem;
	private GameObject btnIconSubHeroSoldier;
	private GameObject btnIconSubSocialAttack;
	private GameObject btnIconSubEtcStarshop;

	/// <summary>
	/// Four more counters start at -1 instead of 0, matching the oldGold group above.
	/// </summary>
	private int olda1 = -1;
	private int olda2 = -1;
	private int oldb1 = -1;
	private int oldb2 = -1;
	/// <summary>
	/// One StringBuilder is created per component and kept for the component's lifetime. Callers
	/// can clear and reuse it instead of allocating a new builder each time text is assembled.
	/// </summary>
	private System.Text.StringBuilder sb = new System.Text.StringBuilder();
}
