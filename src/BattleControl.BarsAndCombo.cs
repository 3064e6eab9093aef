/*
 * Spawns allied bot characters with their HP bars and speech boxes, and keeps the battle's combo,
 * hit and kill counters. CreateFriendBot builds a bot from the player's soldier record and the
 * Xmls tables, places it just left of mapLimitStart and adds it to arrCharacters. It then calls
 * CreateHpBar, which reads the level and name the bot already has. The HP bar and word box prefabs
 * are loaded on first use and kept in fields. A single combo label object is created once and
 * reused. CreateComboLog and ResetComboLog share comboCount, and CountKill passes monster and boss
 * kills on to QuestObserver and SetCollectionItem.
 */
using UnityEngine;

public partial class BattleControl : MonoBehaviour
{
    /// <summary>
    /// 아군 동료들 만들기.....
    /// </summary>
    /// <param name="char_id"></param>
    /// <param name="lv"></param>
    public void CreateFriendBot(int char_id, int lv)
    {
        // Base stats come from the user's soldier entry at char_id, via its nameId and the
        // requested level. Skills, actions and the display name come from the Xmls tables at the
        // same char_id, so char_id must be a valid index into both.
        CharacterData cData = CharacterData.CreateSoldier(UserData.Instance.mySoldiers[char_id].nameId, lv);

        Vector3 startPos = Vector3.zero;
        // The bot appears 50 units to the left of mapLimitStart, with its height randomised
        // between playHeroBasePosY minus screenOffsetDown and plus screenOffsetUp.
        startPos.x = mapLimitStart - 50.0f;
        startPos.y = playHeroBasePosY + Random.Range(-screenOffsetDown, screenOffsetUp); ;
        GameObject friend = Instantiate(friendGO, startPos, friendGO.transform.localRotation) as GameObject;
        // FriendAI is added here because ChangeCharacter is called on it further down, after
        // charID has been set.
        friend.AddComponent<FriendAI>();

        CharData charD = friend.GetComponent<CharData>();
        charD.charID = char_id;
        charD.charClass = cData.typeId;
        charD.sizeType = cData.sizeType;
        charD.team = CodeDefine.FRIEND;

        charD.level = cData.level;
        charD.hp = cData.hp;
        charD.hpMax = cData.hpMax;
        charD.hpGen = cData.hpGen;
        // If the source stats are fractional, these int casts drop the fraction toward zero; for
        // example 12.7 becomes 12.
        charD.atk = (int)cData.atk;
        charD.mAtk = (int)cData.mAtk;
        charD.def = (int)cData.def;
        charD.mDef = (int)cData.mDef;

        // All seven skill slots, the A slots included, are created as SkillType.Active.
        charD.skillBase1 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillBase1, SkillType.Active); 
        charD.skillBase2 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillBase2, SkillType.Active);
        charD.skillBase3 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillBase3, SkillType.Active);
        charD.skillBase4 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillBase4, SkillType.Active);

        charD.skillA1 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillA1, SkillType.Active);
        charD.skillA2 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillA2, SkillType.Active);
        charD.skillA3 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[char_id].skillA3, SkillType.Active);

        charD.actBase1 = Xmls.Instance.soldiers[char_id].actBase1;
        charD.actBase2 = Xmls.Instance.soldiers[char_id].actBase2;
        charD.actBase3 = Xmls.Instance.soldiers[char_id].actBase3;
        charD.actBase4 = Xmls.Instance.soldiers[char_id].actBase4;
        charD.actA1 = Xmls.Instance.soldiers[char_id].actA1;
        charD.actA2 = Xmls.Instance.soldiers[char_id].actA2;
        charD.actA3 = Xmls.Instance.soldiers[char_id].actA3;

        charD.acc = cData.acc;
        charD.avo = cData.avo;
        charD.cri = cData.cri;
        charD.criBns = cData.criBns;
        charD.res = cData.res;
        charD.hit = cData.hit;
        charD.moveSpd = cData.moveSpd;
        charD.atkSpd = cData.atkSpd;

        // The stored hand offset is mirrored when the sprite faces positive scale. For example,
        // with cData.handPosX = 10, a scale.x of 1 stores -10 and a scale.x of -1 stores 10.
        if (friend.GetComponent<Transform>().localScale.x > 0)
        {
            charD.handPosX = -cData.handPosX;
        }
        else
        {
            charD.handPosX = cData.handPosX;
        }
        charD.handPosY = cData.handPosY;

        GameObject effectPoint = Utility.FindGameObject(friend, "EffectPoint");
        Vector3 pos = Vector3.zero;
        // Combined with the mirroring above, the EffectPoint's local x is -cData.handPosX for
        // either nonzero facing. With 10: scale 1 gives 0 + (-10), and scale -1 gives 0 - 10. A
        // scale.x of exactly 0 gives +10 instead.
        if (friend.GetComponent<Transform>().localScale.x < 0)
            pos.x -= charD.handPosX;
        else
            pos.x += charD.handPosX;
        pos.y += charD.handPosY;
        effectPoint.GetComponent<Transform>().localPosition = pos;

        // 캐릭터가 가진 이펙트 설정하기
        friend.GetComponent<FriendAI>().ChangeCharacter(charD.charID);

        string friendName = "Bot";
        // The name must be set before CreateHpBar runs at the end of this method, because the bar
        // label is built from CharData.level and name.
        charD.charType = CodeDefine.CHARTYPE_BOT;
        charD.name = Xmls.Instance.soldierNames[char_id].name;

        string sSizeType = ReturnShadowSizeEndName(charD.sizeType);
        GameObject shGO = Utility.FindGameObject(friend, "Shadow");
        // The shadow sprite is chosen by size suffix; for example, size "M" gives
        // "character_shadow_m".
        shGO.GetComponent<tk2dSprite>().spriteId = shGO.GetComponent<tk2dSprite>().GetSpriteIdByName("character_shadow_" + sSizeType);
        friend.name = friendName;

        // The bot is registered in arrCharacters before its HP bar is attached.
        arrCharacters.Add(friend);

        // Hp Bar 만들기
        charD.SetHpBar(CreateHpBar(friend, CodeDefine.HPBAR_WHITE));
    }

    /// <summary>
    /// Maps "S" to "s" and "M" to "m". Every other value, including null or "L", falls through to
    /// "l".
    /// </summary>
    public string ReturnShadowSizeEndName(string size_type)
    {
        if (size_type == "S") return "s";
        else if (size_type == "M") return "m";
        else return "l";
    }

    /// <summary>
    /// HpBar를 만들어 주는 함수
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public GameObject CreateHpBar(GameObject target, int type)
    {
        // The prefab is loaded once and cached in hpBarGO for later bars.
        if (hpBarGO == null)
            hpBarGO = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel HpBar");

        GameObject createGo = Instantiate(hpBarGO, target.transform.position, target.transform.localRotation) as GameObject;
        // The bar is linked to its target through SetMasterGameObject.
        createGo.GetComponent<CharHpBar>().SetMasterGameObject(target);

        // GetComponentsInChildren includes the root and skips inactive children. If several
        // children share a name, the last one found wins.
        Transform[] tr = createGo.GetComponentsInChildren<Transform>();
        GameObject nameText = null;
        GameObject foreGround = null;

        for (int i = 0; i < tr.Length; i++)
        {
            if (tr[i].gameObject.name == "Label Name")
                nameText = tr[i].gameObject;

            if (tr[i].gameObject.name == "Foreground")
                foreGround = tr[i].gameObject;
        }

        // When no "Label Name" child is found, the bar is returned unstyled, and the foreground
        // sprite is not set either.
        if (nameText != null)
        {
            // The label reads "LV.<level> <name>"; for example, level 5 gives "LV.5 " followed by
            // the name.
            nameText.GetComponent<UISysFontLabel>().Text = "LV." + target.GetComponent<CharData>().level + " " + target.GetComponent<CharData>().name;
            nameText.GetComponent<UISysFontLabel>().MakePixelPerfect();

            if (foreGround != null)
            {
                // White, yellow and blue share guage00 and differ only in label colour. Subboss
                // uses guage01. Any other type value falls to the last branch with guage02.
                if (type == CodeDefine.HPBAR_WHITE)
                {
                    foreGround.GetComponent<UIFilledSprite>().spriteName = "ui_battle_mon_hp_guage00";
                    nameText.GetComponent<UISysFontLabel>().color = new Color(1, 1, 1, 1);
                }
                else if (type == CodeDefine.HPBAR_YELLOW)
                {
                    foreGround.GetComponent<UIFilledSprite>().spriteName = "ui_battle_mon_hp_guage00";
                    // The colours are 0–255 RGB values scaled to 0–1; this one is (255, 243, 44).
                    nameText.GetComponent<UISysFontLabel>().color = new Color(1.0f, 243.0f / 255.0f, 44.0f / 255.0f, 1);
                }
                else if (type == CodeDefine.HPBAR_BLUE)
                {
                    foreGround.GetComponent<UIFilledSprite>().spriteName = "ui_battle_mon_hp_guage00";
                    nameText.GetComponent<UISysFontLabel>().color = new Color(108.0f / 255.0f, 215.0f / 255.0f, 1.0f, 1);
                }
                else if (type == CodeDefine.HPBAR_SUBBOSS)
                {
                    foreGround.GetComponent<UIFilledSprite>().spriteName = "ui_battle_mon_hp_guage01";
                    nameText.GetComponent<UISysFontLabel>().color = new Color(36.0f / 255.0f, 243.0f / 255.0f, 95.0f / 255.0f, 1);
                }
                else
                {
                    foreGround.GetComponent<UIFilledSprite>().spriteName = "ui_battle_mon_hp_guage02";
                    nameText.GetComponent<UISysFontLabel>().color = new Color(1.0f, 63.0f / 255.0f, 176.0f / 255.0f, 1);
                }
            }
        }

        return createGo;
    }

    /// <summary>
    /// Picks a random localized phrase for word_type and shows it in a speech box above target. Any
    /// unmatched word_type leaves the phrase empty, and the box is still spawned.
    /// </summary>
    public void CreateCharWordBox(GameObject target, int word_type)
    {
        // This cached prefab is shared with the string overload below.
        if (cWordBox == null)
            cWordBox = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel CharWordBox");

        string pharase = string.Empty;

        int rndNum = 0;
        if (word_type == CodeDefine.WORDBOX_HELPME)
        {
            // The integer Random.Range excludes its upper bound, so this draws 0 to 198. Values
            // 0–99 give the first phrase (100 values) and 100–198 give the second (99 values).
            rndNum = Random.Range(0, 199);
            if (rndNum < 100)
                pharase = StringText.Init(StringId.Str_AIHelpMe00);
            else
                pharase = StringText.Init(StringId.Str_AIHelpMe01);
        }
        else if (word_type == CodeDefine.WORDBOX_HIT)
        {
            // Draws 0 to 298 in buckets of 100. The last phrase gets 200–298, which is 99 values.
            rndNum = Random.Range(0, 299);
            if (rndNum < 100)
                pharase = StringText.Init(StringId.Str_AIHit00);
            else if (rndNum < 200)
                pharase = StringText.Init(StringId.Str_AIHit01);
            else
                pharase = StringText.Init(StringId.Str_AIHit02);
        }
        else if (word_type == CodeDefine.WORDBOX_TALK)
        {
            // Draws 0 to 498 in five buckets. The fifth phrase gets 400–498.
            rndNum = Random.Range(0, 499);
            if (rndNum < 100)
                pharase = StringText.Init(StringId.Str_AITalk00);
            else if (rndNum < 200)
                pharase = StringText.Init(StringId.Str_AITalk01);
            else if (rndNum < 300)
                pharase = StringText.Init(StringId.Str_AITalk02);
            else if (rndNum < 400)
                pharase = StringText.Init(StringId.Str_AITalk03);
            else
                pharase = StringText.Init(StringId.Str_AITalk04);
        }
        else if (word_type == CodeDefine.WORDBOX_DEAD)
        {
            // Draws 0 to 398. The fourth phrase gets 300–398.
            rndNum = Random.Range(0, 399);
            if (rndNum < 100)
                pharase = StringText.Init(StringId.Str_AIDead00);
            else if (rndNum < 200)
                pharase = StringText.Init(StringId.Str_AIDead01);
            else if (rndNum < 300)
                pharase = StringText.Init(StringId.Str_AIDead02);
            else
                pharase = StringText.Init(StringId.Str_AIDead03);
        }
        else if (word_type == CodeDefine.WORDBOX_RUN)
        {
            rndNum = Random.Range(0, 199);
            if (rndNum < 100)
                pharase = StringText.Init(StringId.Str_AIRun00);
            else
                pharase = StringText.Init(StringId.Str_AIRun01);
        }

        GameObject createGo = Instantiate(cWordBox, target.transform.position, target.transform.localRotation) as GameObject;
        createGo.GetComponent<CharWordBox>().SetMasterGameObject(target, pharase);
    }

    /// <summary>
    /// Shows caller-supplied text in the same speech box prefab, with no phrase selection.
    /// </summary>
    public void CreateCharWordBox(GameObject target, string ment)
    {
        if (cWordBox == null)
            cWordBox = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel CharWordBox");

        GameObject createGo = Instantiate(cWordBox, target.transform.position, target.transform.localRotation) as GameObject;
        createGo.GetComponent<CharWordBox>().SetMasterGameObject(target, ment);
    }

    /// <summary>
    /// Called once per combo hit. It raises both the running combo and the battle-wide comboTotal,
    /// and reloads comboChecker to 2.0.
    /// </summary>
    public void CreateComboLog()
    {
        comboCount++;
        comboTotal++;
        comboChecker = 2.0f;

        string numStr = string.Empty;
        // The count is zero-padded to three digits after "c": 7 gives "c007", 42 gives "c042", and
        // 123 or more is used as is, e.g. "c123".
        if (comboCount < 10)
            numStr = "c00" + comboCount;
        else if (comboCount < 100)
        {
            numStr = "c0" + comboCount;
        }
        else
        {
            numStr = "c" + comboCount;
        }

        // After the first hit, the existing label is reused through Reset instead of being created
        // again.
        if (comboLogGO != null)
        {
            comboLogGO.GetComponent<ComboLogController>().Reset(numStr);
        }
        else
        {
            // The generation point is found by object name only when the field is still empty.
            if (comboGenPoint == null)
                comboGenPoint = GameObject.Find("Combo Gen Point");

            GameObject com = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/ComboItem");

            Vector3 pos = comboGenPoint.transform.position;
            // The label is placed 1.4166666 units to the right of the generation point.
            pos.x = comboGenPoint.transform.position.x + 1.4166666f;

            comboLogGO = Instantiate(com, pos, comboGenPoint.transform.localRotation) as GameObject;
            // The 1/240 scale is applied to the newly created instance.
            comboLogGO.GetComponent<Transform>().localScale = new Vector3(1.0f / 240.0f, 1.0f / 240.0f, 1.0f / 240.0f);
            comboLogGO.GetComponentInChildren<UILabel>().text = numStr;
            // In Unity, assigning transform.parent keeps the world position, so the offset set
            // above stays where it is.
            comboLogGO.transform.parent = comboGenPoint.transform;
        }
    }

    /// <summary>
    /// Ends the current combo. comboMax keeps the highest count reached, and comboTotal is left
    /// untouched.
    /// </summary>
    public void ResetComboLog()
    {
        if (comboCount > comboMax)
        {
            comboMax = comboCount;
        }
        comboCount = 0;
    }

    public GameObject GetComboLogGenPoint()
    {
        return comboGenPoint;
    }

    public void CountHit()
    {
        hitCount++;
    }

    /// <summary>
    /// killCount rises for every death passed in, allies included. Quest actions are sent only for
    /// monster and boss char types.
    /// </summary>
    public void CountKill(CharData cd)
    {
        killCount++;

        // char type이 몬스터인 것만 확인 / 아군이 죽은 경우는 아예 빠진다.
        if (cd.charType == CodeDefine.CHARTYPE_MONSTER || cd.charType == CodeDefine.CHARTYPE_BOSS)
        {
            if (cd.charID == CodeDefine.MONSTER_GOBLIN1_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSword01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN1_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSpear01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN1_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinBow01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN2_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSword02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN2_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSpear02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN2_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinBow02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN3_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSword03_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN3_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSpear03_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN3_BOW)
            {
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN4_MACE)
            {
                // Kills of the fourth-tier goblins also count toward the shared
                // QAB_Goblin04All_Kill action; the mace and spear kills additionally send their
                // own action.
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSword04_Kill);
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Goblin04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN4_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GoblinSpear04_Kill);
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Goblin04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_GOBLIN4_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Goblin04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC1_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC1_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSpear01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC1_BOW)
            {
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC2_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword02_Kill);
                // Orc2 mace and spear kills each also feed the combined Sword02/Spear02 action.
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword02_OrcSpear02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC2_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSpear02_Kill);
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword02_OrcSpear02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC2_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcBow02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC3_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword03_Kill);
                // All three third-tier orcs report to QAB_Orc03All_Kill, and the mace kill also
                // sends its own action.
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc03All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC3_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc03All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC3_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc03All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC4_MACE)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcSword04_Kill);
                // All three fourth-tier orcs report to QAB_Orc04All_Kill.
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC4_SPEAR)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_ORC4_BOW)
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Orc04All_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_MBOSS00) // 골렘
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Golem01_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_MBOSS01) // 트리엔트
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Ent02_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_MBOSS02) // 화이트베어
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_WhiteBear03_Kill);
            }
            else if (cd.charID == CodeDefine.MONSTER_MBOSS03) // 마그마골렘
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_MagmaGolem04_Kill);
            }

            else if (cd.charID == CodeDefine.MONSTER_BOSS00) // 01 홉고블린
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HobGoblin01_Kill);
            }

            else if (cd.charID == CodeDefine.MONSTER_BOSS01) // 02 오크로드
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_OrcLord02_Kill);
            }

            else if (cd.charID == CodeDefine.MONSTER_BOSS02) // 03 예티
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Yettie03_Kill);
            }

            else if (cd.charID == CodeDefine.MONSTER_BOSS03) // 04 이프리트
            {
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Ifrit_Kill);
            }

            // Every monster or boss kill reaches these two calls, including ids that matched no
            // branch above.
            SetCollectionItem(cd.charID);
            QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Monster_Kill);
        }
    }
}
