// Stand-in for the Unity engine's modules that the scripts use (UnityEngine.UI, .EventSystems,
// .SceneManagement, .Audio): texts and images that only hold their values, the selected button, scene
// loads that keep only what DontDestroyOnLoad keeps (scenes are not written, so a loaded one is empty),
// and a mixer that holds its exposed values.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable()
        {
            current = this;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static int active;

        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject gameObject in GameObject.scene.ToArray())
            {
                if (gameObject && !gameObject.transform.parent && !gameObject.kept)
                {
                    Object.Destroy(gameObject);
                }
            }
            active = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation operation = new AsyncOperation();
            Player.Later(() =>
            {
                LoadScene(sceneBuildIndex);
                operation.isDone = true;
            });
            return operation;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active };
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}
