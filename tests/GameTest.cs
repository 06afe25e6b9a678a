/*
 * Base for the game tests. It starts the beach scene with a fixed config, then moves its nets by
 * sending lists of screen points over UDP to the scene's receiver on the local machine, stepping
 * Engine frames between sends. World places become pixels through the main camera. Creatures are
 * spawned from the spawners' prefab lists, and their scripts' private fields are read by
 * reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>The start's BeachGameWhite, with the device's points sent by UDP to J_UDPReceive.</summary>
public abstract class GameTest : SceneTest
{
    readonly UdpClient device = new UdpClient();

    /// <summary>Starts the game; unless spawn, the spawners are turned off so that only the test's creatures move.</summary>
    protected void Begin(string config = "", int rezerve = 0, bool spawn = false)
    {
        Config("Version=1;distance=50;killTime=0.5;NetSize=1;PenziSize=1;" + config);
        Engine.Start("BeachGameWhite");
        PlayerPrefs.SetInt("rezerve", rezerve);
        Find<J_FishCreate>("FishCreate").enabled = spawn;
        Find<J_startFishCreate>("StartFishCreate").enabled = spawn;
        Find<J_SeaShellCreate>("SeaShellCreate").enabled = spawn;
        Engine.Step();
    }

    protected void Send(string datagram)
    {
        var bytes = Encoding.ASCII.GetBytes(datagram);
        device.Send(bytes, bytes.Length, "127.0.0.1", Find<J_UDPReceive>("PlateManager").port);
        // Sleeps 2 ms after each send so the receiver has time to take the datagram before the
        // caller steps the next frame.
        Thread.Sleep(2);
    }

    protected static string Pixels(Vector3 world)
    {
        // Projects the place at height 6 rather than its own y, so every point maps as if it lay
        // on one plane. Each point becomes "x,y" with invariant dots, and Hold joins points with
        // ';'.
        var s = Camera.main.WorldToScreenPoint(new Vector3(world.x, 6, world.z));
        return s.x.ToString(CultureInfo.InvariantCulture) + "," + s.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Points at those places, sent every 5 frames for that long.</summary>
    protected void Hold(float seconds, params Vector3[] places)
    {
        // The frame count is seconds over Engine.FrameTime, rounded. With a frame time of 0.02 s,
        // Hold(0.2f) runs 10 frames and sends on frames 0 and 5.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++)
        {
            if (i % 5 == 0) Send(string.Join(";", places.Select(Pixels)));
            Engine.Step();
        }
    }

    /// <summary>Moves one point from one place to another in steps a net follows.</summary>
    protected void Carry(Vector3 from, Vector3 to)
    {
        // One step per 0.5 world units, rounded up. From (-5,5,0) to (4,5,9) is 12.73 units, so 26
        // steps of 0.1 s each, then 0.5 s resting at the end.
        int steps = (int)Math.Ceiling(Vector3.Distance(from, to) / 0.5f);
        for (int i = 1; i <= steps; i++) Hold(0.1f, from + (to - from) * ((float)i / steps));
        Hold(0.5f, to);
    }

    protected static GameObject Spawn(string name, Vector3 at)
    {
        var prefab = Find<J_FishCreate>("FishCreate").fishPrefebs
            .Concat(Find<J_startFishCreate>("StartFishCreate").startFish)
            .Concat(Find<J_SeaShellCreate>("SeaShellCreate").seaShellFish).First(p => p.name == name);
        var creature = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
        creature.name = name;
        return creature;
    }

    /// <summary>A field of the creature's script.</summary>
    protected static T Field<T>(GameObject creature, string field)
    {
        // Takes the first live MonoBehaviour on the object, so the creature's own script must come
        // before any other MonoBehaviour among its components.
        var move = creature.GetComponent<MonoBehaviour>();
        return (T)move.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic).GetValue(move);
    }

    protected static J_PlateManager Plates => J_PlateManager.instance;
    protected static int Score => J_GameManager.instance.score1;
    protected static int Sounds(string clip) => Find<AudioSource>("SoundManager").played.Count(c => c == clip);
}
