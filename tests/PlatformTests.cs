// Platforms beside the bear.
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

/// <summary>
/// Each test places platforms with Body or Put at offsets from the bear's spot `at`, calls Play,
/// then drives collisions, messages and time.
/// </summary>
public class PlatformTests : SceneTest {
	[Fact]
	public void MovingPlatformsRiseForTheBearOrTheirTrigger() {
		MovingPlatform lift = Body<MovingPlatform>(0, -1), called = Body<MovingPlatform>(6, -1), down = Body<MovingPlatform>(-6, -1);
		// lift and down rise when something lands on top. down also has Downfirst, so it moves
		// down first at velocity2.
		lift.TopTriggered = down.TopTriggered = down.Downfirst = true;
		lift.height = called.height = 2;
		down.velocity2 = -3;
		// Trigger 7 on lift shows that a platform touched from the top fires its own Trigger as
		// well.
		lift.gameObject.AddComponent<Trigger>().trigger = 7;
		Play();
		Collide(Bear, lift.gameObject, "Enter", Vector2.up, at);
		Collide(Bear, down.gameObject, "Enter", Vector2.up, at);
		// called has no top trigger; only the ActivateTrigger message starts it.
		called.SendMessage("ActivateTrigger");
		Run(0.6f);
		Assert.True(lift.GetComponent<Trigger>().triggered);
		// Both rising platforms must be more than 3 units above at.y after 0.6 s.
		Assert.True(lift.transform.position.y > at.y + 3 && called.transform.position.y > at.y + 3);
		// down is still moving down at its velocity2 of -3.
		Assert.Equal(-3, down.rigidbody2D.velocity.y);
	}

	[Fact]
	public void OscillatorSwingsSoundsAndHasInvertedButtons() {
		PlatformOscillator swing = Put<PlatformOscillator>(0, -1, typeof(Rigidbody2D), typeof(AudioSource));
		swing.X = swing.active = true;
		swing.A = swing.factor = 1;
		swing.f = 0.5f;
		Play();
		Run(0.47f);
		// At 0.47 s the swing is 2.5 units right of its start (to one decimal place) and has
		// played no sound. By 1 s it has.
		Assert.Equal(at.x + 2.5f, swing.transform.position.x, 1);
		Assert.Empty(swing.audio.played);
		Run(0.53f);
		Assert.NotEmpty(swing.audio.played);
		// With its button active the swing sits back at its start. Releasing the button sends it
		// more than 0.5 units to the other side, so the buttons work inverted.
		swing.SendMessage("ActivateButton");
		Run(0.5f);
		Assert.Equal(at.x, swing.transform.position.x, 3);
		swing.SendMessage("DeactivateButton");
		Run(0.2f);
		Assert.True(swing.transform.position.x < at.x - 0.5f);
	}

	[Fact]
	public void ActivatorRaisesEveryRiserForThreePointSixSeconds() {
		PlatformActivator pad = Put<PlatformActivator>(0, -1, typeof(BoxCollider2D));
		PlatformRiser riser = Body<PlatformRiser>(4, -1);
		// platformtype 2 matches the activator to risers.
		pad.platformtype = 2;
		riser.height2 = 2;
		Play();
		Vector3 camera = level.Camera.transform.position;
		Collide(Bear, pad.gameObject, "Enter", Vector2.up, at);
		// Touching the pad moves the camera.
		Assert.NotEqual(camera, level.Camera.transform.position);
		Collide(Bear, pad.gameObject, "Stay", Vector2.up, at);
		Run(0.6f);
		// After 0.6 s the riser is 3 to 5 units above at.y.
		Assert.InRange(riser.transform.position.y - at.y, 3, 5);
		Run(2.9f);
		Assert.Equal(2, riser.currentstate);
		Run(0.2f);
		// The riser is in state 2 at 3.5 s (0.6 + 2.9) and back in state 0 at 3.7 s, so it drops
		// between the two.
		Assert.Equal(0, riser.currentstate);
	}

	[Fact]
	public void FollowerStartsOnTheBearAndADirectorTurnsIt() {
		PlatformFollower follower = Body<PlatformFollower>(0, -1);
		PlatformDirector director = Put<PlatformDirector>(6, -1, typeof(BoxCollider2D));
		follower.Direction = new Vector2(2, 0);
		follower.speed = 3;
		director.Direction = Vector2.up;
		director.speed = 1;
		Play();
		Collide(Bear, follower.gameObject, "Enter", Vector2.up, at);
		Step();
		// Direction (2, 0) with speed 3 gives (3, 0): the direction's unit vector times the speed.
		Assert.Equal(new Vector2(3, 0), follower.rigidbody2D.velocity);
		Collide(follower.gameObject, director.gameObject, "Enter", -Vector2.right, at);
		Step();
		// The director's up at speed 1 replaces the follower's motion after the collision.
		Assert.Equal(Vector2.up, follower.rigidbody2D.velocity);
	}

	[Fact]
	public void DoorSlidesItsTilesOnItsTrigger() {
		Door door = Put<Door>(2, 0, typeof(BoxCollider2D));
		GameObject tile = Level.Child(door.gameObject, "tile", Vector3.up);
		door.yslide = 2;
		Play();
		door.SendMessage("ActivateTrigger");
		Run(2);
		Assert.False(door.collider2D.enabled);
		// After 2 s the door has turned off its collider, and its tile has slid to 6 above at.y.
		Assert.Equal(at.y + 6, tile.transform.position.y, 3);
	}
}
