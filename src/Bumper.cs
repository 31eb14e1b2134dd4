/*
 * Released sends ChangeLevel to target with -1 when id is 0 and +1 when id is 1; any other id
 * sends nothing.
 */
using System;
using UnityEngine;


[Serializable]
public class Bumper : MonoBehaviour
{
    public int id;
    public GameObject target;

    public void Released()
    {
        if(id == 0)
            target.SendMessage("ChangeLevel", -1, SendMessageOptions.DontRequireReceiver);

        if(id == 1)
            target.SendMessage("ChangeLevel", 1, SendMessageOptions.DontRequireReceiver);
    }

    public void Main() { }
}
