/*
 * Builds and runs the level-select map. Start locks every level from index 7 on, then unlockLevels
 * re-enables, reveals, hides and decorates each entry of levels from the progress arrays in
 * gameManager, and fills the map-piece and orb counters. Clicking a level calls selectLevel, which
 * fills the normal or bonus info panel and places it next to the level, clamped inside mapBounds;
 * loadLevel then plays whatever name selectLevel wrote into levelName. With a controller, Update
 * scrolls mapRect toward each newly selected object through moveMap, which refreshes Selector when
 * it arrives. Timed coroutines add sounds and unlock animations, and unlockLevels writes
 * levelUnlocked and levelFaded back so those effects play once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class worldMap : MonoBehaviour {

    /// <summary>
    /// Entries 0 to 23 are read as main levels in order and 24 to 29 as bonus levels by
    /// unlockLevels and its helpers; entry 23 is indexed directly, so at least 24 entries are
    /// needed.
    /// </summary>
    public GameObject[] levels;
    public GameObject levelInfo;
    public GameObject star;
    public GameObject starBonus;
    public Text starText;
    public Text starTextBonus;
    public GameObject frags;
    public GameObject fragsBonus;
    public Text fragText;
    public Text fragTextBonus;
    public GameObject gem;
    public GameObject gemBonus;
    public Text levelName;
    public GameObject normalPanel;
    public GameObject bonusPanel;
    public GameObject playButton;
    public GameObject bonusButton;
    /// <summary>
    /// Only the world-space bounds of these two are read, in keepWithinBounds: mapBounds is the
    /// area the info panel must stay inside, and panelBounds' extents give the panel's half size.
    /// </summary>
    public BoxCollider2D mapBounds;
    public BoxCollider2D panelBounds;
    public GameObject freePanel;
    public GameObject lockPanel;
    public Text lockText;
    public Text lockLevelName;
    public GameObject bonusMask;
    public Text numMapFrags;
    public Text numGems;
    public Material defMaterial;
    public Material overMaterial;
    public Material bonusMaterial;
    /// <summary>
    /// Last EventSystem selection seen by Update in controller mode; keepWithinBounds anchors the
    /// info panel on it instead of on the pointer.
    /// </summary>
    public GameObject currentSelected;
    /// <summary>
    /// Assigned only in Awake when a controller is in use; moveMap calls it on arrival, and moveMap
    /// is only started from the controller branch of Update.
    /// </summary>
    selectorTools Selector;
    public ScrollRect mapRect;
    /// <summary>
    /// Normalized scroll units per second, used by moveMap on both axes.
    /// </summary>
    float speed = 1;

    public AudioClip mapFade;
    public AudioClip unlockClip;

    List<int> bossLevels = new List<int>()
    {
        7,
        15,
        22
    };

	// Use this for initialization
	void Awake () {
        // A tagged Selector object carrying selectorTools must be in the scene whenever a
        // controller is in use.
        if (gameManager.controller)
        {
            Selector = GameObject.FindGameObjectWithTag("Selector").GetComponent<selectorTools>();
        }
	}

    void Start()
    {
        // Order matters: lockLevels disables every level from index 7, and unlockLevels then
        // re-enables only the ones progress allows; swapped, every level from 7 on would end up
        // locked.
        lockLevels();
        unlockLevels();
        // The map-piece total is the sum of the per-level maximums, e.g. maxima of 3, 5 and 4 give
        // 12, shown with 7 collected as 7/12.
        int maxFrags = 0;
        for (int i = 0; i < gameManager.maxFrags.Length; i++)
        {
            maxFrags = maxFrags + gameManager.maxFrags[i];
        }
        numMapFrags.text = gameManager.getFrags().ToString() + "/" + maxFrags.ToString();
        // The orb total is a fixed 30, not derived from level data.
        numGems.text = gameManager.getGems().ToString() + "/30";
            
    }

	// Update is called once per frame
	void Update () {
        if (gameManager.controller)
        {
            // Reacts only when the selection changes to a non-null object, so a frame with nothing
            // selected keeps the last target and does not restart the scroll.
            if (currentSelected != EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject != null)
            {
                currentSelected = EventSystem.current.currentSelectedGameObject;
                float horz = 0;
                float vert = 0;

                // Turns the selected object's position into a normalized scroll target per axis:
                // divide by the content size, then offset by the content rect's origin.
                horz = currentSelected.transform.position.x / mapRect.content.rect.width + mapRect.content.rect.x;
                vert = currentSelected.transform.position.y / mapRect.content.rect.height + mapRect.content.rect.y;

                // Cancels a moveMap still in progress so only one scroll runs; this also ends any
                // movePanel, unlockLevel or waitForFade running on this component.
                StopAllCoroutines();
                StartCoroutine(moveMap(horz, vert));
            }
        }
    }

    /// <summary>
    /// Called with the clicked level object; its name is the key for every lookup, through
    /// sceneManager.getLevel for the normal index and sceneManager.getBonusIndex for bonus gems and
    /// stars.
    /// </summary>
    public void selectLevel (GameObject level)
    {
        // This must come first: setPanelBonus reads this text now, and loadLevel reads it later.
        levelName.text = level.name;
        int index = sceneManager.getLevel(level.name);
        // Normal stars are set for every level, bonus ones included; the bonus branch adds its own
        // star line from the bonus index.
        setStars(gameManager.collectedStars[index]);
        if (setPanelBonus())
        {
            // A bonus level's frags use the index from getLevel, while its gem and stars use
            // getBonusIndex.
            setBonusFrags(index);
            if (gameManager.collectedGems[sceneManager.getBonusIndex(level.name)])
            {
                // Collected items show with defMaterial; uncollected ones use bonusMaterial on the
                // bonus panel and overMaterial on the normal one.
                gemBonus.GetComponent<Image>().material = defMaterial;
            }
            else
            {
                gemBonus.GetComponent<Image>().material = bonusMaterial;
            }
            setBonusStars(gameManager.collectedStars[sceneManager.getBonusIndex(level.name)]);
        }
        else
        {
            setFrags(index);
            if (gameManager.collectedGems[index])
            {
                gem.GetComponent<Image>().material = defMaterial;
            }
            else
            {
                gem.GetComponent<Image>().material = overMaterial;
            }
        }

        // A visible panel glides from where it is to the new spot; a hidden one is switched on and
        // placed there at once.
        if (levelInfo.activeSelf)
        {
            StartCoroutine(movePanel(levelInfo.transform.position, keepWithinBounds()));
        }
        else
        {
            levelInfo.SetActive(true);
            levelInfo.transform.position = keepWithinBounds();
        }
    }

    /// <summary>
    /// Plays the level last picked in selectLevel, identified only by the text in levelName.
    /// </summary>
    public void loadLevel()
    {
        if (gameManager.freeware)
        {
            int index = sceneManager.getLevel(levelName.text);
            // In freeware mode only indices 0 to 7, 24 and 25 can be played; for example, index 8
            // or 26 hides the info panel and opens freePanel instead.
            if(index > 7 && index != 24 && index != 25)
            {
                levelInfo.SetActive(false);
                freePanel.SetActive(true);
            }
            else
            {
                sceneManager.playLevel(levelName.text);
            }
        }
        else
        {
            sceneManager.playLevel(levelName.text);
        }
        
    }

    /// <summary>
    /// Hides the star icon at zero but always writes the count, e.g. 3 gives "x3" and 0 gives "x0".
    /// </summary>
    void setStars (int n)
    {
        if (n > 0)
        {
            star.SetActive(true);
        }
        else
        {
            star.SetActive(false);
        }
        starText.text = "x" + n.ToString();
    }

    void setBonusStars (int n)
    {
        if (n > 0)
        {
            starBonus.SetActive(true);
        }
        else
        {
            starBonus.SetActive(false);
        }
        starTextBonus.text = "x" + n.ToString();
    }


    /// <summary>
    /// Shows collected over maximum for the level, e.g. 2 of 5 as "2/5", and draws the icon with
    /// overMaterial when none are collected.
    /// </summary>
    void setFrags (int index)
    {
        int fragAmount = gameManager.collectedFrags[index];

        if (fragAmount > 0)
        {
            frags.GetComponent<Image>().material = defMaterial;
        }
        else
        {
            frags.GetComponent<Image>().material = overMaterial;
        }

        fragText.text = fragAmount.ToString() + "/" + gameManager.maxFrags[index];
    }

    /// <summary>
    /// Same as setFrags but for the bonus panel widgets, with bonusMaterial when none are
    /// collected.
    /// </summary>
    void setBonusFrags (int index)
    {
        int fragAmount = gameManager.collectedFrags[index];
        
        if (fragAmount > 0)
        {
            fragsBonus.GetComponent<Image>().material = defMaterial;
        }
        else
        {
            fragsBonus.GetComponent<Image>().material = bonusMaterial;
        }

        fragTextBonus.text = fragAmount.ToString() + "/" + gameManager.maxFrags[index];
    }

    /// <summary>
    /// Takes about one second, since t grows by frame time. SmoothStep is applied twice for a
    /// stronger ease: at t = 0.25 the first pass gives 0.156 and the second 0.066, so the panel has
    /// moved about 7% of the way; at t = 0.5 both passes give 0.5.
    /// </summary>
    IEnumerator movePanel (Vector3 pos, Vector3 dst)
    {
        float t = 0;

        while (t <= 1)
        {
            // t can pass 1 on the last frame; SmoothStep clamps it, so the panel ends exactly on
            // dst.
            t += Time.deltaTime;
            levelInfo.transform.position = Vector3.Lerp(pos, dst, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, t)));
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Scrolls this object's own ScrollRect to one end of an axis by a fixed step per frame, so its
    /// duration follows the frame rate: a full vertical run takes 20 frames at 0.05 and a
    /// horizontal one 34 at 0.03. After that, the axis is set exactly to 0 or 1.
    /// </summary>
    IEnumerator moveCamera (bool isPositive, bool isVertical)
    {
        if (isVertical)
        {
            if (isPositive)
            {
                while (GetComponent<ScrollRect>().verticalNormalizedPosition < 1f)
                {
                    GetComponent<ScrollRect>().verticalNormalizedPosition += 0.05f;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
            }
            else
            {
                while (GetComponent<ScrollRect>().verticalNormalizedPosition > 0)
                {
                    GetComponent<ScrollRect>().verticalNormalizedPosition -= 0.05f;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            }
        }
        else
        {
            if (isPositive)
            {
                while (GetComponent<ScrollRect>().horizontalNormalizedPosition < 1)
                {
                    GetComponent<ScrollRect>().horizontalNormalizedPosition += 0.03f;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<ScrollRect>().horizontalNormalizedPosition = 1;
            }
            else
            {
                while (GetComponent<ScrollRect>().horizontalNormalizedPosition > 0)
                {
                    GetComponent<ScrollRect>().horizontalNormalizedPosition -= 0.03f;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
            }
        }
        
        
    }

    /// <summary>
    /// The direction on each axis is fixed at the start. Movement is speed per second in normalized
    /// units, so 1 crosses the whole range in one second, and an axis snaps to its target once
    /// passed. The loop ends once both axes equal their targets.
    /// </summary>
    IEnumerator moveMap (float horz, float vert)
    {
        // Example: going from 0.5 to a target of 0.2 at 60 frames per second, left is true and the
        // position drops about 0.0167 a frame, reaching 0.2 in about 18 frames before being set to
        // it exactly.
        bool left = false;
        bool down = false;
        if (horz < mapRect.horizontalNormalizedPosition)
        {
            left = true;
        }
        else
        {
            left = false;
        }

        if (vert < mapRect.verticalNormalizedPosition)
        {
            down = true;
        }
        else
        {
            down = false;
        }

        // Exact float comparison can end this loop because each axis is assigned its target
        // outright once reached.
        while (mapRect.horizontalNormalizedPosition != horz || mapRect.verticalNormalizedPosition != vert)
        {
            if (left)
            {
                if (horz < mapRect.horizontalNormalizedPosition)
                {
                    mapRect.horizontalNormalizedPosition -= speed * Time.deltaTime;
                }
                else
                {
                    mapRect.horizontalNormalizedPosition = horz;
                }
            }
            else
            {
                if (horz > mapRect.horizontalNormalizedPosition)
                {
                    mapRect.horizontalNormalizedPosition += speed * Time.deltaTime;
                }
                else
                {
                    mapRect.horizontalNormalizedPosition = horz;
                }
            }

            if (down)
            {
                if (vert < mapRect.verticalNormalizedPosition)
                {
                    mapRect.verticalNormalizedPosition -= speed * Time.deltaTime;
                }
                else
                {
                    mapRect.verticalNormalizedPosition = vert;
                }
            }
            else
            {
                if (vert > mapRect.verticalNormalizedPosition)
                {
                    mapRect.verticalNormalizedPosition += speed * Time.deltaTime;
                }
                else
                {
                    mapRect.verticalNormalizedPosition = vert;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        print("H: " + mapRect.horizontalNormalizedPosition);
        print("V: " + mapRect.verticalNormalizedPosition);
        // Runs only when the scroll completes; a run cancelled by a newer selection in Update
        // leaves this refresh to the newer run.
        Selector.updateSelector();
    }

    /// <summary>
    /// Returns the info panel's position: the reference point, moved just enough that a panel
    /// centred there with panelBounds' half size stays inside mapBounds. Example with map x from -5
    /// to 5 and half width 2: a point at x = -4 gives -6 &lt; -5, so x becomes -3.
    /// </summary>
    Vector3 keepWithinBounds ()
    {
        Vector3 levelPos;

        // Controller mode anchors on the selected level; otherwise the first touch is used on
        // mobile and the mouse elsewhere, so on mobile a touch must be in progress when this runs.
        if (gameManager.controller && currentSelected != null)
        {
            levelPos = currentSelected.transform.position;
        }
        else
        {
            if (gameManager.mobile)
            {
                levelPos = Input.GetTouch(0).position;
            }
            else
            {
                levelPos = Input.mousePosition;
            }
        }
        float horz = levelPos.x;
        float vert = levelPos.y;

        // Left is tested before right and top before bottom, so if the panel is larger than the
        // map on an axis, the first matching edge wins.
        if (levelPos.x - panelBounds.bounds.extents.x < mapBounds.bounds.min.x)
        {
            horz = mapBounds.bounds.min.x + panelBounds.bounds.extents.x;
        }
        else if (levelPos.x + panelBounds.bounds.extents.x > mapBounds.bounds.max.x)
        {
            horz = mapBounds.bounds.max.x - panelBounds.bounds.extents.x;
        }

        if (levelPos.y + panelBounds.bounds.extents.y > mapBounds.bounds.max.y)
        {
            vert = mapBounds.bounds.max.y - panelBounds.bounds.extents.y;
        }
        else if (levelPos.y - panelBounds.bounds.extents.y < mapBounds.bounds.min.y)
        {
            vert = mapBounds.bounds.min.y + panelBounds.bounds.extents.y;
        }

        // z is always 1, whatever the reference point's z.
        Vector3 panelPos = new Vector3(horz, vert, 1);

        return panelPos;
    }

    /// <summary>
    /// Indices below 7 are never locked here, so those levels stay interactable from the start.
    /// </summary>
    void lockLevels ()
    {
        for (int i = 7; i < (levels.Length); i++)
        {
            levels[i].GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Switches between the bonus and normal panels and buttons by the text in levelName; returns
    /// true for B-1 to B-6.
    /// </summary>
    bool setPanelBonus ()
    {
        switch (levelName.text)
        {
            case "B-1":
            case "B-2":
            case "B-3":
            case "B-4":
            case "B-5":
            case "B-6":
                bonusButton.SetActive(true);
                playButton.SetActive(false);
                bonusPanel.SetActive(true);
                normalPanel.SetActive(false);
                return true;
            default:
                bonusButton.SetActive(false);
                playButton.SetActive(true);
                bonusPanel.SetActive(false);
                normalPanel.SetActive(true);
                return false;
        }
    }

    /// <summary>
    /// Applies progress in three passes: button interactability from map pieces, beaten bosses and
    /// orbs; then each entry's visibility, lock, star and fade state; then the all-perfect pulse on
    /// entry 23.
    /// </summary>
    void unlockLevels ()
    {
        #region Unlock Things
        // Boss gates by total map pieces: 18 opens entry 7, 43 entry 15 and 70 entry 23;
        // OpenLock's hints for 1-8, 2-8 and 3-8 use the same counts. getLevelChild only finds an
        // Unlock child on entries with more than four children.
        if (gameManager.getFrags() >= 70)
        {
            levels[23].GetComponent<Button>().interactable = true;
            getLevelChild(23, "Unlock").SetActive(false);
        }

        if (gameManager.getFrags() >= 43)
        {
            levels[15].GetComponent<Button>().interactable = true;
            getLevelChild(15, "Unlock").SetActive(false);
        }

        if (gameManager.getFrags() >= 18)
        {
            levels[7].GetComponent<Button>().interactable = true;
            getLevelChild(7, "Unlock").SetActive(false);
        }

        // Beating entry 7 opens 8 to 14, and beating entry 15 opens 16 to 22; entry 23 opens only
        // through map pieces above.
        if (gameManager.completedLevels[7])
        {
            for (int i = 8; i < 15; i++)
            {
                levels[i].GetComponent<Button>().interactable = true;
            }
        }

        if (gameManager.completedLevels[15])
        {
            for (int i = 16; i < 23; i++)
            {
                levels[i].GetComponent<Button>().interactable = true;
            }
        }

        // Bonus entries 24 to 29 open at 2, 5, 12, 16, 20 and 25 orbs. OpenLock's messages for B-1
        // to B-6 repeat these numbers, so the two sets must change together. Indices past 29 match
        // no case and stay locked.
        for (int i = 24; i < (levels.Length); i++)
        {
            switch (i)
            {
                case 24:
                    if (gameManager.getGems() >= 2)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
                case 25:
                    if (gameManager.getGems() >= 5)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
                case 26:
                    if (gameManager.getGems() >= 12)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
                case 27:
                    if (gameManager.getGems() >= 16)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
                case 28:
                    if (gameManager.getGems() >= 20)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
                case 29:
                    if (gameManager.getGems() >= 25)
                    {
                        levels[i].GetComponent<Button>().interactable = true;
                    }
                    break;
            }
        }

        // Second pass: decides for each entry whether it is shown at all, whether its Animator
        // keeps running, and what its star and lock children show.
        for (int i = 0; i < levels.Length; i++)
        {
            bool previousLevelCleared = false;
            bool isCleared = false;

            // Main levels follow the one before them; bonus entries follow a fixed main level
            // through previousBonusComplete, e.g. entry 24 appears once level 1 is complete. Entry
            // 0 and any index from 30 up count as reachable.
            if (i > 0 && i <= 23)
            {
                previousLevelCleared = gameManager.completedLevels[i - 1];
            }
            else if (i > 23 && i < 30)
            {
                previousLevelCleared = previousBonusComplete(i);
            }
            else
            {
                previousLevelCleared = true;
            }
            // A bonus entry also counts as cleared when the main level after its revealing one is
            // complete, e.g. entry 24 when level 2 is complete.
            isCleared = gameManager.completedLevels[i] || postBonusComplete(i);
            // Entries already cleared, played or faded are drawn fully opaque with their Animator
            // off, so the Animator only runs before levelFaded is set further down.
            if (isCleared || gameManager.playedLevel[i] || gameManager.levelFaded[i])
            {
                levels[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                levels[i].GetComponent<Animator>().enabled = false;
            }

            if (previousLevelCleared)
            {
                // lockCheck is null for entries with three or fewer children, which is why each
                // use of it checks first.
                GameObject star = getLevelChild(i, "Complete");
                GameObject lockCheck = getLevelChild(i, "Lock");
                    if (gameManager.completedLevels[i])
                    {
                        star.SetActive(true);
                        if (lockCheck != null)
                        {
                            lockCheck.SetActive(false);
                        }

                        if (gameManager.perfect[i])
                        {
                            getLevelChild(i, "100%").SetActive(true);
                        }
                    }
                    else
                    {
                        star.SetActive(false);
                        if (levels[i].GetComponent<Button>().interactable && lockCheck != null)
                        {
                            // The unlock animation plays once: levelUnlocked is stored before the
                            // coroutine starts, so later visits just hide the lock.
                            if (!gameManager.levelUnlocked[i])
                            {
                                gameManager.levelUnlocked[i] = true;
                                StartCoroutine(unlockLevel(levels[i], lockCheck));
                            }
                            else
                            {
                                lockCheck.SetActive(false);
                            }
                            
                        }
                        else if (lockCheck != null && previousLevelCleared)
                        {
                            // For an entry whose Animator is already off, the lock is shown opaque
                            // with its own Animator off, so it does not replay its animation.
                            if (!levels[i].GetComponent<Animator>().enabled)
                            {
                                lockCheck.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                lockCheck.GetComponent<Animator>().enabled = false;
                            }
                            lockCheck.SetActive(true);
                            getLevelChild(i, "Selectable").SetActive(false);
                           
                        }
                    }

            }
            else
            {
                // An entry whose predecessor is not cleared is hidden entirely.
                levels[i].SetActive(false);
            }

            // A visible entry that was never played and never faded gets the fade sound after two
            // seconds, once; each such entry starts its own waitForFade.
            if (!gameManager.playedLevel[i] && !gameManager.levelFaded[i] && levels[i].activeSelf)
            {
                StartCoroutine(waitForFade());
                gameManager.levelFaded[i] = true;
            }
        }

        // perfect is checked for every entry, bonus ones included, and the pulse only plays while
        // specialEnding is unset.
        if (!gameManager.specialEnding)
        {
            bool completedAll = true;
            for (int i = 0; i < levels.Length; i++)
            {
                completedAll = completedAll && gameManager.perfect[i];
            }
            if (completedAll)
            {
                levels[23].GetComponent<Animator>().Play("mapPulse");
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps bonus entries 24 to 29 to the main level that reveals them (1, 5, 10, 13, 17, 21); any
    /// other index returns false.
    /// </summary>
    bool previousBonusComplete(int i)
    {
        switch(i)
        {
            case 24:
                return gameManager.completedLevels[1];
            case 25:
                return gameManager.completedLevels[5];
            case 26:
                return gameManager.completedLevels[10];
            case 27:
                return gameManager.completedLevels[13];
            case 28:
                return gameManager.completedLevels[17];
            case 29:
                return gameManager.completedLevels[21];
            default:
                return false;
        }
    }

    /// <summary>
    /// Maps each bonus entry to the main level right after its revealing one (2, 6, 11, 14, 18,
    /// 22), whose completion marks the bonus as cleared for display.
    /// </summary>
    bool postBonusComplete(int i)
    {
        switch (i)
        {
            case 24:
                return gameManager.completedLevels[2];
            case 25:
                return gameManager.completedLevels[6];
            case 26:
                return gameManager.completedLevels[11];
            case 27:
                return gameManager.completedLevels[14];
            case 28:
                return gameManager.completedLevels[18];
            case 29:
                return gameManager.completedLevels[22];
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads an entry's children by a fixed layout: child 0 is Selectable, 1 Complete, 2 100%, the
    /// first child of 3 is Lock, and 4 is Unlock. Lock and Unlock return null when the entry lacks
    /// that child, and so does any other key.
    /// </summary>
    GameObject getLevelChild(int index, string toGet)
    {
        switch(toGet)
        {
            case "Selectable":
                {
                    return levels[index].transform.GetChild(0).gameObject;
                }
            case "Complete":
                {
                    return levels[index].transform.GetChild(1).gameObject;
                }
            case "100%":
                {
                    return levels[index].transform.GetChild(2).gameObject;
                }
            case "Lock":
                {
                    if (levels[index].transform.childCount > 3)
                    {
                        return levels[index].transform.GetChild(3).GetChild(0).gameObject;
                    }
                    break;
                }
            case "Unlock":
                {
                    if (levels[index].transform.childCount > 4)
                    {
                        return levels[index].transform.GetChild(4).gameObject;
                    }
                    break;
                }
        }
        return null;
    }

    /// <summary>
    /// Shows the lock panel with the amount still needed, threshold minus current total; e.g. B-3
    /// with 9 orbs asks for 3 more. Names not listed leave lockText unchanged.
    /// </summary>
    public void OpenLock(GameObject level)
    {
        lockPanel.SetActive(true);
        lockLevelName.text = level.name;
        switch (level.name)
        {
            case "B-1":
                lockText.text = "To unlock this bonus level collect " + (2 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "B-2":
                lockText.text = "To unlock this bonus level collect " + (5 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "B-3":
                lockText.text = "To unlock this bonus level collect " + (12 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "B-4":
                lockText.text = "To unlock this bonus level collect " + (16 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "B-5":
                lockText.text = "To unlock this bonus level collect " + (20 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "B-6":
                lockText.text = "To unlock this bonus level collect " + (25 - gameManager.getGems()).ToString() + " more orb(s)!";
                break;
            case "1-8":
                lockText.text = "To unlock this Boss level collect " + (18 - gameManager.getFrags()).ToString() + " more map piece(s)!";
                break;
            case "2-8":
                lockText.text = "To unlock this Boss level collect " + (43 - gameManager.getFrags()).ToString() + " more map piece(s)!";
                break;
            case "3-8":
                lockText.text = "To unlock this Boss level collect " + (70 - gameManager.getFrags()).ToString() + " more map piece(s)!";
                break;
        }
    }

    /// <summary>
    /// Waits 3 seconds, plays the unlock sound and the lock's mapUnlock animation, then hides the
    /// lock 4 seconds later, about 7 seconds in all.
    /// </summary>
    IEnumerator unlockLevel (GameObject level, GameObject levelLocked)
    {
        yield return new WaitForSeconds(3f);
        soundManager.playSound(unlockClip);
        levelLocked.GetComponent<Animator>().Play("mapUnlock");
        yield return new WaitForSeconds(4f);
        levelLocked.SetActive(false);
    }

    /// <summary>
    /// Plays the map fade sound 2 seconds after starting.
    /// </summary>
    IEnumerator waitForFade ()
    {
        yield return new WaitForSeconds(2f);
        soundManager.playSound(mapFade);
    }
}
