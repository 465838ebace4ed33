/*
 * Runs the credits screen. It starts the credits music and appends an ending line chosen by
 * gameManager.specialEnding, then scrolls the text upward. Scrolling goes faster while a touch is
 * held. Once the scroll reaches the end, a touch returns to Splash.
 */
using UnityEngine;
using UnityEngine.UI;


public class credits : MonoBehaviour {

    public Scrollbar creditsPosition;
    public Text creditText;

    // Use this for initialization
    void Start() {
        soundManager.playCreditsMusic();
        creditText.text += "\n\n\n\n\n\n\n";
        if (gameManager.specialEnding) { 
            creditText.text += "<b><size=75>The End</size></b>";
        }
        else {
            creditText.text += "<b><size=75>The End?</size></b>";
        }
        
    }
	
	// Update is called once per frame
	void Update () {
		if (creditsPosition.value < 1) {
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase != TouchPhase.Ended)
                {
                    // Scrolling takes 20 seconds in total while a touch is held and 60 seconds
                    // with no touch. A touch in its Ended phase adds nothing that frame.
                    creditsPosition.value += (Time.deltaTime / 20);
                }
            }
            else
            {
                creditsPosition.value += (Time.deltaTime / 60);
            }
        }
        // Scrollbar clamps its value to 1, so this exact comparison becomes true once scrolling
        // finishes.
        if (creditsPosition.value == 1)
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase != TouchPhase.Ended)
                {
                    sceneManager.changeScene("Splash");
                }
            }
        }
    }
}
