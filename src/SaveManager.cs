/*
 * Moves game state between live singletons and saved form, in two directions. The Create methods
 * copy values from UserData.Instance, BuildingManager.Instance and AppGlobals into serializable
 * records. The Save and GetSaveNet methods then write those records with BinaryFormatter, either
 * to a file under Application.persistentDataPath or to a compressed Base64 string for the network.
 * The Load methods reverse the trip and hand each record back through a UserData setter or by
 * direct field assignment. Lists become text: a count, then ";"-joined entries, each entry's own
 * fields joined by "^". Two shared static builders hold the text being built, so calls must run
 * one at a time.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Save/load data.
/// </summary>
[System.Serializable]
public static class SaveManager
{
	/// <summary>
	/// Shared builder for file paths and for the outer ";"-joined list strings. Every user clears
	/// it with CleanStrBuild before appending. A Create call that fills a list leaves its text
	/// here, so a file path must be built after that call returns, not before it. Otherwise the
	/// path would be appended to, or wiped by, the list text.
	/// </summary>
	static StringBuilder strBuild = new StringBuilder();
	/// <summary>
	/// Second shared builder, used only for a single "^"-joined entry. ReturnQuestDataStringForm,
	/// ReturnItemDataStringForm and the other entry helpers write here, not into strBuild. That
	/// lets them run inside an AppendFormat on strBuild while the outer list is half built. Each
	/// helper takes ToString before returning, so the next helper call can clear this builder
	/// without harming the earlier result.
	/// </summary>
	static StringBuilder strBuildIn = new StringBuilder();
	/// <summary>
	/// Empties strBuild in place by removing its whole length. The capacity it already holds is
	/// kept for the next string. When the builder is already empty the Remove call is skipped.
	/// </summary>
	static void CleanStrBuild()
	{
		if(strBuild.Length>0)
		{
			strBuild.Remove(0, strBuild.Length);
		}
	}
	/// <summary>
	/// Same as CleanStrBuild, but for the per-entry builder strBuildIn.
	/// </summary>
	static void CleanStrBuildIn()
	{
		if(strBuildIn.Length>0)
		{
			strBuildIn.Remove(0, strBuildIn.Length);
		}
	}
	
	#region Net Datas
	/// <summary>
	/// Data from the network may name only the one record type that its loader expects.
	/// </summary>
	class NetDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// The only type this binder resolves. It is matched by full type name alone, and the
		/// assembly name passed in is ignored.
		/// </summary>
		Type expected;
		public NetDataBinder(Type expected_type)
		{
			expected = expected_type;
		}
		/// <summary>
		/// BinaryFormatter calls this to resolve each type name it reads from a stream. An exact
		/// match on FullName returns the expected type. Any other name throws, and the exception
		/// leaves Deserialize and the Load method that called it, because none of the network
		/// loaders catch it.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == expected.FullName)
			{
				return expected;
			}
			throw new System.Runtime.Serialization.SerializationException("-- net data holds an unexpected type: " + typeName);
		}
	}
	/// <summary>
	/// Takes a fresh snapshot with CreateSaveUserData and serializes it into memory with
	/// BinaryFormatter. The bytes are then passed to ZipCompBase64 to get the compressed Base64
	/// text that is returned. LoadNetUserData reads this format back. Nothing is written to disk.
	/// </summary>
	public static string GetSaveNetUserData()
	{
		SaveUserData userData = SaveManager.CreateSaveUserData();
		
		//reserialize
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, userData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		return totalData;
	}
	/// <summary>
	/// Same as GetSaveNetUserData, except four values in the snapshot are replaced by the arguments
	/// before serializing. The replacements go only into the local record, so UserData.Instance
	/// keeps its own level, exp, gold and star values. For example, level 5 and gold 100 go out in
	/// the string even if the live user is at level 9.
	/// </summary>
	public static string GetSaveNetPreSetUserData(int level,int exp,int gold, int star)
	{
		SaveUserData userData = SaveManager.CreateSaveUserData();
		userData.userLevel = level;
		userData.userExp = exp;
		userData.userGold = gold;
		userData.userStar = star;
		
		//reserialize
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, userData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		return totalData;
	}
	/// <summary>
	/// Reverses GetSaveNetUserData. A null or empty string is only logged, and UserData stays as it
	/// was. Otherwise the text is turned back into bytes by ZipCompBase64 and deserialized with a
	/// binder that accepts only SaveUserData. The record then goes to SetUserData along with
	/// isReloaded. Bad Base64, bad compressed data or a foreign type in the stream raise an
	/// exception here.
	/// </summary>
	public static void LoadNetUserData(string data, bool isReloaded)
	{
		Debug.Log("-- load net user data =");
		Debug.Log (data);
		if(!string.IsNullOrEmpty(data))
		{
			BinaryFormatter deBf = new BinaryFormatter();
			// The binder must be set before Deserialize runs. Without it, the formatter would
			// resolve any type the stream names, not only SaveUserData.
			deBf.Binder = new NetDataBinder(typeof(SaveUserData));
			//decompress zip to binaray string
			byte[] assetBytes = ZipCompBase64.GetStringFromBase64ToBytes(data);
			MemoryStream ass = new MemoryStream(assetBytes);
			SaveUserData mySaveData = (SaveUserData)deBf.Deserialize(ass);
			
			UserData.Instance.SetUserData(mySaveData, isReloaded);
		}
	}
	/// <summary>
	/// Network copy of the map record, built by CreateSaveMapData from BuildingManager.Instance as
	/// it stands. Unlike SaveMapDatas, it does not call BuildingManager.Instance.SaveBdDatas first.
	/// </summary>
	public static string GetSaveNetTownData()
	{
		SaveMapData mapData = SaveManager.CreateSaveMapData();
		
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, mapData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		
		return totalData;
	}
	/// <summary>
	/// Map counterpart of LoadNetUserData. Empty input is ignored. Otherwise only a SaveMapData
	/// stream is accepted, and the result goes to UserData.Instance.SetMapDatas.
	/// </summary>
	public static void LoadNetMapData(string data)
	{
		Debug.Log("-- load net map data =");
		Debug.Log (data);
		if(!string.IsNullOrEmpty(data))
		{
			BinaryFormatter deBf = new BinaryFormatter();
			deBf.Binder = new NetDataBinder(typeof(SaveMapData));
			//decompress zip to binaray string
			byte[] assetBytes = ZipCompBase64.GetStringFromBase64ToBytes(data);
			MemoryStream ass = new MemoryStream(assetBytes);
			SaveMapData mySaveData = (SaveMapData)deBf.Deserialize(ass);
			
			UserData.Instance.SetMapDatas(mySaveData);
		}
	}
	/// <summary>
	/// Passing -1 as the item class matches none of the four inventory classes 0 to 3. So every
	/// weapon, head, armor and accessory list is written whole, together with heroes, soldiers and
	/// the bought-soldier array.
	/// </summary>
	public static string GetSaveNetCharItemData()
	{
		SaveCharItemData charItemData = SaveManager.CreateSaveCharItemData(-1,-1);
		
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, charItemData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		
		return totalData;
	}
	/// <summary>
	/// Builds the character/item record as if add_item were already in the list for add_item_class,
	/// without changing the live inventory. The extra item appears only in the returned string.
	/// </summary>
	public static string GetSaveNetCharItemDataAdd(int add_item_class, XmlData.XmlItem add_item)
	{
		SaveCharItemData charItemData = SaveManager.CreateSaveCharItemDataAddItem(add_item_class, add_item);
		
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, charItemData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		
		return totalData;
	}
	/// <summary>
	/// Builds the character/item record with one inventory entry left out: index item_idx of the
	/// list chosen by item_class (0 weapon, 1 head, 2 armor, 3 accessory). The live inventory is
	/// not changed.
	/// </summary>
	public static string GetSaveNetCharItemDataExcepter(int item_class, int item_idx)
	{
		SaveCharItemData charItemData = SaveManager.CreateSaveCharItemData(item_class, item_idx);
		
		// use serialized data to binary string
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, charItemData);
		// compress binarydata to zip string
		string totalData = ZipCompBase64.GetBase64FromBytes(ms.GetBuffer(),true);
		
		return totalData;
	}
	/// <summary>
	/// Reads any of the three character/item strings above. Only a SaveCharItemData stream is
	/// accepted, and the result replaces the player's own characters and items through
	/// SetCharacterItems.
	/// </summary>
	public static void LoadNetCharItemData(string data)
	{
		Debug.Log("-- load net char item data =");
		Debug.Log (data);
		if(!string.IsNullOrEmpty(data))
		{
			BinaryFormatter deBf = new BinaryFormatter();
			deBf.Binder = new NetDataBinder(typeof(SaveCharItemData));
			//decompress zip to binaray string
			byte[] assetBytes = ZipCompBase64.GetStringFromBase64ToBytes(data);
			MemoryStream ass = new MemoryStream(assetBytes);
			SaveCharItemData mySaveData = (SaveCharItemData)deBf.Deserialize(ass);
			
			UserData.Instance.SetCharacterItems(mySaveData);
		}
	}
	/// <summary>
	/// Same format and checks as LoadNetCharItemData. The only difference is the target: the record
	/// goes to SetFriendCharacterItems, so the player's own characters and items are untouched.
	/// </summary>
	public static void LoadNetFriendCharItemData(string data)
	{
		Debug.Log("-- load net friend char item data =");
		Debug.Log (data);
		if(!string.IsNullOrEmpty(data))
		{
			BinaryFormatter deBf = new BinaryFormatter();
			deBf.Binder = new NetDataBinder(typeof(SaveCharItemData));
			//decompress zip to binaray string
			byte[] assetBytes = ZipCompBase64.GetStringFromBase64ToBytes(data);
			MemoryStream ass = new MemoryStream(assetBytes);
			SaveCharItemData mySaveData = (SaveCharItemData)deBf.Deserialize(ass);
			
			UserData.Instance.SetFriendCharacterItems(mySaveData);
		}
	}
	#endregion
	
	#region Save/Load Local-Data Method
	/// <summary>
	/// Writes the login id to loginuserid.dat. The file name has no user code in it, so the device
	/// keeps one login id, and File.Create replaces any earlier file.
	/// </summary>
	public static void SaveLogInUserID(string u_id)
	{
		SaveLoginUserID saveLogInData = new SaveLoginUserID();
		
		saveLogInData.loginID = u_id;
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/loginuserid.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, saveLogInData);
		file.Close();
	}
	/// <summary>
	/// Returns the stored login id, or string.Empty when loginuserid.dat does not exist yet. The
	/// caller cannot tell that case apart from a stored empty id.
	/// </summary>
	public static string LoadLogInUserID()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/loginuserid.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		string ret = string.Empty;
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveLoginUserID loadedData = (SaveLoginUserID)bf.Deserialize(file);
			file.Close();
			
			ret = loadedData.loginID;
			loadedData = null;
		}
		return ret;
	}
	
	/// <summary>
	/// Saves four settings (language index, music, sound, push messages) to systemset.dat. Like the
	/// login file, this name has no user code, so the settings are shared by every account on the
	/// device.
	/// </summary>
	public static void SaveSystem()
	{
		SaveSystemData systemData = new SaveSystemData();
		
		systemData.languageIndex = UserData.Instance.languageIndex;
		systemData.isMusic = UserData.Instance.isMusic;
		systemData.isSound = UserData.Instance.isSound;
		systemData.isPushMsg = UserData.Instance.isPushMsg;
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/systemset.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, systemData);
		file.Close();
	}
	/// <summary>
	/// Copies the four settings from systemset.dat back into UserData.Instance. When the file is
	/// missing, the current values in UserData are left as they are.
	/// </summary>
	public static void LoadSystem()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/systemset.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		string ret = string.Empty;
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveSystemData loadedData = (SaveSystemData)bf.Deserialize(file);
			file.Close();
			
			UserData.Instance.languageIndex = loadedData.languageIndex;
			UserData.Instance.isMusic = loadedData.isMusic;
			UserData.Instance.isSound = loadedData.isSound;
			UserData.Instance.isPushMsg = loadedData.isPushMsg;
			
			loadedData = null;
		}
	}
	/// <summary>
	/// Saves three AppGlobals values to a file named with AppGlobals.USER_CODE. Each user code
	/// therefore has its own date file, for example "date_42.dat" for code 42. USER_CODE must be
	/// set before this runs, or the wrong user's file is written.
	/// </summary>
	public static void SaveDate()
	{
		SaveDateData memoDate = new SaveDateData();
		
		memoDate.memoDateTick = AppGlobals.lastDateTick;
		memoDate.memoDailyTick = AppGlobals.startDailyTick;
		memoDate.memoDailyCount = AppGlobals.dailyCount;
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/date_"+AppGlobals.USER_CODE+".dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, memoDate);
		file.Close();
	}
	/// <summary>
	/// Restores lastDateTick, startDailyTick and dailyCount from the current user's date file. If
	/// that file does not exist, the AppGlobals values are left unchanged.
	/// </summary>
	public static void LoadDate()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/date_"+AppGlobals.USER_CODE+".dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		string ret = string.Empty;
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveDateData loadedDate = (SaveDateData)bf.Deserialize(file);
			file.Close();
			
			AppGlobals.lastDateTick = loadedDate.memoDateTick;
			AppGlobals.startDailyTick = loadedDate.memoDailyTick;
			AppGlobals.dailyCount = loadedDate.memoDailyCount;
			
			loadedDate = null;
		}
	}
	
	/// <summary>
	/// Stores AppGlobals.URL_NOTICE_ID in notice.dat. This file is shared by all users, not kept
	/// per user code.
	/// </summary>
	public static void SaveNoticeSys()
	{
		SaveNoticeData noticeSys = new SaveNoticeData();
		
		noticeSys.noticeID = AppGlobals.URL_NOTICE_ID;
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/notice.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, noticeSys);
		file.Close();
	}
	/// <summary>
	/// Copies the saved notice id back into AppGlobals.URL_NOTICE_ID. A missing file leaves the id
	/// unchanged.
	/// </summary>
	public static void LoadNoticeSys()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.Append("/notice.dat");
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		string ret = string.Empty;
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveNoticeData loadedData = (SaveNoticeData)bf.Deserialize(file);
			file.Close();
			
			AppGlobals.URL_NOTICE_ID = loadedData.noticeID;
			
			loadedData = null;
		}
	}
	
	/// <summary>
	/// The record is built first because both message builders write their text into strBuild. Only
	/// after that is the builder cleared again and reused for the file path. Battle messages go to
	/// "btlmsg_" plus the user code, and other messages go to "msg_" plus the user code.
	/// </summary>
	public static void SaveMessages(bool isBattleMsg)
	{
		CleanStrBuild();
		SaveMessageData msgData;
		if(isBattleMsg)
		{
			msgData = CreateSaveBtlMessageData();
		}
		else
		{
			msgData = CreateSaveMessageData();
		}
		
		// This second clear removes the message text the Create call left in strBuild. The record
		// already holds its own copy of that text, taken with ToString.
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		if(isBattleMsg)
		{
			strBuild.AppendFormat ("/btlmsg_{0}.dat",AppGlobals.USER_CODE);
		}
		else
		{
			strBuild.AppendFormat ("/msg_{0}.dat",AppGlobals.USER_CODE);
		}
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, msgData);
		file.Close();
	}
	/// <summary>
	/// Builds the same per-user path as SaveMessages for the chosen kind, then hands the stored
	/// record to SetBattleMessages or SetMessages. If no file exists for this user and kind, the
	/// message lists are not touched.
	/// </summary>
	public static void LoadMessages(bool isBattleMsg)
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		if(isBattleMsg)
		{
			strBuild.AppendFormat ("/btlmsg_{0}.dat",AppGlobals.USER_CODE);
		}
		else
		{
			strBuild.AppendFormat ("/msg_{0}.dat",AppGlobals.USER_CODE);
		}
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveMessageData loadedData = (SaveMessageData)bf.Deserialize(file);
			file.Close();
			
			if(isBattleMsg)
			{
				UserData.Instance.SetBattleMessages(loadedData);
			}
			else
			{
				UserData.Instance.SetMessages(loadedData);
			}
			
			loadedData = null;
		}
	}
	
	/// <summary>
	/// Two passes over UserData.Instance.messages. The first pass counts the messages whose type is
	/// neither "6" nor "101". The second pass writes those same messages, so the leading count
	/// always equals the number of entries that follow. A reader needs that count to split the
	/// string.
	/// </summary>
	static SaveMessageData CreateSaveMessageData()
	{
		SaveMessageData msgData = new SaveMessageData();
		
		int msgDatasNum = 0;
		// This count must match the filter in the writing loop below. If one filter changes and
		// the other does not, the count and the entries fall out of step.
		for(int i=0; i<UserData.Instance.messages.Count; i++)
		{
			if(UserData.Instance.messages[i].msgType=="6"||UserData.Instance.messages[i].msgType=="101")
			{ }//systemMessage, BattleMessage
			else
			{
				msgDatasNum++;
			}
		}
		// Each kept message adds eight ";" fields: type, senderID, senderCode, message, info,
		// sendDate, then isApply and isOpened as 0 or 1. Two kept messages give "2" followed by
		// sixteen fields.
		if(msgDatasNum>0)
		{
			CleanStrBuild();
			strBuild.Append(msgDatasNum);
			for(int i=0, ii = UserData.Instance.messages.Count; i < ii; ++i)
			{
				if(UserData.Instance.messages[i].msgType=="6"||UserData.Instance.messages[i].msgType=="101")
				{ }//systemMessage, BattleMessage
				else
				{
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].msgType);
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].senderID);
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].senderCode);
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].message);
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].info);
					strBuild.AppendFormat(";{0}" , UserData.Instance.messages[i].sendDate);
					if(!UserData.Instance.messages[i].isApply)
					{
						strBuild.Append(";0");
					}
					else
					{
						strBuild.Append(";1");
					}
					if(!UserData.Instance.messages[i].isOpened)
					{
						strBuild.Append(";0");
					}
					else
					{
						strBuild.Append(";1");
					}
				}
			}
			
			msgData.messages = strBuild.ToString();
			// IsNewMessage is copied only when at least one message was kept. When nothing was
			// kept, the else branch stores false instead.
			msgData.isNew = UserData.Instance.IsNewMessage;
		}
		else
		{
			// "0" is the empty-list form used throughout this class: a count of zero and no
			// entries.
			msgData.messages = "0";
			msgData.isNew = false;
		}
		return msgData;
	}
	/// <summary>
	/// Writes every battle message with the same eight fields per entry as CreateSaveMessageData,
	/// but without any type filter. isNew is not set on this record.
	/// </summary>
	public static SaveMessageData CreateSaveBtlMessageData()
	{
		SaveMessageData msgData = new SaveMessageData();
		
		int msgDatasNum = UserData.Instance.btlMessages.Count;
		if(msgDatasNum>0)
		{
			CleanStrBuild();
			strBuild.Append(msgDatasNum);
			for(int i=0; i<msgDatasNum; i++)
			{
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].msgType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].senderID);
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].senderCode);
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].message);
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].info);
				strBuild.AppendFormat(";{0}" , UserData.Instance.btlMessages[i].sendDate);
				if(!UserData.Instance.btlMessages[i].isApply)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.btlMessages[i].isOpened)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
			}
			
			msgData.messages = strBuild.ToString();
		}
		else
		{
			msgData.messages = "0";
		}
		return msgData;
	}
	
	/// <summary>
	/// Writes the four per-user files in a fixed order: user data, then character items, then map
	/// data (which first calls SaveBdDatas), then the date file. Messages, system settings,
	/// friends, the login id and the notice id are saved separately.
	/// </summary>
	public static void SaveDatas()
	{
		Debug.Log ("-GameSave!");
		//save userData
		SaveUserDatas();
		//save charItems
		SaveCharacterItems();
		//save mapData
		SaveMapDatas();
		//save date
		SaveDate();
	}
	/// <summary>
	/// Loads the user, character-item and map files, in that order. isGameReload is passed on to
	/// SetUserData. The date file is not read here; LoadDate reads it separately.
	/// </summary>
	public static void LoadDatas()
	{
		Debug.Log ("-GameLoad!");
		//load userData
		LoadUserDatas(AppGlobals.isGameReload);
		//load charItems
		LoadCharacterItems();
		//load mapData
		LoadMapDatas();
	}

	/// <summary>
	/// Deletes the current user's udbak, cdbak and mdbak files if they exist. The date, message and
	/// friend files for that user code are not deleted.
	/// </summary>
	public static void RemoveGameDatas()
	{
		Debug.Log ("-Remove All BakFile!");
		//remove userData
		RemoveUserDatas();
		//remove charItems
		RemoveCharacterItems();
		//remove mapData
		RemoveMapDatas();
	}
	
	/// <summary>
	/// Snapshots UserData into "udbak" plus the user code. File.Create replaces any earlier copy of
	/// that file.
	/// </summary>
	public static void SaveUserDatas()
	{
		SaveUserData userData = SaveManager.CreateSaveUserData();
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/udbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, userData);
		file.Close();
	}
	/// <summary>
	/// Reads the current user's udbak file and passes the record to SetUserData with isReloaded.
	/// When the file is missing, nothing happens.
	/// </summary>
	public static void LoadUserDatas(bool isReloaded)
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/udbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveUserData loadedData = (SaveUserData)bf.Deserialize(file);
			file.Close();
			
			UserData.Instance.SetUserData(loadedData, isReloaded);
			
			loadedData = null;
		}
	}
	/// <summary>
	/// Returns true only when the current user's udbak file exists. The cdbak and mdbak files are
	/// not checked, so true does not mean all three files exist.
	/// </summary>
	public static bool CheckExitUserFiles()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/udbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Deletes the current user's udbak file. When it is already gone, nothing happens.
	/// </summary>
	public static void RemoveUserDatas()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/udbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());

		if(File.Exists(strBuild.ToString()))
		{
			File.Delete(strBuild.ToString());
		}
	}
	/// <summary>
	/// Copies UserData into a flat SaveUserData record. The fixed arrays are read by index, so each
	/// dungeon array needs at least ten entries, and crops, woods, stocks and stones each need at
	/// least eight. A shorter array throws IndexOutOfRangeException here. Quests, achievements and
	/// the new-quest check stack are then flattened into count-prefixed ";" strings.
	/// </summary>
	public static SaveUserData CreateSaveUserData()
	{
		SaveUserData mySaveData = new SaveUserData();
		mySaveData.userName =  UserData.Instance.userName;
		mySaveData.userMemo =  UserData.Instance.userMemo;
		mySaveData.userLevel = UserData.Instance.getUserLevel();
		mySaveData.userGold = UserData.Instance.getUserGold();
		mySaveData.userStar = UserData.Instance.getUserStar();
		mySaveData.userExp = UserData.Instance.userExp;
		mySaveData.userSocial  = UserData.Instance.userSocial;
		mySaveData.userPotion  = UserData.Instance.getUserPotion();				// 포션
		mySaveData.userGoldTicket = UserData.Instance.getUserGoldTicket();		// 보물 티켓
		mySaveData.userHeroSlotPack = UserData.Instance.userHeroSlotPack;
		
		mySaveData.landLevel = UserData.Instance.landLevel;
		mySaveData.wallLevel = UserData.Instance.wallLevel;
		mySaveData.maxStorageSlot = UserData.Instance.maxStorageSlot;
		
		mySaveData.socialUpdateDay = UserData.Instance.socialUpdateDay;
		
		mySaveData.clearDungeonChapter1 = UserData.Instance.clearDungeonChapter1;
		mySaveData.clearDungeonChapter2 = UserData.Instance.clearDungeonChapter2;
		mySaveData.clearDungeonChapter3 = UserData.Instance.clearDungeonChapter3;
		mySaveData.clearDungeonChapter4 = UserData.Instance.clearDungeonChapter4;
		
		// Array index k goes to the field with suffix k+1. For example,
		// openDifficultDungeonChapter2[4] is stored as openDifficultDungeonChapter2_5.
		mySaveData.openDifficultDungeonChapter1_1 = UserData.Instance.openDifficultDungeonChapter1[0];
		mySaveData.openDifficultDungeonChapter1_2 = UserData.Instance.openDifficultDungeonChapter1[1];
		mySaveData.openDifficultDungeonChapter1_3 = UserData.Instance.openDifficultDungeonChapter1[2];
		mySaveData.openDifficultDungeonChapter1_4 = UserData.Instance.openDifficultDungeonChapter1[3];
		mySaveData.openDifficultDungeonChapter1_5 = UserData.Instance.openDifficultDungeonChapter1[4];
		mySaveData.openDifficultDungeonChapter1_6 = UserData.Instance.openDifficultDungeonChapter1[5];
		mySaveData.openDifficultDungeonChapter1_7 = UserData.Instance.openDifficultDungeonChapter1[6];
		mySaveData.openDifficultDungeonChapter1_8 = UserData.Instance.openDifficultDungeonChapter1[7];
		mySaveData.openDifficultDungeonChapter1_9 = UserData.Instance.openDifficultDungeonChapter1[8];
		mySaveData.openDifficultDungeonChapter1_10 = UserData.Instance.openDifficultDungeonChapter1[9];
		mySaveData.openDifficultDungeonChapter2_1 = UserData.Instance.openDifficultDungeonChapter2[0];
		mySaveData.openDifficultDungeonChapter2_2 = UserData.Instance.openDifficultDungeonChapter2[1];
		mySaveData.openDifficultDungeonChapter2_3 = UserData.Instance.openDifficultDungeonChapter2[2];
		mySaveData.openDifficultDungeonChapter2_4 = UserData.Instance.openDifficultDungeonChapter2[3];
		mySaveData.openDifficultDungeonChapter2_5 = UserData.Instance.openDifficultDungeonChapter2[4];
		mySaveData.openDifficultDungeonChapter2_6 = UserData.Instance.openDifficultDungeonChapter2[5];
		mySaveData.openDifficultDungeonChapter2_7 = UserData.Instance.openDifficultDungeonChapter2[6];
		mySaveData.openDifficultDungeonChapter2_8 = UserData.Instance.openDifficultDungeonChapter2[7];
		mySaveData.openDifficultDungeonChapter2_9 = UserData.Instance.openDifficultDungeonChapter2[8];
		mySaveData.openDifficultDungeonChapter2_10 = UserData.Instance.openDifficultDungeonChapter2[9];
		mySaveData.openDifficultDungeonChapter3_1 = UserData.Instance.openDifficultDungeonChapter3[0];
		mySaveData.openDifficultDungeonChapter3_2 = UserData.Instance.openDifficultDungeonChapter3[1];
		mySaveData.openDifficultDungeonChapter3_3 = UserData.Instance.openDifficultDungeonChapter3[2];
		mySaveData.openDifficultDungeonChapter3_4 = UserData.Instance.openDifficultDungeonChapter3[3];
		mySaveData.openDifficultDungeonChapter3_5 = UserData.Instance.openDifficultDungeonChapter3[4];
		mySaveData.openDifficultDungeonChapter3_6 = UserData.Instance.openDifficultDungeonChapter3[5];
		mySaveData.openDifficultDungeonChapter3_7 = UserData.Instance.openDifficultDungeonChapter3[6];
		mySaveData.openDifficultDungeonChapter3_8 = UserData.Instance.openDifficultDungeonChapter3[7];
		mySaveData.openDifficultDungeonChapter3_9 = UserData.Instance.openDifficultDungeonChapter3[8];
		mySaveData.openDifficultDungeonChapter3_10 = UserData.Instance.openDifficultDungeonChapter3[9];
		mySaveData.openDifficultDungeonChapter4_1 = UserData.Instance.openDifficultDungeonChapter4[0];
		mySaveData.openDifficultDungeonChapter4_2 = UserData.Instance.openDifficultDungeonChapter4[1];
		mySaveData.openDifficultDungeonChapter4_3 = UserData.Instance.openDifficultDungeonChapter4[2];
		mySaveData.openDifficultDungeonChapter4_4 = UserData.Instance.openDifficultDungeonChapter4[3];
		mySaveData.openDifficultDungeonChapter4_5 = UserData.Instance.openDifficultDungeonChapter4[4];
		mySaveData.openDifficultDungeonChapter4_6 = UserData.Instance.openDifficultDungeonChapter4[5];
		mySaveData.openDifficultDungeonChapter4_7 = UserData.Instance.openDifficultDungeonChapter4[6];
		mySaveData.openDifficultDungeonChapter4_8 = UserData.Instance.openDifficultDungeonChapter4[7];
		mySaveData.openDifficultDungeonChapter4_9 = UserData.Instance.openDifficultDungeonChapter4[8];
		mySaveData.openDifficultDungeonChapter4_10 = UserData.Instance.openDifficultDungeonChapter4[9];

		// The lastTimeDungeon fields take their values from the resetTimeDungeon arrays, using the
		// same index-to-suffix shift of one.
		mySaveData.lastTimeDungeonChapter1_1 = UserData.Instance.resetTimeDungeonChapter1[0];
		mySaveData.lastTimeDungeonChapter1_2 = UserData.Instance.resetTimeDungeonChapter1[1];
		mySaveData.lastTimeDungeonChapter1_3 = UserData.Instance.resetTimeDungeonChapter1[2];
		mySaveData.lastTimeDungeonChapter1_4 = UserData.Instance.resetTimeDungeonChapter1[3];
		mySaveData.lastTimeDungeonChapter1_5 = UserData.Instance.resetTimeDungeonChapter1[4];
		mySaveData.lastTimeDungeonChapter1_6 = UserData.Instance.resetTimeDungeonChapter1[5];
		mySaveData.lastTimeDungeonChapter1_7 = UserData.Instance.resetTimeDungeonChapter1[6];
		mySaveData.lastTimeDungeonChapter1_8 = UserData.Instance.resetTimeDungeonChapter1[7];
		mySaveData.lastTimeDungeonChapter1_9 = UserData.Instance.resetTimeDungeonChapter1[8];
		mySaveData.lastTimeDungeonChapter1_10 = UserData.Instance.resetTimeDungeonChapter1[9];
		mySaveData.lastTimeDungeonChapter2_1 = UserData.Instance.resetTimeDungeonChapter2[0];
		mySaveData.lastTimeDungeonChapter2_2 = UserData.Instance.resetTimeDungeonChapter2[1];
		mySaveData.lastTimeDungeonChapter2_3 = UserData.Instance.resetTimeDungeonChapter2[2];
		mySaveData.lastTimeDungeonChapter2_4 = UserData.Instance.resetTimeDungeonChapter2[3];
		mySaveData.lastTimeDungeonChapter2_5 = UserData.Instance.resetTimeDungeonChapter2[4];
		mySaveData.lastTimeDungeonChapter2_6 = UserData.Instance.resetTimeDungeonChapter2[5];
		mySaveData.lastTimeDungeonChapter2_7 = UserData.Instance.resetTimeDungeonChapter2[6];
		mySaveData.lastTimeDungeonChapter2_8 = UserData.Instance.resetTimeDungeonChapter2[7];
		mySaveData.lastTimeDungeonChapter2_9 = UserData.Instance.resetTimeDungeonChapter2[8];
		mySaveData.lastTimeDungeonChapter2_10 = UserData.Instance.resetTimeDungeonChapter2[9];
		mySaveData.lastTimeDungeonChapter3_1 = UserData.Instance.resetTimeDungeonChapter3[0];
		mySaveData.lastTimeDungeonChapter3_2 = UserData.Instance.resetTimeDungeonChapter3[1];
		mySaveData.lastTimeDungeonChapter3_3 = UserData.Instance.resetTimeDungeonChapter3[2];
		mySaveData.lastTimeDungeonChapter3_4 = UserData.Instance.resetTimeDungeonChapter3[3];
		mySaveData.lastTimeDungeonChapter3_5 = UserData.Instance.resetTimeDungeonChapter3[4];
		mySaveData.lastTimeDungeonChapter3_6 = UserData.Instance.resetTimeDungeonChapter3[5];
		mySaveData.lastTimeDungeonChapter3_7 = UserData.Instance.resetTimeDungeonChapter3[6];
		mySaveData.lastTimeDungeonChapter3_8 = UserData.Instance.resetTimeDungeonChapter3[7];
		mySaveData.lastTimeDungeonChapter3_9 = UserData.Instance.resetTimeDungeonChapter3[8];
		mySaveData.lastTimeDungeonChapter3_10 = UserData.Instance.resetTimeDungeonChapter3[9];
		mySaveData.lastTimeDungeonChapter4_1 = UserData.Instance.resetTimeDungeonChapter4[0];
		mySaveData.lastTimeDungeonChapter4_2 = UserData.Instance.resetTimeDungeonChapter4[1];
		mySaveData.lastTimeDungeonChapter4_3 = UserData.Instance.resetTimeDungeonChapter4[2];
		mySaveData.lastTimeDungeonChapter4_4 = UserData.Instance.resetTimeDungeonChapter4[3];
		mySaveData.lastTimeDungeonChapter4_5 = UserData.Instance.resetTimeDungeonChapter4[4];
		mySaveData.lastTimeDungeonChapter4_6 = UserData.Instance.resetTimeDungeonChapter4[5];
		mySaveData.lastTimeDungeonChapter4_7 = UserData.Instance.resetTimeDungeonChapter4[6];
		mySaveData.lastTimeDungeonChapter4_8 = UserData.Instance.resetTimeDungeonChapter4[7];
		mySaveData.lastTimeDungeonChapter4_9 = UserData.Instance.resetTimeDungeonChapter4[8];
		mySaveData.lastTimeDungeonChapter4_10 = UserData.Instance.resetTimeDungeonChapter4[9];
		
		// Levels for all four resource kinds are copied first, then their exp values. The same
		// suffix 0 to 7 is used as the array index, with no shift.
		mySaveData.cropLevel0 = UserData.Instance.crops[0].level;
		mySaveData.cropLevel1 = UserData.Instance.crops[1].level;
		mySaveData.cropLevel2 = UserData.Instance.crops[2].level;
		mySaveData.cropLevel3 = UserData.Instance.crops[3].level;
		mySaveData.cropLevel4 = UserData.Instance.crops[4].level;
		mySaveData.cropLevel5 = UserData.Instance.crops[5].level;
		mySaveData.cropLevel6 = UserData.Instance.crops[6].level;
		mySaveData.cropLevel7 = UserData.Instance.crops[7].level;
		mySaveData.woodLevel0 = UserData.Instance.woods[0].level;
		mySaveData.woodLevel1 = UserData.Instance.woods[1].level;
		mySaveData.woodLevel2 = UserData.Instance.woods[2].level;
		mySaveData.woodLevel3 = UserData.Instance.woods[3].level;
		mySaveData.woodLevel4 = UserData.Instance.woods[4].level;
		mySaveData.woodLevel5 = UserData.Instance.woods[5].level;
		mySaveData.woodLevel6 = UserData.Instance.woods[6].level;
		mySaveData.woodLevel7 = UserData.Instance.woods[7].level;
		mySaveData.stockLevel0 = UserData.Instance.stocks[0].level;
		mySaveData.stockLevel1 = UserData.Instance.stocks[1].level;
		mySaveData.stockLevel2 = UserData.Instance.stocks[2].level;
		mySaveData.stockLevel3 = UserData.Instance.stocks[3].level;
		mySaveData.stockLevel4 = UserData.Instance.stocks[4].level;
		mySaveData.stockLevel5 = UserData.Instance.stocks[5].level;
		mySaveData.stockLevel6 = UserData.Instance.stocks[6].level;
		mySaveData.stockLevel7 = UserData.Instance.stocks[7].level;
		mySaveData.stoneLevel0 = UserData.Instance.stones[0].level;
		mySaveData.stoneLevel1 = UserData.Instance.stones[1].level;
		mySaveData.stoneLevel2 = UserData.Instance.stones[2].level;
		mySaveData.stoneLevel3 = UserData.Instance.stones[3].level;
		mySaveData.stoneLevel4 = UserData.Instance.stones[4].level;
		mySaveData.stoneLevel5 = UserData.Instance.stones[5].level;
		mySaveData.stoneLevel6 = UserData.Instance.stones[6].level;
		mySaveData.stoneLevel7 = UserData.Instance.stones[7].level;
		mySaveData.cropExp0 = UserData.Instance.crops[0].exp;
		mySaveData.cropExp1 = UserData.Instance.crops[1].exp;
		mySaveData.cropExp2 = UserData.Instance.crops[2].exp;
		mySaveData.cropExp3 = UserData.Instance.crops[3].exp;
		mySaveData.cropExp4 = UserData.Instance.crops[4].exp;
		mySaveData.cropExp5 = UserData.Instance.crops[5].exp;
		mySaveData.cropExp6 = UserData.Instance.crops[6].exp;
		mySaveData.cropExp7 = UserData.Instance.crops[7].exp;
		mySaveData.woodExp0 = UserData.Instance.woods[0].exp;
		mySaveData.woodExp1 = UserData.Instance.woods[1].exp;
		mySaveData.woodExp2 = UserData.Instance.woods[2].exp;
		mySaveData.woodExp3 = UserData.Instance.woods[3].exp;
		mySaveData.woodExp4 = UserData.Instance.woods[4].exp;
		mySaveData.woodExp5 = UserData.Instance.woods[5].exp;
		mySaveData.woodExp6 = UserData.Instance.woods[6].exp;
		mySaveData.woodExp7 = UserData.Instance.woods[7].exp;
		mySaveData.stockExp0 = UserData.Instance.stocks[0].exp;
		mySaveData.stockExp1 = UserData.Instance.stocks[1].exp;
		mySaveData.stockExp2 = UserData.Instance.stocks[2].exp;
		mySaveData.stockExp3 = UserData.Instance.stocks[3].exp;
		mySaveData.stockExp4 = UserData.Instance.stocks[4].exp;
		mySaveData.stockExp5 = UserData.Instance.stocks[5].exp;
		mySaveData.stockExp6 = UserData.Instance.stocks[6].exp;
		mySaveData.stockExp7 = UserData.Instance.stocks[7].exp;
		mySaveData.stoneExp0 = UserData.Instance.stones[0].exp;
		mySaveData.stoneExp1 = UserData.Instance.stones[1].exp;
		mySaveData.stoneExp2 = UserData.Instance.stones[2].exp;
		mySaveData.stoneExp3 = UserData.Instance.stones[3].exp;
		mySaveData.stoneExp4 = UserData.Instance.stones[4].exp;
		mySaveData.stoneExp5 = UserData.Instance.stones[5].exp;
		mySaveData.stoneExp6 = UserData.Instance.stones[6].exp;
		mySaveData.stoneExp7 = UserData.Instance.stones[7].exp;
		
		// Each quest becomes one "^"-joined entry inside the ";" list. For two quests the result
		// is "2;" then the first quest's entry, ";", then the second's. Because the "^" entries
		// contain no ";", the outer split gives exactly one piece per quest.
		int allMyQuestSize = UserData.Instance.myQuest.Count;
		if(allMyQuestSize>0)
		{
			CleanStrBuild();
			// This is the first text placed in strBuild within this method. The fixed fields above
			// are plain assignments, so clearing here is enough.
			strBuild.Append(allMyQuestSize);
			for(int i=0; i<allMyQuestSize; i++)
			{
				strBuild.AppendFormat(";{0}", ReturnQuestDataStringForm(UserData.Instance.myQuest[i], "^"));
			}
			mySaveData.quests = strBuild.ToString();
		}
		else
		{
			mySaveData.quests = "0";
		}
		
		// Three ";" fields per achievement: refId, completedNum, then completed as 0 or 1. One
		// achievement with refId 7 and completedNum 3 that is done gives "1;7;3;1".
		int allMyAchivementSize = UserData.Instance.myAchivement.Count;
		if(allMyAchivementSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyAchivementSize);
			for(int i=0; i<allMyAchivementSize; i++)
			{
				strBuild.AppendFormat(";{0}" , UserData.Instance.myAchivement[i].refId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myAchivement[i].completedNum);
				if(!UserData.Instance.myAchivement[i].completed)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
			}
			mySaveData.achivements = strBuild.ToString();
		}
		else
		{
			mySaveData.achivements = "0";
		}
		
		// Writes the count, then each element of newQuestCheckStack in index order, as produced by
		// its default string form.
		int allMyQuestCheckSize = UserData.Instance.newQuestCheckStack.Count;
		if(allMyQuestCheckSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyQuestCheckSize);
			for(int i=0; i<allMyQuestCheckSize; i++)
			{
				strBuild.AppendFormat(";{0}" ,UserData.Instance.newQuestCheckStack[i]);
			}
			mySaveData.newQuestCheckStacks = strBuild.ToString();
		}
		else
		{
			mySaveData.newQuestCheckStacks = "0";
		}
		
		// Tutorial, first-quest and comment values are copied after the list strings. None of them
		// use strBuild.
		mySaveData.tutorialCompleted = UserData.Instance.tutorialCompleted;
		mySaveData.tutorialIndex = UserData.Instance.tutorialIndex;
		mySaveData.firstQuestCheck = UserData.Instance.firstQuestCheck;
		
		mySaveData.commentLinkDate = UserData.Instance.commentLinkDate;
		mySaveData.isCommentEnd = UserData.Instance.isCommentEnd;
		
		return mySaveData;
	}
	
	/// <summary>
	/// Writes the full character/item record (no item left out) to "cdbak" plus the user code.
	/// </summary>
	public static void SaveCharacterItems()
	{
		SaveCharItemData charItems = SaveManager.CreateSaveCharItemData(-1,-1);
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/cdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, charItems);
		file.Close();
	}
	/// <summary>
	/// Reads the current user's cdbak file and passes it to SetCharacterItems. A missing file
	/// changes nothing.
	/// </summary>
	public static void LoadCharacterItems()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/cdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveCharItemData loadedData = (SaveCharItemData)bf.Deserialize(file);
			file.Close();
			
			UserData.Instance.SetCharacterItems(loadedData);

			loadedData = null;
		}
	}
	/// <summary>
	/// Deletes the current user's cdbak file if it exists.
	/// </summary>
	public static void RemoveCharacterItems()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/cdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			File.Delete(strBuild.ToString());
		}
	}

	/// <summary>
	/// Builds the character/item record. ex_item_class 0 to 3 picks the weapon, head, armor or
	/// accessory list, and index ex_item_idx is left out of that list only. Any other class value
	/// keeps every list whole. Heroes and soldiers always use 75 ";" fields each after their count,
	/// and the bought-soldier array is always written, even when empty.
	/// </summary>
	public static SaveCharItemData CreateSaveCharItemData(int ex_item_class, int ex_item_idx)
	{
		SaveCharItemData charItems = new SaveCharItemData();
		
		int allCharWeaponSize = UserData.Instance.invenItemWeapon.Count;
		if(allCharWeaponSize>0)
		{
			// When this list is the one chosen, the header is written as Count-1. The loop then
			// skips only index ex_item_idx. So ex_item_idx must be a valid index of that list, or
			// the header will say one entry fewer than is written. Example: three weapons, class
			// 0, index 1 gives "2;" followed by the entries for weapons 0 and 2.
			if(ex_item_class!=0)
			{
				CleanStrBuild();
				strBuild.Append(allCharWeaponSize);
				for(int i=0; i<allCharWeaponSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemWeapon[i],"^"));
				}
				charItems.weapons = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharWeaponSize-1);
				for(int i=0; i<allCharWeaponSize; i++)
				{
					if(i!=ex_item_idx) strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemWeapon[i],"^"));
				}
				charItems.weapons = strBuild.ToString();
			}
		}
		else
		{
			// An empty list is written as "0" whether or not its class was chosen. There is
			// nothing to leave out.
			charItems.weapons = "0";
		}
		
		int allCharHeadSize = UserData.Instance.invenItemHead.Count;
		if(allCharHeadSize>0)
		{
			// Heads use class 1 and follow the same keep-or-skip rule as weapons.
			if(ex_item_class!=1)
			{
				CleanStrBuild();
				strBuild.Append(allCharHeadSize);
				for(int i=0; i<allCharHeadSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemHead[i],"^"));
				}
				charItems.heads = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharHeadSize-1);
				for(int i=0; i<allCharHeadSize; i++)
				{
					if(i!=ex_item_idx) strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemHead[i],"^"));
				}
				charItems.heads = strBuild.ToString();
			}
		}
		else
		{
			charItems.heads = "0";
		}
		
		int allCharArmorSize = UserData.Instance.invenItemArmor.Count;
		if(allCharArmorSize>0)
		{
			// Armors use class 2 and follow the same rule.
			if(ex_item_class!=2)
			{
				CleanStrBuild();
				strBuild.Append(allCharArmorSize);
				for(int i=0; i<allCharArmorSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemArmor[i],"^"));
				}
				charItems.armors = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharArmorSize-1);
				for(int i=0; i<allCharArmorSize; i++)
				{
					if(i!=ex_item_idx) strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemArmor[i],"^"));
				}
				charItems.armors = strBuild.ToString();
			}
		}
		else
		{
			charItems.armors = "0";
		}
		
		int allCharAccessorySize = UserData.Instance.invenItemAccessory.Count;
		if(allCharAccessorySize>0)
		{
			// Accessories use class 3 and follow the same rule.
			if(ex_item_class!=3)
			{
				CleanStrBuild();
				strBuild.Append(allCharAccessorySize);
				for(int i=0; i<allCharAccessorySize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemAccessory[i],"^"));
				}
				charItems.accessorys = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharAccessorySize-1);
				for(int i=0; i<allCharAccessorySize; i++)
				{
					if(i!=ex_item_idx) strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemAccessory[i],"^"));
				}
				charItems.accessorys = strBuild.ToString();
			}
		}
		else
		{
			charItems.accessorys = "0";
		}
		
		// Per hero, the fields are written in this order: 8 identity and price fields, 10 stats, 7
		// act values, 11 skill entries, 4 equipped item entries, 2 hand positions, then flags,
		// training, points, 9 level and pool values and 12 combat values. That makes 75 ";" fields
		// per hero. Nested skill and item data use "^", so the count per hero never changes.
		int allMyHeroSize = UserData.Instance.myHeroes.Count;
		if(allMyHeroSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyHeroSize);
			for(int i=0; i<allMyHeroSize; i++)
			{
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].key);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].typeId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].nameId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].sizeType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].grade);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceGold);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceStar);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseStr);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseCon);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseDex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseIntel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseWis);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].str);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].con);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].dex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].intel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].wis);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase3);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase4);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA3);
				// A missing skill is still written, as the placeholder that
				// ReturnSkillDataStringForm gives for null. Every hero therefore keeps all eleven
				// skill fields.
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].weapon,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].head,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].armor,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].accessory,"^"));
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].handPosX);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].handPosY);
				
				// Booleans go into the ";" list as 0 or 1 rather than True or False, the same as
				// the message and achievement flags.
				if(!UserData.Instance.myHeroes[i].isNewAdd)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].usedType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].useSlot);
				if(!UserData.Instance.myHeroes[i].isLevelup)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.myHeroes[i].isDeath)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.myHeroes[i].training)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				// The three training values are written in their default string form, right after
				// the training flag.
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainStartTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainBdKey);
				
				if(!UserData.Instance.myHeroes[i].trading)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].statPoint);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].skillPoint);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].level);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].exp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].expMax);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].atk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mAtk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].def);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mDef);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].acc);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].avo);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].cri);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].criBns);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].res);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hit);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].moveSpd);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].atkSpd);
			}
			charItems.heros = strBuild.ToString();
		}
		else
		{
			charItems.heros = "0";
		}
		
		// Soldiers use exactly the same 75-field layout as heroes. That lets one reader handle
		// both lists.
		int allMySoldierSize = UserData.Instance.mySoldiers.Count;
		if(allMySoldierSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMySoldierSize);
			for(int i=0; i<allMySoldierSize; i++)
			{
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].key);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].typeId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].nameId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].sizeType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].grade);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceGold);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceStar);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseStr);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseCon);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseDex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseIntel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseWis);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].str);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].con);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].dex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].intel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].wis);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase3);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase4);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA3);
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].weapon,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].head,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].armor,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].accessory,"^"));
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].handPosX);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].handPosY);
				
				if(!UserData.Instance.mySoldiers[i].isNewAdd)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].usedType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].useSlot);
				if(!UserData.Instance.mySoldiers[i].isLevelup)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.mySoldiers[i].isDeath)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.mySoldiers[i].training)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainStartTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainBdKey);
				
				if(!UserData.Instance.mySoldiers[i].trading)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].statPoint);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].skillPoint);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].level);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].exp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].expMax);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].atk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mAtk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].def);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mDef);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].acc);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].avo);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].cri);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].criBns);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].res);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hit);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].moveSpd);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].atkSpd);
			}
			charItems.soldiers = strBuild.ToString();
		}
		else
		{
			charItems.soldiers = "0";
		}
		
		// The bought-soldier array is not guarded by a count check. An empty array gives "0", the
		// same form as the other empty lists.
		CleanStrBuild();
		strBuild.Append(UserData.Instance.mySoldiersBuyed.Length);
		for(int i=0; i<UserData.Instance.mySoldiersBuyed.Length; i++)
		{
			strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiersBuyed[i]);
		}
		charItems.soldierBuyed = strBuild.ToString();
		
		
		return charItems;
	}
	/// <summary>
	/// Mirror of CreateSaveCharItemData that adds instead of removing. The list for add_item_class
	/// gets Count+1 in its header, and add_item is added after the existing entries. The "&gt; 0
	/// ||" test lets an empty list still receive the new item: zero heads with class 1 gives "1;"
	/// followed by the new item's entry.
	/// </summary>
	static SaveCharItemData CreateSaveCharItemDataAddItem(int add_item_class, XmlData.XmlItem add_item)
	{
		SaveCharItemData charItems = new SaveCharItemData();
		
		int allCharWeaponSize = UserData.Instance.invenItemWeapon.Count;
		if(allCharWeaponSize>0 || add_item_class==0)
		{
			if(add_item_class!=0)
			{
				CleanStrBuild();
				strBuild.Append(allCharWeaponSize);
				for(int i=0; i<allCharWeaponSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemWeapon[i],"^"));
				}
				charItems.weapons = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharWeaponSize+1);
				for(int i=0; i<allCharWeaponSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemWeapon[i],"^"));
				}
				strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(add_item,"^"));
				charItems.weapons = strBuild.ToString();
			}
		}
		else
		{
			charItems.weapons = "0";
		}
		
		int allCharHeadSize = UserData.Instance.invenItemHead.Count;
		if(allCharHeadSize>0 || add_item_class==1)
		{
			if(add_item_class!=1)
			{
				CleanStrBuild();
				strBuild.Append(allCharHeadSize);
				for(int i=0; i<allCharHeadSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemHead[i],"^"));
				}
				charItems.heads = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharHeadSize+1);
				for(int i=0; i<allCharHeadSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemHead[i],"^"));
				}
				strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(add_item,"^"));
				charItems.heads = strBuild.ToString();
			}
		}
		else
		{
			charItems.heads = "0";
		}
		
		int allCharArmorSize = UserData.Instance.invenItemArmor.Count;
		if(allCharArmorSize>0 || add_item_class==2)
		{
			if(add_item_class!=2)
			{
				CleanStrBuild();
				strBuild.Append(allCharArmorSize);
				for(int i=0; i<allCharArmorSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemArmor[i],"^"));
				}
				charItems.armors = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharArmorSize+1);
				for(int i=0; i<allCharArmorSize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemArmor[i],"^"));
				}
				strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(add_item,"^"));
				charItems.armors = strBuild.ToString();
			}
		}
		else
		{
			charItems.armors = "0";
		}
		
		int allCharAccessorySize = UserData.Instance.invenItemAccessory.Count;
		if(allCharAccessorySize>0 || add_item_class==3)
		{
			if(add_item_class!=3)
			{
				CleanStrBuild();
				strBuild.Append(allCharAccessorySize);
				for(int i=0; i<allCharAccessorySize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemAccessory[i],"^"));
				}
				charItems.accessorys = strBuild.ToString();
			}
			else
			{
				CleanStrBuild();
				strBuild.Append(allCharAccessorySize+1);
				for(int i=0; i<allCharAccessorySize; i++)
				{
					strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(UserData.Instance.invenItemAccessory[i],"^"));
				}
				strBuild.AppendFormat(";{0}", ReturnItemDataStringForm(add_item,"^"));
				charItems.accessorys = strBuild.ToString();
			}
		}
		else
		{
			charItems.accessorys = "0";
		}
		
		// The hero and soldier layouts here must stay field-for-field the same as in
		// CreateSaveCharItemData. Otherwise one reader cannot parse both records.
		int allMyHeroSize = UserData.Instance.myHeroes.Count;
		if(allMyHeroSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyHeroSize);
			for(int i=0; i<allMyHeroSize; i++)
			{
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].key);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].typeId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].nameId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].sizeType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].grade);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceGold);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].priceStar);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseStr);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseCon);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseDex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseIntel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].baseWis);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].str);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].con);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].dex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].intel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].wis);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase3);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actBase4);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].actA3);
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillBase4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillA3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.myHeroes[i].skillP4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].weapon,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].head,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].armor,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.myHeroes[i].accessory,"^"));
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].handPosX);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].handPosY);
				
				if(!UserData.Instance.myHeroes[i].isNewAdd)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].usedType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].useSlot);
				if(!UserData.Instance.myHeroes[i].isLevelup)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.myHeroes[i].isDeath)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.myHeroes[i].training)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainStartTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].trainBdKey);
				
				if(!UserData.Instance.myHeroes[i].trading)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].statPoint);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].skillPoint);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].level);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].exp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].expMax);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].atk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mAtk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].def);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].mDef);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].acc);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].avo);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].cri);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].criBns);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].res);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].hit);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].moveSpd);
				strBuild.AppendFormat(";{0}" , UserData.Instance.myHeroes[i].atkSpd);
			}
			charItems.heros = strBuild.ToString();
		}
		else
		{
			charItems.heros = "0";
		}
		
		int allMySoldierSize = UserData.Instance.mySoldiers.Count;
		if(allMySoldierSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMySoldierSize);
			for(int i=0; i<allMySoldierSize; i++)
			{
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].key);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].typeId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].nameId);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].sizeType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].grade);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceGold);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].priceStar);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseStr);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseCon);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseDex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseIntel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].baseWis);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].str);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].con);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].dex);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].intel);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].wis);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase3);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actBase4);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA1);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA2);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].actA3);
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillBase4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillA3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP1,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP2,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP3,"^"));
				strBuild.AppendFormat(";{0}" , ReturnSkillDataStringForm(UserData.Instance.mySoldiers[i].skillP4,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].weapon,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].head,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].armor,"^"));
				strBuild.AppendFormat(";{0}" , ReturnItemDataStringForm(UserData.Instance.mySoldiers[i].accessory,"^"));
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].handPosX);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].handPosY);
				
				if(!UserData.Instance.mySoldiers[i].isNewAdd)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].usedType);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].useSlot);
				if(!UserData.Instance.mySoldiers[i].isLevelup)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.mySoldiers[i].isDeath)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				if(!UserData.Instance.mySoldiers[i].training)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainStartTime);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].trainBdKey);
				
				if(!UserData.Instance.mySoldiers[i].trading)
				{
					strBuild.Append(";0");
				}
				else
				{
					strBuild.Append(";1");
				}
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].statPoint);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].skillPoint);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].level);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mpMax);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mpGen);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].exp);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].expMax);
				
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].atk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mAtk);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].def);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].mDef);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].acc);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].avo);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].cri);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].criBns);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].res);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].hit);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].moveSpd);
				strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiers[i].atkSpd);
			}
			charItems.soldiers = strBuild.ToString();
		}
		else
		{
			charItems.soldiers = "0";
		}
		
		// Written the same way as in CreateSaveCharItemData.
		CleanStrBuild();
		strBuild.Append(UserData.Instance.mySoldiersBuyed.Length);
		for(int i=0; i<UserData.Instance.mySoldiersBuyed.Length; i++)
		{
			strBuild.AppendFormat(";{0}" , UserData.Instance.mySoldiersBuyed[i]);
		}
		charItems.soldierBuyed = strBuild.ToString();
		
		
		return charItems;
	}
	/// <summary>
	/// BuildingManager.Instance.SaveBdDatas is called before CreateSaveMapData reads bdsData and
	/// decosData. The record is then written to "mdbak" plus the user code.
	/// </summary>
	public static void SaveMapDatas()
	{
		BuildingManager.Instance.SaveBdDatas();
		
		SaveMapData mapData = SaveManager.CreateSaveMapData();
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/mdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, mapData);
		file.Close();
	}
	/// <summary>
	/// Reads the current user's mdbak file and passes it to SetMapDatas. A missing file changes
	/// nothing.
	/// </summary>
	public static void LoadMapDatas()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/mdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveMapData loadedData = (SaveMapData)bf.Deserialize(file);
			file.Close();
			
			UserData.Instance.SetMapDatas(loadedData);
			
			loadedData = null;
		}
	}
	/// <summary>
	/// Deletes the current user's mdbak file if it exists.
	/// </summary>
	public static void RemoveMapDatas()
	{
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/mdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			File.Delete(strBuild.ToString());
		}
	}
	
	/// <summary>
	/// Buildings and decorations are both stored as count-prefixed ";" lists of "^" BdData entries.
	/// Both use ReturnBdsDataStringForm, so a decoration entry has the same 37 fields as a
	/// building. landLevel is copied here as well as in the user record.
	/// </summary>
	public static SaveMapData CreateSaveMapData()
	{
		SaveMapData mapData = new SaveMapData();
		
		int allMyBdSize = BuildingManager.Instance.bdsData.Count;
		if(allMyBdSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyBdSize);
			for(int i=0; i<allMyBdSize; i++)
			{
				strBuild.AppendFormat(";{0}", ReturnBdsDataStringForm(BuildingManager.Instance.bdsData[i], "^"));
			}
			mapData.bdDatas = strBuild.ToString();
		}
		else
		{
			mapData.bdDatas = "0";
		}
		
		int allMyDecoSize = BuildingManager.Instance.decosData.Count;
		if(allMyDecoSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyDecoSize);
			for(int i=0; i<allMyDecoSize; i++)
			{
				strBuild.AppendFormat(";{0}", ReturnBdsDataStringForm(BuildingManager.Instance.decosData[i], "^"));
			}
			mapData.decoDatas = strBuild.ToString();
		}
		else
		{
			mapData.decoDatas = "0";
		}
		
		mapData.landLevel = UserData.Instance.landLevel;
		
		return mapData;
	}
	
	/// <summary>
	/// Flattens friendUsers into a count followed by one "^" entry per friend, or "0" when there
	/// are no friends.
	/// </summary>
	public static SaveFriendsData CreateSaveFriendsData()
	{
		SaveFriendsData friendsData = new SaveFriendsData();
		
		int allMyFriendsSize = UserData.Instance.friendUsers.Count;
		if(allMyFriendsSize>0)
		{
			CleanStrBuild();
			strBuild.Append(allMyFriendsSize);
			for(int i=0; i<allMyFriendsSize; i++)
			{
				strBuild.AppendFormat(";{0}", ReturnFriendDataStringForm(UserData.Instance.friendUsers[i], "^"));
			}
			friendsData.friends = strBuild.ToString();
		}
		else
		{
			friendsData.friends = "0";
		}
		
		return friendsData;
	}
	/// <summary>
	/// Writes the friend list to "fdbak" plus the user code.
	/// </summary>
	public static void SaveFriendDatas()
	{
		SaveFriendsData friendsData = CreateSaveFriendsData();
		
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/fdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(strBuild.ToString());
		bf.Serialize(file, friendsData);
		file.Close();
	}
	/// <summary>
	/// Returns the stored ";" friend string as it is, without parsing it. With no file it returns
	/// "0", the same text as an empty saved list, so callers can handle both cases the same way.
	/// </summary>
	public static string LoadFriendDatas()
	{
		string ret = "0";
		CleanStrBuild();
		strBuild.Append(Application.persistentDataPath);
		strBuild.AppendFormat ("/fdbak{0}.dat",AppGlobals.USER_CODE);
		Debug.Log("-- path =");
		Debug.Log(strBuild.ToString());
		
		if(File.Exists(strBuild.ToString()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(strBuild.ToString(), FileMode.Open);
			SaveFriendsData loadedData = (SaveFriendsData)bf.Deserialize(file);
			file.Close();
			
			ret = loadedData.friends;
			
			loadedData = null;
		}
		return ret;
	}
	#endregion

	#region Return SaveData-structure from String data<->String from SaveData-structure
	/// <summary>
	/// Return string from QuestData
	/// </summary>
	public static string ReturnQuestDataStringForm(QuestData quest, string split_font)
	{
		// Writes questNo, subQuestNo, sortId, completed as 0 or 1, the goal count, then each goal
		// value. Quest 3, sub 1, sort 5, not completed, with goals [2, 0] gives "3^1^5^0^2^2^0".
		// ReturnStringToQuestData reads the same order back.
		CleanStrBuildIn();
		strBuildIn.Append(quest.questNo);											//Quest_No
		strBuildIn.AppendFormat("{0}{1}", split_font, quest.subQuestNo);			//Sub_Quest_No
		strBuildIn.AppendFormat("{0}{1}", split_font, quest.sortId);				//Sort_Id
		if(quest.completed)
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");						//Completed
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");						//Complete
		}
		
		// The goal count is written before the goals so the reader knows how many fields follow.
		// This supports goal arrays of any length.
		int goalLength = quest.goalAchivement.Length;
		strBuildIn.AppendFormat("{0}{1}", split_font, goalLength);					//length of GoalAchivement
		for(int i=0; i<goalLength; i++)
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, quest.goalAchivement[i]);	//GoalAchivement
		}
		
		return strBuildIn.ToString();
	}
	/// <summary>
	/// Return QuestData from string
	/// </summary>
	public static QuestData ReturnStringToQuestData(string data, char split_font)
	{
		// Inverse of ReturnQuestDataStringForm; split_font must be the same character the writer
		// used, for example '^'. A field that is not numeric makes int.Parse throw. Missing
		// trailing fields make the array indexing throw. Fields beyond the goals are ignored.
		string[] splitData = data.Split(split_font);
		
		QuestData retData = new QuestData();
		
		retData.questNo  = int.Parse(splitData[0]);							//Quest_No
		retData.subQuestNo = int.Parse(splitData[1]);						//Sub_Quest_No
		retData.sortId  = int.Parse(splitData[2]);							//Sort_Id
		// Only 0 gives false. Any other integer, not just 1, gives true.
		if(int.Parse(splitData[3])==0)
		{
			retData.completed = false;										//Completed
		}
		else
		{
			retData.completed  = true;
		}
		
		// The goal count at index 4 decides how many following fields are read, starting at index
		// 5. A count of 2 reads indices 5 and 6.
		int goalLength = int.Parse(splitData[4]);								//length of GoalAchivement
		retData.goalAchivement = new int[goalLength];
		for(int i=0; i<goalLength; i++)
		{
			retData.goalAchivement[i]  = int.Parse(splitData[5+i]);				//GoalAchivement
		}
		
		return retData;
	}
	
	/// <summary>
	/// Return string from XmlItem
	/// </summary>
	public static string ReturnItemDataStringForm(XmlData.XmlItem item, string split_font)
	{
		// Writes 25 "^" fields, indices 0 to 24. The name and explain text are not saved: each is
		// written as "." and read back as ".". Enum fields are written by their names. The four
		// float stats use the current culture's number format, which float.Parse in the reader
		// also uses.
		CleanStrBuildIn();
		//base-data
		strBuildIn.Append(".");											//Name
		strBuildIn.AppendFormat("{0}{1}", split_font, item.itemType);		//Type
		strBuildIn.AppendFormat("{0}{1}", split_font, item.itemClass);		//Class
		strBuildIn.AppendFormat("{0}{1}", split_font, item.itemRare);		//Rare
		strBuildIn.AppendFormat("{0}{1}", split_font, item.useableHero);	//Useablehero
		strBuildIn.AppendFormat("{0}{1}", split_font, item.atlasName);		//AtlasName
		strBuildIn.AppendFormat("{0}{1}", split_font, item.spriteName);	//SpriteName
		strBuildIn.AppendFormat("{0}{1}", split_font, ".");				//Explain-Text
		strBuildIn.AppendFormat("{0}{1}", split_font, item.price);			//Price
		strBuildIn.AppendFormat("{0}{1}", split_font, item.itemLevel);		//Level
		strBuildIn.AppendFormat("{0}{1}", split_font, item.limitLevel);	//LimitLevel
		//optional
		strBuildIn.AppendFormat("{0}{1}", split_font, item.atk);			//Atk
		strBuildIn.AppendFormat("{0}{1}", split_font, item.mAtk);			//MAtk
		strBuildIn.AppendFormat("{0}{1}", split_font, item.def);			//Def
		strBuildIn.AppendFormat("{0}{1}", split_font, item.mDef);			//MDef
		strBuildIn.AppendFormat("{0}{1}", split_font, item.str);			//Str
		strBuildIn.AppendFormat("{0}{1}", split_font, item.con);			//Con
		strBuildIn.AppendFormat("{0}{1}", split_font, item.dex);			//Dex
		strBuildIn.AppendFormat("{0}{1}", split_font, item.intel);			//Intel
		strBuildIn.AppendFormat("{0}{1}", split_font, item.wis);			//Wis
		strBuildIn.AppendFormat("{0}{1}", split_font, item.cri);			//Cri
		strBuildIn.AppendFormat("{0}{1}", split_font, item.res);			//Res
		strBuildIn.AppendFormat("{0}{1}", split_font, item.spd);			//Spd
		strBuildIn.AppendFormat("{0}{1}", split_font, item.hpGen);			//HpGen
		strBuildIn.AppendFormat("{0}{1}", split_font, item.mpGen);			//MpGen
		
		return strBuildIn.ToString();
	}
	/// <summary>
	/// Return XmlItem from string
	/// </summary>
	public static XmlData.XmlItem ReturnStringToItemData(string data, char split_font)
	{
		// Inverse of ReturnItemDataStringForm, reading fields 0 to 24 in the same order.
		// Enum.Parse accepts the enum names the writer produces. A name that does not exist in the
		// enum, or a missing field, throws.
		string[] splitData = data.Split(split_font);
		
		XmlData.XmlItem item = new XmlData.XmlItem();
		//base-data
		item.itemName = splitData[0];										//Name
		item.itemType = (HeroItemType)System.Enum.Parse(typeof(HeroItemType), splitData[1]);		//Type
		item.itemClass = (HeroItemClass)System.Enum.Parse(typeof(HeroItemClass), splitData[2]);	//Class
		item.itemRare = (HeroItemRare)System.Enum.Parse(typeof(HeroItemRare), splitData[3]);		//Rare
		item.useableHero = (HeroType)System.Enum.Parse(typeof(HeroType), splitData[4]);			//Useablehero
		item.atlasName = splitData[5];										//AtlasName
		item.spriteName = splitData[6];										//SpriteName
		item.explainText = splitData[7];										//Explain-Text
		item.price = int.Parse(splitData[8]);								//Price
		item.itemLevel = int.Parse(splitData[9]);							//Level
		item.limitLevel = int.Parse(splitData[10]);							//LimitLevel
		//optional
		item.atk = int.Parse(splitData[11]);								//Atk
		item.mAtk = int.Parse(splitData[12]);								//MAtk
		item.def = int.Parse(splitData[13]);								//Def
		item.mDef = int.Parse(splitData[14]);								//MDef
		item.str = int.Parse(splitData[15]);								//Str
		item.con = int.Parse(splitData[16]);								//Con
		item.dex = int.Parse(splitData[17]);								//Dex
		item.intel = int.Parse(splitData[18]);								//Intel
		item.wis = int.Parse(splitData[19]);								//Wis
		// cri, res, hpGen and mpGen are read as floats, but spd is read as an int. The writer's
		// text must match those types.
		item.cri = float.Parse(splitData[20]);								//Cri
		item.res = float.Parse(splitData[21]);								//Res
		item.spd = int.Parse(splitData[22]);								//Spd
		item.hpGen = float.Parse(splitData[23]);							//HpGen
		item.mpGen = float.Parse(splitData[24]);							//MpGen
		
		return item;
	}
	
	/// <summary>
	/// Return string fromCharacterSkill
	/// </summary>
	public static string ReturnSkillDataStringForm(CharacterSkill skill, string split_font)
	{
		// A null skill is written as a placeholder: the Active enum name followed by three zeros.
		// So the result always has four "^" fields and the field count stays fixed.
		CleanStrBuildIn();
		if(skill!=null)
		{
			strBuildIn.Append(skill.skillType);								// SkillType
			strBuildIn.AppendFormat("{0}{1}", split_font, skill.level);		// Level
			strBuildIn.AppendFormat("{0}{1}", split_font, skill.useType);		// UseType
			strBuildIn.AppendFormat("{0}{1}", split_font, skill.id);			// Id
			
			return strBuildIn.ToString();
		}
		else
		{
			strBuildIn.Append(SkillType.Active);								// SkillType
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");				// Level
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");				// UseType
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");				// Id
			
			return strBuildIn.ToString();
		}
	}
	/// <summary>
	/// Return CharacterSkill from string
	/// </summary>
	public static CharacterSkill ReturnStringToSkillData(string data, char split_font)
	{
		// Parses the four fields, then looks up skillInfo by id. Active skills look in
		// Xmls.Instance.activeSkills; any other skill type looks in passiveSkills. A placeholder
		// from a null skill comes back as an Active skill with id 0, not as null, and takes the
		// entry at index 0 of activeSkills.
		string[] splitData = data.Split(split_font);
		
		CharacterSkill skill = new CharacterSkill();
		skill.skillType = (SkillType)System.Enum.Parse(typeof(SkillType), splitData[0]);		// SkillType
		skill.level = int.Parse(splitData[1]);																	// Level
		skill.useType = int.Parse(splitData[2]);																// UseType
		skill.id = int.Parse(splitData[3]);																	// Id
		if(skill.skillType == SkillType.Active)
		{
			skill.skillInfo = Xmls.Instance.activeSkills[skill.id];
		}
		else
		{
			skill.skillInfo = Xmls.Instance.passiveSkills[skill.id];
		}
		
		return skill;
	}
	
	/// <summary>
	/// Return string from BdData
	/// </summary>
	public static string ReturnBdsDataStringForm(SaveData.BdData bd, string split_font)
	{
		// Writes 37 "^" fields, indices 0 to 36, in the order ReturnStringToBdsData reads them.
		// Booleans become 0 or 1. The position, size and color components are written in their
		// default float form.
		CleanStrBuildIn();
		strBuildIn.Append(bd.refBdType);											//reference type
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.refBdIndex);				//reference index
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.refProductType);			//reference product type
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.refProductIndex);			//reference product index
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.curBdState);				//current building state
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.bdKey);					//building key
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.bdLevel);					//building level
		if(!bd.rotated)
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");					//flag has rotated
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		// The reader parses these three position values with int.Parse. So the tile positions need
		// to be whole numbers: 3 round-trips, but 2.5 would make the read throw.
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.buildTilePos.x);			//build-position x
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.buildTilePos.y);			//build-position y
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.buildTilePos.z);			//build-position z
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdWidth);				//base-building width
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdHeight);				//base-building height
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdOriginColor.r);		//base-building color r
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdOriginColor.g);		//base-building color g
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdOriginColor.b);		//base-building color b
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.sprBdOriginColor.a);		//base-building color a
		if(!bd.tutorialBd)
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");					//flag is first-tutorial-complete,then True
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.durability);				//durability of farm
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.durabilityMax);			//durability-limit of farm
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.exp);						//exp of farm
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.expMax);					//exp-max of farm
		if(!bd.building)															//flag is built
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.working)																//flag is working
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.upgrading)															//flag is upgrading
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.harvesting)															//flag is harvesting
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.rewarding)															//flag is rewarding
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.rottened)															//flag is rotten
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		if(!bd.mWorkingAnimation)													//flag is working-animation
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		// The start time is written in its default DateTime text form, and DateTime.Parse reads it
		// back at index 29.
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.workingStartTime);		//time-start of production
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.mWorkingTime);			//time-proccess of production
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.workingTimeMax);		//time-requird of production
		if(!bd.mResultAnimation)													//flag is result-animation
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "0");
		}
		else
		{
			strBuildIn.AppendFormat("{0}{1}", split_font, "1");
		}
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.resultAtlasName);		//res atlas name
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.resultSpriteName);		//res sprite name
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.faceUrl);				//facebook url
		strBuildIn.AppendFormat("{0}{1}", split_font, bd.socialType);				//social type

		return strBuildIn.ToString();
	}
	/// <summary>
	/// Return BdData from string
	/// </summary>
	public static SaveData.BdData ReturnStringToBdsData(string data, char split_font)
	{
		// Inverse of ReturnBdsDataStringForm. refBdType and the three text fields at indices 33 to
		// 35 stay strings. Every other field is parsed, and a field that will not parse throws.
		string[] splitData = data.Split(split_font);

		SaveData.BdData retData;
		retData = new SaveData.BdData();	
		retData.refBdType = splitData[0];												//reference type
		retData.refBdIndex = int.Parse(splitData[1]);									//reference index
		retData.refProductType = int.Parse(splitData[2]);								//reference product type
		retData.refProductIndex = int.Parse(splitData[3]);								//reference product index
		retData.curBdState = int.Parse(splitData[4]);									//current building state
		retData.bdKey = int.Parse(splitData[5]);										//building key
		retData.bdLevel = int.Parse(splitData[6]);										//building level
		if(int.Parse(splitData[7])==0)											//flag has rotated
		{
			retData.rotated = false;
		}
		else
		{
			retData.rotated = true;
		}
		// Each position is parsed as an integer and widened to float for the Vector3.
		float posX = int.Parse(splitData[8]);											//build-position x
		float posY = int.Parse(splitData[9]);											//build-position y
		float posZ = int.Parse(splitData[10]);											//build-position z
		retData.buildTilePos = new Vector3(posX, posY, posZ);
		retData.sprBdWidth = float.Parse(splitData[11]);								//base-building width
		retData.sprBdHeight = float.Parse(splitData[12]);								//base-building height
		float r = float.Parse(splitData[13]);											//base-building color r
		float g = float.Parse(splitData[14]);											//base-building color g
		float b = float.Parse(splitData[15]);											//base-building color b
		float a = float.Parse(splitData[16]);											//base-building color a
		// The four color components are read back as floats in r, g, b, a order.
		retData.sprBdOriginColor = new Color(r, g, b, a);
		if(int.Parse(splitData[17])==0)											//flag is first-tutorial-complete,then True
		{
			retData.tutorialBd = false;
		}
		else
		{
			retData.tutorialBd = true;
		}
		retData.durability = int.Parse(splitData[18]);									//durability of farm
		retData.durabilityMax = int.Parse(splitData[19]);								//durability-limit of farm
		retData.exp = int.Parse(splitData[20]);											//exp of farm
		retData.expMax = int.Parse(splitData[21]);										//exp-max of farm
		if(int.Parse(splitData[22])==0)
		{
			retData.building = false;													//flag is built
		}
		else
		{
			retData.building = true;
		}
		if(int.Parse(splitData[23])==0)
		{
			retData.working = false;													//flag is working
		}
		else
		{
			retData.working = true;
		}
		if(int.Parse(splitData[24])==0)
		{
			retData.upgrading = false;													//flag is upgrading
		}
		else
		{
			retData.upgrading = true;
		}
		if(int.Parse(splitData[25])==0)
		{
			retData.harvesting = false;													//flag is harvesting
		}
		else
		{
			retData.harvesting = true;
		}
		if(int.Parse(splitData[26])==0)
		{
			retData.rewarding = false;													//flag is rewarding
		}
		else
		{
			retData.rewarding = true;
		}
		if(int.Parse(splitData[27])==0)
		{
			retData.rottened = false;													//flag is rotten
		}
		else
		{
			retData.rottened = true;
		}
		if(int.Parse(splitData[28])==0)
		{
			retData.mWorkingAnimation = false;											//flag is working-animation
		}
		else
		{
			retData.mWorkingAnimation = true;
		}
		// Parsed with the current culture, the same as the DateTime text written by
		// ReturnBdsDataStringForm.
		retData.workingStartTime = DateTime.Parse(splitData[29]);						//time-start of production
		retData.mWorkingTime = float.Parse(splitData[30]);								//time-proccess of production
		retData.workingTimeMax = float.Parse(splitData[31]);							//time-requird of production
		if(int.Parse(splitData[32])==0)
		{
			retData.mResultAnimation = false;											//flag is result-animation
		}
		else
		{
			retData.mResultAnimation = true;
		}
		retData.resultAtlasName = splitData[33];										//res atlas name
		retData.resultSpriteName = splitData[34];										//res sprite name
		retData.faceUrl = splitData[35];												//facebook url
		retData.socialType = int.Parse(splitData[36]);									//social type
		
		return retData;
	}

	/// <summary>
	/// Return string from friend userdata
	/// </summary>
	public static string ReturnFriendDataStringForm(NetData.UserData friend, string split_font)
	{
		// Seven "^" fields: userCode, userID, hubUID, lastPotionDate, then the cure, support and
		// steal counts.
		CleanStrBuildIn();
		strBuildIn.Append(friend.userCode);										//User-Code
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.userID);			//User-ID
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.hubUID);			//Hub-UID
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.lastPotionDate);	//Last-Potion-Date
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.cureCount);		//Cure-Count
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.supportCount);		//Support-Count
		strBuildIn.AppendFormat("{0}{1}", split_font, friend.stealCount);		//Steal-Count
		
		return strBuildIn.ToString();
	}
	/// <summary>
	/// Return friend userdata from string
	/// </summary>
	public static NetData.UserData ReturnStringToFriendData(string data, char split_font)
	{
		// Inverse of ReturnFriendDataStringForm. The first four fields, including lastPotionDate,
		// stay strings. Only the three counts at indices 4 to 6 are parsed as integers.
		string[] splitData = data.Split(split_font);
		
		NetData.UserData retData = new NetData.UserData();
		retData.userCode = splitData[0];										//User-Code
		retData.userID = splitData[1];											//User-ID
		retData.hubUID = splitData[2];											//Hub-UID
		retData.lastPotionDate = splitData[3];									//Last-Potion-Date
		retData.cureCount = int.Parse(splitData[4]);							//Cure-Count
		retData.supportCount = int.Parse(splitData[5]);							//Support-Count
		retData.stealCount = int.Parse(splitData[6]);							//Steal-Count
		
		return retData;
	}
	#endregion
}
