/*
 * Only stores a back button object for a menu area; it has no behaviour.
 */
using UnityEngine;

public class MenuAreaInfo : MonoBehaviour
{
	public GameObject backButton;
}
