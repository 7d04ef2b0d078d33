/*
 * Logs and loads a named scene. When leaving GameScene it first hides the ChallengePanel-tagged
 * object, swallowing any failure so the load still runs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ChangeScene {

	public static void ToScreen(string sceneName) {
		try {
			if ("GameScene" == SceneManager.GetActiveScene().name) {
				GameObject.FindGameObjectWithTag("ChallengePanel").SetActive(false);
			}
		} catch(Exception exep) {}
		RTLog.Log("Changing Scene to:" + sceneName);
		SceneManager.LoadScene(sceneName);
	}
}
