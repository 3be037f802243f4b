/*
 * Pressing S saves a PNG named by the current tick count into path, scaled by superSize.
 */
using UnityEngine;
using System;

public class Screenshot : MonoBehaviour {
	public int superSize = 1;
	public string path = @"D:\Screenshots\";
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.S)) {
			Application.CaptureScreenshot(path + DateTime.Now.Ticks.ToString() + ".png", superSize);
    }
	}
}
