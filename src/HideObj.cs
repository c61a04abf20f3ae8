/*
 * Each time the object is enabled, waits time seconds and then hands its transform to
 * NewGameManger.instance.RecoveryPrefab, if that instance exists.
 */
using System.Collections;
using UnityEngine;

public class HideObj : MonoBehaviour
	{
		public float time = 0.5f;

		private void OnEnable()
		{
			StartCoroutine(Des());
		}

		private IEnumerator Des()
		{
			yield return new WaitForSeconds(time);
			if (NewGameManger.instance != null)
			{
				NewGameManger.instance.RecoveryPrefab(base.transform);
			}
		}
	}
