using UnityEngine;

public class Parallaxing : MonoBehaviour
{

	public Transform[] backgrounds; // Array (list) of all back- amd foregrounds to be parallaxed
	public float[] parallaxScales; // The proportion of the camera's movement to move the background by
	public float smoothing = 1f; // How smooth the parallax effect should be. Make sure to set above 0

	private Transform cam; // Reference to the main cameras transform
	private Vector3 previousCamPos; // The position of the camera in the previous frame


	// Awake is called beforer Start(). Great for references
	void Awake ()
	{
		// Set up camera reference
		cam = Camera.main.transform;
	}


	// Use this for initizalisation
	void Start ()
	{
		// The previous frame had the current frame's camera positiin
		previousCamPos = cam.position;

		// Assigning coresponding parallaxScales
		parallaxScales = new float[backgrounds.Length];
		for(int i = 0; i < backgrounds.Length; i++)
		{
            // The scale is the negated z position. A background at z = 10 gets scale -10, and one
            // at z = -2 gets scale 2.
            parallaxScales[i] = backgrounds[i].position.z * -1;
		}
	}


	// Update is called once per frame
	void Update ()
	{
		// For each background
		for (int i = 0; i < backgrounds.Length; i++) 
		{
			// The parallax is the opposite of the camera movement because te previous frame mutiplied by the scale
			float parallax = (previousCamPos.x - cam.position.x) * parallaxScales [i];

			// Set a target x position which is the current position plus the parallax
			float backgroundTargetPosX = backgrounds [i].position.x + parallax; 

			// Create a target position which is the background's current position with its target x position
			Vector3 backgroundTargetPos = new Vector3 (backgroundTargetPosX,
				backgrounds [i].position.y, backgrounds [i].position.z);

			// Fade between currnet position and the target position using lerp
			backgrounds [i].position = Vector3.Lerp (backgrounds [i].position, backgroundTargetPos,
				smoothing * Time.deltaTime);


		}

		// Set previousCamPos to the cameras position at the end of the frame
		previousCamPos = cam.position;
	}
}
