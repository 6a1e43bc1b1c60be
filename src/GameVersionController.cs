/*
 * Holds version strings; gameVersion suffixes the per-version preference keys in
 * UserdataController.
 */
using UnityEngine;
public class GameVersionController: MonoBehaviour
{	
	public static readonly string gameVersion = "2_1_4";
	public static readonly string photonGameVersion = "2_1_4";
	public static readonly string appStoreGameVersion = "2_1_4";
	
	public static void InitFirstPlayUserData(){
	}
}
