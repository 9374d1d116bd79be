using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace game
{
	/// <summary>
	/// Scene moves of the game, made through the engine's SceneManager.
	/// </summary>
	public class SceneManager
	{
		public static SceneManager Instance { get; } = new SceneManager();

		/// <summary>
		/// Handlers go straight to the engine's sceneLoaded.
		/// </summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded
		{
			add { UnityEngine.SceneManagement.SceneManager.sceneLoaded += value; }
			remove { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= value; }
		}

		private SceneManager()
		{
		}

		/// <summary>
		/// A scene starts at normal speed, whatever pause the one left behind was in.
		/// </summary>
		public void MoveToScene(string sceneName)
		{
			Time.timeScale = 1;
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
		}

		public void RestartScene()
		{
			MoveToScene(GetActiveSceneName());
		}

		public string GetActiveSceneName()
		{
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}
	}
}
