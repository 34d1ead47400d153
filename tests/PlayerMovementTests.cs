/*
 * xUnit facts that drive the example level through Level.Build and Level.Play, then check
 * PlayerMovement's state, the player's transform and rigidbody, its Animator parameters and the
 * camera. Every fact starts from a fresh Build, directly or through Hang, because Build clears the
 * engine's shared static scene. Each input line advances whole frames of 0.02 s, so distances work
 * out as speed × frames × 0.02.
 */
using UnityEngine;
using Xunit;
using static PlayerMovement.MovementStates;

// The scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's level and drives it with input lines, as example/moves.txt does.
/// The platform's left face is at x = 3 and the wall's right face at x = -1; both ledge triggers
/// reach up to y = 3.1. The player runs at speed 5 with skinWidth 0.05.
/// </summary>
public class PlayerMovementTests
{
    /// <summary>
    /// These shortcuts read Level.player on each call, so they follow the player of the latest
    /// Build.
    /// </summary>
    static PlayerMovement Movement => Level.player.GetComponent<PlayerMovement>();
    static Rigidbody Body => Level.player.GetComponent<Rigidbody>();
    static Animator Anim => Level.player.GetComponent<Animator>();
    static Transform Player => Level.player.transform;

    /// <summary>Runs into the platform and jumps into its ledge trigger.</summary>
    static void Hang()
    {
        Level.Build();
        // Running 30 frames at speed 5 covers 3 units, enough to carry the player from x = 1 up
        // against the platform face before the jump.
        Level.Play("30 Horizontal=1");
        Level.Play("1 Jump");
        Level.Play("40");
        Assert.Equal(Hanging, Movement.myState);
    }

    [Fact]
    public void RunMovesAlongXAtSpeedAndTurnsTowardTheInput()
    {
        // Cursor is static, so it is set to true first; the false that follows can then only come
        // from an Awake run by AddComponent during Build.
        Cursor.visible = true;
        Level.Build();
        Assert.False(Cursor.visible);
        Quaternion turned = Quaternion.identity;
        turned.eulerAngles = new Vector3(0, 180, 0);
        Player.rotation = turned;
        Level.Play("5");
        Assert.Equal(180, Player.eulerAngles.y, 0);
        Level.Play("5 Horizontal=1");
        float x = Player.position.x;
        // Ten frames of 0.02 s at speed 5 give 5 × 0.2 = 1 unit.
        Level.Play("10 Horizontal=1");
        Assert.Equal(x + 5 * 0.2f, Player.position.x, 3);
        // Forty frames are enough for the turn to settle to a whole degree, and Speed reads back
        // the stick's size (0.5, then 1), dropping to 0 one frame after release.
        Level.Play("40 Horizontal=-0.5");
        Assert.Equal(180, Player.eulerAngles.y, 0);
        Assert.Equal(0.5f, Anim.GetFloat("Speed"));
        Level.Play("40 Vertical=-1");
        Assert.Equal(90, Player.eulerAngles.y, 0);
        Assert.Equal(1, Anim.GetFloat("Speed"));
        Level.Play("1");
        Assert.Equal(0, Anim.GetFloat("Speed"));
    }

    [Fact]
    public void JumpRisesFallsLandsIdleAndIsIgnoredInTheAir()
    {
        Level.Build();
        Level.Play("10");
        Level.Play("1 Jump");
        Assert.Equal(Jumping, Movement.myState);
        Assert.True(Anim.GetBool("Jump"));
        Level.Play("5");
        Assert.Equal(Falling, Movement.myState);
        Assert.True(Anim.GetBool("Falling"));
        // Gravity removes 9.81 × 0.02 = 0.1962 from velocity.y each frame, so an ignored second
        // jump leaves it lower.
        float rising = Body.velocity.y;
        Level.Play("1 Jump");
        Assert.True(Body.velocity.y < rising);
        Level.Play("80");
        Assert.Equal(Idle, Movement.myState);
        // On landing, the push-out leaves the capsule's bottom on the floor's top, at y = 0.
        Assert.Equal(0, Player.position.y, 3);
        Assert.False(Anim.GetBool("Falling"));
    }

    [Fact]
    public void GrabHangsUnderAndBesideTheLedgeCornerWithGravityOff()
    {
        Hang();
        Assert.False(Body.useGravity);
        // The x expected is the platform face minus the capsule radius minus skinWidth (2.45), and
        // the y is the trigger top minus the capsule height minus skinWidth (1.05).
        Assert.Equal(3 - 0.5f - 0.05f, Player.position.x, 2);
        Assert.Equal(3.1f - 2 - 0.05f, Player.position.y, 2);
    }

