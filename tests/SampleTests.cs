/*
 * Tests drive the scene through text commands passed to Program.Run, such as wait, click and
 * mouse. They then read back named transforms, or the returned text of what was drawn. Every test
 * calls Program.Build(true) before its first command.
 */
using System;
using UnityEngine;
using Xunit;

public class SampleTests
{
	private static Transform Of(string name) => GameObject.Find(name).transform;

	/// <summary>
	/// Angles are compared modulo 360, so an expected -15 matches a found 345, because the
	/// remainder of -360 by 360 is zero; the tolerance is 0.01.
	/// </summary>
	private static void Near(float expected, float actual) => Assert.True(Math.Abs(Math.IEEERemainder(expected - actual, 360)) < 0.01, expected + " wanted, " + actual + " found");

	[Fact]
	public void MoveSampleGoesAlongThePathFacingItsWayAndComesBack()
	{
		Program.Build(true);
		Program.Run("wait 1.02");
		Assert.InRange(Of("Mover").position.x, 0, 0.05f);
		Program.Run("wait 1.5");
		Near(3, Of("Mover").position.x);
		Near(1, Of("Mover").position.z);
		Near(135, Of("Mover").localEulerAngles.y);
		Program.Run("wait 2.5");
		Near(6, Of("Mover").position.x);
		Near(2, Of("Mover").position.z);
		Program.Run("wait 2.5");
		Near(3, Of("Mover").position.x);
		// 315 is 135 plus 180, so on the way back the mover faces the opposite way.
		Near(315, Of("Mover").localEulerAngles.y);
		Program.Run("wait 2.5");
		Near(0, Of("Mover").position.x);
		Near(0, Of("Mover").position.z);
	}

	[Fact]
	public void RotateSampleWaitsThenTurnsToThirtyAndBackWithABackEase()
	{
		Program.Build(true);
		Program.Run("wait 0.3");
		Near(0, Of("Rotator").localEulerAngles.x);
		Program.Run("wait 0.36");
		// A reading between 350 and 359 means the angle has swung just below zero before heading
		// toward 30.
		Assert.InRange(Of("Rotator").localEulerAngles.x, 350, 359);
		Program.Run("wait 0.76");
		Near(30, Of("Rotator").localEulerAngles.x);
		Program.Run("wait 1");
		Near(0, Of("Rotator").localEulerAngles.x);
	}

	[Fact]
	public void SampleInfoDrawsItsLabelsAndItsButtonOpensTheSite()
	{
		Program.Build(true);
		string block = Program.Run("wait 0.02");
		Assert.Contains("label iTween can spin", block);
		Assert.Contains("label iTween works with C#", block);
		Assert.Contains("button http://itween.pixelplacement.com 588,22,224,22", block);
		// The button spans x 588 to 812 and y 22 to 44, so a click at 10,10 misses it and one at
		// 700,30 hits it.
		Assert.DoesNotContain("OpenURL", Program.Run("click 10 10"));
		Assert.Contains("OpenURL http://itween.pixelplacement.com\n", Program.Run("click 700 30"));
	}

	[Fact]
	public void MouseLookTurnsTheCameraWithThePitchHeldAndOneAxisInItsSingleModes()
	{
		Program.Build(true);
		Program.Run("wait 0.02");
		MouseLook look = (MouseLook)GameObject.Find("Camera").GetComponent(typeof(MouseLook));
		Assert.True(((Rigidbody)look.GetComponent(typeof(Rigidbody))).freezeRotation);
		look.axes = MouseLook.RotationAxes.MouseX;
		Program.Run("mouse 1 1");
		Near(0, Of("Camera").localEulerAngles.x);
		Near(15, Of("Camera").localEulerAngles.y);
		look.axes = MouseLook.RotationAxes.MouseY;
		Program.Run("mouse 1 1");
		Near(-15, Of("Camera").localEulerAngles.x);
		Near(15, Of("Camera").localEulerAngles.y);
		look.axes = MouseLook.RotationAxes.MouseXAndY;
		Program.Run("mouse 2 10");
		// At 15 degrees per mouse unit, the yaw goes from 15 plus 2 times 15 to 45. The pitch
		// would reach -165 but is held at -60.
		Near(-60, Of("Camera").localEulerAngles.x);
		Near(45, Of("Camera").localEulerAngles.y);
	}
}
