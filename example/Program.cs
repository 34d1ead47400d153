using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part for one small level: creates what its scene would hold, then runs frames
/// with the input that each line holds.
/// </summary>
public static class Level
{
    const int GroundLayer = 8;
    const int PlayerLayer = 9;

    public static GameObject player;
    public static GameObject cam;

    /// <summary>
    /// Floor, a platform to the right and a wall to the left, each with a ledge trigger at its top
    /// corner that faces the player, who stands between them; every box is long along z.
    /// </summary>
    public static void Build()
    {
        Engine.Clear();
        Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), false);
        Box("Platform", new Vector3(5.5f, 1.5f, 0), new Vector3(5, 3, 40), false);
        Box("Platform Ledge", new Vector3(2.7f, 2.8f, 0), new Vector3(0.6f, 0.6f, 40), true);
        Box("Wall", new Vector3(-2, 1.5f, 0), new Vector3(2, 3, 40), false);
        Box("Wall Ledge", new Vector3(-0.7f, 2.8f, 0), new Vector3(0.6f, 0.6f, 40), true);

        player = new GameObject("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.position = new Vector3(1, 0, 0);
        player.AddComponent<Rigidbody>();
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.5f;
        capsule.height = 2;
        player.AddComponent<Animator>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.colmask = 1 << GroundLayer;
        movement.speed = 5;
        movement.jumpHeight = 7;
        movement.rotSpeed = 10;
        movement.skinWidth = 0.05f;

        cam = new GameObject("Camera");
        cam.transform.position = new Vector3(0, 2, -10);
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        follow.yOffset = 2;
        follow.smoothSpeed = 5;
    }

    /// <summary>Solid boxes are ground; triggers stay on the default layer, outside colmask.</summary>
    static void Box(string name, Vector3 center, Vector3 size, bool isTrigger)
    {
        GameObject box = new GameObject(name);
        box.transform.position = center;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = isTrigger;
        if (isTrigger)
        {
            box.AddComponent<TriggerEvent>();
        }
        else
        {
            box.layer = GroundLayer;
        }
    }

    /// <summary>
    /// Runs a line such as "30 Horizontal=1, Jump": a frame count, then the axes held and the
    /// buttons pressed on the first of those frames.
    /// </summary>
    public static void Play(string line)
    {
        string[] parts = line.Trim().Split(' ', 2);
        Dictionary<string, float> axes = new Dictionary<string, float>();
        List<string> buttons = new List<string>();
        foreach (string input in parts.Length > 1 ? parts[1].Split(',') : new string[0])
        {
            string[] pair = input.Trim().Split('=');
            if (pair.Length == 2)
            {
                axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            else
            {
                buttons.Add(pair[0]);
            }
        }
        Engine.SetInput(axes, buttons);
        for (int frames = int.Parse(parts[0]); frames > 0; frames--)
        {
            Engine.Step();
        }
    }

    public static void Main()
    {
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
            Animator anim = player.GetComponent<Animator>();
            Console.WriteLine(FormattableString.Invariant(
                $"frame {Time.frameCount}: {player.GetComponent<PlayerMovement>().myState} at {Show(player.transform.position)} yaw {player.transform.eulerAngles.y:F0}, Speed {anim.GetFloat("Speed")} Jump {anim.GetBool("Jump")} Falling {anim.GetBool("Falling")}, camera {Show(cam.transform.position)}"));
        }
    }

    static string Show(Vector3 v) => FormattableString.Invariant($"({v.x:F2}, {v.y:F2}, {v.z:F2})");
}
