using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ColdNightPlayer;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// テストの土台：新しい保存フォルダ、空の世界、プレイヤーのローダーとコマンド
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        //! 保存フォルダ
        private readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "ColdNightTest" + Guid.NewGuid().ToString("N"));
        //! ゲームが出したエラー行（途中の Host.Reset でも消えない）
        private readonly List<string> m_listError = new List<string>();
        //! テストが変えた地域を戻す
        private readonly CultureInfo m_culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Host.Reset runs first, then the output hook and data path are set, so both apply to this
        /// test's own run.
        /// </summary>
        protected GameTest()
        {
            Host.Reset();
            Host.Output = line_ =>
            {
                if (line_.StartsWith("error"))
                {
                    m_listError.Add(line_);
                }
            };
            Host.PersistentDataPath = m_dataPath;
            // Installed after the data path is set, so scenes loaded from here on read and write
            // inside this test's folder.
            SceneLoader.Install();
        }

        public void Dispose()
        {
            Host.Reset();
            // Puts back the culture captured when the test was built, so a test that changed it
            // does not affect later tests.
            CultureInfo.CurrentCulture = m_culture;
            if (Directory.Exists(m_dataPath))
            {
                // Recursive delete, because the folder holds the save files the test wrote.
                Directory.Delete(m_dataPath, true);
            }
            //! Update やコルーチンの例外はスタンドインが error 行にして先へ進むので、ここで落とす
            Assert.Empty(m_listError);
        }

        /// <summary> 保存データを作ってからシーンを開始 </summary>
        protected static void Start(string scene_, System.Action<LocalSaveData.SaveData> setup_ = null)
        {
            // Both save files are loaded before setup_, so setup_ edits current data. Save then
            // writes the edits before the scene reads them. Without setup_, nothing is saved.
            LocalSaveData.Load();
            LocalSaveData.IAPLoad();
            if (setup_ != null)
            {
                setup_(LocalSaveData.m_data);
                LocalSaveData.Save();
            }
            Host.LoadScene(scene_);
        }

        /// <summary> ゲームシーンをルート（空ならつづき）から開始 </summary>
        protected static void StartGame(string route_, System.Action<LocalSaveData.SaveData> setup_ = null, bool isProduct1_ = false)
        {
            LocalSaveData.IAPLoad();
            if (isProduct1_)
            {
                // The purchase is saved before the scene starts, so the game sees product 1 as
                // owned.
                LocalSaveData.m_iapData.m_listPurchaseProduct.Add((int)LocalSaveData.ProductNo.Product1);
                LocalSaveData.IAPSave();
            }
            BaseSingleton<SceneManager>.CreateInstance(true);
            SceneManager.Instance.m_routeLabel = route_;
            Start("Game", data_ =>
            {
                // English is set before setup_, so a test's own setup can still change the
                // language.
                data_.m_langauge = "English";
                setup_?.Invoke(data_);
            });
        }

        /// <summary> 先頭が一致する行が count_ 回出るまでフレームを進める </summary>
        protected static void WaitFor(string prefix_, float seconds_ = 30f, int count_ = 1)
        {
            // Assumes 30 frames per second, so the default 30 seconds allows 900 frames. The check
            // runs before each frame, so a line already printed returns without stepping.
            for (int i = 0; i < seconds_ * 30; i++)
            {
                if (Printed(prefix_).Count >= count_)
                {
                    return;
                }
                Host.Frame();
            }
            Assert.Fail("出なかった：" + prefix_);
        }

        /// <summary> シナリオのコマンド行の番号（コメント、空行、変数を除いた順） </summary>
        protected static int ScriptLine(string text_)
        {
            // Cuts everything after "//", drops tabs, trims, and skips empty and "variable::"
            // lines before searching. The result is the first matching index, or -1. For example,
            // "// a", "\tvoice X1", "variable::v", "voice X2" gives 1 for "X2".
            return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Texts/ScenarioScript.txt"))
                .Select(line_ => (line_.Contains("//") ? line_.Substring(0, line_.IndexOf("//")) : line_).Replace("\t", string.Empty).Trim())
                .Where(line_ => line_.Length > 0 && !line_.StartsWith("variable::"))
                .ToList().FindIndex(line_ => line_.Contains(text_));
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
            // Host.Lines holds every printed line, so the prefix filter also sees lines printed
            // before the current step.
            return Host.Lines.Where(line_ => line_.StartsWith(prefix_)).ToList();
        }
    }
}
