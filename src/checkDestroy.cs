/*
 * Logs the current call stack whenever the attached object is destroyed.
 */
using System;
using UnityEngine;

public class checkDestroy : MonoBehaviour
{
    void OnDestroy()
    {
        Debug.Log(Environment.StackTrace);
    }
}
