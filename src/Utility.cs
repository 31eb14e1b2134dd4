/// <summary>
/// Static helpers for a Unity project: debug rectangle drawing, a flat quad mesh and GameObject,
/// per-vertex colouring, 2D angle, point and rectangle tests, a curved volume mapping, tangent
/// generation, rigidbody damping, and a frame-rate counter. Most helpers are static and keep no
/// state between calls. The exception is UpdateFPS, which shares fpsTimeLeft, fpsAccum, fpsFrames
/// and fpsText across calls, with updateInterval set to 0.1 by the static constructor. CreateQuad
/// builds on CreateQuadMesh, LineIntersectPoint on DistanceLineSegmentToPoint, and AxisType selects
/// which components SlowRigidbody damps.
/// </summary>
public enum AxisType{XYZ, X, Y, Z}

[System.Serializable]
public class Utility : UnityEngine.MonoBehaviour {
	/// <summary>Class representing a set of utility and helper functions for project</summary>
	
	/// <summary>Static float</summary>
	[System.NonSerialized]
	public static float updateInterval;
	
	/// <summary>Static string</summary>
	[System.NonSerialized]
	public static string fpsText;
	
	/// <summary>Static float</summary>
	[System.NonSerialized]
	public static float fpsAccum;
	
	/// <summary>Static int</summary>
	[System.NonSerialized]
	public static int fpsFrames;
	
	/// <summary>Static float</summary>
	[System.NonSerialized]
	public static float fpsTimeLeft;
	
	/// <summary>Static UnityEngine.Color array</summary>
	[System.NonSerialized]
	public static UnityEngine.Color[] vertexColors;
	
