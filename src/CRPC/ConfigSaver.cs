using System.IO;
using UnityEngine;

namespace CRPC
{
    [System.Serializable]
    public class ConfigParameters
    {
        public int actualTotalCash;
    }

    /// <summary>
    /// Keeps the player's saved values in a file under the persistent data path.
    /// </summary>
    public class ConfigSaver : MonoBehaviour
    {
        public static ConfigSaver CONFIG_SAVER;
        public ConfigParameters parameters = new ConfigParameters();

        private string ConfigPath => Path.Combine(Application.persistentDataPath, "config.json");

        void Awake()
        {
            CONFIG_SAVER = this;
            if (File.Exists(ConfigPath))
                parameters = JsonUtility.FromJson<ConfigParameters>(File.ReadAllText(ConfigPath));
        }

        public void SaveConfig()
        {
            File.WriteAllText(ConfigPath, JsonUtility.ToJson(parameters));
        }
    }
}
