using System.Xml;
using UnityEngine;

/// <summary>
/// Persistent holder for the player's downloaded data, read by FiefMap; the first instance is kept.
/// </summary>
public class Backend_Data : MonoBehaviour
{
	[Header ("Variables")]
	public static Backend_Data singleton;
	public XmlDocument playerData_xmlDocument = new XmlDocument ();



	void Awake ()
	{
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy (gameObject);
		}
	}

	public void LoadXML_PlayerDownload (string xml)
	{
		playerData_xmlDocument.LoadXml (xml);
	}

	// The file the download writes in dev.
	public void LoadXML_FromDisk ()
	{
		playerData_xmlDocument.Load (Application.persistentDataPath + "/player_data.xml");
	}
}
