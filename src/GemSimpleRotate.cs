/*
 * Spins the object about the world up axis by gemRotationSpeed degrees per second.
 */
using UnityEngine;

public class GemSimpleRotate : MonoBehaviour 
{
	public float gemRotationSpeed= 5.0f;
	
	void Start () 
	{	
	}	
	void Update () 
	{
		transform.Rotate(Vector3.up, gemRotationSpeed *  Time.deltaTime,Space.World);

	}
}
