/*
 * Static helpers for a Unity game: depth-first searches of a GameObject's transform hierarchy by
 * child name, text formatting of amounts and durations, asset loading, and the stored language
 * choice. The formatting and loading methods share one StringBuilder, and each of them clears it
 * before writing, so every string is built fresh. Most loaders branch on AppGlobals.isCDN. When it
 * is off they load by path through Resources.Load; when it is on they cut the name to its last '/'
 * segment, build a bundle URL from AppGlobals' base URL and CDN table, fetch the bundle through
 * AssetBundleManager and load the asset by that short name. GetLanguage and SetLanguage share the
 * "savedlanguage" PlayerPrefs key.
 */
using UnityEngine;
using System.Text;

public static class Utility
{
    /// <summary>
    /// Scratch buffer reused by the formatting methods and the CDN URL building; results leave it
    /// through ToString, so a returned string does not change when a later call reuses the buffer.
    /// </summary>
    private static StringBuilder strBuild = new StringBuilder();
    
    /// <summary>
    /// Empties the shared buffer so the next Append starts at position 0; without it, text from an
    /// earlier call would be prefixed to the new result.
    /// </summary>
    private static void CleanStrBuild()
    {
        if (strBuild.Length > 0)
            strBuild.Remove(0, strBuild.Length);
    }
    
    /// <summary>
    /// Pre-order depth-first walk below go: each direct child is tested, then its own subtree is
    /// searched, so matches nested inside other matches are also collected, in tree order. go
    /// itself is never tested.
    /// </summary>
    private static void Find(ref GameObject[] list, GameObject go, string name)
    {
        foreach(Transform child in go.transform)
        {
            if(child.name == name)
            {
                // Grows the array by exactly one for each match, copying the existing entries each
                // time; the new match goes in the last slot.
                System.Array.Resize<GameObject>(ref list, list.Length + 1);
                list[list.Length - 1] = child.gameObject;
            }
            Find(ref list, child.gameObject, name);
        }
    }
    
    /// <summary>
    /// Starts from an empty array, so a hierarchy with no match returns a zero-length array rather
    /// than null.
    /// </summary>
    public static GameObject[] FindGameObjects(GameObject go, string name)
    {
        GameObject[] list = new GameObject[0];
        Find(ref list, go, name);
        
        return list;
    }
    
    /// <summary>
    /// Returns the first match in depth-first order: a child is tested, then its subtree is
    /// searched before the next sibling. Like FindGameObjects it skips go itself; null means no
    /// descendant has that name.
    /// </summary>
    public static GameObject FindGameObject(GameObject go, string name)
    {
        foreach(Transform child in go.transform)
        {
            if(child.name == name)
            {
                return child.gameObject;
            }
            else
            {
                // Only a non-null result stops the loop; a miss in this subtree moves on to the
                // next sibling.
                GameObject childObj = FindGameObject(child.gameObject, name);
                if(childObj != null)
                    return childObj;
            }
        }     
        return null;
    }

    public static string GetMoneyFormatString(int money)
    {
        CleanStrBuild();
        // Negative amounts return an empty string instead of formatted text, leaving the
        // just-cleared buffer empty.
        if (money < 0)
            return string.Empty;
        strBuild.Append(money);
        // Lengths here are digit counts. For 1234567 (7 digits) the first comma goes before the
        // last six digits, giving "1,234567". The second insert uses the new length 8, and 8 - 3 =
        // 5 puts it before "567", giving "1,234,567". 12345 takes the else branch and becomes
        // "12,345"; three or fewer digits are returned unchanged.
        if (strBuild.Length > 6)
        {
            strBuild.Insert(strBuild.Length - 6, ",");
            strBuild.Insert(strBuild.Length - 3, ",");
        }
        else if (strBuild.Length > 3)
        {
            strBuild.Insert(strBuild.Length - 3, ",");
        }
        return strBuild.ToString();
    }


