using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a rounded-rectangle mesh and a matching LineRenderer outline; Start fixes a 10 by 4
/// bubble with corner radius 1.
/// </summary>
public class SpeechBubble : MonoBehaviour {
	
	private Mesh mesh;
	private float radius;
	private int radiuspoints;
	
	/// <summary>
	/// Vertices go left to right, alternating a bottom and a top point so consecutive triples form
	/// a triangle strip. Count is 2 left-edge points, 2*radiuspoints left-arc points, 4
	/// straight-edge points, 2*radiuspoints right-arc points and 2 right-edge points:
	/// 4*radiuspoints+8, so 408 for 100 points. radius, radiuspoints and mesh must be set before
	/// calling.
	/// </summary>
	void setdimensions (float left, float right, float bottom, float top)  {
		
        Vector3[] vertices = new Vector3[radiuspoints*4 + 8];
        Vector2[] uv = new Vector2[vertices.Length];

        int i = 0;
        vertices[i++] = new Vector3(left, bottom + radius, -1);
        vertices[i++] = new Vector3(left, top - radius, -1);

		List<Vector3> bottomright = new List<Vector3>();
		List<Vector3> bottomleft = new List<Vector3>();
		List<Vector3> topleft = new List<Vector3>();
		List<Vector3> topright = new List<Vector3>();
		
		// Even j gives a bottom-left arc point and odd j a top-left point at the same x, since odd
		// j uses j-1; x runs from 0 to just under radius.
		for (int j = 0; j < radiuspoints*2; j++) {
			if (j % 2 == 0) {
				float xdisplacement = radius * j / (radiuspoints * 2f);
				// Measured from the corner circle centre at left+radius: x=0 gives y offset 0, the
				// arc's start at the left-edge midpoint height.
				float ydisplacement = -Mathf.Sqrt(Mathf.Pow(radius, 2) - Mathf.Pow(radius - xdisplacement, 2));
				xdisplacement += left;
				ydisplacement += bottom + radius;
         	   	vertices[i++] = new Vector3(xdisplacement, ydisplacement, -1);
				bottomleft.Add(new Vector3(xdisplacement, ydisplacement, -1));
			}
			else {
				float xdisplacement = radius * (j-1) / (radiuspoints * 2f);
				float ydisplacement = Mathf.Sqrt(Mathf.Pow(radius, 2) - Mathf.Pow(radius - (xdisplacement), 2));
				xdisplacement += left;
				ydisplacement += top - radius;
            	vertices[i++] = new Vector3(xdisplacement, ydisplacement, -1);
				topleft.Add(new Vector3(xdisplacement, ydisplacement, -1));
			}
		}
        vertices[i++] = new Vector3(left + radius, bottom, -1);
        vertices[i++] = new Vector3(left + radius, top, -1);

        vertices[i++] = new Vector3(right - radius, bottom, -1);
        vertices[i++] = new Vector3(right - radius, top, -1);
		
		// Right arcs measure x from the circle centre at right-radius, so x=0 starts at the bottom
		// and top straight edges.
		for (int j = 0; j < radiuspoints*2; j++) {
			if (j % 2 == 0) {
				float xdisplacement = radius * j / (radiuspoints * 2f);
				float ydisplacement = -Mathf.Sqrt(radius*radius - xdisplacement*xdisplacement);
				xdisplacement += right - radius;
				ydisplacement += bottom + radius;
         	   	vertices[i++] = new Vector3(xdisplacement, ydisplacement, -1);
				bottomright.Add(new Vector3(xdisplacement, ydisplacement, -1));
			}
			else {
				float xdisplacement = radius * (j-1) / (radiuspoints * 2f);
				float ydisplacement = Mathf.Sqrt(radius*radius - (xdisplacement*xdisplacement));
				xdisplacement += right - radius;
				ydisplacement += top - radius;
            	vertices[i++] = new Vector3(xdisplacement, ydisplacement, -1);
				topright.Add(new Vector3(xdisplacement, ydisplacement, -1));
			}
		}
		
		vertices[i++] = new Vector3(right, bottom + radius, -1);
        vertices[i++] = new Vector3(right, top - radius, -1);

        float width = right - left;
        float height = top - bottom;

        // Maps the bounding box onto 0..1; for the 10 by 4 bubble, (left, bottom+1) gets uv (0,
        // 0.25).
        for (i = 0; i < vertices.Length; i++) {
            uv[i] = new Vector2((vertices[i].x - left) / width, (vertices[i].y - bottom) / (height));
        }

        int[] triangles = new int[3 * (vertices.Length - 2)];

        // Odd triangles swap their first two indices so every strip triangle keeps the same
        // winding.
        for (int j = 0; j < vertices.Length-2; j++) {
			if (j % 2 == 0) {
				triangles[3 * j + 0] = j + 0;
	            triangles[3 * j + 1] = j + 1;
	            triangles[3 * j + 2] = j + 2;
			}
			else {
				triangles[3 * j + 0] = j + 1;
	            triangles[3 * j + 1] = j + 0;
	            triangles[3 * j + 2] = j + 2;
			}

        }

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
		
		// Ordered top-left and top-right forward, then bottom-right and bottom-left backward,
		// tracing the arcs as one loop; straight edges come from the line joining arc ends.
		List<Vector3> outline = new List<Vector3>();
		for (int j = 0; j < topleft.Count; j++) {
				outline.Add(topleft[j]);
		}
		for (int j = 0; j < topright.Count; j++) {
				outline.Add(topright[j]);
		}
		for (int j = bottomright.Count-1; j >=0; j--) {
				outline.Add(bottomright[j]);
		}
		for (int j = bottomleft.Count-1; j >=0; j--) {
				outline.Add(bottomleft[j]);
		}
		// One extra position closes the loop back near the first point.
		GetComponent<LineRenderer>().SetVertexCount(outline.Count+1);
		int point = 0;
		for (int j = 0; j < outline.Count; j++) {
			// The -0.01 z shift separates the outline from the mesh plane at z=-1.
			GetComponent<LineRenderer>().SetPosition(point++,(outline[j] + new Vector3(0, 0, -0.01f)));
		}
		GetComponent<LineRenderer>().SetPosition(point,(outline[0] + new Vector3(0, 0.1f, -0.01f)));
	}

	// Use this for initialization
	void Start () {
		// The mesh must exist before setdimensions writes to it.
		mesh = new Mesh();
		float sizex = 10;
		float sizey = 4;
		radius = 1;
		radiuspoints = 100;
		setdimensions(-sizex/2f, sizex / 2f, -sizey/2f, sizey / 2f);
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
