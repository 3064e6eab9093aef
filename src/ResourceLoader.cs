/*
 * Creates one display copy of each character, map tile, trap, effect and buff prefab that the
 * current battle uses, parents each copy under this object and lays the copies out on a grid.
 * Update waits for an object named BattleControl and then runs ResourceLoad once. ResourceLoad
 * reads the battle's spawn list, hero slots, the player's deployed soldiers, trap patterns and
 * chapter, and calls the Load*Resource helpers. Each helper skips any resource whose named copy
 * already exists, places a new copy at the grid cell given by resourceCount, removes its gameplay
 * components and advances resourceCount. Character helpers also pass their seven skill slots to
 * LoadEffects, which adds the effects, sub-effects and buffs those skills use.
 */
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using tk2dRuntime;

public class ResourceLoader : MonoBehaviour
{
	/// <summary>
	/// Number of copies per grid row. resourceCount % COUNT_GAP picks the column and resourceCount
	/// / COUNT_GAP picks the row.
	/// </summary>
	private const int COUNT_GAP = 10;
	/// <summary>
	/// Distance in world units between neighbouring grid cells, on both x and y.
	/// </summary>
	private const float RESOURCE_GAP = 400.0f;
	/// <summary>
	/// Shared by all instances and used only by LoadBuffResource to build prefab paths.
	/// </summary>
	private static System.Text.StringBuilder sb = new System.Text.StringBuilder();

	/// <summary>
	/// Stays null until Update finds the BattleControl object. Every loader reads prefabs, paths
	/// and spawn data through it, so none of them may run before it is set.
	/// </summary>
	private BattleControl	btlCtrl;
	/// <summary>
	/// Keeps ResourceLoad to a single run per component.
	/// </summary>
	private bool			isLoadComplate;
	/// <summary>
	/// Count of copies created so far. Each loader uses it to pick the next grid cell and then
	/// increments it, so every new copy gets its own cell.
	/// </summary>
	private int				resourceCount;

	private void Start()
	{
	}

	/// <summary>
	/// Once btlCtrl is set, every later frame returns at once. The load therefore runs only in the
	/// frame where BattleControl is first found. It polls each frame until then.
	/// </summary>
	private void Update()
	{
		if( btlCtrl == null )
		{
			// Find is called a second time on the next line when the first call succeeds.
			if( GameObject.Find("BattleControl") != null )
			{
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
			}
		}
		else
		{
			return;
		}

		if( btlCtrl != null && isLoadComplate == false )
		{
			// The flag is set before loading starts, so the load is not started again even if
			// ResourceLoad throws partway through.
			isLoadComplate = true;
			ResourceLoad();
			Debug.Log("-----LoadComplate");
		}
	}

	private void OnDestroy()
	{
		// The builder is static and shared by every instance, so it is only cleared here.
		sb.Remove(0, sb.Length);
		// Dropping the reference here releases the BattleControl component when this loader goes
		// away.
		btlCtrl = null;
	}

