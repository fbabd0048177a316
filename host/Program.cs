using System;
using System.Globalization;
using Starter = DRATEREX.Starter2.DPStarter;
using UnityEngine;
using UnityEngine.StandIn;

namespace TownHost
{
    /// <summary>
    /// Starts the game as the Unity player would: loads the first scene, runs the frames and reads
    /// commands from standard input (frames N, tap X Y, drag X1 Y1 X2 Y2 [X3 Y3 ...], show, quit). The game's log goes to standard output.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            HostScenes.Register();
            Engine.LoadFirstScene(0);
            Engine.RunUntil(() => !Starter.IsPresent, 10f);

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                switch (words[0])
                {
                    case "frames":
                        Engine.Run(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1);
                        break;
                    case "tap":
                        Engine.Tap(Number(words, 1), Number(words, 2));
                        break;
                    case "drag":
                        Drag(words);
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("Unknown command: " + words[0] + " (frames N, tap X Y, drag X1 Y1 X2 Y2 [X3 Y3 ...], show, quit)");
                        break;
                }
            }
            Application.Quit();
            return 0;
        }

        private static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        /// <summary>One touch through each point in turn, ten frames a leg, lifted at the last point.</summary>
        private static void Drag(string[] words)
        {
            Vector2[] points = new Vector2[(words.Length - 1) / 2];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new Vector2(Number(words, 1 + 2 * i), Number(words, 2 + 2 * i));
            }
            Engine.DragThrough(10, 0, points);
        }

        private static void Show()
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if ((go.hideFlags & HideFlags.HideInHierarchy) != 0)
                {
                    continue;
                }
                Transform parent = go.transform.parent;
                Console.WriteLine("{0} | scene {1} | parent {2} | position {3}", go.name, go.scene.name, parent == null ? "-" : parent.name, go.transform.position);
            }
        }
    }
}
