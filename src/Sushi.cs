/*
 * Holds texture, material, mesh and progress settings for other code to use.
 */
using UnityEngine;

[System.Serializable]
public class Sushi : MonoBehaviour
{
	public string textureName;
	public Material alphaMaterial;
	public Material opaqueMaterial;
	public GameObject alphaMesh;
	public GameObject opaqueMesh;
	public float percentDone = 0.5f;
}
