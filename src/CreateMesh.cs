/*
 * Builds a flat mesh, and optionally a 2D collider, from the positions of TriangulatorPoint
 * objects under this GameObject, then tints it every frame. Start calls GenMesh. GenMesh collects
 * those positions, passes them to Triangulator for ear clipping, and puts the result into newly
 * added MeshFilter and MeshRenderer components. Update then copies the color onto the renderer's
 * material, taking it from a parent IndependentFlickerColor when findFlickerColor is set.
 * Triangulator keeps the vertex list, the remaining polygon indices and the output triangles
 * between calls, so AddVertices must run before Triangulate.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateMesh : MonoBehaviour {

	public Material mat;

	MeshFilter mf;
	MeshRenderer mr;

	List<Vector3> points = new List<Vector3>();

	public bool needCollider;

	public bool findFlickerColor = true;
	IndependentFlickerColor flicker;
	public Color color;


	void Start () {
		GenMesh();
		if (findFlickerColor){
			FindColor();
		}
	}
	void Update () {
		if (findFlickerColor){
			color = flicker.COLOR;
		}
		mr.material.color = color;
	}

	private void FindColor(){
		flicker = GetComponentInParent<IndependentFlickerColor>();
	}

	public void GenMesh(){

		// Existing components are removed immediately rather than at frame end, so the
		// AddComponent calls below can add new ones in the same call when GenMesh runs again.
		if (mf != null){
			DestroyImmediate(mf);
		}
		if (mr != null){
			DestroyImmediate(mr);
		}
		if (points.Count > 0){
			points.Clear();
		}

		// Vertex order follows the order GetComponentsInChildren returns. The polygon has to run
		// clockwise in x and y for Triangulate to find ears.
		TriangulatorPoint[] pos = GetComponentsInChildren<TriangulatorPoint>();
		for (int i = 0; i < pos.Length; i ++){
			// localPosition is relative to each point's own parent, which matches this object's
			// space only for direct children.
			points.Add(pos[i].transform.localPosition);
		}
		Triangulator tri = new Triangulator();
		tri.AddVertices(points);
		int[] ind = tri.Triangulate();
		
		
		Mesh msh = new Mesh();
		mf = gameObject.AddComponent<MeshFilter>();
		mf.mesh = msh;

		Vector3[] verts = points.ToArray();
		msh.vertices = verts;
		msh.triangles = ind;
		msh.RecalculateNormals();
		
		mr = gameObject.AddComponent<MeshRenderer>();
		mr.sortingOrder = -2000;
		if (mat != null){
			mr.material = mat;
		}

		if (needCollider){
			PolygonCollider2D col = gameObject.AddComponent<PolygonCollider2D>();
			Vector2[] path = new Vector2[verts.Length];
			// The collider outline uses the same vertex order as the mesh and drops z.
			for (int i = 0; i < pos.Length; i++){
				path[i] = verts[i];
			}	
			col.SetPath(0, path);
		}

		// Pushes the object to z = 100 in world space after building.
		Vector3 np = transform.position;
		np.z = 100;
		transform.position = np;
	}
}


[System.Serializable]
public class Triangulator{
	List<Vector3>vertices;
	List<int> indices;
	List<int> triangles;
	
	public void AddVertices(List<Vector3> vertices){
		this.vertices = new List<Vector3>();
		indices = new List<int>();
		triangles = new List<int>();
		int n = 0;
		foreach (Vector3 point in vertices){
			this.vertices.Add(point);
			indices.Add(n++);
		}
	}

	/// <summary>
	/// Clips ears. Each pass walks consecutive index triples, and the first triple that winds
	/// clockwise with no other vertex inside becomes a triangle; its middle index is then dropped
	/// and the scan restarts. It stops once a full pass finds no ear, so a counterclockwise polygon
	/// yields an empty array.
	/// </summary>
	public int[] Triangulate(){
		if (indices.Count == 3){
			return new int[]{indices[0], indices[1], indices[2]};
		}
		for (int i = 0; i < indices.Count; i++){
			int i1 = indices[i%indices.Count];
			int i2 = indices[(i+1)%indices.Count];
			int i3 = indices[(i+2)%indices.Count];

			if (!ContainVertices(vertices[i1], vertices[i2], vertices[i3]) && IsCW(vertices[i1], vertices[i2], vertices[i3])){
				triangles.Add(i1);
				triangles.Add(i2);
				triangles.Add(i3);
				indices.RemoveAt((i+1)%indices.Count);
				// i is set to -1 and then incremented, so the next scan begins at the first index.
				i = -1;
			}
		}

		return triangles.ToArray();
	}
	bool PointInTriangle(Vector3 pt, Vector3 v1, Vector3 v2, Vector3 v3){

		bool b1 = PointInTriangleSign(pt, v1, v2) < 0;
		bool b2 = PointInTriangleSign(pt, v2, v3) < 0;
		bool b3 = PointInTriangleSign(pt, v3, v1) < 0;
		
		// A point counts as inside when all three edge signs agree; a zero sign counts as
		// non-negative.
		return ((b1 == b2) && (b2 == b3));
	}

	/// <summary>
	/// Signed-area term of p1 relative to the edge p2 to p3; its sign tells which side of that edge
	/// p1 lies on.
	/// </summary>
	float PointInTriangleSign(Vector3 p1, Vector3 p2, Vector3 p3){
		return (p1.x - p3.x)*(p2.y - p3.y)-(p2.x - p3.x)*(p1.y - p3.y);
	}

	bool ContainVertices(Vector3 a, Vector3 b, Vector3 c){
		for (int i = 0; i < vertices.Count; i++){
			// Vector3 != compares approximately, so vertices at almost the same place as a corner
			// are skipped too.
			if (vertices[i] != a && vertices[i] != b && vertices[i] != c){
				bool inTri = PointInTriangle(vertices[i], a, b, c);
				if (inTri){
					return true;
				}
			}
		}
		return false;
	}

	bool IsCW(Vector3 a, Vector3 b, Vector3 c){
		// Two-dimensional cross product of ab and ac. For a=(0,0), b=(0,1), c=(1,0) it is 0*0 -
		// 1*1 = -1, so that triple is clockwise.
		float winding = (b.x-a.x)*(c.y-a.y) - (b.y-a.y)*(c.x-a.x);
		
		if (winding > 0){
			return false;
			//counter clockwise branch
		} else if (winding < 0){
			return true;
			//clockwise branch
		} else if (winding == 0){
			return false;
			//colinear branch
		}
		return false; //shouldnt reach here

	}

	public void Clear(){
		vertices.Clear();
		triangles.Clear();
		indices.Clear();
	}
}
