/*
 * Builds the root objects of a scene for Host. Install hands Host the game assembly and the Load
 * callback; Load creates a camera and a canvas, then places each prefab listed for the scene name
 * under that canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace ColdNightPlayer
{
    /// <summary>
    /// ホストの役：シーンごとのルート（カメラ、キャンバス、シーンのプレハブ）を作る
    /// </summary>
    public static class SceneLoader
    {
        //! シーンごとのルートのプレハブ
        private static readonly Dictionary<string, string[]> s_dicScenePrefab = new Dictionary<string, string[]>
        {
            { "Title", new[] { "Prefabs/TitleManager", "Prefabs/TitleScene" } },
            { "Game", new[] { "Prefabs/ScenarioActionManager", "Prefabs/GameScene" } },
            { "Menu", new[] { "Prefabs/MenuManager", "Prefabs/MenuScene" } },
        };

        /// <summary>
        /// ホストにローダーを渡す（ゲームのコンポーネントを探せるようにする）
        /// </summary>
        public static void Install()
        {
            Host.UseAssembly(typeof(BaseScene).Assembly);
            Host.SceneLoader = Load;
        }

        /// <summary>
        /// シーンのルートを作る
        /// </summary>
        public static void Load(string sceneName_)
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            // The name Canvas matters: EffectCircleManager.Create looks this object up by that
            // name.
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            // Prefabs are created in list order, manager before scene view; an unknown scene name
            // throws from the dictionary lookup.
            foreach (string path in s_dicScenePrefab[sceneName_])
            {
                GameObject prefab = Resources.Load<GameObject>(path);
                // A missing prefab is reported and skipped so the remaining roots still load.
                if (prefab == null)
                {
                    Host.Print("error プレハブが無い：" + path);
                    continue;
                }
                GameObject obj = Object.Instantiate(prefab, canvas.transform);
                // Dropping the (Clone) suffix lets lookups by object name, such as GameObject.Find
                // in BaseSingleton.LoadHierarchyObject, find TitleManager rather than
                // TitleManager(Clone).
                obj.name = obj.name.Replace("(Clone)", string.Empty);
            }
        }
    }
}
