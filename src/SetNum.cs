/*
 * Coroutine that counts a Text label from baseNum toward targetNum over about timeNum seconds,
 * keeping the preStr prefix and ending on the exact target.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public  class SetNum {
	public static IEnumerator SetNumByAdding(int targetNum,float timeNum,Text targetText,string preStr ="",float baseNum = 0){
		// temp is the number of fixed steps in timeNum. Example: timeNum 1 and fixedDeltaTime 0.02
		// give temp 50, so counting from 0 to 100 gives add 2 per step, which scaled by
		// deltaTime/fixedDeltaTime is 100 per second.
		float temp = timeNum / Time.fixedDeltaTime;
		if(targetNum >= baseNum){
			float add = 1f * (targetNum - baseNum) / temp;
			targetText.text = preStr + Convert.ToInt32(baseNum);
			if(targetNum == baseNum){
				yield break;
			}
			while(baseNum < targetNum){
				baseNum += add * Time.deltaTime / Time.fixedDeltaTime;
				if(baseNum > targetNum){
					targetText.text = preStr + Convert.ToInt32(targetNum);
					break;
				}else{
					targetText.text = preStr +Convert.ToInt32(baseNum);
					yield return null;
				}
			}
		}else{
			// Counting down, add is negative, and overshooting below the target writes the target
			// and stops.
			float add = 1f * (targetNum - baseNum) / temp;
			targetText.text = preStr + Convert.ToInt32(baseNum);
			while(targetNum < baseNum){
				baseNum += add * Time.deltaTime / Time.fixedDeltaTime;
				if(baseNum < targetNum){
					targetText.text = preStr + Convert.ToInt32(targetNum);
					break;
				}else{
					targetText.text = preStr +Convert.ToInt32(baseNum);
					yield return null;
				}
			}
		}
	}
}
