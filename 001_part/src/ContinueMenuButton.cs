/*
 * Resumes play from the pause menu when the back button is pressed during a pause. Update starts
 * DoClickAction, which waits a few frames, hides the pause container, unpauses through
 * PlayerController, and closes the combat inventory if its button group is showing. Start finds
 * "PauseMenu" by name when no container was assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ContinueMenuButton : MonoBehaviour
{
		public ContinueMenuButton ()
		{
		}
		
		
		public GameObject pauseMenuContainer;
		private PlayerController player_script;
		
		public virtual void Start ()
		{
				if (pauseMenuContainer == null) {
						pauseMenuContainer = ObjectRecycler.GOFind ("PauseMenu");
				}
		}
		
		public virtual IEnumerator DoClickAction ()
		{
				if (player_script == null) {
						player_script = (PlayerController)PlayerDataFunctions.GetPlayerObject ().GetComponent (typeof(PlayerController));
				}
				int delayFrames = 8;
				// The pre-decrement makes this yield seven frames, not eight: delayFrames runs 7
				// down to 1, and 0 ends the loop.
				while ((delayFrames -= 1) > 0) {
						yield return null;
				}
				pauseMenuContainer.SetActive (false);
				player_script.PauseGame (false);
				if (CombatInventoryUI.Instance.btnGroup.activeSelf) {
						CombatInventoryUI.Instance.InventoryClick ();
				}
		}
		
		public virtual void Update ()
		{
				if (enabled && gameObject.activeInHierarchy && PlayerController.isPaused && TSGame.HandleBackButton ()) {
						StartCoroutine (DoClickAction ());
				}
		}
		
		public virtual void Main ()
		{
		}
}
