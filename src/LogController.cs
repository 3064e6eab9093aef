using UnityEngine;

public class LogController : MonoBehaviour {
	
	private BattleControl btlCtrl;
	
	/// <summary>
	/// Per-line log state: logIndex is this line's number, logPosition its slot above the spawn
	/// point.
	/// </summary>
	private int logCounter;		// 커넥터로부터 받아들이는 카운터
	private int logIndex;		// 현재 기록 중인 로그번호
	private int logChecker;		// 대기 로그 체크 번호
	private int logPosition; 	// 로그 번호에 대한 위치를 구한다
	
	public float logGap = 26;		// 라인간 간격
	public int logMaxEA = 4;		// 포지션 위치 최대값
	public int logMoveFrame = 5;	// 이동 프레임 설정
	public int logFadeFrame = 12;	// 페이드 프레임 설정
	
	private int moveAni = -1;		// 이동량 확인 프레임
	private int fadeAni;		// 페이드 확인 프레임
	public float viewTime = 5;		// 생성되어 유저에게 보여지는 시간
	private float fadeTime;		// 페이드 모션으로 진행하기 전 이벤트 타이머

	// Use this for initialization
	void Start () {
		if(btlCtrl == null)
		{
			GameObject go = GameObject.Find("BattleControl");
			if(go != null) {
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
			}
		}
		fadeTime = Time.time + viewTime;
	}
	
	// Update is called once per frame
	void Update () {
		if(btlCtrl == null)
		{
			GameObject go = GameObject.Find("BattleControl");
			if(go != null) {
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
			} else {
				return;
			}
		}
		Move ();
	}
	
	/// <summary>
	/// 로그를 이동시킨다
	/// </summary>
	void Move()
	{
		logCounter = btlCtrl.GetLogKeyCounter();
		
		if(moveAni > -1)
		{
			Vector3 tmp = btlCtrl.GetLogGenPoint().GetComponent<Transform>().position;
			// Each slot raises the line by logGap / 240 world units, so 26 gives about 0.108 per
			// slot.
			tmp.y += logPosition * logGap/240;
			Vector3 tmpPos;
			
			if(moveAni == 0)
			{
				tmpPos = tmp;
			}
			else
			{
				// Each moving frame halves the distance to the target; the last frame snaps to it
				// exactly.
				tmpPos = tmp;
				tmpPos.x += (GetComponent<Transform>().position.x - tmp.x)/2;
				tmpPos.y += (GetComponent<Transform>().position.y - tmp.y)/2;	
			}
			
			GetComponent<Transform>().position = tmpPos;
			moveAni--;
		}
		
		//페이드 아웃 처리
		if(fadeTime < Time.time)
		{
			fadeAni--;
			if(fadeAni < 0)
			{
				fadeAni = 0;
			}
			else
			{
				Color tmp = GetComponentInChildren<UISysFontLabel>().color;
				tmp.a = (float)fadeAni/(float)logFadeFrame;
				GetComponentInChildren<UISysFontLabel>().color = tmp;
				Color tmp2 = GetComponentInChildren<UISprite>().color;
				tmp2.a = (float)fadeAni/(float)logFadeFrame;
				GetComponentInChildren<UISprite>().color = tmp2;
			}
		}
		
		//기록 번호가 최대 치를 넘어가면 파괴 처리
		if(logIndex + logMaxEA <= logCounter)
		{
			if(logPosition != logMaxEA)
			{
				moveAni = logMoveFrame;
				logPosition = logMaxEA;
			}
			
			fadeAni--;
			
			if(fadeAni < 0)
			{
				fadeAni = 0;
				Destroy(gameObject);
				return;
			}
			else
			{
				Color tmp = GetComponentInChildren<UISysFontLabel>().color;
				tmp.a = (float)fadeAni/(float)logFadeFrame;
				GetComponentInChildren<UISysFontLabel>().color = tmp;
				Color tmp2 = GetComponentInChildren<UISprite>().color;
				tmp2.a = (float)fadeAni/(float)logFadeFrame;
				GetComponentInChildren<UISprite>().color = tmp2;
			}
		}
		else
		{
			// While still visible the line fades in one step per frame.
			if(fadeTime > Time.time)
			{
				fadeAni ++;
				if(fadeAni > logFadeFrame)
				{
					fadeAni = logFadeFrame;
				}
				else
				{
					Color tmp = GetComponentInChildren<UISysFontLabel>().color;
					tmp.a = (float)fadeAni/(float)logFadeFrame;
					GetComponentInChildren<UISysFontLabel>().color = tmp;
					Color tmp2 = GetComponentInChildren<UISprite>().color;
					tmp2.a = (float)fadeAni/(float)logFadeFrame;
					GetComponentInChildren<UISprite>().color = tmp2;
				}
			}

			//새로운 기록이 생길 떄 대기 포지션 값을 1을 더하고 기록된 번호로 위치 번호를 구한다
			if(logChecker != logCounter)
			{
				moveAni = logMoveFrame;
				logChecker ++;
				logPosition = logChecker - logIndex;
			}
		}
	}
	
	/// <summary>
	/// Must be called at creation so the line starts at slot 0 and counts only logs that come after
	/// it.
	/// </summary>
	public void SetLogIndex(int count)
	{
		logIndex = count;
		logChecker = logIndex;
		logPosition = 0;
	}

	void OnDestroy()
	{
		btlCtrl = null;
	}
}