	/// <summary>
	/// Loads characters first, then shared sub-effects, the chapter's map tile, and then traps. The
	/// order affects only which grid cell each copy gets, because every helper skips anything
	/// already loaded. A character that appears several times is therefore created once.
	/// </summary>
	private void ResourceLoad()
	{
		int charType = 0;
		int charId = 0;

		for( int i=0; i<btlCtrl.arrGen.Count; i++ )
		{
			charType = ((GenData)btlCtrl.arrGen[i]).charType;
			charId = ((GenData)btlCtrl.arrGen[i]).charID;
			
			// A boss loads its monster copy like an ordinary monster and also adds the boss death
			// sub-effect.
			if( charType == CodeDefine.CHARTYPE_MONSTER || charType == CodeDefine.CHARTYPE_BOSS )
			{
				LoadMonsterResource( charId );

				if( charType == CodeDefine.CHARTYPE_BOSS )
				{
					LoadSubEffectResource( CodeDefine.CAST_DEADBOSS00 );
				}
			}
			else if( charType == CodeDefine.CHARTYPE_BOT || charType == CodeDefine.CHARTYPE_ENEMYBOT )
			{
				LoadSoldierResource( charId );
			}
			else if( charType == CodeDefine.CHARTYPE_ENEMYHERO )
			{
				LoadHeroResource( charId );
			}
		}

		// Empty hero slots are null and are skipped.
		for( int i=0; i<btlCtrl.heroD.Length; i++ )
		{
			if( btlCtrl.heroD[i] != null )
			{
				LoadHeroResource( btlCtrl.heroD[i].nameId );
			}
		}

		// Only soldiers whose usedType differs from BTLPOS_NONE are loaded, so soldiers the player
		// owns but has not placed add nothing.
		for( int i=0; i<UserData.Instance.mySoldiers.Count; i++ )
		{
			if( UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE )
			{
				LoadSoldierResource( UserData.Instance.mySoldiers[i].nameId );
			}
		}

		// The tag and hero-death sub-effects are loaded for every battle, whatever the roster
		// contains.
		LoadSubEffectResource( CodeDefine.CAST_TAG );
		LoadSubEffectResource( CodeDefine.CAST_DEADHERO );

		LoadMassResource( BattleControl.GetChapter() );

		// An entry of -1 is an unused pattern slot. Values 100 and 101 choose the wood-rush pair
		// and any other value chooses the rock-rush pair. Repeats add nothing new because each
		// trap is created only once.
		for( int i=0; i<btlCtrl.patternTrap.Length; i++ )
		{
			if( btlCtrl.patternTrap[i] != -1 )
			{
				if( btlCtrl.patternTrap[i] == 100 || btlCtrl.patternTrap[i] == 101 )
				{
					LoadTrapResource( CodeDefine.TRAP_WOODRUSH_LEFT );
					LoadTrapResource( CodeDefine.TRAP_WOODRUSH_CAST_A_UP );
				}
				else
				{
					LoadTrapResource( CodeDefine.TRAP_ROCKRUSH_A );
					LoadTrapResource( CodeDefine.TRAP_ROCKRUSH_CAST_A );
				}
			}
		}

		// The bomb-trap cast is loaded in every battle, even when the battle has no trap lists.
		LoadTrapResource( CodeDefine.TRAP_BOMBTRAP_CAST0 );

		// Single traps bring the fallen-rock and spear triggers plus one swamp variant. Chapters 1
		// to 4 choose their own swamp, and any other chapter, including 0, gets TRAP_SWAMPC00.
		if( btlCtrl.arrSingleTrapGen.Count > 0 )
		{
			LoadTrapResource( CodeDefine.TRAP_FALLENROCK );
			LoadTrapResource( CodeDefine.TRAP_FALLENROCK_TRIGGER );
			LoadTrapResource( CodeDefine.TRAP_SPEARTRAP_TRIGGER );

			if( BattleControl.GetChapter() == 1 )
			{
				LoadTrapResource( CodeDefine.TRAP_SWAMPC01 );
			}
			else if( BattleControl.GetChapter() == 2 )
			{
				LoadTrapResource( CodeDefine.TRAP_SWAMPC02 );
			}
			else if( BattleControl.GetChapter() == 3 )
			{
				LoadTrapResource( CodeDefine.TRAP_SWAMPC03 );
			}
			else if( BattleControl.GetChapter() == 4 )
			{
				LoadTrapResource( CodeDefine.TRAP_SWAMPC04 );
			}
			else
			{
				LoadTrapResource( CodeDefine.TRAP_SWAMPC00 );
			}
		}
		// Fire-trap copies are created only when the battle has at least one fire-trap spawn.
		if( btlCtrl.arrFireTrapGen.Count > 0 )
		{
			LoadTrapResource( CodeDefine.TRAP_FIRETRAP_DOWN );
			LoadTrapResource( CodeDefine.TRAP_FIRETRAP_DOWN_CAST );
		}
	}

	/// <summary>
	/// Replaces the animation on the "Character" child of a new copy and starts its "Stand" clip.
	/// isHeroOption picks the hero animation source. Otherwise the monster source is used, which
	/// soldiers also pass. If go has no "Character" child, the copy keeps the prefab's original
	/// animation.
	/// </summary>
	private void ChangeAniCollection( GameObject go, string bundleName, string path, bool isHeroOption )
	{
		GameObject charGO = Utility.FindGameObject( go, "Character" );

		if( charGO != null )
		{
			tk2dSpriteAnimation anim = null;

			if( isHeroOption )
			{
				anim = Utility.GetBattleHerosTk2dSpriteAnimation( bundleName, path );
			}
			else
			{
				anim = Utility.GetBattleMonstersTk2dSpriteAnimation( bundleName, path );
			}
			charGO.GetComponent<tk2dAnimatedSprite>().anim = anim;
			charGO.GetComponent<tk2dAnimatedSprite>().Play( "Stand" );
		}
	}

