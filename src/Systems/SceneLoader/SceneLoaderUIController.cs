using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Systems.SceneLoader
{
    public class SceneLoaderUIController : MonoBehaviour
    {
        public static string Name
        {
            get { return "SceneLoader"; }
        }

        private static bool isLoading = false;

        private static SceneLoaderUIController _instance;

        [SerializeField] GameObject _panel;
        [SerializeField] Slider _progressBar;
        public static SceneLoaderUIController Instance
        {
            get
            {
                // находим активный экземпляр лоадера
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SceneLoaderUIController>();
                }

                // Если сцена лоадера не активна и мы ничего не делаем - начинаем подгрузку сцены
                if (_instance == null && !isLoading)
                {
                    // Взводим флаг, что мы загружаем сцену
                    isLoading = true;
                    SceneManager.sceneLoaded += _listenSceneLoaded;
                    SceneManager.LoadScene(Name, UnityEngine.SceneManagement.LoadSceneMode.Additive);

                    Debug.LogWarning("[SceneLoader] Instance Loading Scene : " + Name);
                }

                return _instance;
            }
        }


        void Awake()
        {
            // говорим, что сцена-загрузчик не должна удалиться при загрузке следующих сцен
            DontDestroyOnLoad(this);
        }

        void OnDestroy() 
        {
            // Так-же забываем об объекте, что-бы не использовать уничтоженный объект
            _instance = null;
        }

        /// <summary>
        /// Static so it can be added before any instance exists. It removes itself once the panel
        /// scene reports loaded.
        /// </summary>
        private static UnityAction<Scene, LoadSceneMode> _listenSceneLoaded = (sc, mode) =>
        {
            if (sc.name == Name)
            {
                // Наш менеджер смог загружиться.
                // Очищаем событие, что мы больше не ждем загрузки
                SceneManager.sceneLoaded -= _listenSceneLoaded;
                // записываем загруженный менеджер
                _instance = FindObjectOfType<SceneLoaderUIController>();

                Debug.LogWarning("[SceneLoader] Instance Loading Scene Finished!");
                // Снимаем флаг, так как мы теперь не загружаем сцену
                isLoading = false;
            }
        };


        void OnEnable()
        {
            SceneLoader.OnLoadingStatus += ListenLoadingStatus;
            SceneLoader.OnLoadingProgress += ListenLoadingProgress;
        }
        void OnDisable()
        {
            SceneLoader.OnLoadingStatus -= ListenLoadingStatus;
            SceneLoader.OnLoadingProgress -= ListenLoadingProgress;
        }

        void ListenLoadingStatus(bool state)
        {
            SetActive(state);
        }
        void ListenLoadingProgress(float value)
        {
            _progressBar.value = value;
        }

        public void SetActive(bool state)
        {
            _panel.SetActive(state);
        }
    }
}
