/*
 * Shows a "new" badge until the "controls" menu command sets newdone to 1; after that, Start
 * disables the object. While it is active, the star rocks ±10 degrees about z.
 */
using UnityEngine;

public class New : MonoBehaviour
{
	public GameObject starObj;
	private CacheClass star;

	public void Start () {
		if (GameData.GetInt("newdone")==1)
			gameObject.SetActive(false);
		else
			star = CacheClass.Create(starObj);
	}

	public void Update () {
		float z = Mathf.Cos(Time.time*10)*10;
		Vector3 angles = star.trans.eulerAngles;
		angles.z = z;
		star.trans.eulerAngles = angles;
	}	
}
