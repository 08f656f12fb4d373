/*
 * Asks the TSGame singleton to show this tutorial when a collider carrying a TutorialTriggerer
 * enters, skipping it if already showing. A counter set in Awake limits repeats and destroys the
 * object when spent.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialTrigger : MonoBehaviour
{
	public string tutorial_text = string.Empty;
	public float duration = 5f;
	public int show_count = 1;
	public AudioClip sound;
	private int show_count_left;
	private float timeout;

	public virtual void Awake()
	{
		show_count_left = show_count;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		var component = other.gameObject.GetComponent(typeof(TutorialTriggerer)) as TutorialTriggerer;
		if (component == null)
		{
			return;
		}

		if (TSGame.GetInstance())
		{
			if (TSGame.GetInstance().IsTutorialShown() && TSGame.GetInstance().GetTutorialShown() == this)
			{
				return;
			}
			
			// A negative show_count never counts down to zero, so the tutorial can repeat without
			// limit.
			if (show_count_left != 0)
			{
				TSGame.GetInstance().ShowTutorial(this);
				if (show_count_left > 0)
				{
					show_count_left--;
					if (show_count_left == 0)
					{
						Destroy(gameObject);
					}
				}
			}
		}
	}

	public virtual void OnDrawGizmo()
	{
		Gizmos.DrawCube(transform.position, transform.localScale);
	}

	public virtual void Main()
	{
	}
}
