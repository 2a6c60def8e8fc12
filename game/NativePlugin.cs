/*
 * Holds static cloud-sync flags; a loaded document reaches LoadedCallbackEvent subscribers only
 * while IsCloudAvailable is true, and SaveData's guard needs both flags set.
 */
using UnityEngine;

public class NativePlugin {

	public delegate void LoadedDocumentCallback(string data);
	public static event LoadedDocumentCallback LoadedCallbackEvent;

	public static bool IsCloudAvailable = false;
	public static bool loaded = false;

	public static void CloudAvailable(bool available){
		
	}
	/// <summary>
	/// Loaded becomes true even when the event is not raised, so a later SaveData check depends
	/// only on IsCloudAvailable.
	/// </summary>
	public static void DocumentLoaded(string fileData) {
		loaded = true;
		if (IsCloudAvailable && LoadedCallbackEvent != null){
			LoadedCallbackEvent (fileData);
		}
	}
	public static void TestPlugin(){
		
	}
	public static void SaveData (string strData) {
		if (loaded && IsCloudAvailable) {
		}
	}
	
	public static void ManualLoad(){
		if (!IsCloudAvailable) {
			return;
		}
	}
}