    [Fact]
    public void ShimmyMovesAlongZAtHalfSpeedAgainstTheAxis()
    {
        Hang();
        // One frame is spent first so that the ten measured frames move at a steady rate: 2.5 ×
        // 0.2 = 0.5 units toward −z.
        Level.Play("1 WallCrawl=1");
        float z = Player.position.z;
        Level.Play("10 WallCrawl=1");
        Assert.Equal(z - 2.5f * 0.2f, Player.position.z, 3);
        Assert.Equal(Hanging, Movement.myState);
    }

    [Fact]
    public void ClimbUpRisesOntoTheTopAndLandsIdle()
    {
        Hang();
        Level.Play("1 Climb Up");
        Assert.Equal(Climbing, Movement.myState);
        Level.Play("15");
        Assert.Equal(Falling2, Movement.myState);
        Level.Play("20");
        Assert.Equal(Idle, Movement.myState);
        // The platform's top is at 1.5 + 1.5 = 3.
        Assert.Equal(3, Player.position.y, 3);
        Assert.True(Player.position.x > 3);
    }

    [Fact]
    public void FallDownDropsPastTheSameLedgeAndLandsIdle()
    {
        Hang();
        Level.Play("1 Fall Down");
        Assert.Equal(Falling2, Movement.myState);
        Level.Play("40");
        Assert.Equal(Idle, Movement.myState);
        Assert.Equal(0, Player.position.y, 3);
    }

    [Fact]
    public void WallJumpNeedsTheStickAwayAndGrabsTheOtherLedgeFacingBack()
    {
        Hang();
        Level.Play("1 Jump");
        // A jump with no stick, or with the stick toward the platform, keeps the hang; only −1,
        // away from it, leaves.
        Level.Play("1 Jump, Horizontal=1");
        Assert.Equal(Hanging, Movement.myState);
        Level.Play("1 Jump, Horizontal=-1");
        Assert.Equal(WallJump, Movement.myState);
        Assert.True(Body.useGravity);
        Level.Play("1");
        Assert.Equal(Falling3, Movement.myState);
        Assert.True(Body.velocity.x < 0);
        Level.Play("40");
        Assert.Equal(Hanging, Movement.myState);
        Assert.True(Player.forward.z < -0.99f);
        // The wall's right face is at −1, so the expected x is −1 + 0.5 + 0.05 = −0.45.
        Assert.Equal(-1 + 0.5f + 0.05f, Player.position.x, 2);
    }

    [Fact]
    public void CameraClosesOnThePlayerAtItsOffsetAndKeepsItsDepth()
    {
        Level.Build();
        Level.Play("20 Horizontal=1, Jump");
        Vector3 cam = Level.cam.transform.position;
        // After 20 frames the camera is still lagging between its start and the player; 60 more
        // frames close it to two decimals, with yOffset 2 above and its starting depth −10
        // untouched.
        Assert.True(cam.x > 0 && cam.x < Player.position.x);
        Level.Play("60");
        cam = Level.cam.transform.position;
        Assert.Equal(Player.position.x, cam.x, 2);
        Assert.Equal(Player.position.y + 2, cam.y, 2);
        Assert.Equal(-10, cam.z);
    }

    [Fact]
    public void FacingAlongXAJumpIntoTheLedgeTriggerDoesNotGrab()
    {
        Level.Build();
        Level.Play("30 Horizontal=1");
        Level.Play("40 Vertical=-1");
        Level.Play("1 Jump");
        Level.Play("15");
        // The trigger was entered, since ledgeCol is set, yet the state stays Falling.
        Assert.NotNull(Movement.ledgeCol);
        Assert.Equal(Falling, Movement.myState);
        Level.Play("60");
        Assert.Equal(Idle, Movement.myState);
    }

    [Fact]
    public void WalkingOffAnEdgeFalls()
    {
        Level.Build();
        // This puts the player on the platform's top, which spans x 3 to 8; 15 frames at speed 5
        // then carry it 1.5 units past that end.
        Player.position = new Vector3(7, 3, 0);
        Level.Play("5");
        Assert.Equal(Idle, Movement.myState);
        Level.Play("15 Horizontal=1");
        Assert.Equal(Falling, Movement.myState);
    }
}
