/*
 * Exposes localized name, description and info text by looking up the stored localization keys
 * through LocalizationManager each time a property is read.
 */
using UnityEngine;
using BridaFen.Common.Singleton;

public class BaseLocalizationModel : BaseModel
{
	public string keyName;
	public string keyDescription;
	public string keyInfo;
	public string name { get{ return LocalizationManager.instance.Get( keyName ); } }
	public string description { get{ return LocalizationManager.instance.Get( keyDescription ); } }
	public string info { get{ return LocalizationManager.instance.Get( keyInfo ); } }
}
