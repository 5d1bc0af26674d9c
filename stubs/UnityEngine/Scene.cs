// Stand-in for Unity's SceneManager: a scene is a builder that the host registers under a name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // Stand-in only: what loading the scene builds.
        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        // At the end of the frame, every scene object not kept by DontDestroyOnLoad goes first.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        internal static void Build(string sceneName)
        {
            builders[sceneName]();
        }
    }
}
