/*
 * Loads the BeachGameWhite scene as soon as Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour {

	int progress;

	void Start () {
		
		SceneManager.LoadScene("BeachGameWhite");
	}
	

}
