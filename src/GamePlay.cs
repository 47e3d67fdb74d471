/*
 * Static build settings: a testing flag, the selected edition enums and a version string.
 */
using UnityEngine;

 public class GamePlay : MonoBehaviour 
 {
	public static bool isTesting = false;
   	public static Version version = Version.full;
    public static AndroidVersion androidversion = AndroidVersion.bn;
	public static OtherVersion otherversion = OtherVersion.wildtangent;
    public static string versionNumber = "1.0.2";
 }
