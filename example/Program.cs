/*
 * Drives the room from standard input. Each non-empty line is echoed and split into a command word
 * and numbers. Program then applies the command to the Level it built and prints a state summary.
 * "frames" runs HostLoop frames, passing the buttons gathered by "press". The other commands set
 * Screen, click a menu option, or stand in for player actions by setting variables or calling a
 * tile directly. The loop ends at end of input or once Application.Quit has set HostLoop.quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Tilemaps;
using TaldeTec;

/// <summary>
/// The engine's part: builds the level, then reads the user's actions from standard input, one a
/// line, and prints the events raised and a short state after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame sets Time.deltaTime to 0.1 s, so a one-second tween finishes in 10 frames.
    /// </summary>
    const float FRAME_SECONDS = 0.1f;

    public static void Main()
    {
        // Invariant culture makes the formatted numbers print with '.' as the decimal mark.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Level level = new Level();
        foreach (GameEvent gameEvent in level.events)
        {
            // Raise calls listeners last registered first. These are registered after Load, so
            // each "event:" line prints before the listeners registered during Load run. Events
            // raised inside the Level constructor print nothing.
            gameEvent.RegisterListener(new StandAloneQuitter.MethodEvent(() => Console.WriteLine("event: " + gameEvent.name)));
        }
        List<string> held = new List<string>();
        string line;
        while (!HostLoop.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            // For example, "window 800 600" gives {800, 600}. A word that is not a whole number
            // gives 0, so "button on" gives {0}.
            int[] numbers = Array.ConvertAll(words[1..], word => int.TryParse(word, out int number) ? number : 0);
            switch (words[0])
            {
                case "window":
                    Screen.width = numbers[0];
                    Screen.height = numbers[1];
                    break;
                case "press":
                    // Buttons gather until the next "frames". For example, "press Jump" then
                    // "frames 3" has Jump down in the first of the three frames only, since held
                    // is cleared after each frame.
                    held.Add(words[1]);
                    break;
                case "frames":
                    // Stops early once a frame sets quit.
                    for (int i = 0; i < numbers[0] && !HostLoop.quit; i++)
                    {
                        HostLoop.RunFrame(FRAME_SECONDS, held.ToArray());
                        held.Clear();
                    }
                    break;
                case "click":
                    // A disabled option raises nothing.
                    level.menu.ClickOption(numbers[0]);
                    break;
                // The player's movement and the pick-ups and buttons it touches are not part of
                // this code: these lines stand in for them.
                case "keys":
                    level.keyCount.value = numbers[0];
                    break;
                case "button":
                    // Any word other than "on" turns the button off.
                    level.button.value = words[1] == "on";
                    break;
                case "try":
                    Vector2Int cell = new Vector2Int(numbers[0], numbers[1]);
                    // The entity map wins when its cell holds a world tile: at (7, 4) the gem
                    // answers, and the door there answers only once no gem is left. The cell is
                    // passed as both the player's and the tile's position.
                    Tilemap map = level.entities.GetTile(Level.Cell(cell)) is IWorldTile ? level.entities : level.terrain;
                    if (map.GetTile(Level.Cell(cell)) is IWorldTile tile)
                    {
                        Console.WriteLine("result: " + tile.TryInteraction(map, cell, cell));
                    }
                    break;
                case "stand":
                    // Only the terrain map is checked, so a gem on the cell is ignored and an
                    // empty cell does nothing.
                    Vector2Int standCell = new Vector2Int(numbers[0], numbers[1]);
                    (level.terrain.GetTile(Level.Cell(standCell)) as IWorldTile)?.PlayerCollide(level.terrain, standCell);
                    break;
                default:
                    Console.WriteLine("actions: window W H, press BUTTON, frames N, click N, keys N, button on|off, try X Y, stand X Y");
                    break;
            }
            // State is printed after every non-empty line, including unknown ones.
            PrintState(level);
        }
    }

    static void PrintState(Level level)
    {
        Rect rect = level.camera.rect;
        // Alphas print with up to two decimals, so a fade that is half done shows 0.5.
        Console.WriteLine($"  editor {level.editor.gameObject.activeSelf}, player {level.player.enabled}, HUDs {level.gameHUD.alpha:0.##} game {level.editHUD.alpha:0.##} edit, fader {level.fader.alpha:0.##}, control {level.playerHasControl.value}");
        Console.WriteLine($"  camera x {rect.x:0.###} y {rect.y:0.###} w {rect.width:0.###} h {rect.height:0.###}, keys {level.keyCount.value}, gems {level.relicCount.value}, particles {level.particles.particleCount}");
        List<string> parts = new List<string>();
        foreach (KeyValuePair<Vector2Int, DoorTile> door in level.doors)
        {
            // The sprite is the one the tile gave at the cell's last SetTile or RefreshTile, so a
            // door shows "open" or "shut", Level's two sprite names.
            parts.Add($"{door.Value.name} {level.terrain.GetSprite(Level.Cell(door.Key)).name}");
        }
        // Walks every cell in the box around the entity tiles. Empty cells add null, which is
        // dropped below.
        foreach (Vector3Int cell in level.entities.cellBounds.allPositionsWithin)
        {
            parts.Add(level.entities.GetTile(cell) == null ? null : $"{level.entities.GetTile(cell).name} at {cell.x} {cell.y}");
        }
        foreach (MenuController.MenuOption option in level.menu.options)
        {
            parts.Add($"[{option.buttonText.text}{(option.disabled ? " (disabled)" : "")}]");
        }
        // Removes the nulls left by empty entity cells, so only placed gems are listed.
        parts.RemoveAll(part => part == null);
        Console.WriteLine($"  count shows {level.countPrefab.GetComponent<TMPro.TextMeshPro>().text}; " + string.Join(", ", parts));
    }
}
