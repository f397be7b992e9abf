// Plays the level from typed input, as Unity would deliver it, and shows what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the loaded level as a player would. Start stores the mode flags on Level, hooks
/// Level.Build into SceneManager and loads the scene; it must run before the other methods, which
/// read Level.current. Do turns one typed command into input fields and engine frames. Pointer
/// feeds a touch or mouse gesture frame by frame, and Press calls a button's handler directly. The
/// Screen methods describe what is visible, mapping world points to pixels through the main camera.
/// </summary>
public static class Play
{
    public static void Start(string sceneName, bool endless, bool mouse)
    {
        Level.endless = endless;
        Level.mouse = mouse;
        // Time.timeScale is static, so a value left by an earlier run, such as 0 from a pause,
        // would otherwise carry into this level.
        Time.timeScale = 1;
        // A later scene load, such as one asked for by the next button, goes through this same
        // hook and so rebuilds Level with the flags still set.
        SceneManager.build = Level.Build;
        Engine.LoadScene(sceneName);
    }

    /// <summary>One command: tap X Y, drag X1 Y1 X2 Y2, key, press NAME or wait SECONDS.</summary>
    public static void Do(string line)
    {
        // Empty entries are dropped, so a blank line yields no words, FirstOrDefault gives null,
        // and the null case returns.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The invariant culture makes "1.5" parse with a dot whatever the machine's locale. A
        // missing word or a bad number throws here without being caught.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap":
                // A tap is a drag that ends where it starts: Pointer then makes no moves, just a
                // Began frame and an Ended frame.
                Pointer(Number(1), Number(2), Number(1), Number(2));
                return;
            case "drag":
                Pointer(Number(1), Number(2), Number(3), Number(4));
                return;
            case "key":
                // The key counts as pressed for exactly one frame.
                Input.anyKeyDown = true;
                Engine.Frame();
                Input.anyKeyDown = false;
                return;
            case "press":
                Press(words[1]);
                Engine.Frame();
                return;
            case "wait":
                // Counts unscaled frames, so waiting still advances frames while paused. With 0.02
                // per frame, "wait 1" runs 50 frames; the small tolerance stops rounding in t from
                // adding a 51st.
                for (float t = 0; t < Number(1) - 1e-4f; t += Engine.frameTime)
                {
                    Engine.Frame();
                }
                return;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
    }

    /// <summary>A touch, or with the mouse a press of the left button, that begins at the first point,
    /// moves over a few frames to the second (when it differs) and ends there.</summary>
    static void Pointer(float x1, float y1, float x2, float y2)
    {
        int moves = x1 == x2 && y1 == y2 ? 0 : 5;
        Vector2 previous = new Vector2(x1, y1);
        // Runs moves + 2 frames. A drag runs 7: frame 0 begins at the start point, frames 1 to 5
        // move in steps of a fifth and reach the end at frame 5, and frame 6 ends there.
        for (int frame = 0; frame <= moves + 1; frame++)
        {
            // Dividing by at least 1 keeps a tap, which has 0 moves, from dividing by zero; its t
            // stays 0.
            float t = Math.Min(frame, moves) / (float)Math.Max(moves, 1);
            Vector2 at = new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
            TouchPhase phase = frame == 0 ? TouchPhase.Began : frame > moves ? TouchPhase.Ended : TouchPhase.Moved;
            if (Level.mouse)
            {
                Input.mousePosition = at;
                // The button is down only on the first frame, held through the last move, and up
                // only on the final frame.
                Input.mouseDown = frame == 0;
                Input.mouseHeld = frame <= moves;
                Input.mouseUp = frame > moves;
            }
            else
            {
                // The delta is the movement since the previous frame: zero on the Began frame, and
                // zero on the Ended frame, which repeats the last point.
                Input.touches = new[] { new Touch { position = at, deltaPosition = new Vector2(at.x - previous.x, at.y - previous.y), phase = phase } };
            }
            Engine.Frame();
            previous = at;
        }
        // Cleared afterwards so that no touch or mouse-up carries into later frames.
        Input.touches = new Touch[0];
        Input.mouseUp = false;
    }

