/*
 * A component with no fields and an empty Main method.
 */
using System;
using UnityEngine;

[Serializable]
public class StringData : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
