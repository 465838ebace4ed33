/*
 * Drives a light-testing panel. Start copies the light's range, spot angle and intensity, and its
 * object's z position, into the sliders and labels. The public handlers push slider values back to
 * the light or its transform and refresh the matching label. The two type buttons switch the light
 * type and swap which button is interactable. cycleBackMaterial steps the background through Mats
 * and wraps to the first entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour
{
    public Light testLight;
    public GameObject lightObject;
    public Slider rangeSlider;
    public Text rangeValue;
    public Slider spotSlider;
    public Text spotValue;
    public Button spot;
    public Button point;
    public Material[] Mats;
    public int matIndex = 0;
    public SpriteRenderer background;
    public Text currentMat;
    public Slider zSlider;
    public Text zvalue;
    public Slider iSlider;
    public Text intensity;
	// Use this for initialization
	void Start ()
    {
        rangeSlider.value = testLight.range;
        spotSlider.value = testLight.spotAngle;
        rangeValue.text = "Range: " + testLight.range.ToString();
        spotValue.text = "Angle: " + testLight.spotAngle.ToString();
        // The button for the light's current type is disabled, matching the state pointButton and
        // spotButton leave behind.
        if (testLight.type == LightType.Point)
        {
            point.interactable = false;
            spot.interactable = true;
        }
        else
        {
            spot.interactable = false;
            point.interactable = true;
        }
        currentMat.text = background.material.name;
        zSlider.value = lightObject.transform.position.z;
        zvalue.text = "Z-Value: " + zSlider.value.ToString();
        iSlider.value = testLight.intensity;
        intensity.text = "Int: " + iSlider.value.ToString();
	}

    public void rangeUP()
    {
        testLight.range = rangeSlider.value;
        rangeValue.text = "Range: " + testLight.range.ToString();
    }

    public void angleUP()
    {
        testLight.spotAngle = spotSlider.value;
        spotValue.text = "Angle: " + testLight.spotAngle.ToString();
    }

    public void pointButton()
    {
        testLight.type = LightType.Point;
        point.interactable = false;
        spot.interactable = true;
    }

    public void spotButton()
    {
        testLight.type = LightType.Spot;
        spot.interactable = false;
        point.interactable = true;
    }

    public void cycleBackMaterial ()
    {
        // Example with three materials: index 2 becomes 3, fails the bound check and wraps to 0.
        // Mats must not be empty, or the wrap to index 0 has nothing to read.
        matIndex++;
        if (matIndex < Mats.Length)
        {
            background.material = Mats[matIndex];
        }
        else
        {
            matIndex = 0;
            background.material = Mats[matIndex];
        }

        currentMat.text = background.material.name;
    }

    public void zUP()
    {
        // Only z changes; x and y are kept from the current position.
        Vector3 startPos = lightObject.transform.position;
        lightObject.transform.position = new Vector3(startPos.x, startPos.y, zSlider.value);
        zvalue.text = "Z-Value: " + zSlider.value.ToString();
    }

    public void iUP()
    {
        testLight.intensity = iSlider.value;
        intensity.text = "Int: " + iSlider.value.ToString();
    }
}