    /// <summary>
    /// Formats a duration in seconds as HH:MM:SS, each field padded to at least two digits; hours
    /// are not wrapped at 24, so 360000 seconds gives "100:00:00".
    /// </summary>
    public static string ReturnTimeString(float time_sec)
    {
        CleanStrBuild();
        // Zero and negative durations both give the all-zero string.
        if (time_sec <= 0)
        {
            strBuild.Append("00:00:00");
            return strBuild.ToString();
        }

        // The cast binds before the division, so fractions of a second are dropped first. For
        // 3725.9: 3725 / 3600 = 1 hour; 3725 % 3600 = 125, and 125 / 60 = 2 minutes; 3725 % 60 = 5
        // seconds, giving "01:02:05".
        int hour = (int)time_sec / 60 / 60;
        int minute = ((int)time_sec % (60 * 60)) / 60;
        int sec = (int)time_sec % 60;

        // Values below 10 get a literal leading zero; larger values are written as they are.
        if (hour < 10)
            strBuild.AppendFormat("0{0}:", hour);
        else
            strBuild.AppendFormat("{0}:", hour);
        if (minute < 10)
            strBuild.AppendFormat("0{0}:", minute);
        else
            strBuild.AppendFormat("{0}:", minute);
        if (sec < 10)
            strBuild.AppendFormat("0{0}", sec);
        else
            strBuild.AppendFormat("{0}", sec);

        return strBuild.ToString();
    }

    /// <summary>
    /// Same arithmetic as ReturnTimeString, with unit suffixes instead of colons: 3725 seconds
    /// gives "01h 02m 05s", and zero or negative input gives "00h 00m 00s".
    /// </summary>
    public static string ReturnHHMMSSString(float time_sec)
    {
        CleanStrBuild();
        if (time_sec <= 0)
        {
            strBuild.Append("00h 00m 00s");
            return strBuild.ToString();
        }

        int hour = (int)time_sec / 60 / 60;
        int minute = ((int)time_sec % (60 * 60)) / 60;
        int sec = (int)time_sec % 60;

        if (hour < 10)
            strBuild.AppendFormat("0{0}h ", hour);
        else
            strBuild.AppendFormat("{0}h ", hour);
        if (minute < 10)
            strBuild.AppendFormat("0{0}m ", minute);
        else
            strBuild.AppendFormat("{0}m ", minute);
        if (sec < 10)
            strBuild.AppendFormat("0{0}s", sec);
        else
            strBuild.AppendFormat("{0}s", sec);

        return strBuild.ToString();
    }

    /// <summary>
    /// With isMinus the digits keep their sign and every length threshold grows by one to skip the '-':
    /// -1234567 becomes "-1,234,567". Without it the sign is dropped: -1234 becomes "1,234".
    /// </summary>
    public static string ReturnCommaNum(int num, bool isMinus = false)
    {
        CleanStrBuild();
        int newNum = num;
        // A positive number passed with isMinus set gets too few commas, since
        // the length thresholds assume a leading '-'.
        if (isMinus)
        {
            strBuild.Append(newNum);
            // Length here counts the '-' as well as the digits, hence the thresholds of 7 and 4.
            // For example, -12345 has length 6, takes the second branch and becomes "-12,345".
            if (strBuild.Length > 7)
            {
                strBuild.Insert(strBuild.Length - 6, ",");
                strBuild.Insert(strBuild.Length - 3, ",");
            }
            else if (strBuild.Length > 4)
            {
                strBuild.Insert(strBuild.Length - 3, ",");
            }
        }
        else
        {
            // Without isMinus the magnitude is formatted with the same 6- and 3-digit thresholds
            // as GetMoneyFormatString, so -1234567 becomes 1234567 and then "1,234,567".
            if (newNum < 0)
                newNum *= -1;
            strBuild.Append(newNum);
            if (strBuild.Length > 6)
            {
                strBuild.Insert(strBuild.Length - 6, ",");
                strBuild.Insert(strBuild.Length - 3, ",");
            }
            else if (strBuild.Length > 3)
            {
                strBuild.Insert(strBuild.Length - 3, ",");
            }
        }

        return strBuild.ToString();
    }

