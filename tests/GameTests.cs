/*
 * These tests drive Game through the same typed lines as the host, then read its public fields and
 * the engine's static state. Each test makes a new Game, whose scene load replaces the loaded
 * handler and clears pending Invokes. Private script settings are changed with Game.Set, as the
 * inspector would. Expected numbers are derived from 1/60 s frames.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so these tests share one class and run one at a time.
public class GameTests
{
    static Vector3 Up(GameObject o) => o.transform.localRotation * Vector3.up;
    /// <summary>
    /// Counts the thruster systems that are playing, from 0 to 2.
    /// </summary>
    static int Thrusters(Game game) => game.particles.Count(p => p.Key.StartsWith("thruster") && p.Value.isPlaying);

    [Fact]
    public void SpaceThrustsWithEngineSoundAndThrustersUntilLetGo()
    {
        var game = new Game();
        var audio = game.rocket.GetComponent<AudioSource>();
        game.Run("10 Space");
        var velocity = game.rocket.GetComponent<Rigidbody>().velocity;
        Assert.Equal(0, velocity.x);
        // The test expects thrust to add 100/60 per frame straight up, so 10 frames give 16.67.
        Assert.Equal(100f * 10 / 60, velocity.y, 4);
        Assert.True(game.rocket.transform.position.y > 0);
        Assert.Equal("mainEngine", audio.playing?.name);
        // The first frame of a new Game runs at Time.time 1/60.
        Assert.Equal(1 / 60f, audio.startedAt); // not restarted while it plays
        Assert.Equal(2, Thrusters(game));
        // Without Space held, the test expects both sound and thrusters to stop within one frame.
        game.Run("");
        Assert.False(audio.isPlaying);
        Assert.Equal(0, Thrusters(game));
    }

    [Fact]
    public void SteeringTurnsAboutZOnlyAboveSpeedOneAndThrustFollowsTheTurn()
    {
        var game = new Game();
        // The rocket is at rest, so the test expects A to leave it unturned.
        game.Run("6 A");
        Assert.Equal(1, Up(game.rocket).y, 5);
        game.Run("Space");
        game.Run("6 A");
        // At 100 degrees a second, 6 frames turn it 10 degrees, so up.x is -sin(10°), or about
        // -0.1736.
        var tilt = 100f * 6 / 60 * MathF.PI / 180;
        Assert.Equal(-MathF.Sin(tilt), Up(game.rocket).x, 4);
        var body = game.rocket.GetComponent<Rigidbody>();
        var before = body.velocity.x;
        game.Run("Space");
        // One thrust frame adds 100/60 along the turned up, so x gains -0.1736 × 1.667, or about
        // -0.289.
        Assert.Equal(-MathF.Sin(tilt) * 100 / 60, body.velocity.x - before, 4);
        game.Run("12 D");
        // 12 frames of D turn it back 20 degrees, leaving a net +10 degrees.
        Assert.Equal(MathF.Sin(tilt), Up(game.rocket).x, 4);
    }

    [Theory]
    [InlineData(0, "Finish", "levelWin", "winParticles", "Rock", "crashParticles", 1)]
    [InlineData(2, "Finish", "levelWin", "winParticles", "Rock", "crashParticles", 0)]
    [InlineData(1, "Rock", "crash", "crashParticles", "Finish", "winParticles", 1)]
    public void TouchEndsTheFlightAndLoadsALevelAfterOneSecond(
        int level, string tag, string clip, string shown, string laterTag, string notShown, int loaded)
    {
        var game = new Game(level);
        var rocket = game.rocket;
        var body = rocket.GetComponent<Rigidbody>();
        game.Run("Space");
        game.Run($"hit {tag}");
        Assert.Equal(clip, rocket.GetComponent<AudioSource>().playing?.name);
        Assert.True(game.particles[shown].isPlaying);
        Assert.Equal(0, Thrusters(game));
        var velocity = body.velocity;
        // The hit lands on frame 2 while Time.time is still 1/60, so a one-second wait ends at
        // 61/60. Frame 60 still shows the old level, and the empty line's frame 61 shows the new
        // one.
        game.Run($"58 Space A hit {laterTag}");
        // The test expects the rocket to ignore keys after the touch: its velocity is unchanged
        // and it has not turned.
        Assert.Equal(velocity, body.velocity);
        Assert.Equal(new Vector3(0, 1, 0), Up(rocket));
        Assert.False(game.particles[notShown].isPlaying);
        Assert.Equal(level, SceneManager.GetActiveScene().buildIndex);
        game.Run("");
        Assert.Equal(loaded, SceneManager.GetActiveScene().buildIndex);
        // The load laid a fresh rocket.
        Assert.NotSame(rocket, game.rocket);
    }

    [Fact]
    public void TouchingFriendlyDoesNothing()
    {
        var game = new Game();
        var rocket = game.rocket;
        game.Run("Space hit Friendly");
        // 121 frames pass the one-second mark, and the rocket is still the same one, so no load
        // happened.
        game.Run("120 Space");
        Assert.Same(rocket, game.rocket);
        Assert.Equal("mainEngine", rocket.GetComponent<AudioSource>().playing?.name);
        Assert.False(game.particles["crashParticles"].isPlaying || game.particles["winParticles"].isPlaying);
    }

    [Fact]
    public void CameraFollowsTheRocketAtItsOffsetWithoutTurning()
    {
        var game = new Game();
        game.Run("30 Space");
        // After 30 thrust frames the speed is 50, enough for A to turn the rocket.
        game.Run("20 A");
        var rocket = game.rocket.transform.position;
        Assert.Equal(new Vector3(rocket.x, rocket.y + 5, rocket.z - 20), game.camera.transform.position);
        Assert.Equal(Vector3.forward, game.camera.transform.localRotation * Vector3.forward);
    }

    [Fact]
    public void ObstacleSwingsBackToItsStartFacingAboutAndOutFacingAhead()
    {
        var game = new Game();
        var obstacle = game.obstacle.transform;
        game.Run("30"); // a quarter period: halfway back
        Assert.Equal(0, obstacle.position.x, 3);
        Assert.Equal(-1, (obstacle.localRotation * Vector3.forward).z, 5);
        game.Run("30"); // half the period: at its start
        // The obstacle starts at x -45, and the positions are checked to 3 decimals.
        Assert.Equal(-45, obstacle.position.x, 3);
        game.Run("30"); // swinging out again
        Assert.Equal(0, obstacle.position.x, 3);
        Assert.Equal(1, (obstacle.localRotation * Vector3.forward).z, 5);
    }

    [Fact]
    public void ObstacleWithZeroPeriodHoldsAtStartPlusMovement()
    {
        var game = new Game();
        // The test sets the private period field to 0.
        Game.Set(game.obstacle.GetComponent<Oscilator>(), "period", 0f);
        game.Run("30");
        // With period 0, the test expects a finite position: the start x of -45 plus 90.
        Assert.Equal(new Vector3(45, 20, 0), game.obstacle.transform.position);
    }
}
