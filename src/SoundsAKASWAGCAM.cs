using UnityEngine;

/// <summary>
/// Each fixed step checks whether any counting Baddy is within 22 units of the bear, then eases two
/// audio volumes and two material colours toward an alert or calm target. The static SWAG points to
/// the instance once Start has run.
/// </summary>
public class SoundsAKASWAGCAM : MonoBehaviour {
	private const float maxvolume = 0.8f;
	public static SoundsAKASWAGCAM SWAG;
	public Material redalertsprite;
	public Material redalerttile;
	private Color32 Redcolourtile;
	private Color32 Redcoloursprite;
	private Color32 Greencolourtile;
	private Color32 Greencoloursprite;
	private bool near;
	private float desiredr;
	private float desiredg;
	private float desiredb;
	private float desiredrp;
	private float desiredgp;
	private float desiredbp;
	
	// Use this for initialization
	void Start () {
		// Working colour channels start at the green targets, so the materials begin calm and
		// drift from there.
		SWAG = this;
		Greencolourtile = new Color32(137, 171, 0, 255);
		Greencoloursprite = new Color32(75, 144, 76, 255);
		Redcoloursprite = new Color32(255, 0, 0, 255); //Red
		Redcolourtile = new Color32(255, 0, 0, 255); //Red
		desiredr = Greencoloursprite.r;
		desiredg = Greencoloursprite.g;
		desiredb = Greencoloursprite.b;
		desiredrp = Greencolourtile.r;
		desiredgp = Greencolourtile.g;
		desiredbp = Greencolourtile.b;
	}
	
	void FixedUpdate () {
		near = false;
		// Stops at the first near Baddy; enemies flagged doesntcount never trigger the alert.
		foreach (Baddy a in (FindObjectsOfType(typeof(Baddy)) as Baddy[])) {
			if (!a.doesntcount) {
				float dist = Vector2.Distance(a.transform.position, RudeBear.Bear.transform.position);
				if (dist < 22) {
					near = true;
					break;
				}
			}
		}
		Color32 desiredcoloursprite;
		Color32 desiredcolourtile;
		if (near) {
			desiredcoloursprite = Redcoloursprite;
			desiredcolourtile = Redcolourtile;
			// Each step closes 10% of the gap: this object's audio rising from 0 reaches 0.08
			// after one step, while the parent's audio fades toward 0, so the two cross-fade.
			transform.audio.volume = transform.audio.volume + (maxvolume - transform.audio.volume) * 0.1f;
			transform.parent.audio.volume = transform.parent.audio.volume + (0 - transform.parent.audio.volume) * 0.1f;
		}
		else {
			desiredcoloursprite = Greencoloursprite;
			desiredcolourtile = Greencolourtile;
			transform.audio.volume = transform.audio.volume + (0 - transform.audio.volume) * 0.1f;
			transform.parent.audio.volume = transform.parent.audio.volume + (maxvolume - transform.parent.audio.volume) * 0.1f;
		}
		// Each channel closes 1% of its gap per step: green 75 heading to 255 becomes 76.8,
		// written as byte 76.
		float lerpspeed = 0.01f;
		// The channels are stored as floats because truncating to byte every step would lose these
		// sub-unit gains.
		desiredr = desiredr + (desiredcoloursprite.r - desiredr) * lerpspeed;
		desiredg = desiredg + (desiredcoloursprite.g - desiredg) * lerpspeed;
		desiredb = desiredb + (desiredcoloursprite.b - desiredb) * lerpspeed;
		redalertsprite.color = new Color32((byte)desiredr, (byte)desiredg, (byte)desiredb, 255);
		
		desiredrp = desiredrp + (desiredcolourtile.r - desiredrp) * lerpspeed;
		desiredgp = desiredgp + (desiredcolourtile.g - desiredgp) * lerpspeed;
		desiredbp = desiredbp + (desiredcolourtile.b - desiredbp) * lerpspeed;
		redalerttile.color = new Color32((byte)desiredrp, (byte)desiredgp, (byte)desiredbp, 255);
	}
}