    /// <summary>
    /// Local builds prepend the AOH_Build/Prefab/ folder to name. CDN builds ignore everything in
    /// name up to the last '/' and load that short name from the Town_New bundle. The result is
    /// returned as a plain Object, so callers cast it.
    /// </summary>
    public static Object GetTownPrefab(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Build/Prefab/" + name, typeof(GameObject));
        }
        else
        {
            // Only the last path segment is used as the asset name inside the bundle: "Town/Shop"
            // loads "Shop", and a name with no '/' is used whole.
            string[] splits = name.Split('/');
            CleanStrBuild();

            // The CDN table entry found for the bundle key supplies both the relative download
            // URL, joined after AppGlobals.bundleBaseUrl, and the version passed to
            // AssetBundleManager.
            int index = AppGlobals.GetCDNIndex("Town_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;
            
            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            // The asset is loaded by its short name as a GameObject; the typed loaders below then
            // read a component off such an object.
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go;
        }
    }

    /// <summary>
    /// Unlike GetTownPrefab, the local branch uses name as the full Resources path with no prefix.
    /// The CDN branch loads a GameObject of the short name from Town_New and returns its
    /// tk2dSpriteAnimation component.
    /// </summary>
    public static tk2dSpriteAnimation GetTownTk2dSpriteAnimation(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load(name, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex("Town_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteAnimation>();
        }
    }

    /// <summary>
    /// Same two branches as GetTownTk2dSpriteAnimation, but in CDN mode it returns the
    /// tk2dSpriteCollection component.
    /// </summary>
    public static tk2dSpriteCollection GetTownTk2dSpriteCollection(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load(name, typeof(tk2dSpriteCollection)) as tk2dSpriteCollection;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex("Town_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteCollection>();
        }
    }

    /// <summary>
    /// The bundle key comes from the caller rather than being fixed, and locally name is looked up
    /// under the AOH_Battle Resources folder. GetBattleTrapsPrefab and GetBattleMapPacksPrefab have
    /// the same body.
    /// </summary>
    public static GameObject GetBattleEffectsPrefab(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(GameObject)) as GameObject;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go;
        }
    }

    public static GameObject GetBattleTrapsPrefab(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(GameObject)) as GameObject;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go;
        }
    }

    /// <summary>
    /// Loads from Resources under AOH_Battle whatever AppGlobals.isCDN says; the monster, UI and
    /// map prefab loaders below work the same way.
    /// </summary>
    public static GameObject GetBattleHerosPrefab(string name)
    {
        CleanStrBuild();

        strBuild.AppendFormat("AOH_Battle/{0}", name);
        string path = strBuild.ToString();
        // The path was already copied out by ToString, so the buffer can be cleared before the
        // load; it is left empty for the next caller.
        CleanStrBuild();
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }

    public static GameObject GetBattleMonstersPrefab(string name)
    {
        CleanStrBuild();

        strBuild.AppendFormat("AOH_Battle/{0}", name);
        string path = strBuild.ToString();
        CleanStrBuild();
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }

    public static GameObject GetBattleUIsPrefab(string name)
    {
        CleanStrBuild();

        strBuild.AppendFormat("AOH_Battle/{0}", name);
        string path = strBuild.ToString();
        CleanStrBuild();
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }

    public static GameObject GetBattleMapsPrefab(string name)
    {
        CleanStrBuild();

        strBuild.AppendFormat("AOH_Battle/{0}", name);
        string path = strBuild.ToString();
        CleanStrBuild();
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }

    public static GameObject GetBattleMapPacksPrefab(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(GameObject)) as GameObject;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go;
        }
    }

    /// <summary>
    /// Locally the asset is loaded directly as a tk2dSpriteAnimation under AOH_Battle; from the CDN
    /// it is the component on a GameObject loaded from bundle_name. The monster and pack variants
    /// that follow share this body.
    /// </summary>
    public static tk2dSpriteAnimation GetBattleHerosTk2dSpriteAnimation(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteAnimation>();
        }
    }

    public static tk2dSpriteAnimation GetBattleMonstersTk2dSpriteAnimation(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteAnimation>();
        }
    }

    public static tk2dSpriteAnimation GetBattlePackTk2dSpriteAnimation(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteAnimation>();
        }
    }

    /// <summary>
    /// Battle counterpart of GetTownTk2dSpriteCollection: the caller supplies the bundle key, and
    /// the local path is prefixed with AOH_Battle/.
    /// </summary>
    public static tk2dSpriteCollection GetBattleTk2dSpriteCollection(string bundle_name, string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("AOH_Battle/" + name, typeof(tk2dSpriteCollection)) as tk2dSpriteCollection;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex(bundle_name);
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<tk2dSpriteCollection>();
        }
    }
    
    /// <summary>
    /// In CDN mode, background music comes from the Sound_New bundle and is loaded directly as an
    /// AudioClip, not through a GameObject.
    /// </summary>
    public static AudioClip GetAudioClipsBGM(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load("Sounds/WAV_BGM/" + name, typeof(AudioClip)) as AudioClip;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex("Sound_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            AudioClip ac = assetBundle.Load(splits[splits.Length - 1], typeof(AudioClip)) as AudioClip;
            return ac;
        }
    }

    /// <summary>
    /// Sound effects are loaded from Resources even in CDN mode.
    /// </summary>
    public static AudioClip GetAudioClipsSE(string name)
    {
        return Resources.Load("Sounds/WAV_SE/" + name, typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// In CDN mode a town atlas is the UIAtlas component on a GameObject from the Town_New bundle;
    /// locally name is the full Resources path. GetTownCardAtlas has the same body.
    /// </summary>
    public static UIAtlas GetTownAtlas(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load(name, typeof(UIAtlas)) as UIAtlas;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex("Town_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<UIAtlas>();
        }
    }

    public static UIAtlas GetTownCardAtlas(string name)
    {
        if (!AppGlobals.isCDN)
        {
            return Resources.Load(name, typeof(UIAtlas)) as UIAtlas;
        }
        else
        {
            string[] splits = name.Split('/');
            CleanStrBuild();

            int index = AppGlobals.GetCDNIndex("Town_New");
            string downloadUrl = strBuild.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int version = AppGlobals.cdnInfo[index].version;

            AssetBundle assetBundle = AssetBundleManager.getAssetBundle(downloadUrl, version);
            GameObject go = assetBundle.Load(splits[splits.Length - 1], typeof(GameObject)) as GameObject;
            return go.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Battle UI atlases, and fonts in the next method, are loaded only from Resources, with name
    /// as the full path.
    /// </summary>
    public static UIAtlas GetBattleUIsAtlas(string name)
    {
        return Resources.Load(name, typeof(UIAtlas)) as UIAtlas;
    }

    public static UIFont GetFont(string atlasName)
    {
        return Resources.Load(atlasName, typeof(UIFont)) as UIFont;
    }

    /// <summary>
    /// Returns the language code for the stored choice. A stored 0, which is also the default when
    /// the key is missing, triggers detection from the system language. The detected choice is
    /// written back, so later calls take the direct cases.
    /// </summary>
    public static string GetLanguage()
    {
        int index = PlayerPrefs.GetInt("savedlanguage", 0);

        switch (index)
        {
            case 0:
                // Detection compares SystemLanguage enum names: Japanese stores 3, English 2,
                // Chinese 4 and Korean 1, and any other language falls back to English and stores
                // 2. Value 5 is never set here and can come only from SetLanguage.
                if (Application.systemLanguage.ToString() == "Japanese")
                {
                    PlayerPrefs.SetInt("savedlanguage", 3);
                    return "jpn";
                }
                else if (Application.systemLanguage.ToString() == "English")
                {
                    PlayerPrefs.SetInt("savedlanguage", 2);
                    return "eng";
                }
                else if (Application.systemLanguage.ToString() == "Chinese")
                {
                    PlayerPrefs.SetInt("savedlanguage", 4);
                    return "chn_gan";
                }
                else if (Application.systemLanguage.ToString() == "Korean")
                {
                    PlayerPrefs.SetInt("savedlanguage", 1);
                    return "kor";
                }
                else
                {
                    PlayerPrefs.SetInt("savedlanguage", 2);
                    return "eng";
                }

            case 1:
                return "kor";

            case 2:
                return "eng";

            case 3:
                return "jpn";
                
            case 4:
                return "chn_gan";

            case 5:
                return "chn_bun";
        }

        // Any stored value outside 0 to 5 yields "eng" without the stored value being overwritten.
        return "eng";
    }

    /// <summary>
    /// Stores the index without checking it. A 0 makes the next GetLanguage call detect from the
    /// system language again, and values outside 0 to 5 read back as "eng".
    /// </summary>
    public static void SetLanguage(int langIndex)
    {
        PlayerPrefs.SetInt("savedlanguage", langIndex);
    }
}
