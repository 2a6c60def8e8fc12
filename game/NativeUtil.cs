/*
 * Both methods return 0 and do nothing else, whatever type is passed.
 */
using UnityEngine;

public class NativeUtil {

	/// <summary>
	/// Tests the plugin.
	/// </summary>
	public static int TestPlugin(){
		return 0;
	}

	public static int SetLandscape(int type){
		return 0;
	}
}