	/// <summary>
	/// char_id indexes Xmls.Instance.monsterNames and Xmls.Instance.monsters. The copy is named
	/// "rMon"+char_id, and that name is how a repeat request is detected and skipped.
	/// </summary>
	private void LoadMonsterResource( int char_id )
	{
		GameObject charGo = null;
		
		if( Utility.FindGameObject( gameObject, "rMon"+char_id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			// Worked example: with resourceCount at 13, x grows by 13 % 10 * 400 = 1200 and y by
			// 13 / 10 * 400 = 400. The division is integer division before the float multiply, so
			// this is the fourth column of the second row.
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			// The copy is made from the battle's shared enemy prefab and then given this monster's
			// animation. One prefab therefore serves every monster type.
			charGo = Instantiate( btlCtrl.enemyGO, position, btlCtrl.enemyGO.transform.localRotation ) as GameObject;
			ChangeAniCollection( charGo, Xmls.Instance.monsterNames[char_id].bundlePack, btlCtrl.ReturnMonsterPath( char_id ), false );
			
			charGo.name = "rMon"+char_id;
			charGo.transform.parent = gameObject.transform;
			
			// Removing the animation controller, character data and shadow leaves only the sprite.
			// The copy then does not act as a live combatant.
			Destroy( charGo.GetComponent<CharacterAniController>() );
			Destroy( charGo.GetComponent<CharData>() );
			Destroy( Utility.FindGameObject( charGo, "Shadow" ) ); 
			
			resourceCount++;
			
			// Runs only the first time this monster is loaded, so its skills are expanded once.
			// Each of the seven slots goes through LoadEffects, which skips SKILL_NONE.
			LoadEffects( Xmls.Instance.monsters[char_id].skillA1 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillA2 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillA3 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillBase1 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillBase2 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillBase3 );
			LoadEffects( Xmls.Instance.monsters[char_id].skillBase4 );
			charGo = null;
		}
	}

	/// <summary>
	/// Works like LoadMonsterResource, but uses friendGO, the soldier tables and the "rBot" name
	/// prefix. Enemy bots and the player's soldiers share one copy per char_id.
	/// </summary>
	private void LoadSoldierResource( int char_id )
	{
		GameObject botGo = null;
		
		if( Utility.FindGameObject( gameObject, "rBot"+char_id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			botGo = Instantiate( btlCtrl.friendGO, position, btlCtrl.friendGO.transform.localRotation ) as GameObject;
			ChangeAniCollection( botGo, Xmls.Instance.soldierNames[char_id].bundlePack, btlCtrl.ReturnBotPath( char_id ), false );
			
			botGo.name = "rBot"+char_id;
			botGo.transform.parent = gameObject.transform;
			
			Destroy( botGo.GetComponent<CharacterAniController>() );
			Destroy( botGo.GetComponent<CharData>() );
			Destroy( Utility.FindGameObject( botGo, "Shadow" ) );
			
			resourceCount++;
			
			LoadEffects( Xmls.Instance.soldiers[char_id].skillA1 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillA2 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillA3 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillBase1 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillBase2 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillBase3 );
			LoadEffects( Xmls.Instance.soldiers[char_id].skillBase4 );
			botGo = null;
		}
	}

	/// <summary>
	/// Works like LoadMonsterResource, but uses heroGO and the hero animation source, and the copy
	/// is named "rHero"+char_id. Player heroes and enemy heroes share one copy per id.
	/// </summary>
	private void LoadHeroResource( int char_id )
	{
		GameObject heroGo = null;
		
		if( Utility.FindGameObject( gameObject, "rHero"+char_id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			heroGo = Instantiate( btlCtrl.heroGO, position, btlCtrl.heroGO.transform.localRotation ) as GameObject;
			ChangeAniCollection( heroGo, Xmls.Instance.heroNames[char_id].bundlePack, btlCtrl.ReturnHeroPath( char_id ), true );
			
			heroGo.name = "rHero"+char_id;
			heroGo.transform.parent = gameObject.transform;
			
			Destroy( heroGo.GetComponent<CharacterAniController>() );
			Destroy( heroGo.GetComponent<CharData>() );
			Destroy( Utility.FindGameObject( heroGo, "Shadow" ) );
			
			resourceCount++;
			
			// Skills are read from Xmls.Instance.heroes at char_id*5, not at char_id. For example,
			// hero id 3 reads entry 15.
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillA1 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillA2 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillA3 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillBase1 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillBase2 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillBase3 );
			LoadEffects( Xmls.Instance.heroes[char_id*5].skillBase4 );
			heroGo = null;
		}
	}

	/// <summary>
	/// type indexes Xmls.Instance.buffBundleCodes, but the copy is named from that entry's id
	/// field, so the name can differ from type.
	/// </summary>
	private void LoadBuffResource( int type )
	{
		GameObject buffGo = null;
		GameObject newBuffGo = null;

		// A prefabPath of "n" means the buff has no prefab, and nothing is created for it.
		if( Xmls.Instance.buffBundleCodes[type].prefabPath=="n" )
		{
			return;
		}
		
		if( Utility.FindGameObject( gameObject, "rBuf"+Xmls.Instance.buffBundleCodes[type].id ) == null )
		{
			// The builder is cleared before and after use, so text left by an earlier call cannot
			// leak into this path.
			sb.Remove(0, sb.Length);
			sb.AppendFormat("Packs/EffectPacks/{0}", Xmls.Instance.buffBundleCodes[type].prefabPath);
			string path1 = sb.ToString();
			sb.Remove(0, sb.Length);

			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			// The copy is made from the effect prefab found by bundle pack and path. Only its
			// BuffMarker component is removed.
			buffGo = Utility.GetBattleEffectsPrefab( Xmls.Instance.buffBundleCodes[type].bundlePack, path1 );
			newBuffGo = Instantiate( buffGo, position, buffGo.transform.localRotation ) as GameObject;
			
			Destroy( newBuffGo.GetComponent<BuffMarker>() );

			newBuffGo.name = "rBuf"+Xmls.Instance.buffBundleCodes[type].id;
			newBuffGo.transform.parent = gameObject.transform;
			
			buffGo = null;
			newBuffGo = null;

			resourceCount++;
		}
	}

	/// <summary>
	/// Chapters 0 to 4 map to their own mass codes. Any other chapter leaves mass_code at 0 and
	/// names the copy "rMass0", but it still indexes btlmapBundleCode and ReturnMassPath with the
	/// raw chapter.
	/// </summary>
	private void LoadMassResource( int chapter )
	{
		int mass_code = 0; 
		
		if( chapter == 0 )
		{
			mass_code = CodeDefine.MASS_CHAPTER00;
		}
		else if( chapter == 1 )
		{
			mass_code = CodeDefine.MASS_CHAPTER01;
		}
		else if( chapter == 2 )
		{
			mass_code = CodeDefine.MASS_CHAPTER02;
		}
		else if( chapter == 3 )
		{
			mass_code = CodeDefine.MASS_CHAPTER03;
		}
		else if( chapter == 4 )
		{
			mass_code = CodeDefine.MASS_CHAPTER04;
		}

		if( Utility.FindGameObject( gameObject, "rMass"+mass_code ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			// Built from the shared massGO prefab. Its sprite animation is swapped for the
			// chapter's and set to play "Ani". The data, controller, Rigidbody and "Shadow_s"
			// child are then removed, so the copy only animates in place.
			GameObject massGo = Instantiate( btlCtrl.massGO, position, btlCtrl.massGO.transform.localRotation ) as GameObject;
			tk2dSpriteAnimation	anim = Utility.GetBattlePackTk2dSpriteAnimation( Xmls.Instance.btlmapBundleCode[chapter].bundlePack, btlCtrl.ReturnMassPath( chapter ) );
			massGo.GetComponent<tk2dAnimatedSprite>().anim = anim;
			massGo.GetComponent<tk2dAnimatedSprite>().Play( "Ani" );
			
			Destroy( massGo.GetComponent<MassData>() );
			Destroy( massGo.GetComponent<MassAniController>() );
			Destroy( massGo.GetComponent<Rigidbody>() );
			Destroy( Utility.FindGameObject( massGo, "Shadow_s" ) );

			massGo.name = "rMass"+mass_code;
			massGo.transform.parent = gameObject.transform;
			massGo = null;
			
			resourceCount++;
		}
	}

	/// <summary>
	/// type indexes Xmls.Instance.trapBundleCodes, and the copy is named "rTrap" plus that entry's
	/// id. The prefab path comes from btlCtrl.ReturnTrapCode(type).
	/// </summary>
	private void LoadTrapResource( int type )
	{
		GameObject trapOriGo = null;
		GameObject trapGo = null;
		
		if( Utility.FindGameObject( gameObject, "rTrap"+Xmls.Instance.trapBundleCodes[type].id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			trapOriGo = Utility.GetBattleEffectsPrefab( Xmls.Instance.trapBundleCodes[type].bundlePack, btlCtrl.ReturnTrapCode( type ) );
			trapGo = Instantiate( trapOriGo, position, trapOriGo.transform.localRotation ) as GameObject;

			Destroy( trapGo.GetComponent<TrapData>() );
			Destroy( trapGo.GetComponent<TrapAniController>() );

			// ImpactArea is removed only when the trap prefab has one.
			if( Utility.FindGameObject( trapGo, "ImpactArea" ) != null )
			{
				Destroy( Utility.FindGameObject( trapGo, "ImpactArea" ) );
			}
			
			trapGo.name = "rTrap"+Xmls.Instance.trapBundleCodes[type].id;
			trapGo.transform.parent = gameObject.transform;
			
			trapOriGo = null;
			trapGo = null;
			
			resourceCount++;
		}
	}

	/// <summary>
	/// type is a skill id. It indexes Xmls.Instance.eftBundleCodes and gives the prefab path
	/// through btlCtrl.ReturnSkillCode. Unlike LoadTrapResource, the ImpactArea lookup is passed to
	/// Destroy without checking whether it exists.
	/// </summary>
	private void LoadEffectResource( int type )
	{
		GameObject eftOriGo = null;
		GameObject eftGo = null;
		
		if( Utility.FindGameObject( gameObject, "rEft"+Xmls.Instance.eftBundleCodes[type].id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			eftOriGo = Utility.GetBattleEffectsPrefab( Xmls.Instance.eftBundleCodes[type].bundlePack, btlCtrl.ReturnSkillCode( type ) );
			eftGo = Instantiate( eftOriGo, position, eftOriGo.transform.localRotation ) as GameObject;
			
			Destroy( eftGo.GetComponent<EffectData>() );
			Destroy( eftGo.GetComponent<EffectAniController>() );
			Destroy( Utility.FindGameObject( eftGo, "ImpactArea" ) );
			
			eftGo.name = "rEft"+Xmls.Instance.eftBundleCodes[type].id;
			eftGo.transform.parent = gameObject.transform;
			
			eftOriGo = null;
			eftGo = null;
			
			resourceCount++;
		}
	}

	/// <summary>
	/// Loads a cast or sub-effect prefab named "rSub" plus its bundle entry id. Many skills ask for
	/// the same sub-effects, such as CASTING_00 and CAST_MAGIC00, and each one is still created
	/// only once.
	/// </summary>
	private void LoadSubEffectResource( int type )
	{
		GameObject subEftOriGo = null;
		GameObject subEftGo = null;
		
		if( Utility.FindGameObject( gameObject, "rSub"+Xmls.Instance.subEftBundleCodes[type].id ) == null )
		{
			Vector3 position = gameObject.transform.position;
			position.x += ( resourceCount % COUNT_GAP * RESOURCE_GAP );
			position.y += ( resourceCount / COUNT_GAP * RESOURCE_GAP );
			
			subEftOriGo = Utility.GetBattleEffectsPrefab( Xmls.Instance.subEftBundleCodes[type].bundlePack, btlCtrl.ReturnSubEffectPath( type ) );
			subEftGo = Instantiate( subEftOriGo, position, subEftOriGo.transform.localRotation ) as GameObject;
			
			Destroy( subEftGo.GetComponent<EffectData>() );
			Destroy( subEftGo.GetComponent<EffectAniController>() );
			
			subEftGo.name = "rSub"+Xmls.Instance.subEftBundleCodes[type].id;
			subEftGo.transform.parent = gameObject.transform;
			
			subEftOriGo = null;
			subEftGo = null;
			
			resourceCount++;
		}
	}

	/// <summary>
	/// Maps one skill id to the effect and sub-effect copies it needs, then loads the skill's buff.
	/// The main effect is under the skill's own id, and the sub-effects are cast visuals.
	/// </summary>
	private void LoadEffects( int skill_id )
	{
		// SKILL_NONE marks an empty skill slot. The method returns before the buff lookup, so an
		// empty slot never indexes activeEffects.
		if( skill_id == CodeDefine.SKILL_NONE )
		{
			return;
		}

		// The basic attack skills listed here also load the magic cast and both dash sub-effects.
		if( skill_id == CodeDefine.SKILL_SLASH_DOWN00
		 || skill_id == CodeDefine.SKILL_SLASH_DOWN01
		 || skill_id == CodeDefine.SKILL_SLASH00
		 || skill_id == CodeDefine.SKILL_SLASH02
		 || skill_id == CodeDefine.SKILL_SLASH_UP00
		 || skill_id == CodeDefine.SKILL_SLASH_UP01
		 || skill_id == CodeDefine.SKILL_SLASH_UP02
		 || skill_id == CodeDefine.SKILL_SLASH_UP03
		 || skill_id == CodeDefine.SKILL_SLASH_UP04
		 || skill_id == CodeDefine.SKILL_SLASH_UP05
		 || skill_id == CodeDefine.SKILL_SLASHPOW00
		 || skill_id == CodeDefine.SKILL_SLASHDOWNPOW00
		 || skill_id == CodeDefine.SKILL_STRIKE00
		 || skill_id == CodeDefine.SKILL_MAGIC00
		 || skill_id == CodeDefine.SKILL_MAGICPOW00
		 || skill_id == CodeDefine.SKILL_ARROW_HERO04
		 || skill_id == CodeDefine.SKILL_ARROW_HERO04_2
		 || skill_id == CodeDefine.SKILL_PIERCE00
		 || skill_id == CodeDefine.SKILL_PIERCE01_UP
		 || skill_id == CodeDefine.SKILL_PIERCE01_DOWN
		 || skill_id == CodeDefine.SKILL_PIERCEPOW01
		 || skill_id == CodeDefine.SKILL_STRIKEPOW00
		 || skill_id == CodeDefine.SKILL_ARROWPOW_HERO04)
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_MAGIC00 );
			LoadSubEffectResource( CodeDefine.CASTDASH00 );
			LoadSubEffectResource( CodeDefine.CASTDASH01 );
		}
		else if( skill_id == CodeDefine.SKILL_ARROW_GOBLIN02
		 || skill_id == CodeDefine.SKILL_ARROW_ORC02 )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_EARTHBREAK )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_SLASHDOWN00 );
		}
		else if( skill_id == CodeDefine.SKILL_EARTHQUAKE )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_SLASHDOWN00 );
		}
		else if( skill_id == CodeDefine.SKILL_HELLFIREBOSS )
		{
			// Hell-fire boss loads only its cast sub-effect and no main effect under its own id.
			LoadSubEffectResource( CodeDefine.CAST_HELLFIREBOSS00 );
		}
		else if( skill_id == CodeDefine.SKILL_GIANTSWING )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_GIANTSWING );
		}
		else if( skill_id == CodeDefine.SKILL_ENERGYBALL )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_MAGIC00 );
		}
		else if( skill_id == CodeDefine.SKILL_MULTYSHOT )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_BATTLECOMMAND )
		{
			LoadSubEffectResource( CodeDefine.CAST_BATTLECOMMAND );
		}
		else if( skill_id == CodeDefine.SKILL_BATTLECRY )
		{
			LoadSubEffectResource( CodeDefine.CAST_BATTLECRY );
		}
		else if( skill_id == CodeDefine.SKILL_EAGLEEYE )
		{
			LoadSubEffectResource( CodeDefine.CAST_EAGLEEYE );
		}
		else if( skill_id == CodeDefine.SKILL_BLOODREVENGE )
		{
			LoadSubEffectResource( CodeDefine.CAST_BLOODREVENGE );
		}
		else if( skill_id == CodeDefine.SKILL_WINDSTEP )
		{
			LoadSubEffectResource( CodeDefine.CAST_WINDSTEP );
		}
		else if( skill_id == CodeDefine.SKILL_FINGERSNAP )
		{
			LoadSubEffectResource( CodeDefine.CAST_FINGERSNAP );
		}
		else if( skill_id == CodeDefine.SKILL_HEALING )
		{
			LoadSubEffectResource( CodeDefine.CAST_HEALING );
		}
		else if( skill_id == CodeDefine.SKILL_ARMORBREAK )
		{
			LoadSubEffectResource( CodeDefine.CAST_ARMORBREAK );
		}
		else if( skill_id == CodeDefine.SKILL_WEAPONBREAK )
		{
			LoadSubEffectResource( CodeDefine.CAST_WEAPONBREAK );
		}
		else if( skill_id == CodeDefine.SKILL_SLASH01 )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_BOTHEALING )
		{
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_BOTHEALING );
		}
		else if( skill_id == CodeDefine.SKILL_ARROWWALL )
		{
			LoadSubEffectResource( CodeDefine.CAST_ARROWWALL );
		}
		else if( skill_id == CodeDefine.SKILL_MUSCLEUP )
		{
			LoadSubEffectResource( CodeDefine.CAST_MUSCLEUP );
		}
		else if( skill_id == CodeDefine.SKILL_ROOTPIERCE )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_ICICLE )
		{
			LoadSubEffectResource( CodeDefine.CAST_ICICLE );
		}
		else if( skill_id == CodeDefine.SKILL_STONEPIERCE )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_WHIRLWIND )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_FLAMEBLOW )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_FLAMEBOSSRUSH )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_TORNADO )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_GIANTFURY )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_STATBOOST )
		{
			LoadSubEffectResource( CodeDefine.CAST_STATBOOST );
		}
		else if( skill_id == CodeDefine.SKILL_HELLFIRE )
		{
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_HELLFIRE );
			LoadSubEffectResource( CodeDefine.CASTING_02_HELLFIRE );
		}
		else if( skill_id == CodeDefine.SKILL_FROGSTAMP )
		{
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_FROGSTAMP00 );
		}
		else if( skill_id == CodeDefine.SKILL_STARVOICE )
		{
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_STARVOICE00 );
		}
		else if( skill_id == CodeDefine.SKILL_PLANTEDBOMB )
		{
			// Planted bomb loads the effect of its trigger skill instead of its own id.
			LoadEffectResource( CodeDefine.SKILL_PLANTEDBOMBTRIGGER );
		}
		else if( skill_id == CodeDefine.SKILL_BLUNTSHOCK
			  || skill_id == CodeDefine.SKILL_CRITICALSLASH )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_WINDCUTTER
			  || skill_id == CodeDefine.SKILL_FATALSPEAR 
			  || skill_id == CodeDefine.SKILL_STRIKE01
			  || skill_id == CodeDefine.SKILL_DRAGONFANG )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_RQ78 )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_BEASTCRY )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_PIERCESHOWER )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_SLASHWAVE )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_SLASHWAVE );
		}
		else if( skill_id == CodeDefine.SKILL_ICYDAGGER )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CAST_ICYDAGGER );
		}
		else if( skill_id == CodeDefine.SKILL_BREAKSOUL )
		{
			LoadEffectResource( skill_id );
			LoadSubEffectResource( CodeDefine.CASTING_00 );
			LoadSubEffectResource( CodeDefine.CAST_BREAKSOUL );
		}
		else if( skill_id == CodeDefine.SKILL_FLAMEARROW )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_SPIRITARROW )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_THUNDERBLADE )
		{
			LoadEffectResource( skill_id );
		}
		else if( skill_id == CodeDefine.SKILL_SWORDFIELD )
		{
		}
		
		// Every skill that is not SKILL_NONE reaches this line, whether or not a branch above
		// matched. Its id therefore has to index Xmls.Instance.activeEffects.
		int buffType = Xmls.Instance.activeEffects[skill_id].buffType;
		
		if( buffType != CodeDefine.BUFF_NONE )
		{
			LoadBuffResource( buffType );

			// pairBuffID is stored as text, and "n" means there is no paired buff. Any other value
			// is parsed as an integer buff type, and int.Parse throws if the text is not a number.
			if( Xmls.Instance.buffEffects[buffType].pairBuffID != "n" )
			{
				LoadBuffResource( int.Parse( Xmls.Instance.buffEffects[buffType].pairBuffID ) );
			}
		}
	}
}
