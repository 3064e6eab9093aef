/*
 * Spawns the enemies listed in arrGen for the current genPosition, splits the spawned monsters
 * into groups, places each group on the map with a formation and an AI pattern, and spawns the
 * player's deployed soldiers as friendly bots. GenAI creates characters through CreateEnemy, walks
 * arrGroupGenList to write groupID, groupInPosIdx, groupSize and groupLeaderKey onto each EnemyAI,
 * and then calls SetGroupPosition with the number of groups. SetGroupPosition reads those values
 * back from arrCharacters, picks an anchor point for each group, and hands each member to
 * SetGroupInPosition. SetGroupInPosition adds a per-member offset from the GetGroupInFomation
 * helpers and sets the AI pattern. The boss id and level stored while spawning are returned by
 * GetBossID and GetBossLv.
 */
using UnityEngine;

public partial class BattleControl : MonoBehaviour
{
/// <summary>
/// Spawns every arrGen entry whose genPosition matches this.genPosition, then groups the monsters
/// found in arrGroupGenList and positions them. The list is emptied first so that no entry left
/// over from an earlier call is grouped again.
/// </summary>
private void GenAI()
{
arrGroupGenList.Clear();

int i, j, k;
int ea, type, id, grade;
bool bossFlag;
int lv;
int group_limit;
int group_type;
int group_inpos;
int group_boss;
int group_order;
int group_size = 0;
// Holds the highest order value among the matching entries; group filling starts at this order and
// walks down toward 0.
int order_count = 0;
// Sums the ea of the goblin and orc bow entries, which decides whether a separate bow line is
// formed.
int group_normal = 0;
Vector3 pos;
int group_count;
bool genable;

for (i = 0; i < this.arrGen.Count; i++)
{
if (((GenData)this.arrGen[i]).genPosition != this.genPosition)
continue;

ea = ((GenData)this.arrGen[i]).ea;
type = ((GenData)this.arrGen[i]).charType;
id = ((GenData)this.arrGen[i]).charID;
grade = ((GenData)this.arrGen[i]).grade;
bossFlag = ((GenData)this.arrGen[i]).isBoss;
lv = ((GenData)this.arrGen[i]).level;
group_order = ((GenData)this.arrGen[i]).order;
if (order_count < group_order) {
order_count = group_order;
}

if (type == CodeDefine.CHARTYPE_MONSTER)
{
// Bow variants add their whole ea to group_normal, but every monster, bow or not, is still spawned
// ea times below.
if (id == CodeDefine.MONSTER_GOBLIN1_BOW ||
id == CodeDefine.MONSTER_GOBLIN2_BOW ||
id == CodeDefine.MONSTER_GOBLIN3_BOW ||
id == CodeDefine.MONSTER_GOBLIN4_BOW ||
id == CodeDefine.MONSTER_ORC1_BOW ||
id == CodeDefine.MONSTER_ORC2_BOW ||
id == CodeDefine.MONSTER_ORC3_BOW ||
id == CodeDefine.MONSTER_ORC4_BOW )
group_normal += ea;
for (j = 0; j < ea; j++)
{
CreateEnemy(type, id, grade, lv, bossFlag, group_order, false);
}
}
else if (type == CodeDefine.CHARTYPE_BOSS)
{
// A boss is announced only when none exists yet. No CreateEnemy call is made here: the branch
// stores bossId and bosslv, plays the summon effect at the camera x and hero base height, fades
// the overlay and swaps the BGM.
if (!CheckArrCharactersType(CodeDefine.CHARTYPE_BOSS))
{
pos = enemyGO.transform.position;
pos.x = mapCamPosX;
pos.y = playHeroBasePosY;
bossId = id;
bosslv = lv;
CreateSubEffect(CodeDefine.CAST_SOMBOSS00, 0, pos, enemyGO, false, false, 0.0f, 100.0f, 0.0f);
SetOverlayFadeOut();
StopSound(BattleSound.BGM);
PlaySound(BattleSound.BGM_007_BATTLE2);
}
}
else if (type == CodeDefine.CHARTYPE_BOT || type == CodeDefine.CHARTYPE_ENEMYBOT)
{
for (j = 0; j < ea; j++)
{
CreateEnemy(type, id, grade, lv, bossFlag, group_order, false);
}
}
else if (type == CodeDefine.CHARTYPE_ENEMYHERO)
{
// Enemy heroes spawn only when none are present, and always with the boss flag set, whatever the
// entry's isBoss says.
if (!CheckArrCharactersType(CodeDefine.CHARTYPE_ENEMYHERO))
{
for (j = 0; j < ea; j++)
{
CreateEnemy(type, id, grade, lv, true, group_order, false);
}
}
}
}

group_count = 0;
// Grouping runs only when the list holds something; otherwise group_count stays 0 and
// SetGroupPosition places nothing.
if (arrGroupGenList.Count > 0)
{
// group_type starts at -1 so that the first increment below yields group id 0. group_inpos is the
// order currently being filled, and it starts at the highest order.
group_type = -1;
group_inpos = order_count;
group_boss = -1;
group_order = 0;
group_limit = 0;
// The int Random.Range excludes its maximum, so this draws 0..199, and the bow line forms in 60 of
// 200 cases (30%). It forms only when more bow units were requested than groupMinAIEA.
if (group_normal > groupMinAIEA && Random.Range(0, 200) < 60)
{
group_type = 0;
group_limit = groupMinAIEA;
group_count++;
// Takes the first groupMinAIEA bow troopers in list order as group 0, with groupInPosIdx counting
// down from groupMinAIEA-1 to 0.
for (k = 0; k < arrGroupGenList.Count && group_limit > 0; k++)
{
if (((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charType != CodeDefine.CHARTYPE_MONSTER)
continue;
if (((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_GOBLIN1_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_GOBLIN2_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_GOBLIN3_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_GOBLIN4_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_ORC1_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_ORC2_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_ORC3_BOW ||
((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charID == CodeDefine.MONSTER_ORC4_BOW )
{
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupID = group_type;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupInPosIdx = group_limit - 1;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupSize = groupMinAIEA;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupPattern = CodeDefine.GROUPTYPE_BOWTROOPER;
// The scan stops once group_limit reaches 0, so bow troopers past groupMinAIEA stay in the list
// and are grouped with ordinary monsters below.
group_limit--;

// k is stepped back after removing at k, so the next element is examined too.
arrGroupGenList.RemoveAt(k);
k--;
}
}
}
// Resetting group_limit to 0 makes the loop's first pass skip assignment and open a new group.
group_limit = 0;

genable = true;
// Each pass assigns at most one monster to the open group, and the loop ends only when
// arrGroupGenList is empty.
while (genable)
{
if (group_limit > 0)
{
int group_select = 0;
for (k = 0; k < arrGroupGenList.Count; k++)
{
if (((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().charType != CodeDefine.CHARTYPE_MONSTER)
continue;

// Takes the first monster in the list whose order equals group_inpos. groupInPosIdx counts down,
// so in a group of 3 the members get 2, 1 and 0 in the order they are picked. The keyID of the
// first member picked becomes groupLeaderKey for the whole group.
if (group_inpos == ((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().order)
{
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupID = group_type;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupInPosIdx = group_limit - 1;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupSize = group_size;
if (group_boss == -1)
group_boss = ((GameObject)this.arrGroupGenList[k]).GetComponent<CharData>().keyID;
((GameObject)this.arrGroupGenList[k]).GetComponent<EnemyAI>().groupLeaderKey = group_boss;

group_select++;
group_limit--;
group_order--;
arrGroupGenList.RemoveAt(k);
break;
}
}

// group_order is how many members are still to be taken from the current order. When it reaches 0,
// a new quota of 1..group_limit is drawn and group_inpos drops one order. Example: size 3,
// order_count 2 and a quota of 2 take two members from order 2; the next quota is
// Random.Range(0,1)+1 = 1, and order 1 supplies the last member.
if (group_order == 0)
{
group_order = Random.Range(0, group_limit) + 1;
if (group_limit > 0 && order_count > 0)
group_inpos--;
} 
else if (group_select == 0 &&  order_count > 0)
{
group_inpos--;
}
} 

// Wraps back to the highest order after passing 0, so the orders are searched in a cycle.
if (group_inpos < 0)
{
group_inpos = order_count;
}

if (arrGroupGenList.Count == 0)
{
genable = false;
break;
}

// Opens a new group once the previous one is full. Its size is drawn from groupMinAIEA to
// groupMaxAIEA inclusive (the +1 offsets the exclusive int maximum), and filling restarts at the
// highest order.
if (group_limit <= 0)
{
group_type++;
group_boss = -1;
group_limit = Random.Range(this.groupMinAIEA, this.groupMaxAIEA + 1);
group_size = group_limit;
group_order = Random.Range(0, group_limit) + 1;
group_inpos = order_count;
// group_count counts ordinary groups and, when formed, the bow line, which has groupID 0. Without
// the bow line the first ordinary group gets 0, because group_type starts at -1 and is raised here.
group_count++;
}
}
} 

// Group ids in use run from 0 to group_count-1, and SetGroupPosition loops over exactly that
// range.
SetGroupPosition(group_count);
}


/// <summary>
/// Gives each group id below groupCount a random group pattern and an anchor point, then places
/// every monster in arrCharacters that carries that groupID. Each branch covers one group count
/// from 1 to 12. The first member found supplies the groupSize used to choose the formation type.
/// </summary>
public void SetGroupPosition(int groupCount)
{
// posX1 is the front column, 150 units before mapLimitEnd, and posX2 is the step between columns.
// posY1 and posY2 give a two-row layout, and posY3 and posY4 give a three-row layout with 25-unit
// margins.
float posX1 = mapLimitEnd - 150.0f;
float posX2 = (this.mapPartW - 400.0f) / 4f;
float posY1 = (playHeroBasePosY + this.screenOffsetUp / 2.0f);
float posY2 = (this.screenOffsetUp + this.screenOffsetDown) / 2.0f;
float posY3 = playHeroBasePosY + this.screenOffsetUp - 25.0f;
float posY4 = (this.screenOffsetUp - 25.0f + (screenOffsetDown - 25.0f)) / 3.0f;

int  x;
int  group_id;
int  system_rand;
int  group_pattern;
int  group_max1 = 0;

float pos_x1 = 0.0f;
float pos_y1 = 0.0f;
float pos_x2 = 0.0f;
float pos_y2 = 0.0f;

for (int i = 0; i < groupCount; i++)
{
// Draws 0..399: vertical and normal scouting 10% each, horizontal and explorer scouting 5% each,
// stand 30%, sleep 20%, and the per-member random mix the remaining 20%.
system_rand = Random.Range(0, 400);
if (system_rand < 40)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSCOUT_V;
}
else if (system_rand < 80)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSCOUT_N;
}
else if (system_rand < 100)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSCOUT_H;
}
else if (system_rand < 120)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSCOUT_E;
}
else if (system_rand < 240)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSTAND;
}
else if (system_rand < 320)
{
group_pattern = CodeDefine.GROUPTYPE_ALLSLEEP;
}
else
{
group_pattern = CodeDefine.GROUPTYPE_ALLRANDOM;
}

// Only the first monster of group i is needed to compute the anchor, so the loop breaks after it.
// pos1 serves the lower ids and pos2 the rest, split the same way as in the placing loop below.
for (x = 0; x < arrCharacters.Count; x++)
{
if (((GameObject)arrCharacters[x]).GetComponent<CharData>().charType != CodeDefine.CHARTYPE_MONSTER)
continue;

group_id = ((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupID;
if (i != group_id)
continue;

// With one or two groups, each group sits one column behind the front, one column per group id.
// With three or four, placement starts at the front column. Each group gets a random height.
if (groupCount <= 2)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
pos_x1 = posX1 - posX2 - posX2 * (group_id % 4);
pos_y1 = playHeroBasePosY + Random.Range(-this.screenOffsetDown, this.screenOffsetUp);
pos_x2 = pos_x1;
pos_y2 = pos_y1;
}
else if (groupCount <= 4)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
pos_x1 = posX1 - posX2 * (group_id % 4);
pos_y1 = playHeroBasePosY + Random.Range(-this.screenOffsetDown, this.screenOffsetUp);
pos_x2 = pos_x1;
pos_y2 = pos_y1;
}
else if (groupCount == 5)
{
// Ids 0 and 1 share the front column in the two rows. Ids 2..4 go 1, 2 and 3 columns back at
// random heights; for example, id 4 gives (4-1)%4 = 3.
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
pos_x1 = posX1;
pos_y1 = posY1 - posY2 * (group_id % 2);
pos_x2 = posX1 - posX2 * ((group_id - 2 + 1) % 4);
pos_y2 = playHeroBasePosY + Random.Range(-this.screenOffsetDown, this.screenOffsetUp);
}
else if (groupCount == 6)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Ids 0..3 fill two columns of two rows (column id/2, row id%2). Ids 4 and 5 go 2 and 3 columns
// back, from (id-2)%4.
pos_x1 = posX1 - posX2 * (group_id / 2);
pos_y1 = posY1 - posY2 * (group_id % 2);
pos_x2 = posX1 - posX2 * ((group_id - 4 + 2) % 4);
pos_y2 = playHeroBasePosY + Random.Range(-this.screenOffsetDown, this.screenOffsetUp);
}
else if (groupCount == 7)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Ids 0..5 fill three columns of two rows, and id 6 goes three columns back, since (6-6+3)%4 = 3.
pos_x1 = posX1 - posX2 * (group_id / 2);
pos_y1 = posY1 - posY2 * (group_id % 2);
pos_x2 = posX1 - posX2 * ((group_id - 6 + 3) % 4);
pos_y2 = playHeroBasePosY + Random.Range(-this.screenOffsetDown, this.screenOffsetUp);
}
else if (groupCount == 8)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Eight groups fill four columns of two rows.
pos_x1 = posX1 - posX2 * (group_id / 2);
pos_y1 = posY1 - posY2 * (group_id % 2);
pos_x2 = pos_x1;
pos_y2 = pos_y1;
}
else if (groupCount == 9)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Ids 0..2 stack in three rows at the front column. Ids 3..8 fill columns 1..3 in two rows; for
// example, id 5 gives column (5-1)/2 = 2 and row (5-1)%2 = 0.
pos_x1 = posX1;
pos_y1 = posY3 - posY4 * (group_id % 3);
pos_x2 = posX1 - posX2 * ((group_id - 1) / 2);
pos_y2 = posY1 - posY2 * ((group_id - 1) % 2);
}
else if (groupCount == 10)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Ids 0..5 fill two columns of three rows. Ids 6..9 fill columns 2 and 3 in two rows; for example,
// id 8 gives column (8-6)/2+2 = 3 and row (8-1)%2 = 1.
pos_x1 = posX1 - posX2 * (group_id / 3);
pos_y1 = posY3 - posY4 * (group_id % 3);
pos_x2 = posX1 - posX2 * ((group_id - 6) / 2 + 2);
pos_y2 = posY1 - posY2 * ((group_id - 1) % 2);
}
else if (groupCount == 11)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Ids 0..8 fill three columns of three rows, and ids 9 and 10 share column 3 in rows 0 and 1.
pos_x1 = posX1 - posX2 * (group_id / 3);
pos_y1 = posY3 - posY4 * (group_id % 3);
pos_x2 = posX1 - posX2 * ((group_id - 9) / 2 + 3);
pos_y2 = posY1 - posY2 * ((group_id - 1) % 2);
}
else if (groupCount == 12)
{
group_max1 = GetGroupFomationType(((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupSize);
// Twelve groups fill four columns of three rows.
pos_x1 = posX1 - posX2 * (group_id / 3);
pos_y1 = posY3 - posY4 * (group_id % 3);
pos_x2 = pos_x1;
pos_y2 = pos_y1;
}
break;
}

for (x = 0; x < arrCharacters.Count; x++)
{
if (((GameObject)arrCharacters[x]).GetComponent<CharData>().charType != CodeDefine.CHARTYPE_MONSTER)
continue;

group_id = ((GameObject)arrCharacters[x]).GetComponent<EnemyAI>().groupID;
if (i != group_id)
continue;

// These id thresholds match the pos1/pos2 split used when the anchor was computed.
if (groupCount <= 4)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else if (groupCount == 5)
{
if (group_id < 2)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 6)
{
if (group_id < 4)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 7)
{
if (group_id < 6)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 8)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else if (groupCount == 9)
{
if (group_id < 3)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 10)
{
if (group_id < 6)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 11)
{
if (group_id < 9)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
else
{
SetGroupInPosition(x, pos_x2, pos_y2, group_max1, group_pattern);
}
}
else if (groupCount == 12)
{
SetGroupInPosition(x, pos_x1, pos_y1, group_max1, group_pattern);
}
}
}
}


/// <summary>
/// Moves arrCharacters[index] to the anchor, keeping its z, and stores the bare anchor in groupPos
/// before any member offset is added.
/// </summary>
private void SetGroupInPosition(int index, float pos_x, float pos_y, int formation, int group_type)
{
	Vector3 tmp_vector;
	tmp_vector = ((GameObject)this.arrCharacters[index]).GetComponent<Transform>().position;

	tmp_vector.x = pos_x;
	tmp_vector.y = pos_y;

	((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupPos = tmp_vector;

	int max_count = ((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupSize;
	int in_position = ((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupInPosIdx;

	if (((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupPattern == CodeDefine.GROUPTYPE_BOWTROOPER)
	{
		int dx = ((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupInPosIdx;
		if (((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupSize % 2 == 0)
		{
			if (dx % 2 == 0)
			{
				tmp_vector.y += -12.0f + (-(dx / 2) * 24.0f);
			}
			else
			{
				tmp_vector.y += 12.0f + (((dx - 1) / 2) * 24.0f);
			}
		}
		else
		{
			if (dx == 0)
			{
			}
			else if (dx % 2 == 0)
			{
				tmp_vector.y += -(dx / 2) * 24.0f;
			}
			else
			{
				tmp_vector.y += ((dx + 1) / 2) * 24.0f;
			}
		}
		((GameObject)this.arrCharacters[index]).GetComponent<Transform>().position = tmp_vector;
		((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_BOWTROOPER);

	}
	else
	{
		((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().groupPattern = group_type;
		// Other monsters take the group's pattern and get x and y offsets from their slot index
		// and the group's formation type.
		tmp_vector.x += GetGroupInFomationX(max_count, in_position, formation);
		tmp_vector.y += GetGroupInFomationY(max_count, in_position, formation);

		((GameObject)this.arrCharacters[index]).GetComponent<Transform>().position = tmp_vector;

		// The four MONSTER_MBOSS ids always get AI_SCOUT_VERTICAL, whatever pattern the group
		// drew.
		if (((GameObject)this.arrCharacters[index]).GetComponent<CharData>().charID == CodeDefine.MONSTER_MBOSS00 ||
			((GameObject)this.arrCharacters[index]).GetComponent<CharData>().charID == CodeDefine.MONSTER_MBOSS01 ||
			((GameObject)this.arrCharacters[index]).GetComponent<CharData>().charID == CodeDefine.MONSTER_MBOSS02 ||
			((GameObject)this.arrCharacters[index]).GetComponent<CharData>().charID == CodeDefine.MONSTER_MBOSS03)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_VERTICAL);
		} 
		else if (group_type == CodeDefine.GROUPTYPE_ALLSCOUT_V)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_VERTICAL);
		}
		else if (group_type == CodeDefine.GROUPTYPE_ALLSCOUT_N)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_NORMAL);
		}
		else if (group_type == CodeDefine.GROUPTYPE_ALLSCOUT_H)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_HORIZONTAL);
		}
		else if (group_type == CodeDefine.GROUPTYPE_ALLSCOUT_E)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_EXPLOROR);
		}
		else if (group_type == CodeDefine.GROUPTYPE_ALLSTAND)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetRandomAIPattern();
		}
		else if (group_type == CodeDefine.GROUPTYPE_ALLSLEEP)
		{
			((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SLEEP);
		}
		else
		{
			// The random pattern rolls again for each member over 0..299: one sixth vertical
			// scout, one sixth normal scout, one third SetRandomAIPattern and one third sleep.
			int system_rand = Random.Range(0, 300);
			if (system_rand < 50)
			{
				((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_VERTICAL);
			}
			else if (system_rand < 100)
			{
				((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SCOUT_NORMAL);
			}
			else if (system_rand < 200)
			{
				((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetRandomAIPattern();
			}
			else
			{
				((GameObject)this.arrCharacters[index]).GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_SLEEP);
			}
		}
	}
}

/// <summary>
/// Size 2 yields 0 or 1, and size 3 yields 0, 1 or 2, because Random.Range(0, 199) draws 0..198 and
/// integer division by 100 truncates (100..198 give 1). Every other size returns 0.
/// </summary>
private int GetGroupFomationType(int group_size)
{
if(group_size == 1)
{
return 0;
}
else if(group_size == 2)
{
return Random.Range(0, 199) / 100;
}
else if(group_size == 3)
{
return Random.Range(0, 299) / 100;
}
else if(group_size == 4)
{
return 0;

}
return 0;
}


private float GetGroupInFomationX(int group_size, int in_idx, int formation)
{
if(group_size == 1)
{
return 0.0f;
}
else if(group_size == 2)
{
// Sizes 2 and 3 scatter every member over -75..74 around the anchor x.
return -75.0f + Random.Range(0, 150);

}
else if(group_size == 3)
{
return -75.0f + Random.Range(0, 150);

}
else if(group_size == 4)
{
// Size 4 puts slot 0 at -75 and slot 3 at +60, both on the centre line because their y offset is
// 0. Slots 1 and 2 sit between them at -50..49, forming a diamond together with
// GetGroupInFomationY.
if(in_idx == 0)
{
return -75.0f;
}
else if(in_idx == 1)
{
return -50.0f + Random.Range(0, 100);
}
else if(in_idx == 2)
{
return -50.0f + Random.Range(0, 100);
}
return 60.0f;
}

// Above 4 members, slot 0 lands at -25..49. Slots 1 and 2 go 30..74 toward lower x, and slot 3 and
// every later slot go 30..74 toward higher x.
if(in_idx == 0)
{
return Random.Range(-25, 50);
}
else if(in_idx == 1)
{
return 0.0f - Random.Range(30, 75);
}
else if(in_idx == 2)
{
return 0.0f - Random.Range(30, 75);
}
else if(in_idx == 3)
{
return 0.0f + Random.Range(30, 75);
}
return 0.0f + Random.Range(30, 75);
}

private float GetGroupInFomationY(int group_size, int in_idx, int formation)
{
if(group_size == 1)
{
return 0.0f;
}
else if(group_size == 2)
{
// For pairs, formation 0 puts slot 0 above the anchor and slot 1 below it; formation 1 swaps them.
if(formation == 0)
{
if(in_idx == 0)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
else
{
if(in_idx == 0)
{
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
}
else if(group_size == 3)
{
// In every variant, size 3 keeps slot 0 on the line with slot 1 above and slot 2 below. Only
// formation 0 starts the lower offset at 20 instead of 15.
if(formation == 0)
{
if(in_idx == 0)
{
return 0.0f;
}
else if(in_idx == 1)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
return -(float)Random.Range(20, FIRETRAP_LIMIT);
}
else if(formation == 1)
{
if(in_idx == 0)
{
return 0.0f;
}
else if(in_idx == 1)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
else
{
if(in_idx == 0)
{
return 0.0f;
}
else if(in_idx == 1)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
}
else if(group_size == 4)
{
// Slots 0 and 3 stay on the line so that, with their x offsets, they form the front and back of
// the diamond.
if(in_idx == 0)
{
return 0.0f;
}
else if(in_idx == 1)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
else if(in_idx == 2)
{
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
else
{
return 0.0f;
}
}

// Above 4 members, slot 0 stays on the line and slots 1 and 3 go up. Slot 2 and every slot from 4
// on go down.
if(in_idx == 0)
{
return 0.0f;
}
else if(in_idx == 1)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
else if(in_idx == 2)
{
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}
else if(in_idx == 3)
{
return (float)Random.Range(15, FIRETRAP_LIMIT);
}
return -(float)Random.Range(15, FIRETRAP_LIMIT);
}




/// <summary>
/// Creates a friendly bot for each of the player's soldiers whose usedType is not BTLPOS_NONE. A
/// soldier is skipped when its nameId already matches the charID of a CHARTYPE_BOT in
/// arrCharacters.
/// </summary>
public void GenMySoldiers()
{

if (UserData.Instance.mySoldiers != null)
{
for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++)
{
if (UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE)
{
bool same_found = false;
if (arrCharacters != null)
{
for (int k = 0; k < arrCharacters.Count; k++)
{
if (((GameObject)this.arrCharacters[k]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOT && ((GameObject)this.arrCharacters[k]).GetComponent<CharData>().charID == UserData.Instance.mySoldiers[i].nameId)
{
same_found = true;
break;
}
}
}
if(!same_found)
CreateFriendBot(UserData.Instance.mySoldiers[i].nameId, UserData.Instance.mySoldiers[i].level);
}
}
}
}

/// <summary>
/// Creates count friendly bots when at least one soldier is deployed, cycling through deployed
/// soldiers in list order at level plus add_lv, with no duplicate check. Example: count 5 with A
/// and B deployed gives A, B, A, B, A. Count passes are enough because each pass adds at least one
/// bot; with none deployed, nothing is created.
/// </summary>
public void GenCountMySoldiers(int count, int add_lv)
{
if (UserData.Instance.mySoldiers != null)
{
int gen_count = 0;
for (int j=0;j<count;j++)
{
for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++)
{
if (UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE)
{
CreateFriendBot(UserData.Instance.mySoldiers[i].nameId, (UserData.Instance.mySoldiers[i].level + add_lv));

gen_count++;
if (gen_count >= count)
{
return;
}
}
}
}
}

}


public int GetBossID()
{
// Returns bossId as stored by GenAI's boss branch.
return bossId;
}


public int GetBossLv()
{
// Returns bosslv as stored alongside bossId.
return bosslv;
}


private void LateUpdate()
{
// Unity calls LateUpdate once per frame after every Update, so Process sees the state those calls
// left.
Process();
}
}
