using UnityEngine;

/// <summary>
/// Has no fields or methods, and its constructor adds nothing.
/// </summary>
[System.Serializable]
public class Misc : MonoBehaviour
{
public Misc ()
{
}

}
