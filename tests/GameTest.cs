using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ColdNightPlayer;
using UnityStandIn;

namespace Tests
{
    /// <summary>
    /// テストの土台：新しい保存フォルダ、空の世界、プレイヤーのローダーとコマンド
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        //! 保存フォルダ
        private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "ColdNightTest" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Host.Reset();
            Host.Output = null;
            Host.PersistentDataPath = m_dataPath;
            SceneLoader.Install();
        }

        public void Dispose()
        {
            Host.Reset();
            if (Directory.Exists(m_dataPath))
            {
                Directory.Delete(m_dataPath, true);
            }
        }

        /// <summary> 保存データを作ってからシーンを開始 </summary>
        protected static void Start(string scene_, System.Action<LocalSaveData.SaveData> setup_ = null)
        {
            LocalSaveData.Load();
            LocalSaveData.IAPLoad();
            if (setup_ != null)
            {
                setup_(LocalSaveData.m_data);
                LocalSaveData.Save();
            }
            Host.LoadScene(scene_);
        }

        /// <summary> コマンドを順に実行 </summary>
        protected static void Run(params string[] lines_)
        {
            foreach (string line in lines_)
            {
                Commands.Run(line);
            }
        }

        /// <summary> 今の画面 </summary>
        protected static List<string> Screen()
        {
            return Host.ScreenLines();
        }

        /// <summary> 出力した行のうち、先頭が一致するもの </summary>
        protected static List<string> Printed(string prefix_)
        {
            return Host.Lines.Where(line_ => line_.StartsWith(prefix_)).ToList();
        }
    }
}
