[UnityEngine.AddComponentMenu ( "Kestrel Works/Rendering/Object Colour" )]
[System.Serializable]
public class VertexColourAdjust : UnityEngine.MonoBehaviour {
	/// <summary>Class inheriting MonoBehaviour. Sets one vertex colour on the mesh of the GameObject it is attached to.</summary>
	
	/// <summary>Colour</summary>
	public UnityEngine.Color colour;
	
	/// <summary>Called in the game before a frame is calculated</summary>
	public virtual void Start() {
		// Does nothing when the object has no MeshFilter or mesh.
		UnityEngine.MeshFilter filter = ((UnityEngine.MeshFilter) GetComponent(typeof(UnityEngine.MeshFilter)) );
		if(!filter) 
		return;
		// Reading mesh gives this object its own mesh instance, so shared meshes elsewhere keep
		// their colours.
		UnityEngine.Mesh mesh = filter.mesh;
		if(!mesh) 
		return;
		int vertexCount = mesh.vertices.Length;
		UnityEngine.Color[] colours = new UnityEngine.Color[vertexCount];
		{
			for(int i = 0; i < vertexCount; i++)
			colours[i] = colour;
		}
		mesh.colors = colours;
	}
	public virtual void Main() {
	}
	public VertexColourAdjust() {
		// Default is mid grey at half alpha.
		colour = new UnityEngine.Color(0.5F, 0.5F, 0.5F, 0.5F);
	}
}
