// The camera and the game's feel: Camerapan, Vlambeer's shake and slow motion.
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class CameraTests : CompanionTest {
	/// <summary>
	/// Both properties look the camera up again on each read, so they always refer to the current
	/// level's camera.
	/// </summary>
	Transform Camera { get { return level.Camera.transform; } }
	Camerapan Pan { get { return level.Camera.GetComponent<Camerapan>(); } }

	[Fact]
	public void CameraFollowsTheBearAndADiveLandingShakesIt() {
		Wake(false);
		SetAxis("A", 1);
		level.Run(0.2f);
		SetAxis("dive", 1);
		// Diving while walking right starts a pan, and during the pan the camera is expected to be
		// tilted by more than a degree.
		RunUntil(() => Pan.pan);
		Assert.True(Quaternion.Angle(Camera.rotation, Quaternion.identity) > 1);
		SetAxis("dive", 0);
		SetAxis("A", 0);
		RunUntil(() => !Pan.pan);
		level.Run(1);
		Assert.True(bear.transform.position.x > 31);
		// Once the pan has ended and a second has passed, the camera sits exactly on the bear,
		// five units back along z.
		Assert.Equal(bear.transform.position + new Vector3(0, 0, -5), Camera.position);
		bear.superinputallowed = true;
		SetAxis("A", 1);
		level.Run(1);
		// With superinputallowed set, a second of walking right is expected to leave the
		// orthographic size at 20.
		Assert.Equal(20f, level.Camera.GetComponent<UnityEngine.Camera>().orthographicSize);
	}

	[Fact]
	public void ShakenCameraEasesBackUprightOrTurned() {
		Wake(false);
		RunUntil(() => !Pan.pan);
		level.Step();
		Vector3 rest = Camera.position;
		// A shake from two units right of rest with strength 1 throws the camera one unit the
		// other way and tilts it 3 degrees. One step later, x has eased back to 0.8 left of rest.
		Vlambeer.Screenshake(rest + new Vector3(2, 0, 0), 1);
		Assert.Equal(rest - new Vector3(1, 0, 0), Camera.position);
		Assert.Equal(3f, Camera.eulerAngles.z, 3);
		level.Step();
		Assert.True(Pan.pan);
		Assert.Equal(rest.x - 0.8f, Camera.position.x, 3);
		RunUntil(() => !Pan.pan);
		// One more step after the pan ends lets the camera land exactly on its rest position and
		// rotation.
		level.Step();
		Assert.Equal(rest, Camera.position);
		Assert.Equal(Quaternion.identity, Camera.rotation);
		// With the bear inverted, the same kind of shake tilts to 357, which is minus 3. The
		// camera then eases to 180 instead of upright.
		bear.invert = true;
		Vlambeer.Screenshake(rest + new Vector3(-2, 0, 0), 1);
		Assert.Equal(357f, Camera.eulerAngles.z, 3);
		RunUntil(() => !Pan.pan);
		Assert.Equal(180f, Camera.eulerAngles.z, 0.1f);
	}

	[Fact]
	public void SlowSequenceSavesTheWinFadesOutAndEasesTime() {
		Wake(false);
		PlayerPrefs.SetInt("G", 1);
		// With G set beforehand, the slow sequence is expected to set C and W to 1 at once. Time
		// runs at about half speed near 0.9 s and is back near full speed by 2.4 s. By then the
		// fader is nearly opaque and level 0 is requested.
		Vlambeer.vlambeer.SlowSequence(1, 0.5f, 1);
		Assert.Equal(1, PlayerPrefs.GetInt("C"));
		Assert.Equal(1, PlayerPrefs.GetInt("W"));
		RunUntil(() => Time.time > 0.9f);
		Assert.InRange(Time.timeScale, 0.5f, 0.55f);
		RunUntil(() => Time.time > 2.4f);
		Assert.InRange(Time.timeScale, 0.99f, 1);
		Assert.True(level.Fader.guiTexture.color.a >= 0.9f);
		Assert.Equal("0", Application.requestedLevel);
	}
}
