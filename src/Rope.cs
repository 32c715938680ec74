/*
 * Builds a rope as a chain of pieces. Fire launches a head piece from RudeBear.Bear's Hotspot and
 * moves the bear's ropestate. Each Addpiece call adds one hinged piece and then ties the bear's
 * SpringJoint2D to the last piece, either once the chain is full or once the head's body is
 * kinematic. A LineRenderer draws two vertices per piece, plus one at the Hotspot when the bear is
 * tied. ropes and vertexcount must stay in step, because Setpositions writes by them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rope : MonoBehaviour {
    public List<GameObject> ropes;
    public GameObject ropepiece;
    LineRenderer Line;
    public int size;
    public int maxcount = 20;
    float distance;
    int vertexcount;
	public static Rope rope;
    public Material Winrar;
    public Vector2 Fireddirection;
    void Awake(){
        rope = this;
    }
    void Start()
    {
        if(PlayerPrefs.GetInt("W", 0) == 1){
            GetComponent<LineRenderer>().material = Winrar; 
        }
        distance = 1f;
		// With distance 1 this is 12 / (1 / 2.2) = 26.4, rounded to 26, which replaces the
		// inspector value; the rope then holds at most 25 pieces.
		maxcount = Mathf.RoundToInt(12f/(distance/2.2f));
        RudeBear.Bear.GetComponent<SpringJoint2D>().enabled = false;
        Line = GetComponent<LineRenderer>();
        vertexcount = 0;
        Line.SetVertexCount(vertexcount);
        ropes = new List<GameObject>();
    }
	
    public void Ropeson(bool on)
    {
        foreach (Baserope m in FindObjectsOfType(typeof(Baserope)) as Baserope[]){
            m.collider2D.enabled = on;
            // The head never gets its hinge enabled here, nor a piece at maxcount-1, which the rope
            // never reaches.
            if(m.GetComponent<Baserope>().index != 0 && m.GetComponent<Baserope>().index != maxcount-1){
                m.GetComponent<HingeJoint2D>().enabled = on;
            }else{
                m.GetComponent<HingeJoint2D>().enabled = false;
            }
        }
        // Only switching off unties the bear; switching on leaves the spring as it was.
        if (!on)
        {
            RudeBear.Bear.GetComponent<SpringJoint2D>().enabled = false;
        }
    }
    public void Reel()
    {
        // Moves state 2 to 3 only once the head's body has become kinematic.
        if (RudeBear.Bear.ropestate == 2 && ropes[0].rigidbody2D.isKinematic)
        {
            RudeBear.Bear.ropestate = 3;
        }
    }
    public void Fire(Vector2 Direction)
    {
        // Fire acts on ropestate: from 0 it launches a new head at speed 100, from 1 it rebuilds
        // and relaunches at speed 80, and from 2 or 3 it switches the pieces off and returns to 1.
        if (RudeBear.Bear.ropestate == 0)
        {
            Fireddirection = Direction;
            RudeBear.Bear.ropestate = 2;
            // Create makes the head ropes[0], which needs ropes to be empty first, as it is after
            // Start or Destroyall.
            Create();
            ropes[0].GetComponent<Baserope>().startvector = Direction.normalized;
            ropes[0].rigidbody2D.velocity = Direction.normalized * 100;
            ropes[0].transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(ropes[0].rigidbody2D.velocity.y, ropes[0].rigidbody2D.velocity.x) * Mathf.Rad2Deg);
        }
        else if (RudeBear.Bear.ropestate == 1)
        {
            // Relaunches only while the old head is within 1000 units of the Hotspot; otherwise
            // the call does nothing.
            if (Vector2.Distance((Vector2)RudeBear.Bear.Hotspot.transform.position, (Vector2)ropes[0].transform.position) < 1000)
            {
                RudeBear.Bear.ropestate = 2;
                Destroyall();
                Create();
                ropes[0].GetComponent<Baserope>().startvector = Direction.normalized;
                ropes[0].rigidbody2D.velocity = Direction.normalized * 80;
                ropes[0].transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(ropes[0].rigidbody2D.velocity.y, ropes[0].rigidbody2D.velocity.x) * Mathf.Rad2Deg);
            }

        }
        else if (RudeBear.Bear.ropestate == 2 || RudeBear.Bear.ropestate == 3)
        {
            Ropeson(false);
            RudeBear.Bear.ropestate = 1;
            RudeBear.Bear.GetComponent<SpringJoint2D>().enabled = false;
        }
    }
    void Create()
    {
        GameObject ropestart = Instantiate(ropepiece, RudeBear.Bear.Hotspot.transform.position, Quaternion.identity) as GameObject;
        ropestart.GetComponent<HingeJoint2D>().enabled = false;
        ropes.Add(ropestart);
        ropestart.transform.parent = this.transform;
        ropestart.name = (ropes.Count - 1) + string.Empty;
		ropestart.GetComponent<Baserope>().thechosenone = true;
        ropestart.GetComponent<Baserope>().index = 0;
        foreach(Transform child in ropestart.transform){
            child.GetComponent<Sword>().spriteything.GetComponent<SpriteRenderer>().enabled = true;
            child.GetComponent<Sword>().spriteything.GetComponent<AudioSource>().Play();
            break;
        }
        vertexcount = 2;
        Line.SetVertexCount(vertexcount);
    }
	public void Destroyall(){
		// Destroys every Baserope in the scene, not only this rope's children, then empties the
		// list and the line.
		foreach (Baserope m in FindObjectsOfType(typeof(Baserope)) as Baserope[]){
			Destroy(m.gameObject);
		}
        ropes = new List<GameObject>(); 
		vertexcount = 0;
        Line.SetVertexCount(vertexcount);
	}
    public void Addpiece()
    {
        
        // While the head's body is not kinematic the rope grows; once it is, the else branch ties
        // the bear to the last piece as the rope stands.
        if (!ropes[0].rigidbody2D.isKinematic)
        {
            if (ropes.Count < maxcount - 1)
            {
                Vector3 spawnpos = RudeBear.Bear.Hotspot.transform.position;
                GameObject piece = Instantiate(ropepiece, spawnpos, Quaternion.identity) as GameObject;
                ropes.Add(piece);
                piece.GetComponent<Baserope>().index = ropes.Count - 1;
                // A destroyed previous piece compares equal to null in Unity, so in that case the
                // hinge is switched off instead of linking to it.
                if (ropes[ropes.Count - 2] != null)
                {
                    piece.GetComponent<HingeJoint2D>().connectedBody = ropes[ropes.Count - 2].rigidbody2D;
                }
                else
                {
                    piece.GetComponent<HingeJoint2D>().enabled = false;
                }
                // Joins a point half a distance above this piece to a point half a distance below
                // the previous one, so the piece centres sit one distance apart.
                piece.GetComponent<HingeJoint2D>().anchor = new Vector2(0, distance / 2);
                piece.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(0, -distance / 2);
                piece.name = (ropes.Count - 1) + string.Empty;
                piece.transform.parent = this.transform;
                vertexcount = ropes.Count * 2;
                Line.SetVertexCount(vertexcount);
                piece.rigidbody2D.velocity = Fireddirection.normalized * 250;
                // At full length, which is 25 pieces when maxcount is 26, the bear is tied to the
                // bottom end of the last piece, and one more vertex, 51 in all, is added for the
                // Hotspot.
                if (ropes.Count == maxcount - 1)
                {
                    RudeBear.Bear.GetComponent<SpringJoint2D>().connectedBody = piece.rigidbody2D;
                    RudeBear.Bear.GetComponent<SpringJoint2D>().connectedAnchor = new Vector2(0, -distance / 2);
                    RudeBear.Bear.GetComponent<SpringJoint2D>().anchor = (Vector2)RudeBear.Bear.Hotspot.transform.localPosition;
                    RudeBear.Bear.GetComponent<SpringJoint2D>().enabled = true;
                    vertexcount = ropes.Count * 2+1;
                    Line.SetVertexCount(vertexcount);
                }
            }
        }
        else
        {
            GameObject topiece = ropes[ropes.Count - 1];
            RudeBear.Bear.GetComponent<SpringJoint2D>().connectedBody = topiece.rigidbody2D;
            RudeBear.Bear.GetComponent<SpringJoint2D>().connectedAnchor = new Vector2(0, -distance / 2);
            RudeBear.Bear.GetComponent<SpringJoint2D>().anchor = (Vector2)RudeBear.Bear.Hotspot.transform.localPosition;
            RudeBear.Bear.GetComponent<SpringJoint2D>().enabled = true;
            vertexcount = ropes.Count * 2 + 1;
            Line.SetVertexCount(vertexcount);
        }
        Setpositions();
    }
    void Setpositions()
    {
        // Piece i fills vertex 2i at its origin and vertex 2i+1 half a distance below it in its
        // own space, so 3 pieces fill vertices 0 to 5.
        for (int i = 0; i < ropes.Count; i++)
        {
            Line.SetPosition(2 * i, ropes[i].transform.TransformPoint(0, 0, 0));
            Line.SetPosition(2 * i + 1, ropes[i].transform.TransformPoint(0, -distance / 2, 0));
        }
        // The extra vertex at 2 × Count is set only when one was counted for it: with 3 pieces and
        // a vertexcount of 7, index 6 goes to the Hotspot.
        if (ropes.Count == maxcount-1)
        {
            Line.SetPosition(ropes.Count * 2, RudeBear.Bear.Hotspot.transform.position);
        }
        else if (ropes.Count * 2 < vertexcount)
        {
            Line.SetPosition(ropes.Count * 2, RudeBear.Bear.Hotspot.transform.position);
        }
    }
    void FixedUpdate () {
        // Redraws each physics step so the line follows the moving pieces; with no pieces, nothing
        // is set.
        Setpositions();
    }
}