    /// <summary>A button of the scene, wired as its onClick would be; a button that is not on the screen cannot be pressed.</summary>
    static void Press(string name)
    {
        Level level = Level.current;
        // Rebuilt on every press from the current level, so the handlers belong to the live
        // objects of the scene.
        var onClick = new Dictionary<string, Action>
        {
            ["apc"] = level.gui.buy_APC,
            ["tank"] = level.gui.buy_Tank,
            ["car"] = level.gui.buy_ArmorCar,
            ["upgrade"] = level.gui.Upgrade,
            ["sell"] = level.gui.sellTower,
            ["pause"] = level.pause.TogglePausePanel,
            ["start"] = () =>
            {
                // waves is null in endless mode, where the TriSpawner is started instead.
                if (level.waves != null)
                {
                    level.waves.StartSpawning(level.startPanel);
                }
                else
                {
                    level.spawner.StartGame(level.startPanel);
                }
            },
            ["next"] = level.end.NextLevel,
        };
        if (!onClick.ContainsKey(name))
        {
            Console.WriteLine("No button " + name + "; the buttons are " + string.Join(", ", onClick.Keys));
        }
        else if (!level.buttons[name].activeInHierarchy)
        {
            Console.WriteLine("The " + name + " button is not on the screen");
        }
        else
        {
            try
            {
                // A script error is logged in the same form as the engine's own reports, and the
                // run carries on.
                onClick[name]();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>The screen point whose ray from Camera.ScreenPointToRay passes over the world point.</summary>
    static string Screen(Vector3 world)
    {
        // World x maps to screen x and world z to screen y, each offset from the centre of the
        // screen; a point directly below the camera maps to (pixelWidth/2, pixelHeight/2).
        Camera camera = Camera.main;
        Vector3 at = camera.transform.position;
        return $"({(world.x - at.x) / camera.unitsPerPixel + camera.pixelWidth / 2f:0}, {(world.z - at.z) / camera.unitsPerPixel + camera.pixelHeight / 2f:0})";
    }

    /// <summary>
    /// Only active objects are found, so the enemy prefabs are left out and only spawned clones
    /// appear.
    /// </summary>
    public static TDEnemy[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy").Select(o => o.GetComponent<TDEnemy>()).ToArray();

    /// <summary>Where on the screen each build spot is.</summary>
    public static string Spots() =>
        "Build spots on the 800x600 screen: " + string.Join(", ", Level.current.spots.Select((s, i) => $"spot {i + 1} at {Screen(s.transform.position)}"));

    /// <summary>What a player would see now.</summary>
    public static string Screen()
    {
        Level level = Level.current;
        TowerGUI gui = level.gui;
        var text = new StringBuilder();
        text.AppendLine($"{SceneManager.GetActiveScene().name}  Money {level.gm.Money.text}  Hearts {level.gm.Hearts.text}  time x{Time.timeScale}  camera over ({level.touch.transform.position.x:0.#}, {level.touch.transform.position.z:0.#})"
            + $"  | APC [{gui.Apc_Cost.text}]  Tank [{gui.Tank_Cost.text}]  Car [{gui.ArmoredCar_Cost.text}]  Sell [{gui.Sell_Cost.text}]");
        var up = new List<string>();
        GameObject[] panels = level.tutorial.GetComponent<TutorialHandler>().tutorialGOs;
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].activeInHierarchy)
            {
                up.Add("tutorial panel " + (i + 1));
            }
        }
        if (level.startPanel.activeInHierarchy)
        {
            up.Add("start panel");
        }
        // The apc button stands for the whole set of tower buttons.
        if (level.buttons["apc"].activeInHierarchy)
        {
            up.Add("tower buttons");
        }
        if (level.pausePanel.activeInHierarchy)
        {
            up.Add("pause panel");
        }
        if (level.endPanel.activeInHierarchy)
        {
            // Only the stars among the end panel's children carry an Image (the next button has
            // none); a star whose colour equals StarCompleteColor counts as complete.
            IEnumerable<string> stars = level.endPanel.transform.Cast<Transform>().Select(t => t.GetComponent<Image>()).Where(i => i != null)
                .Select(i => i.color.Equals(level.end.StarCompleteColor) ? "complete" : "fail");
            up.Add($"level end with {level.end.starsForLevel} stars ({string.Join(", ", stars)})");
        }
        text.AppendLine("Up: " + (up.Count == 0 ? "nothing" : string.Join(", ", up)));
        var towers = new List<string>();
        for (int i = 0; i < level.spots.Length; i++)
        {
            BuildPlace spot = level.spots[i];
            // Inactive objects are included because the ring may be hidden.
            Transform ring = spot.GetComponentInChildren<BuildingRange>(true).transform;
            string shown = ring.gameObject.activeSelf ? $", ring shown at size {ring.localScale.x}" : "";
            // A spot is listed only when it holds a tower or its ring is showing.
            if (spot.tType != BuildPlace.TowerType.none || shown != "")
            {
                towers.Add($"spot {i + 1}: {(spot.tType == BuildPlace.TowerType.none ? "empty" : spot.tType + " level " + spot.level)}{shown}");
            }
        }
        text.AppendLine("Spots: " + (towers.Count == 0 ? "all empty" : string.Join("; ", towers)));
        // Clones are named with "(Clone)" added, which is stripped here.
        IEnumerable<string> enemies = Enemies().Select(e => $"{e.gameObject.name.Replace("(Clone)", "")} at {Screen(e.transform.position)} health {e.health}{(e.isDead ? " (dead)" : "")}");
        text.AppendLine("Enemies: " + (enemies.Any() ? string.Join("; ", enemies) : "none"));
        return text.ToString();
    }
}
