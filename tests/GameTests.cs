/*
 * Plays whole scenes of the beach game through device datagrams, key presses and frame steps, then
 * checks nets, catching, scoring, spawning, leaving and keys. Every test starts through Begin, so
 * spawners are off unless a test turns them on. Creature state is read through reflected fields
 * such as catching, fallIntoBox and targetTran. Positions are compared within a small distance
 * because they pass through camera projections in floats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// The check uses distance, so 0.05 is a radius around the expected point, not a tolerance per
    /// axis.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

    [Fact]
    public void DevicePointsMakeMoveAndClearNets()
    {
        // The expected places show that x=10;y=20 shift each device point by 10 and 20 pixels:
        // 960,540 lands at 970,560.
        Begin("x=10;y=20;killTime=0.5");
        Send("960,540;100,200");
        Engine.Step();
        Assert.Equal(2, Plates.plateObj.Count);
        Near(Camera.main.ScreenToWorldPoint(new Vector3(970, 560, 29)), Plates.plateObj[0].transform.position);
        Near(Camera.main.ScreenToWorldPoint(new Vector3(110, 220, 29)), Plates.plateObj[1].transform.position);

        // A point 30 pixels from the first net moves that net, so the count stays 2. The point at
        // 1060 is 100 pixels away and adds a third net.
        Send("990,540");
        Engine.Step();
        Assert.Equal(2, Plates.plateObj.Count);
        Near(Camera.main.ScreenToWorldPoint(new Vector3(1000, 560, 29)), Plates.plateList[0].targetPos);
        Send("1060,540");
        Engine.Step();
        Assert.Equal(3, Plates.plateObj.Count);

        var first = Plates.plateObj[0];
        // After 0.6 s without datagrams, past killTime 0.5, every net is gone and its object is
        // destroyed.
        Run(0.6f);
        Assert.Empty(Plates.plateObj);
        Assert.False(first);
    }

    [Fact]
    public void ModelAndMirrorSettingsPlaceNets()
    {
        // The expected pixels are mirrored across a 1920 by 1080 screen with the offsets applied:
        // 100,200 gives 1830,860, and 120,200 gives 1810,860.
        Begin("model=1;x=10;y=20", rezerve: 1);
        Send("100,200");
        Engine.Step();
        Near(Camera.main.ScreenToWorldPoint(new Vector3(1920 - 90, 1080 - 220, 29)), Plates.plateList[0].targetPos);
        Send("120,200");
        Engine.Step();
        Near(Camera.main.ScreenToWorldPoint(new Vector3(1920 - 110, 1080 - 220, 29)), Plates.plateList[0].targetPos);
    }

    /// <summary>
    /// Order matters: index 6 is used as the lobster below, and each index chooses the creature's
    /// place.
    /// </summary>
    static readonly string[] Names =
    {
        "jijuxie_animation", "turtle", "Starfish", "Starfish1", "SeaShell", "Yellowfish", "lobster", "craf", "crafOld",
        "purplefish", "sardine", "red_rockfish", "yellowfin_tuna", "lionfish", "breed_fish",
    };

    [Fact]
    public void NetsCatchEveryCreatureTheyKnow()
    {
        Begin();
        // x steps by 3 from -21 and z alternates between -10 and -2, so index 6 is (-3,5,-10) and
        // no two places are closer than 6 units.
        var places = Names.Select((name, i) => new Vector3(-21 + i * 3, 5, -10 + (i % 2) * 8)).ToArray();
        var creatures = Names.Select((name, i) => Spawn(name, places[i])).ToArray();
        Hold(0.2f, places);
        Assert.Equal(Names.Length, Plates.plateObj.Count);
        foreach (var creature in creatures)
            Assert.True(Field<bool>(creature, "catching"), creature.name);

        // Every point moves half a unit in x and z, and each held creature must then match its
        // net's x to two decimals.
        var moved = places.Select(p => p + new Vector3(0.5f, 0, 0.5f)).ToArray();
        Hold(1, moved);
        for (int i = 0; i < creatures.Length; i++)
        {
            var plate = Field<Transform>(creatures[i], "targetTran");
            Assert.Equal(plate.position.x, creatures[i].transform.position.x, 2);
        }
        // All but Yellowfish and the hermit crab grow, carry a net and play the catch sound, once.
        var lobster = creatures[6];
        Assert.Equal(6f, lobster.transform.localScale.x);
        // Carried nets are clones named net(Clone). With 15 names, 13 nets are expected, and 13
        // catch sounds.
        Assert.Equal(Names.Length - 2, UnityEngine.Object.FindObjectsOfType<GameObject>().Count(go => go.name == "net(Clone)"));
        Assert.Equal(Names.Length - 2, Sounds("catchFish"));

        // A second net over a held creature does not take it.
        var lobsterPlate = Field<Transform>(lobster, "targetTran");
        // Two units beside the held lobster, so the sixteenth point makes a new net while the
        // other fifteen keep theirs.
        var beside = moved[6] + new Vector3(2, 0, 0);
        Hold(0.2f, moved.Append(beside).ToArray());
        var second = Plates.plateObj.Last().GetComponent<J_plate>();
        Assert.False(second.plateCatching);
        Assert.Same(lobsterPlate, Field<Transform>(lobster, "targetTran"));
        // Nor does it let a held creature go when it is disabled.
        second.enabled = false;
        Assert.All(creatures, c => Assert.True(Field<bool>(c, "catching"), c.name));
    }

    [Fact]
    public void CreatureLetGoOverTheBasinFallsInAndScores()
    {
        Begin();
        var lobster = Spawn("lobster", new Vector3(-5, 5, 0));
        Hold(0.2f, lobster.transform.position);
        Assert.True(Field<bool>(lobster, "catching"));
        // The carry ends at (4,5,9). After 0.7 s with no points the net is gone, and the lobster
        // must have fallen in and scored once.
        Carry(new Vector3(-5, 5, 0), new Vector3(4, 5, 9));
        Run(0.7f);
        Assert.True(Field<bool>(lobster, "fallIntoBox"));
        Assert.Equal(1, Score);
        Assert.Equal("1", Find<UILabel>("ScoreText1").text);
        Assert.Equal(1, Sounds("getFish"));
        // pos is where the lobster rests in the basin, 6.5 units high, and it must be one of the
        // spots in arrpos.
        var spot = Field<Vector3>(lobster, "pos");
        Near(new Vector3(spot.x, 6.5f, spot.z), lobster.transform.position);
        Assert.Contains(spot, Field<Vector3[]>(lobster, "arrpos"));

        // A net over the basin does not take it again.
        Hold(0.5f, lobster.transform.position);
        Assert.False(Field<bool>(lobster, "catching"));
        // The lobster stays 59 s in the basin and is gone after one more second, with the score
        // still 1.
        Run(59);
        Assert.True(lobster);
        Run(1);
        Assert.False(lobster);
        Assert.Equal(1, Score);
    }

    [Fact]
    public void TouchingGroundOrPlaneDropsTheCreatureAndFreesTheNet()
    {
        Begin();
        var ground = GameObject.Find("ground").transform.position;
        var lobster = Spawn("lobster", ground + new Vector3(0, 0, -4));
        Send(Pixels(lobster.transform.position));
        // Steps at least 3 frames and at most 10, stopping once catching clears, so both the catch
        // and the drop on the ground fall in that window.
        for (int i = 0; i < 10 && (i < 3 || Field<bool>(lobster, "catching")); i++) Engine.Step();
        Assert.False(Field<bool>(lobster, "catching"));
        var plate = Plates.plateObj[0].GetComponent<J_plate>();
        Assert.False(plate.plateCatching);
        // The net still lies over the lobster, so the next frame catches it again.
        Engine.Step();
        Assert.True(plate.plateCatching);
        Assert.True(Field<bool>(lobster, "catching"));

        var plane = GameObject.Find("Plane").transform.position;
        var fish = Spawn("Yellowfish", plane + new Vector3(0, 0, -4));
        Hold(0.2f, fish.transform.position);
        plate = Plates.plateObj.Last().GetComponent<J_plate>();
        Assert.Same(fish, plate.catchedFish);
        var from = fish.transform.position;
        // Drags the fish towards the Plane in eight moves of up to six frames each, stopping as
        // soon as catching clears.
        for (int i = 1; i <= 8 && Field<bool>(fish, "catching"); i++)
        {
            Send(Pixels(from + (plane - from) * (i / 8f)));
            for (int frame = 0; frame < 6 && Field<bool>(fish, "catching"); frame++) Engine.Step();
        }
        Assert.False(Field<bool>(fish, "catching"));
        Assert.False(plate.plateCatching);
        Assert.Equal(1, fish.GetComponent<Animator>().GetInteger("zhuangtai"));
    }

    [Fact]
    public void NetOverTheSpawnerCatchesACreatureInTheFrameItIsMade()
    {
        Begin();
        var spawner = Find<J_FishCreate>("FishCreate");
        // The net is over the spawner before its interval is zeroed and it is enabled, so the
        // first creature made lies under the net in its first frame.
        Hold(0.2f, spawner.transform.position);
        spawner.intervalTimeMin = spawner.intervalTimeMax = 0;
        spawner.enabled = true;
        Engine.Step();
        var names = spawner.fishPrefebs.Select(p => p.name).ToArray();
        // Single also requires that exactly one creature was made in that frame.
        var creature = UnityEngine.Object.FindObjectsOfType<GameObject>().Single(go => names.Contains(go.name));
        Assert.True(Field<bool>(creature, "catching"), creature.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CaughtCreaturesScoreInTheBoxAndFreeOnesTurn()
    {
        Begin();
        var box = GameObject.Find("kuang").transform.position;
        foreach (var name in new[] { "Yellowfish", "jijuxie_animation" })
        {
            // Each creature is carried from (-8,5,10) to the box kuang and must fall in. Run(0.6f)
            // then clears the net before the next creature.
            var creature = Spawn(name, new Vector3(-8, 5, 10));
            Hold(0.2f, creature.transform.position);
            Carry(new Vector3(-8, 5, 10), box);
            Assert.True(Field<bool>(creature, "fallIntoBox"), name);
            Run(0.6f);
        }
        Assert.Equal(2, Score);

        // A free creature one unit short of the box turns so its right axis points along -x within
        // one frame, and it adds no score.
        var free = Spawn("jijuxie_animation", box + new Vector3(0, 0, -1));
        Engine.Step();
        Near(new Vector3(-1, 0, 0), free.transform.rotation * Vector3.right);
        Assert.Equal(2, Score);
    }

    [Fact]
    public void SpawnersMakeNamedCreaturesUpToTheirCap()
    {
        Begin(spawn: true);
        Find<J_startFishCreate>("StartFishCreate").maxCount = 2;
        GameObject[] Named(params string[] names) =>
            UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => names.Contains(go.name)).ToArray();

        Run(5);
        var stars = Named("Starfish", "Starfish1");
        Assert.Equal(3, stars.Length);
        Assert.Equal(3, J_startFishCreate.nowCount);
        // After 5 s, every star and shell must drift with a z velocity between 1 and 2.
        Assert.All(stars, s => Assert.InRange(s.GetComponent<Rigidbody>().velocity.z, 1, 2));
        var shells = Named("SeaShell");
        Assert.Equal(2, shells.Length);
        Assert.All(shells, s => Assert.InRange(s.GetComponent<Rigidbody>().velocity.z, 1, 2));

        // Destruction takes effect at the end of the frame, so nowCount drops after one step and a
        // replacement star appears within 1.1 s.
        Object.Destroy(stars[0]);
        Engine.Step();
        Assert.Equal(2, J_startFishCreate.nowCount);
        Run(1.1f);
        Assert.Equal(3, Named("Starfish", "Starfish1").Length);

        Run(7);
        Assert.NotEmpty(Named(Find<J_FishCreate>("FishCreate").fishPrefebs.Select(p => p.name).ToArray()));
    }

    [Fact]
    public void CreaturesLeaveOffScreenAndShellsFadeIn()
    {
        Begin();
        // x150 is the world x of a screen point 150 pixels left of the screen at depth 30. Of two
        // lobsters 0.4 units on either side, the one beyond it is destroyed in the first frame and
        // the other is kept.
        float x150 = Camera.main.ScreenToWorldPoint(new Vector3(-150, 540, 30)).x;
        var gone = Spawn("lobster", new Vector3(x150 - 0.4f, 5, 0));
        var kept = Spawn("lobster", new Vector3(x150 + 0.4f, 5, 0));
        var shell = Spawn("SeaShell", new Vector3(0, 5, -5));
        Engine.Step();
        Assert.False(gone);
        Assert.True(kept);
        Run(1);
        // The shell's alpha is about half after 1 s and full after 2.1 s.
        Assert.InRange(shell.GetComponent<Renderer>().material.color.a, 0.4f, 0.6f);
        Run(1.1f);
        Assert.True(shell.GetComponent<Renderer>().material.color.a >= 1);
    }

    [Fact]
    public void KeysResetQuitAndDriveTheTestNet()
    {
        Begin();
        J_GameManager.instance.score1 = 5;
        Engine.Press(KeyCode.Delete);
        Engine.Step();
        Assert.Equal(0, Score);

        var plate = GameObject.Find("PlantPlate");
        var start = plate.transform.position;
        Engine.Press(KeyCode.UpArrow, 60);
        Run(1);
        Near(start + new Vector3(0, 0, 1), plate.transform.position);
        // Space toggles the test net PlantPlate, first hiding it, then showing it.
        Engine.Press(KeyCode.Space);
        Engine.Step();
        Assert.False(plate.activeInHierarchy);
        Engine.Press(KeyCode.Space);
        Engine.Step();
        Assert.True(plate.activeInHierarchy);

        // With the test net 1 unit above a lobster at (4,5,9), the lobster is caught in one frame.
        // Space then drops it into the basin for a score of 1.
        plate.transform.position = new Vector3(4, 6, 9);
        var lobster = Spawn("lobster", new Vector3(4, 5, 9));
        Engine.Step();
        Assert.True(Field<bool>(lobster, "catching"));
        Engine.Press(KeyCode.Space);
        Engine.Step();
        Assert.True(Field<bool>(lobster, "fallIntoBox"));
        Assert.Equal(1, Score);

        // Shown again away from the basin, the test net lets its next creature go where it is; let go,
        // shown and let go again, it does not free what a device net has caught since.
        plate.transform.position = new Vector3(-5, 6, 0);
        var held = Spawn("lobster", new Vector3(-5, 5, 0));
        Engine.Press(KeyCode.Space);
        Run(0.1f);
        Assert.True(Field<bool>(held, "catching"));
        Engine.Press(KeyCode.Space);
        Engine.Step();
        Assert.False(Field<bool>(held, "fallIntoBox"));
        Hold(0.2f, held.transform.position);
        Assert.Same(Plates.plateObj[0].transform, Field<Transform>(held, "targetTran"));
        // Two Space presses hide and show the test net again, and the device net keeps the
        // lobster.
        for (int i = 0; i < 2; i++)
        {
            Engine.Press(KeyCode.Space);
            Engine.Step();
        }
        Assert.Same(Plates.plateObj[0].transform, Field<Transform>(held, "targetTran"));
        Assert.Equal(1, Score);

        Engine.Press(KeyCode.Escape);
        Engine.Step();
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void CrabCaughtAgainPlaysTheSoundAgainAndLostFishStopFollowing()
    {
        Begin();
        var crab = Spawn("craf", new Vector3(-5, 5, 0));
        Hold(0.2f, crab.transform.position);
        // With no points for 0.6 s the crab is let go, and a new hold catches it again, so the
        // catch sound plays twice.
        Run(0.6f);
        Assert.False(Field<bool>(crab, "catching"));
        Hold(0.2f, crab.transform.position);
        Assert.True(Field<bool>(crab, "catching"));
        Assert.Equal(2, Sounds("catchFish"));

        var fish = Spawn("Yellowfish", new Vector3(10, 5, 0));
        Hold(0.2f, fish.transform.position);
        // followtarget is set while the fish is held and clears once its net is gone after 0.6 s.
        Assert.True(Field<bool>(fish, "followtarget"));
        Run(0.6f);
        Assert.False(Field<bool>(fish, "followtarget"));
    }
}
