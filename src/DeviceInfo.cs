/*
 * When its GameObject starts, caps the frame rate at 30 and logs the value with a DEVICE INFO
 * prefix.
 */
using UnityEngine;

public class DeviceInfo : MonoBehaviour 
{
    public bool isFirstLaunchPassed = true;

    public void Start()
    {
        Log("Sets Start Settings...");
        Application.targetFrameRate = 30;
        Log("FrameRate = " + Application.targetFrameRate);
    }
  
    static void Log(string _text)
    {
        Debug.Log("DEVICE INFO: " + _text);
    }
}