	/// <summary>Called when an instance awakes in the game</summary>
	public virtual void Awake() {
	}
	/// <summary>
	/// Draws the four edges of an axis-aligned rectangle centred on p with half-extents s.x and
	/// s.y, in the plane z = p.z + zo; for p=(0,0,0) and s=(2,1) the corners are (±2,±1).
	/// </summary>
	public static void DebugDrawRect(UnityEngine.Vector3 p, UnityEngine.Vector3 s, float zo) {
		UnityEngine.Vector3 v1 = new UnityEngine.Vector3 ();
		UnityEngine.Vector3 v2 = new UnityEngine.Vector3 ();
		v1 = new UnityEngine.Vector3((p.x - s.x),(p.y + s.y),(p.z + zo));
		v2 = new UnityEngine.Vector3((p.x + s.x),(p.y + s.y),(p.z + zo));
		UnityEngine.Debug.DrawLine(v1,v2);
		v1 = new UnityEngine.Vector3((p.x - s.x),(p.y - s.y),(p.z + zo));
		v2 = new UnityEngine.Vector3((p.x + s.x),(p.y - s.y),(p.z + zo));
		UnityEngine.Debug.DrawLine(v1,v2);
		v1 = new UnityEngine.Vector3((p.x - s.x),(p.y + s.y),(p.z + zo));
		v2 = new UnityEngine.Vector3((p.x - s.x),(p.y - s.y),(p.z + zo));
		UnityEngine.Debug.DrawLine(v1,v2);
		v1 = new UnityEngine.Vector3((p.x + s.x),(p.y + s.y),(p.z + zo));
		v2 = new UnityEngine.Vector3((p.x + s.x),(p.y - s.y),(p.z + zo));
		UnityEngine.Debug.DrawLine(v1,v2);
	}
	/// <summary>
	/// Scales by 10^digits, rounds and scales back, so 3.14159 with 2 digits gives 314.159, then
	/// 314, then 3.14; negative digits round to tens and above, and float precision can leave tiny
	/// residues.
	/// </summary>
	public static float RoundToDigits(float value, int digits) {
		float mult = UnityEngine.Mathf.Pow(10F, digits);
		return UnityEngine.Mathf.Round((value * mult)) / mult;
	}
	/// <summary>
	/// Builds a 2x2 square in the XZ plane at y=0, centred on the origin, with UVs mapping its
	/// corners onto 0..1 and two triangles (0,1,2) and (2,1,3) sharing the 1-2 diagonal.
	/// </summary>
	public static UnityEngine.Mesh CreateQuadMesh() {
		UnityEngine.Mesh m = new UnityEngine.Mesh (  );
		UnityEngine.Vector3[] v = new UnityEngine.Vector3[4];
		v[0] = new UnityEngine.Vector3(1,0,1);
		v[1] = new UnityEngine.Vector3(1,0,-1);
		v[2] = new UnityEngine.Vector3(-1,0,1);
		v[3] = new UnityEngine.Vector3(-1,0,-1);
		UnityEngine.Vector2[] vv = new UnityEngine.Vector2[4];
		vv[0] = new UnityEngine.Vector2(1,1);
		vv[1] = new UnityEngine.Vector2(1,0);
		vv[2] = new UnityEngine.Vector2(0,1);
		vv[3] = new UnityEngine.Vector2(0,0);
		int[] i = new int[6];
		i[0] = 0;i[1] = 1;i[2] = 2;i[3] = 2;i[4] = 1;i[5] = 3;
		m.vertices = v;
		m.uv = vv;
		m.triangles = i;
		return m;
	}
	/// <summary>
	/// The Euler(270,0,0) rotation turns the mesh's local +Y toward world -Z, so the quad lies in
	/// the world XY plane; no material is assigned to the renderer.
	/// </summary>
	public static UnityEngine.GameObject CreateQuad() {
		UnityEngine.GameObject quadGameObject = new UnityEngine.GameObject (  );
		UnityEngine.MeshFilter meshFilter = quadGameObject.AddComponent(typeof(UnityEngine.MeshFilter)) as UnityEngine.MeshFilter;
		meshFilter.mesh = CreateQuadMesh();
		UnityEngine.MeshRenderer renderer = quadGameObject.AddComponent(typeof(UnityEngine.MeshRenderer)) as UnityEngine.MeshRenderer;
		quadGameObject.name = "quad";
		quadGameObject.transform.rotation = UnityEngine.Quaternion.Euler(270,0,0);
		return quadGameObject;
	}
	/// <summary>
	/// Replaces any existing colours with one entry per vertex, so the array length always matches
	/// the vertex count.
	/// </summary>
	public static void SetMeshColours(UnityEngine.Mesh m, UnityEngine.Color col) {
		UnityEngine.Color[] c = new UnityEngine.Color[m.vertices.Length];
		{
			for(int i = 0; i < c.Length; i++)
			c[i] = col;
		}
		m.colors = c;
	}
	/// <summary>
	/// Adds the offsets to the current colours without clamping, so 0.5 plus 0.2 gives 0.7; a mesh
	/// with no colours yields an empty array and nothing changes.
	/// </summary>
	public static void SetMeshColoursAdditive(UnityEngine.Mesh m, float r, float g, float b, float a) {
		UnityEngine.Color[] c = m.colors;
		for(int i = 0; i < c.Length; i++)
		{
			c[i].r += r;
			c[i].g += g;
			c[i].b += b;
			c[i].a += a;
		}
		m.colors = c;
	}
	public static void SetQuadParent(QuadClass quad, UnityEngine.Transform par) {
		quad.trans.parent = par;
	}
	/// <summary>
	/// 0 selects Point, 1 Bilinear and 2 Trilinear; any other value leaves the texture's filter
	/// mode as it was.
	/// </summary>
	public static void SetQuadFilter2(QuadClass quad, int filter) {
		if(filter == 0)
		quad.tex.filterMode = UnityEngine.FilterMode.Point;
		if(filter == 1)
		quad.tex.filterMode = UnityEngine.FilterMode.Bilinear;
		if(filter == 2)
		quad.tex.filterMode = UnityEngine.FilterMode.Trilinear;
	}
	/// <summary>
	/// Returns the direction from the first point to the second in degrees, from -180 to 180: (0,0)
	/// to (0,1) gives 90, and (0,0) to (-1,0) gives 180.
	/// </summary>
	public static float Angle2D(float x1, float y1, float x2, float y2) {
		return UnityEngine.Mathf.Atan2((y2 - y1), (x2 - x1)) * UnityEngine.Mathf.Rad2Deg;
	}
	/// <summary>
	/// Reports overlap by ruling out each of the four separations; the comparisons are strict, so
	/// rectangles whose edges just touch (x 0 to 10 and x from 10) count as overlapping.
	/// </summary>
	public virtual bool RectCol(UnityEngine.Rect r1, UnityEngine.Rect r2) {
		bool result = (r1.x + r1.width) < r2.x;
		if (!result) {
		result = (r1.y + r1.height) < r2.y;
		}
		if (!result) {
		result = r1.x > (r2.x + r2.width);
		}
		if (!result) {
		result = r1.y > (r2.y + r2.height);
		}
		return !result;
	}
	/// <summary>
	/// The bounds are exclusive: with x=0 and w=10, px values 1 to 9 pass and 0 and 10 fail.
	/// </summary>
	public static bool PointInRect(int px, int py, int x, int y, int w, int h) {
		return px > x && px < (x + w) && py > y && py < (y + h);
	}
	public static void SetVolume(UnityEngine.AudioSource a, float value) {
		// Clamps to 0..1 and raises to log base 4 of 10, about 1.661, so 0.5 becomes about 0.316
		// while 0 and 1 are unchanged; the two methods below use the same curve.
		a.volume = UnityEngine.Mathf.Pow(UnityEngine.Mathf.Clamp01(value), UnityEngine.Mathf.Log(10F, 4F));
	}
	public static void SetGlobalVolume(float value) {
		UnityEngine.AudioListener.volume = UnityEngine.Mathf.Pow(UnityEngine.Mathf.Clamp01(value), UnityEngine.Mathf.Log(10F, 4F));
	}
	public static float GetAdjustedVolume(float value) {
		return UnityEngine.Mathf.Pow(UnityEngine.Mathf.Clamp01(value), UnityEngine.Mathf.Log(10F, 4F));
	}
	/// <summary>
	/// Sums a tangent (u direction, tan1) and bitangent (v direction, tan2) per vertex from each
	/// triangle's position and UV deltas, then orthogonalises against the normal; normals and uv
	/// must have an entry per vertex, and triangles with zero UV area make r infinite.
	/// </summary>
	public static void CalculateTangents(UnityEngine.Mesh theMesh) {
		int vertexCount = theMesh.vertexCount;
		UnityEngine.Vector3[] vertices = theMesh.vertices;
		UnityEngine.Vector3[] normals = theMesh.normals;
		UnityEngine.Vector2[] texcoords = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;
		UnityEngine.Vector4[] tangents = new UnityEngine.Vector4[vertexCount];
		UnityEngine.Vector3[] tan1 = new UnityEngine.Vector3[vertexCount];
		UnityEngine.Vector3[] tan2 = new UnityEngine.Vector3[vertexCount];
		int tri = 0;
		for(int i = 0; i < triangleCount; i++)
		{
			int i1 = triangles[tri];
			int i2 = triangles[tri + 1];
			int i3 = triangles[tri + 2];
			UnityEngine.Vector3 v1 = vertices[i1];
			UnityEngine.Vector3 v2 = vertices[i2];
			UnityEngine.Vector3 v3 = vertices[i3];
			UnityEngine.Vector2 w1 = texcoords[i1];
			UnityEngine.Vector2 w2 = texcoords[i2];
			UnityEngine.Vector2 w3 = texcoords[i3];
			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;
			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;
			float r = 1 / (s1 * t2 - s2 * t1);
			UnityEngine.Vector3 sdir = new UnityEngine.Vector3((((t2 * x1) - (t1 * x2)) * r),(((t2 * y1) - (t1 * y2)) * r),(((t2 * z1) - (t1 * z2)) * r));
			UnityEngine.Vector3 tdir = new UnityEngine.Vector3((((s1 * x2) - (s2 * x1)) * r),(((s1 * y2) - (s2 * y1)) * r),(((s1 * z2) - (s2 * z1)) * r));
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;
			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
			tri += 3;
		}
		for(int i = 0; i < vertexCount; i++)
		{
			UnityEngine.Vector3 n = normals[i];
			UnityEngine.Vector3 t = tan1[i];
			// Normalises n and makes t unit length and perpendicular to n.
			UnityEngine.Vector3.OrthoNormalize(ref n, ref t);
			tangents[i].x = t.x;
			tangents[i].y = t.y;
			tangents[i].z = t.z;
			// w is -1 where cross(n, t) opposes the accumulated v direction, as with mirrored UVs,
			// and 1 otherwise.
			tangents[i].w = (UnityEngine.Vector3.Dot(UnityEngine.Vector3.Cross(n, t), tan2[i]) < 0) ? -1 : 1;
		}
		theMesh.tangents = tangents;
	}
	public static void LimitVelocity(UnityEngine.Rigidbody rb, float maximum) {
		// Scales velocity down only when its length exceeds maximum, keeping its direction.
		rb.velocity = UnityEngine.Vector3.ClampMagnitude(rb.velocity, maximum);
	}
	/// <summary>
	/// Applies one force per call opposing velocity, scaled by amount, on the chosen components
	/// with the others zeroed; the damping lasts only while it is called repeatedly.
	/// </summary>
	public static void SlowRigidbody(UnityEngine.Rigidbody rb, float amount, AxisType axis) {
		UnityEngine.Vector3 v = new UnityEngine.Vector3 ();
		if (axis == AxisType.XYZ ){
			v = -rb.velocity;
			rb.AddRelativeForce(v.x * amount, v.y * amount, v.z * amount);
		}
		else if (axis == AxisType.X ){
			v = -rb.velocity;
			rb.AddRelativeForce(v.x * amount, 0, 0);
		}
		else if (axis == AxisType.Y ){
			v = -rb.velocity;
			rb.AddRelativeForce(0, v.y * amount, 0);
		}
		else if (axis == AxisType.Z ){
			v = -rb.velocity;
			rb.AddRelativeForce(0, 0, v.z * amount);
		}
	}
	public static float DistanceLineSegmentToPoint(UnityEngine.Vector2 A, UnityEngine.Vector2 B, UnityEngine.Vector2 p) {
		UnityEngine.Vector2 v = B - A;
		v.Normalize();
		// t is p's distance along the unit direction from A; for A(0,0), B(4,0), p(2,3), t is 2, q
		// is (2,0) and the result 3, while p(6,1) clamps to B and gives about 2.236.
		float t = UnityEngine.Vector2.Dot(p, v) - UnityEngine.Vector2.Dot(A, v);
		UnityEngine.Vector2 q = new UnityEngine.Vector2 ();
		// When A equals B the normalised v is zero, t is 0 and q falls through to A.
		if(t < 0) 
		q = A;
		else
		if(t > UnityEngine.Vector2.Distance(A, B)) 
		q = B;
		else
		q = A + t * v;
		return UnityEngine.Vector2.Distance(q, p);
	}
	public virtual bool LineIntersectPoint(UnityEngine.Vector2 A, UnityEngine.Vector2 B, UnityEngine.Vector2 p, float dist) {
		float dist2 = DistanceLineSegmentToPoint(A, B, p);
		// The threshold is inclusive, so a point exactly dist away counts as touching.
		return dist2 <= dist;
	}
	public static void UpdateFPS() {
		fpsTimeLeft -= Engine.dt;
		// Each call counts as one frame; once the Engine.dt values summed since the last reset
		// reach updateInterval, fpsText takes their average to two decimals and the counters
		// restart.
		fpsAccum += (UnityEngine.Time.timeScale / Engine.dt);
		fpsFrames++;
		if(fpsTimeLeft <= 0) {
			fpsText = (fpsAccum / fpsFrames).ToString("f2");
			fpsTimeLeft = updateInterval;
			fpsAccum = 0;
			fpsFrames = 0;
		}
	}
	public virtual void SetBias(float bias) {
		// Applies the bias to every texture that Unity has loaded, not only those in the scene;
		// negative values sharpen mip selection.
		UnityEngine.Texture[] allTextures = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Texture)) as UnityEngine.Texture[];
		for(int i = 0; i < allTextures.Length; i++)
		allTextures[i].mipMapBias = bias;
	}
	public static UnityEngine.Vector3 GUIPos(float x, float y, float z) {
		// The -0.5 and +0.5 cancel, so x and y are fractions of the screen: 0.5, 0.5 on 1920x1080
		// gives (960, 540, z).
		return new UnityEngine.Vector3(UnityEngine.Screen.width * x - 0.5F + 0.5F, UnityEngine.Screen.height * y - 0.5F + 0.5F, z);
	}
	public static UnityEngine.Vector3 GUIScale(float scale) {
		// Every component uses screen height, so 0.1 on a 1080-pixel screen gives a uniform 108;
		// the X and Y variants below return exactly the same vector.
		return new UnityEngine.Vector3(UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale);
	}
	public static UnityEngine.Vector3 GUIScaleX(float scale) {
		return new UnityEngine.Vector3(UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale);
	}
	public static UnityEngine.Vector3 GUIScaleY(float scale) {
		return new UnityEngine.Vector3(UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale, UnityEngine.Screen.height * scale);
	}
	public static void GUIFloat(float amount) {
		print("GUIFloat inactive");
	}
	public virtual void Main() {
	}
	static Utility() {
		// Runs before first use of the class, so UpdateFPS refreshes fpsText about every 0.1 time
		// units unless updateInterval is changed.
		updateInterval = 0.1F;
	}
}
