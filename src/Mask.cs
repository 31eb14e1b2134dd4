/*
 * Holds static integer bitmasks with one bit per layer index from Layer, combined with OR so that
 * one value can stand for several layers.
 */
using UnityEngine;

[System.Serializable]
public class Mask : MonoBehaviour
{
[System.NonSerialized]
public static int PLATFORMSOLID = 1 << Layer.PLATFORM;

[System.NonSerialized]
public static int PLATFORMPASS = 1 << Layer.PLATFORMPASS;

[System.NonSerialized]
public static int ALLPLATFORMS = Mask.PLATFORMSOLID | Mask.PLATFORMPASS;

[System.NonSerialized]
public static int WRENCHES = 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS | 1 << Layer.ENEMY;

[System.NonSerialized]
public static int WRENCHESUP = 1 << Layer.PLATFORM | 1 << Layer.ENEMY;

[System.NonSerialized]
public static int ZONE = 1 << Layer.ZONE;

[System.NonSerialized]
public static int ENEMY = 1 << Layer.ENEMY;

[System.NonSerialized]
public static int ENEMYINACTIVE = 1 << Layer.ENEMYINACTIVE;

[System.NonSerialized]
public static int UI = 1 << Layer.UI;

[System.NonSerialized]
public static int RAIN = 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS;

[System.NonSerialized]
public static int PHYSICS = 1 << Layer.ENEMY | 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS | 1 << Layer.ZONECOLLIDER | 1 << Layer.ZONE;

[System.NonSerialized]
public static int PLAYER = 1 << Layer.ZONECOLLIDER;

[System.NonSerialized]
public static int CAMERA = 1 << Layer.CAMERA;

[System.NonSerialized]
public static int DADOLASER = 1 << Layer.ZONECOLLIDER | 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS;

/// <summary>
/// Holds the same three bits as DADOLASER and GASCAN.
/// </summary>
[System.NonSerialized]
public static int ENEMYBULLET = 1 << Layer.ZONECOLLIDER | 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS;

[System.NonSerialized]
public static int GASCAN = 1 << Layer.ZONECOLLIDER | 1 << Layer.PLATFORM | 1 << Layer.PLATFORMPASS;

}
