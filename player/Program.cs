/*
 * Entry point that registers the scene loader, loads Title, then runs each standard input line as
 * a command until end of input and returns 0.
 */
using System;
using UnityStandIn;

namespace ColdNightPlayer
{
    /// <summary>
    /// ゲームの起動：タイトルを読み込み、標準入力のコマンドを最後まで実行する
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 入口
        /// </summary>
        public static int Main(string[] args_)
        {
            // Must come before LoadScene so Host already has the loader when Title is built.
            SceneLoader.Install();
            Host.LoadScene("Title");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Commands.Run(line);
            }
            return 0;
        }
    }
}
