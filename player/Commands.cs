/*
 * Turns each text command line into simulated touches, pointer events, network state changes or
 * screen dumps on Host, and advances Host frames so the game runs at 30 frames per simulated
 * second. Run splits a line on spaces and tabs, skips blank and # lines, and dispatches on the
 * first word. It then advances one trailing frame for every dispatched command except wait, which
 * counts its own frames. Swipe and Number are helpers used only by Run.
 */
using System;
using System.Globalization;
using UnityStandIn;

namespace ColdNightPlayer
{
    /// <summary>
    /// 標準入力のコマンド（人の操作）をタッチとフレームにする
    /// </summary>
    public static class Commands
    {
        //! 1秒のフレーム数
        private const int FRAME_PER_SECOND = 30;
        //! スワイプの移動フレーム数（0.2秒）
        private const int SWIPE_FRAME = 6;

        /// <summary>
        /// 1行のコマンドを実行（それぞれ最低1フレーム進める）
        /// </summary>
        public static void Run(string line_)
        {
            string[] words = line_.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # return before the switch, so they advance no
            // frame.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames, rounded, with at least one frame: 0.5 gives 15
                    // frames, and 0.01 rounds to 0 and becomes 1. The early return below skips the
                    // trailing frame, so the count is exact.
                    int frames = Math.Max(1, (int)Math.Round(Number(words[1]) * FRAME_PER_SECOND));
                    for (int i = 0; i < frames; i++)
                    {
                        Host.Frame();
                    }
                    return;
                case "down":
                    Host.TouchDown(Number(words[1]), Number(words[2]));
                    // The optional fourth word names a pointer target; up sends PointerUp whether
                    // or not one was given.
                    if (words.Length > 3)
                    {
                        Host.PointerDown(words[3]);
                    }
                    break;
                case "move":
                    Host.TouchMove(Number(words[1]), Number(words[2]));
                    break;
                case "up":
                    Host.TouchUp();
                    Host.PointerUp();
                    break;
                case "touch":
                    // touch spans two frames: one while held here and the trailing one after
                    // release.
                    Host.TouchDown(Number(words[1]), Number(words[2]));
                    Host.Frame();
                    Host.TouchUp();
                    break;
                case "swipe":
                    Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), words.Length > 5 ? words[5] : null);
                    break;
                case "tap":
                    Host.Tap(words[1]);
                    break;
                case "offline":
                    Host.InternetReachability = UnityEngine.NetworkReachability.NotReachable;
                    break;
                case "online":
                    Host.InternetReachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "screen":
                    foreach (string line in Host.ScreenLines())
                    {
                        Host.Print(line);
                    }
                    break;
                default:
                    Host.Print("error unknown command: " + line_.Trim());
                    break;
            }
            Host.Frame();
        }

        /// <summary>
        /// Presses at the start, holds for one frame, then moves in SWIPE_FRAME even steps that end
        /// on the end point (t reaches 1 at i = 6), each followed by a frame, and releases. With
        /// Run's trailing frame a swipe takes 8 frames; from 0,0 to 60,0 the moves land at x = 10,
        /// 20, ... 60.
        /// </summary>
        private static void Swipe(float x1_, float y1_, float x2_, float y2_, string name_)
        {
            Host.TouchDown(x1_, y1_);
            if (name_ != null)
            {
                Host.PointerDown(name_);
            }
            Host.Frame();
            for (int i = 1; i <= SWIPE_FRAME; i++)
            {
                float t = (float)i / SWIPE_FRAME;
                Host.TouchMove(x1_ + (x2_ - x1_) * t, y1_ + (y2_ - y1_) * t);
                Host.Frame();
            }
            Host.TouchUp();
            Host.PointerUp();
        }

        private static float Number(string word_)
        {
            // InvariantCulture keeps a dot as the decimal separator whatever the machine locale; a
            // word that is not a number makes float.Parse throw.
            return float.Parse(word_, CultureInfo.InvariantCulture);
        }
    }
}
