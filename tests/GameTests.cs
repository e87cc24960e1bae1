/*
 * Checks the race scene that Race builds by running whole frames with keys held through Race.Play,
 * then reading positions, HP, sprites and object counts. xUnit makes a new GameTests instance for
 * each test, so the constructor reloads the scene and sets Time.timeScale back to 1, which the
 * end-of-game tests leave at 0. Time.time is not reset, so each test starts on a fresh scene at a
 * later clock.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public class GameTests
{
    public GameTests()
    {
        Time.timeScale = 1;
        Race.Load();
    }

    static Transform Car => Race.gm.player.transform;
    static int HP => Race.gm.playerHP;
    static T[] All<T>() => UnityEngine.Object.FindObjectsOfType<T>();
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) => Assert.InRange(Vector3.Distance(expected, actual), 0, within);
    static void Sprite(string name) => Assert.StartsWith(name, Car.GetComponent<SpriteRenderer>().sprite.name);

    /// <summary>
    /// Drives 1 s, fires on one frame, then lets the rockets fly 0.2 s.
    /// </summary>
    static void Volley()
    {
        Race.Play(1);
        Race.Play(0.02f, KeyCode.Space);
        Race.Play(0.2f);
    }

    [Fact]
    public void Driving()
    {
        Race.Play(2);
        var z = Car.position.z;
        Race.Play(1);
        // Expects 18 units of z per second once the car has driven 2 s, with x and y still 0.
        Near(new Vector3(0, 0, z + 18), Car.position);
        Sprite("F");
    }

    [Fact]
    public void Steering()
    {
        Race.Play(0.1f, KeyCode.D);
        Sprite("R");
        Race.Play(0.9f, KeyCode.D);
        Sprite("HR");
        // One second of D turns the car 55° from +z toward +x; one second of A turns it back.
        Near(Quaternion.AngleAxis(55, Vector3.up) * Vector3.forward, Car.forward);
        Race.Play(0.1f, KeyCode.A);
        Sprite("L");
        Race.Play(0.9f, KeyCode.A);
        Sprite("HL");
        Near(Vector3.forward, Car.forward);
    }

    [Fact]
    public void Firing()
    {
        Race.Play(0.02f, KeyCode.Space);
        // The first Space frame spawns two rockets, 0.5 to each side of the car and 3 ahead.
        Near(Car.position + new Vector3(-0.5f, 0, 3), All<RocketScript>()[0].transform.position);
        Near(Car.position + new Vector3(0.5f, 0, 3), All<RocketScript>()[1].transform.position);
        Race.Play(2.9f, KeyCode.Space);
        // Holding Space for 2.92 s in all fires no more rockets, but by 3.12 s a second pair is
        // out.
        Assert.Equal(2, All<RocketScript>().Length);
        Race.Play(0.2f, KeyCode.Space);
        Assert.Equal(4, All<RocketScript>().Length);
    }

    [Fact]
    public void RocketOnAnEdge()
    {
        Race.Play(1, KeyCode.D);
        Race.Play(0.02f, KeyCode.Space);
        Race.Play(0.2f);
        Assert.Empty(All<RocketScript>());
        Assert.Equal(12, Race.enemy.speed);
    }

    [Fact]
    public void EnemyDriving()
    {
        Race.Play(1);
        Near(new Vector3(0, 0, 12), Race.enemy.transform.position, 0.5f);
        Race.Play(12.5f);
        Near(new Vector3(0, 0, 138), Race.enemy.transform.position, 1.5f);
    }

    [Theory]
    [InlineData(1, 60)]
    [InlineData(5, 0)]
    public void EnemyHit(int heading, float repairZ)
    {
        var enemy = Race.enemy;
        enemy.roadVertexID = heading;
        // Puts the car on the bone just before vertex roadVertexID: heading 1 gives z 0, and
        // heading 5 gives z 120.
        Car.position = new Vector3(0, 0, 30 * (heading - 1));
        Volley();
        Assert.Equal(0, enemy.speed);
        Near(new Vector3(0, 0.5f, repairZ), All<Autosprite>().Single().transform.position);
        Near(enemy.transform.position + Vector3.up * 0.5f, All<TimedObjectDestructor>().Single().transform.position);
        Race.Play(0.5f);
        Assert.Single(All<RocketScript>());
        Race.Play(1.5f);
        Assert.Equal(12, enemy.speed);
        Assert.False(enemy.GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void EdgeCrash()
    {
        Race.Play(1, KeyCode.D);
        Race.Play(0.3f);
        Assert.Equal(44, HP);
        Near(new Vector3(-4, 0, 0), Car.GetComponent<Rigidbody>().velocity);
        Race.Play(0.2f);
        Assert.Equal(Vector3.zero, Car.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void RepairPickUp()
    {
        Volley();
        Race.Play(4);
        Assert.Equal(73, HP);
        Assert.Equal(1, Race.gm.GetComponent<AudioSource>().plays);
        Assert.Empty(All<Autosprite>());
    }

    [Fact]
    public void HPDrainAndHUD()
    {
        Race.Play(2.94f);
        Assert.Equal(49, HP);
        Race.Play(0.2f);
        Assert.Equal(48, Race.gm.HPslider.value);
        Assert.Equal("48 %", Race.gm.HPtext.text);
        Assert.Equal(15, Car.GetComponent<ParticleSystem>().emission.rateOverTime);
    }

    [Theory]
    [InlineData(-3, 0, false)]
    [InlineData(130, 100, true)]
    public void EndOfTheGame(int hp, int shown, bool victory)
    {
        Race.gm.playerHP = hp;
        Race.Play(0.02f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(shown + " %", Race.gm.HPtext.text);
        Assert.Equal(victory, Race.gm.victoryPanel.activeSelf);
        Assert.Equal(!victory, Race.gm.gameoverPanel.activeSelf);
    }

    [Fact]
    public void Restart()
    {
        var old = Car;
        Race.gm.playerHP = 0;
        Race.Play(0.02f);
        Race.gm.ResetScene();
        Race.Play(0.02f);
        Assert.Equal("50 %", Race.gm.HPtext.text);
        Assert.False(Race.gm.gameoverPanel.activeSelf);
        // Exactly one PlayerManager is left after the reset, and it is not on the old car.
        Assert.NotSame(old, All<PlayerManager>().Single().transform);
    }

    [Fact]
    public void Billboard()
    {
        Volley();
        Near(Camera.main.transform.forward, All<Autosprite>().Single().transform.forward);
    }

    [Fact]
    public void TimedDestruction()
    {
        Volley();
        Race.Play(0.8f);
        Assert.Single(All<TimedObjectDestructor>());
        Race.Play(0.2f);
        // The volley's explosion is gone between 0.8 s and 1 s after the volley ends.
        Assert.Empty(All<TimedObjectDestructor>());
    }

    [Fact]
    public void MeshVertexMover()
    {
        // The marker is expected near the second bone (z 30) after 1 s and back near the origin
        // after 6.1 s.
        var marker = All<VertexContainer>().Single().enemy;
        Race.Play(1);
        Near(new Vector3(0, 0, 30), marker.position, 1);
        Race.Play(5.1f);
        Near(Vector3.zero, marker.position, 1);
    }
}
