/*
 * Loads one XML text asset at a time into a single shared XmlDocument. OpenXmlDoc picks a language
 * suffix, tries the suffixed asset first and then the plain name, and parses the text. GetXmlDoc
 * hands that document to callers, and CloseXmlDoc empties it. Callers must open before getting,
 * and each new open replaces the previous document.
 */
using UnityEngine;
using System.Xml;
using System.IO;

/* ----------------------------------------------------------------------- */
/**
	@brief 파일명 선언 및 XmlDocument선언
	@date 2012-08-17
	@version 0.3
*/
/* ----------------------------------------------------------------------- */
public static class XmlManager
{
    /// <summary>
    /// Shared by all callers, so only one document is loaded at any time.
    /// </summary>
    private static XmlDocument xmlDoc;
    private static string xmlRoot = "Xml/";


    /* ----------------------------------------------------------------------- */
    /**
	@brief Xml 파일 열기
*/
    /* ----------------------------------------------------------------------- */
    public static void OpenXmlDoc(string xml_name)
    {
        string language = string.Empty;
        string str = Utility.GetLanguage();

        // Korean uses no suffix, and any unrecognised code falls to "_eng". For example, "jpn"
        // with xml_name "name" tries "Xml/name_jpn" first.
        if (str == "kor")
        {
            language = string.Empty;
        }
        else if (str == "jpn")
        {
            language = "_jpn";
        }
        else if (str == "chn_gan")
        {
            language = "_chn_gan";
        }
        else if (str == "chn_bun")
        {
            language = "_chn_bun";
        }
        else
        {
            language = "_eng";
        }

        TextAsset xmlAsset2;
        if (!AppGlobals.isCDN)
        {
            xmlAsset2 = Resources.Load(xmlRoot + xml_name + language, typeof(TextAsset)) as TextAsset;
            if (xmlAsset2 == null)
            {
                // Falls back to the unsuffixed asset when no translation exists for this language.
                xmlAsset2 = Resources.Load(xmlRoot + xml_name, typeof(TextAsset)) as TextAsset;
            }
        }
        else
        {
            System.Text.StringBuilder url = new System.Text.StringBuilder();
            // In CDN mode the asset comes from the bundle registered as "Data_New", fetched by its
            // download URL and version.
            int index = AppGlobals.GetCDNIndex("Data_New");
            string baseUrl = url.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
            int vsersion = AppGlobals.cdnInfo[index].version;
            AssetBundle xmlBundle1 = AssetBundleManager.getAssetBundle(baseUrl, vsersion);
            xmlAsset2 = xmlBundle1.Load(xml_name + language, typeof(TextAsset)) as TextAsset;
            if (xmlAsset2 == null)
            {
                xmlAsset2 = xmlBundle1.Load(xml_name, typeof(TextAsset)) as TextAsset;
            }
        }

        StringReader stream = new StringReader(xmlAsset2.text);
        xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities that the text
        // refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(stream);
        stream.Close();
    }


    /* ----------------------------------------------------------------------- */
    /**
		@brief Xml 파일 닫기
	*/
    /* ----------------------------------------------------------------------- */
    public static void CloseXmlDoc()
    {
        xmlDoc.RemoveAll();
        // After closing, GetXmlDoc returns null until the next OpenXmlDoc.
        xmlDoc = null;
    }



    /* ----------------------------------------------------------------------- */
    /**
		@brief Xml 파일 다큐먼트 가져오기
	*/
    /* ----------------------------------------------------------------------- */
    public static XmlDocument GetXmlDoc() { return xmlDoc; }
}
