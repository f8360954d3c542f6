using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Transmission.Example
{
    /// <summary>
    /// The host's part: loads the Game scene and plays it from lines of held keys, each with an
    /// optional number of frames, printing the screen as text after each line.
    /// </summary>
    public static class Program
    {
        public const float FrameTime = 1f / 60f;
        private static ISet<KeyCode> _heldKeys = new HashSet<KeyCode>();

        public static void Main()
        {
            Start();
            Console.WriteLine(Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Play(line);
                    Console.WriteLine(Screen());
                }
                catch (ArgumentException)
                {
                    Console.WriteLine("Keys: W A S D F, UpArrow DownArrow LeftArrow RightArrow Return, Space; then a frame count.");
                }
            }
        }

        /// <summary>
        /// Loads the Game scene and runs its first frame.
        /// </summary>
        public static void Start()
        {
            SceneManager.Register("Game", GameScene.Build);
            Time.timeScale = 1f;
            _heldKeys.Clear();
            Engine.Load("Game");
            Engine.Step(FrameTime, _heldKeys, _heldKeys);
        }

        /// <summary>
        /// A key this line holds and the last did not goes down on its first frame; one the last
        /// line held and this one does not comes up then.
        /// </summary>
        public static void Play(string line)
        {
            var keys = new HashSet<KeyCode>();
            int frames = 1;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(word, out int count))
                {
                    frames = count;
                }
                else
                {
                    keys.Add(Enum.Parse<KeyCode>(word, true));
                }
            }
            for (int frame = 0; frame < frames; frame++)
            {
                Engine.Step(FrameTime, keys.Except(_heldKeys).ToList(), _heldKeys.Except(keys).ToList());
                _heldKeys = keys;
            }
        }

        /// <summary>
        /// The board, top row first: R, B or . from each tile's centre colour, lower case under a
        /// cursor. Then the texts, the charge bars' fill and the game-over text while it shows.
        /// </summary>
        public static string Screen()
        {
            var screen = new StringBuilder();
            for (int row = GameScene.Size - 1; row >= 0; row--)
            {
                for (int col = 0; col < GameScene.Size; col++)
                {
                    screen.Append(TileLetter(col, row)).Append(' ');
                }
                screen.AppendLine();
            }
            screen.AppendLine($"Territory  Red {Text("Red Territory")}  Blue {Text("Blue Territory")}");
            screen.AppendLine($"Meter      Red {Text("Red Meter")}  Blue {Text("Blue Meter")}");
            screen.AppendLine($"Charge     Red {Fill("Red Charge Bar", "_Left"):0.00}  Blue {Fill("Blue Charge Bar", "_Right"):0.00}");
            if (GameObject.Find("Game Over Screen") != null)
            {
                screen.AppendLine($"{Text("Wins Text")}  {Text("Press Space")}");
            }
            return screen.ToString();
        }

        private static char TileLetter(int col, int row)
        {
            Transform tile = GameObject.Find($"Tile [{col}, {row}]").transform;
            Color centre = tile.Find("Centre").GetComponent<SpriteRenderer>().material.color;
            Material outline = tile.Find("Outline").GetComponent<SpriteRenderer>().material;
            char letter = centre == Color.red ? 'R' : centre == Color.blue ? 'B' : '.';
            bool underCursor = outline.GetColor("_LeftColor") != Color.white || outline.GetColor("_RightColor") != Color.white;
            return underCursor ? char.ToLower(letter) : letter;
        }

        private static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        private static float Fill(string name, string side)
        {
            return GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().material.GetFloat(side + "Proportion");
        }
    }
}
