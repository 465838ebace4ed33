/*
 * Runs the drag-and-drop tool bar for a level. Awake fills per-level stock counts through setTools
 * and keeps a copy in originalTools. pointerDown pauses time, shows the overlay and spawns a copy
 * of the pressed tool. Drag makes the copy follow the pointer and recolours it red or white
 * depending on overlap. pointerUp keeps a white copy and spends one unit of stock, or destroys a
 * red one, then restores time and the bar. Static helpers find the instance through the UI-tagged
 * object, so other scripts can cancel a drag or toggle the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class touchTools : MonoBehaviour
{

    //UI Elements
    public GameObject overlay;
    /// <summary>
    /// tools, numText and positions are indexed in parallel by slot (0 platform, 1 trampoline, 2
    /// stone, 3 candle, 4 dynamite, as in getToolIndex) and need at least five entries, since loops
    /// run over numTools' length.
    /// </summary>
    public GameObject[] tools;
    public Text[] numText;
    public RectTransform[] positions;
    /// <summary>
    /// Toggle-item buttons; activateTool shows each at full alpha while the player holds that item
    /// and at half alpha otherwise.
    /// </summary>
    public GameObject sword;
    public GameObject umbrella;
    public GameObject springBoots;

    //Special Materials
    public Material lightMaterial;

    //Tool audio
    public AudioClip pickUp;
    public AudioClip setDown;

    //Tool Dragging Vectors
    private Vector3 screenSpace;
    /// <summary>
    /// currentScreenSpace and currentPosition hold the latest pointer target in screen and world
    /// space; their z comes from screenSpace, the depth of the pressed button.
    /// </summary>
    private Vector3 currentScreenSpace;
    private Vector3 currentPosition;

    //Alt Tools
    public int[] numTools;
    /// <summary>
    /// numTools is the remaining stock per slot, spent in pointerUp; originalTools is the starting
    /// stock, written only in Awake after setTools.
    /// </summary>
    public int[] originalTools;

    //Current Carried Tool
    private GameObject currentTool;
    /// <summary>
    /// Collider of the carried copy, read by checkCollisions; currentTool is set back to null at
    /// the end of pointerUp.
    /// </summary>
    private Collider2D box;

    // preventing fast tapping
    private bool active = false;

    private float deadZone = 0.19f;

    /// <summary>
    /// Stock starts at zero in all five slots, so levels that setTools doesn't list get an empty
    /// bar; the copy loop must run after setTools to capture the level's values.
    /// </summary>
    void Awake()
    {
        numTools = new int[5];
        originalTools = new int[5];
        for (int i = 0; i < numTools.Length; i++)
        {
            numTools[i] = 0;
        }

        setTools();

        for (int i = 0; i < numTools.Length; i++)
        {
            originalTools[i] = numTools[i];
        }

    }

/// <summary>
/// Starts a drag from a tool button. It is ignored while a copy is carried or a drag is marked
/// active, so a second tap can't spawn a second copy before pointerUp runs.
/// </summary>
public void pointerDown(GameObject tool)
    {
        if (currentTool == null && !active)
        {
            active = true;

            //Activate overlay
            overlay.SetActive(true);

            //Dim tools to sold out;
            dimTools(true);

            //Pause time
            Time.timeScale = 0;

            //Instantiate touch pointer
            currentTool = Instantiate(tool, tool.transform.position, Quaternion.identity);

            //Light world levels
            if (sceneManager.darkLevel && tool.tag != "Candle")
            {
                currentTool.GetComponent<SpriteRenderer>().material = lightMaterial;
            }

            // The button's screen depth is captured once here; Drag reuses it so the copy keeps
            // the same camera distance.
            screenSpace = Camera.main.WorldToScreenPoint(tool.transform.position);
            box = currentTool.GetComponent<Collider2D>();

            // The new tool first appears at the pointer's x and a fixed height of
            // Screen.height/4.5, e.g. 240 px on a 1080 px screen. The pointer is touch 0 on
            // mobile, so there pointerDown needs an active touch, and the mouse elsewhere.
            Vector3 pointer = gameManager.mobile ? (Vector3)Input.touches[0].position : Input.mousePosition;
            currentScreenSpace = new Vector3(pointer.x, Screen.height / 4.5f, screenSpace.z);
            currentPosition = Camera.main.ScreenToWorldPoint(currentScreenSpace);
            currentTool.transform.position = currentPosition;
            // Colours the copy at once, so a release without any drag still has a red or white
            // result.
            checkCollisions();

            soundManager.playSound(pickUp);
        }
    }

    public void Drag()
    {
        // Above the floor the tool is lifted Screen.height/8 above the pointer so a finger doesn't
        // hide it. The floor is Screen.height/4.5 - Screen.height/8, e.g. 240 - 135 = 105 px on a
        // 1080 px screen, and below it y is pinned at 240 px.
        Vector3 pointer = gameManager.mobile ? (Vector3)Input.touches[0].position : Input.mousePosition;
        if (pointer.y >= (Screen.height / 4.5f)-(Screen.height/8))
        {
            currentScreenSpace = new Vector3(pointer.x, pointer.y + (Screen.height/8), screenSpace.z);
        }
        else
        {
            currentScreenSpace = new Vector3(pointer.x, Screen.height / 4.5f, screenSpace.z);
        }
        currentPosition = Camera.main.ScreenToWorldPoint(currentScreenSpace);
        // The target is computed even with no carried copy but applied only when one exists, so a
        // drag event after pointerUp moves nothing.
        if (currentTool != null)
        {
            currentTool.transform.position = currentPosition;
            checkCollisions();
        }
    }

    /// <summary>
    /// Ends a drag. The colour set by the last checkCollisions decides the copy's fate: a red
    /// (overlapping) copy is destroyed, and a white one stays in the level and costs one unit of
    /// its slot's stock, which never drops below zero.
    /// </summary>
    public void pointerUp()
    {
        if (currentTool != null)
        {
            if (currentTool.GetComponent<SpriteRenderer>().color == Color.red)
            {
                Destroy(currentTool);
            }
            else if (currentTool.GetComponent<SpriteRenderer>().color == Color.white)
            {
                int index = getToolIndex();
                if (numTools[index] > 0)
                {
                    numTools[index] = numTools[index] - 1;
                }
                numText[index].text = numTools[index].ToString();
            }

            //Cancel darkness if candle is placed
            if (currentTool.tag == "Candle" && currentTool.GetComponent<SpriteRenderer>().color == Color.white)
            {
                // Only a kept candle lights up, and its box collider becomes a trigger once
                // placed.
                currentTool.GetComponent<candle>().turnOnLight();
                currentTool.GetComponent<BoxCollider2D>().isTrigger = true;
            }
        }

        //If tool is sold out, disable interactability and dim it
        for (int i = 0; i < tools.Length; i++)
        {
            // Any slot with zero stock has its EventTrigger disabled and stays half transparent;
            // dimTools(false) below brightens only slots with stock, so these remain dim.
            if (numTools[i] < 1)
            {
                if (tools[i].GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
                {
                    tools[i].GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                }
                tools[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
        }

        //Hide overlay
        overlay.SetActive(false);

        //Resume time
        Time.timeScale = 1;

        //Unequip Tool
        currentTool = null;

        //Play sound 
        soundManager.playSound(setDown);

        //Undim the tools
        dimTools(false);

        //Allow tools to be picked back up
        active = false;


    }

    /// <summary>
    /// Maps the carried copy to its slot by the name Instantiate gives it, the prefab name plus
    /// "(Clone)"; e.g. a copy of "stone" is "stone(Clone)", which is slot 2. Any other name, or no
    /// copy, gives -1.
    /// </summary>
    private int getToolIndex()
    {
        if (currentTool != null)
        {
            switch (currentTool.name)
            {
                case "platform(Clone)":
                    return 0;
                case "trampoline(Clone)":
                    return 1;
                case "stone(Clone)":
                    return 2;
                case "candle(Clone)":
                    return 3;
                case "dynamite(Clone)":
                    return 4;
                default: return -1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Toggles one of the player's items by name and mirrors it on the matching button: full alpha
    /// when held, half when not. Each call flips the state, so two calls restore it; unknown names
    /// do nothing.
    /// </summary>
    public void activateTool(string tool)
    {
        playerControl player = gameManager.playerInstance;
        switch (tool)
        {
            case "Sword":
                player.hasSword = !player.hasSword;
                player.anim.SetBool("hasSword", player.hasSword);
                if (player.hasSword)
                {
                    sword.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    sword.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                }
                break;
            case "Umbrella":
                player.hasUmbrella = !player.hasUmbrella;
                player.anim.SetBool("hasUmbrella", player.hasUmbrella);
                if (player.hasUmbrella)
                {
                    umbrella.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    // The umbrella removes gravity entirely; putting it away sets the gravity
                    // scale to 0.9, not to any earlier value.
                    player.GetComponent<Rigidbody2D>().gravityScale = 0;
                }
                else
                {
                    umbrella.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                    player.GetComponent<Rigidbody2D>().gravityScale = 0.9f;
                }
                break;
            case "SpringBoots":
                player.hasSpringBoots = !player.hasSpringBoots;
                player.anim.SetBool("hasSpringBoots", player.hasSpringBoots);
                if (player.hasSpringBoots)
                {
                    springBoots.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    springBoots.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Collects every 2D collider inside the copy's collider bounds. The threshold of one allows
    /// for the copy's own collider, so any further hit marks the copy red, and one or zero hits
    /// mark it white.
    /// </summary>
    private void checkCollisions()
    {
        var x1 = box.bounds.center.x - box.bounds.extents.x; //Min X
        var y1 = box.bounds.center.y + box.bounds.extents.y; //Max Y
        var x2 = box.bounds.center.x + box.bounds.extents.x; //Max X
        var y2 = box.bounds.center.y - box.bounds.extents.y; //Min Y
        var topLeft = new Vector2(x1, y1);
        var bottomRight = new Vector2(x2, y2);
        var others = Physics2D.OverlapAreaAll(topLeft, bottomRight);
        if (others.Length > 1)
        {
            currentTool.GetComponent<SpriteRenderer>().color = Color.red;
        }
        else
        {
            currentTool.GetComponent<SpriteRenderer>().color = Color.white;
        }

    }

    /// <summary>
    /// Per-level starting stock keyed by level name; any unlisted level keeps all zeros. It also
    /// resets darkLevel to false, and sets it in the dark levels, those that hand out candles.
    /// </summary>
    private void setTools()
    {
        string name = sceneManager.getLevelName();
        sceneManager.darkLevel = false;

        // E.g. "1-3" stocks 2 platforms, 1 trampoline and 2 stones; the other slots stay 0 and are
        // hidden below.
        switch (name)
        {
            case "1-1":
                numTools[0] = 2;
                numTools[1] = 2;
                break;
            case "1-2":
                numTools[0] = 5;
                numTools[1] = 2;
                break;
            case "1-3":
                numTools[0] = 2;
                numTools[1] = 1;
                numTools[2] = 2;
                break;
            case "1-4":
                numTools[0] = 3;
                numTools[1] = 2;
                break;
            case "1-5":
                numTools[0] = 1;
                numTools[2] = 1;
                break;
            case "1-6":
                numTools[0] = 4;
                numTools[1] = 3;
                break;
            case "1-7":
                numTools[0] = 3;
                numTools[1] = 2;
                numTools[2] = 1;
                break;
            case "1-8":
                numTools[0] = 8;
                numTools[2] = 5;
                break;
            case "2-1":
                numTools[0] = 5;
                numTools[1] = 1;
                break;
            case "2-2":
                numTools[0] = 2;
                numTools[1] = 2;
                break;
            case "2-3":
                numTools[0] = 2;
                numTools[4] = 3;
                break;
            case "2-4":
                numTools[0] = 1;
                numTools[1] = 1;
                numTools[4] = 3;
                break;
            case "2-5":
                numTools[4] = 3;
                break;
            case "2-6":
                numTools[0] = 1;
                numTools[1] = 5;
                break;
            case "2-7":
                numTools[0] = 2;
                numTools[1] = 1;
                break;
            case "2-8":
                numTools[0] = 5;
                break;
            case "3-1":
                numTools[4] = 2;
                break;
            case "3-2":
                numTools[0] = 2;
                numTools[3] = 2;
                sceneManager.darkLevel = true;
                break;
            case "3-3":
                numTools[0] = 4;
                break;
            case "3-4":
                numTools[0] = 2;
                numTools[4] = 1;
                break;
            case "3-5":
                numTools[0] = 5;
                numTools[3] = 3;
                sceneManager.darkLevel = true;
                break;
            case "3-6":
                numTools[0] = 1;
                numTools[4] = 5;
                break;
            case "3-7":
                numTools[0] = 1;
                numTools[1] = 1;
                numTools[2] = 1;
                numTools[3] = 3;
                numTools[4] = 1;
                sceneManager.darkLevel = true;
                break;
            case "3-8":
                numTools[0] = 20;
                numTools[2] = 20;
                break;
            case "B-1":
                numTools[0] = 3;
                numTools[1] = 1;
                break;
            case "B-2":
                numTools[0] = 1;
                numTools[1] = 3;
                numTools[2] = 2;
                numTools[4] = 7;
                break;
            case "B-3":
                numTools[0] = 5;
                numTools[2] = 2;
                numTools[4] = 2;
                break;
            case "B-4":
                numTools[0] = 1;
                numTools[2] = 1;
                numTools[4] = 3;
                break;
            case "B-5":
                numTools[0] = 3;
                break;
            case "B-6":
                numTools[0] = 3;
                numTools[2] = 3;
                numTools[4] = 2;
                break;
            case "Secret":
                numTools[0] = 99;
                numTools[1] = 99;
                numTools[2] = 99;
                numTools[3] = 99;
                numTools[4] = 99;
                break;

        }

        // Hides the button and label of each empty slot and moves each stocked slot's position
        // entry forward in slot order; e.g. stock {2,0,2,0,0} gives slot 0 sibling index 0 and
        // slot 2 index 1, ahead of the empty ones.
        int indexer = 0;
        for (int i = 0; i < numTools.Length; i++)
        {
            numText[i].text = numTools[i].ToString();

            if (numTools[i] == 0)
            {
                tools[i].SetActive(false);
                numText[i].gameObject.SetActive(false);
            }
            else
            {
                positions[i].SetSiblingIndex(indexer);
                indexer++;
            }

        } 
    }


    /// <summary>
    /// Cancels a drag from other scripts, as killToFinish does before showing its panel: it hides
    /// the overlay and destroys any carried copy without counting it against stock.
    /// </summary>
    public static void destroyTool()
    {
        touchTools toolsInstance = GameObject.FindGameObjectWithTag("UI").GetComponent<touchTools>();
        toolsInstance.overlay.SetActive(false);
        if (toolsInstance.currentTool != null)
        {
            Destroy(toolsInstance.currentTool);
        }
    }

    /// <summary>
    /// With dim true, every button fades to half alpha during a drag; with dim false, full alpha
    /// returns only to slots with stock, so sold-out slots stay faded.
    /// </summary>
    private void dimTools(bool dim)
    {
        for (int i = 0; i < tools.Length; i++)
        {
            if (dim)
            {
                tools[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            }else if (numTools[i] > 0 )
            {
                tools[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Toggles the whole bar from other scripts. Only slots with stock have their EventTrigger
    /// switched. The colour goes to full alpha only when enabling a stocked slot and to half alpha
    /// otherwise, so disabling fades every slot.
    /// </summary>
    public static void enableTools(bool enabled)
    {
        touchTools toolsInstance = GameObject.FindGameObjectWithTag("UI").GetComponent<touchTools>();
        for (int i = 0; i < toolsInstance.tools.Length; i++)
        {
            if (toolsInstance.tools[i].GetComponent<UnityEngine.EventSystems.EventTrigger>() != null && toolsInstance.numTools[i] > 0)
            {
                toolsInstance.tools[i].GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = enabled;
            }
            if (enabled && toolsInstance.numTools[i] > 0)
            {
                toolsInstance.tools[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
            }
            else
            {
                toolsInstance.tools[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            }
        }

    }

    /// <summary>
    /// Disables and fades every slot whose stock is below one; each button must carry an
    /// EventTrigger here, since it is used directly.
    /// </summary>
    public static void checkInventory()
    {
        touchTools toolsInstance = GameObject.FindGameObjectWithTag("UI").GetComponent<touchTools>();
        for (int i = 0; i < toolsInstance.tools.Length; i++)
        {
            if (toolsInstance.numTools[i] < 1)
            {
                toolsInstance.tools[i].GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                toolsInstance.tools[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
        }
    }
}
