using UnityEngine;

/// <summary>
/// Has no fields or methods.
/// </summary>
[System.Serializable]
public class Misc : MonoBehaviour
{
}
