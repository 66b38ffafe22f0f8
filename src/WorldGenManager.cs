/*
 * Builds a level from room prefabs, then gives the player's die its starting powers. Start loads
 * the prefab pools, freezes the player and hands the scene's first room to FinishSpawn, which
 * starts that room's GenerateRooms from a door index. The static helpers let other code pick
 * prefabs, record placed rooms with their rectangles and queue rooms; once doorCount reaches
 * doorMax, FinishSpawn moves to the next queued room. With the queue empty it closes dead ends,
 * may restart the level, releases the player and runs StartupPowerRoll. Every static member reads
 * the instance set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class WorldGenManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start only when no other WorldGenManager exists; static members dereference it, so
    /// none work before then.
    /// </summary>
    public static WorldGenManager instance;

    /// <summary>
    /// Incremented by AddRoomToSpawnedRooms and compared with maxRooms in TreasureSpawnChance.
    /// </summary>
    public int rooms;

    public int maxRooms;

    public int maxTreasureRooms;
    public int treasureRooms;

    public int maxBossRooms;
    public int bossRooms;

    /// <summary>
    /// Index-aligned with roomRects: entry i of each describes the same room, which
    /// GetRoomAtPosition relies on.
    /// </summary>
    public List<GameObject> spawnedRooms;

    public int nrRoomsSpawned;
    public bool bossSpawned;

    public int topRoomDepth;
    public int DepthRoomIndex;

    public float countdown = 3f;
    GameObject[] spawnableRooms;
    GameObject[] spawnableTreasureRooms;
    GameObject[] spawnablePortalRooms;

    public List<Rect> roomRects;

    /// <summary>
    /// Rooms waiting to generate; FinishSpawn takes them first in, first out.
    /// </summary>
    public Queue<Room_Manager> spawnQueue;

    public float healthDiceSpawnChance = 15f;

    List<GameObject> spawnedPortalRooms;

    /// <summary>
    /// Read as MaxDepth; FinishSpawn restarts the level when fewer than five times this many rooms
    /// exist.
    /// </summary>
    public int maxRoomDepth = 5;

    /// <summary>
    /// Each flag is set the first time its named room is picked; after that, GetARoomToSpawn
    /// redraws away from that room.
    /// </summary>
    bool forkRoomSpawned;
    bool mothRoomSpawned;

    /// <summary>
    /// A UI die made in Start; StartupPowerRoll flies the power icons into it, moves it onto the
    /// player's head and destroys it.
    /// </summary>
    GameObject spawnedDie;

    void Start()
    {
        // Loads whole folders once, so later picks read these arrays instead of Resources.
        spawnableRooms = Resources.LoadAll<GameObject>("Rooms/");
        spawnableTreasureRooms = Resources.LoadAll<GameObject>("TreasureRooms/");
        spawnablePortalRooms = Resources.LoadAll<GameObject>("PortalRooms/");

        // Resets the stored portal count whenever this component starts, including a duplicate
        // that then removes itself.
        PlayerPrefs.SetInt("PortalsEntered", 0);
        PlayerPrefs.Save();

        //Destroy duplicate
        if (FindObjectsOfType<WorldGenManager>().Length > 1)
        {
            // Removes only this component; its GameObject stays.
            Destroy(this);
        }
        else
        {
            instance = this;
            spawnedRooms = new List<GameObject>();
            roomRects = new List<Rect>();
            spawnQueue = new Queue<Room_Manager>();
            spawnedPortalRooms = new List<GameObject>();
            // The player stays frozen until FinishSpawn ends generation, or until the branch below
            // runs when there is no room.
            Manager.GetPlayer.canMove = false;

            //Spawn First room if not tutorial
            if (FindObjectOfType<Room_Manager>())
            {
                // Placed 300 pixels below screen centre as a child of this object.
                spawnedDie = Instantiate(Resources.Load<GameObject>("UI/UIDice"), new Vector2(Screen.width / 2, Screen.height / 2 - 300), Quaternion.identity, transform);
                // A doorCount of 0 is below doorMax 4, so generation starts at once from this
                // room's first door.
                FinishSpawn(FindObjectOfType<Room_Manager>(), 0, 4);
            }
            else
            {
                // There is no room to expand, so generation is skipped and control returns
                // straight away.
                Manager.FadeHandler.EnabledText(false);
                Manager.GetPlayer.canMove = true;
                Manager.FadeHandler.FadeIn();
            }
        }
    }

    public static void AddPortalRoomToSpawnedRooms(GameObject room)
    {
        // Portal rooms go to their own list, apart from spawnedRooms and its rectangles.
        instance.spawnedPortalRooms.Add(room);
    }

    public static List<GameObject> PortalRooms
    { get { return instance.spawnedPortalRooms; } }

    public static List<GameObject> SpawnedRooms
    { get { return instance.spawnedRooms; } }

    public static void AddRoomToSpawnQueue(Room_Manager room)
    {
        instance.spawnQueue.Enqueue(room);
    }

    /// <summary>
    /// Moves generation forward one room at a time. It starts GenerateRooms on the given room from
    /// doorCount. When doorCount equals doorMax, it swaps in the next queued room from door 0. With
    /// nothing queued, it finishes the level instead.
    /// </summary>
    public static void FinishSpawn(Room_Manager manager, int doorCount, int doorMax)
    {
        if (doorCount == doorMax)
        {
            if (instance.spawnQueue.Count != 0)
            {
                // E.g. a call with room A, door 4 and limit 4, while B is queued, starts B's
                // GenerateRooms at 0; A is dropped here.
                manager = instance.spawnQueue.Dequeue();
                doorCount = 0;
            }
            else
            {
                //Close dead ends
                foreach (GameObject room in instance.spawnedRooms)
                {
                    // Rooms at depth 0 and 1 keep all openings. For deeper rooms, entries without
                    // a Room_Manager are always deactivated, and room entries are deactivated
                    // unless they sit at depth 1.
                    if(room.GetComponent<Room_Manager>().roomDepth > 1) {
                        foreach (GameObject adjacentRoom in room.GetComponent<Room_Manager>().adjacentRooms)
                        {
                            if (adjacentRoom.GetComponent<Room_Manager>())
                            {
                                if (adjacentRoom.GetComponent<Room_Manager>().roomDepth != 1)
                                {
                                    adjacentRoom.SetActive(false); //close off door
                                }
                            }
                            else
                            {
                                adjacentRoom.SetActive(false); //close off door
                            }
                        }
                    }
                }
                // The last recorded room also has its doors disabled.
                SpawnedRooms[SpawnedRooms.Count - 1].GetComponent<Room_Manager>().DisableDoors();

                //Restart level complete restart
                if (instance.spawnedRooms.Count < MaxDepth * 5)
                {
                    Manager.RestartLevel();
                }

                // Releases the player, starts the speedrun clock and begins the power roll; the
                // return skips GenerateRooms.
                Manager.GetPlayer.canMove = true;
                Manager.FadeHandler.FadeIn();
                Manager.SpeedRunTimer.running = true;
                instance.InternalStartup();
                return;
            }
        }

        // With maxRooms at 0, the player is released before this room generates.
        if (MaxRooms == 0)
        {
            Manager.GetPlayer.canMove = true;
            Manager.FadeHandler.FadeIn();
        }
        print("Starting spawn for " + manager.name + "\n Rooms left in queue :" + instance.spawnQueue.Count);
        // The coroutine runs on the room's own component, so it stops if that room is disabled or
        // destroyed.
        manager.StartCoroutine(manager.GenerateRooms(doorCount));
    }

    /// <summary>
    /// Returns a random prefab of the given type with a door facing doorFacingDirection, or null
    /// when none fits. Special and unknown types use an empty pool and so return null.
    /// </summary>
    public static GameObject GetARoomToSpawn(Direction doorFacingDirection, RoomType type, GameObject instigator)
    {
        GameObject[] targetList = new GameObject[0];
        switch (type)
        {
            case RoomType.Normal:
                targetList = instance.spawnableRooms;
                break;
            case RoomType.Special:
                break;
            case RoomType.Treasure:
                targetList = instance.spawnableTreasureRooms;
                break;
            case RoomType.Portal:
                targetList = instance.spawnablePortalRooms;
                break;
            default:
                break;
        }
        List<GameObject> validRooms = new List<GameObject>();
        for (int i = 0; i < targetList.Length; i++)
        {
            if (targetList[i].GetComponent<Room_Manager>().GetDoorFacingDir(doorFacingDirection))
            {
                // Skips a normal prefab whose name appears in the instigator's name, such as an
                // instance of that prefab, which Unity names with (Clone) appended.
                if (instigator.name.Contains(targetList[i].name) && type == RoomType.Normal)
                    continue;
                validRooms.Add(targetList[i]);
            }
        }

        if (validRooms.Count != 0)
        {
            int index = Random.Range(0, validRooms.Count);

            {
                // The first ForkRoom pick is allowed and recorded. Later picks redraw until the
                // index changes, but a sole candidate is returned again.
                if (validRooms[index].name == "ForkRoom")
                {
                    if (!instance.forkRoomSpawned)
                    {
                        instance.forkRoomSpawned = true;
                    }
                    else
                    {
                        int oldIndex = index;
                        while (index == oldIndex && validRooms.Count > 1)
                        {
                            index = Random.Range(0, validRooms.Count);
                        }
                    }
                }

                // Runs after the fork check, so a redraw away from ForkRoom that lands on MothRoom
                // is still held to this rule.
                if (validRooms[index].name == "MothRoom")
                {
                    if (!instance.mothRoomSpawned)
                    {
                        instance.mothRoomSpawned = true;
                    }
                    else
                    {
                        int oldIndex = index;
                        while (index == oldIndex && validRooms.Count > 1)
                        {
                            index = Random.Range(0, validRooms.Count);
                        }
                    }
                }
            }

            return validRooms[index];
        }
        return null;
    }

    public static GameObject GetRandomItem
    {
        get
        {
            // Reloads the Items folder on every access and picks uniformly; each asset must be a
            // GameObject for the cast.
            var objs = Resources.LoadAll("Items");
            return (GameObject)objs[Random.Range(0, objs.Length)];
        }
    }

    public static int MaxDepth
    {
        get { return instance.maxRoomDepth; }
    }

    public static int Rooms
    { get { return instance.rooms; } }

    public static int MaxRooms
    { get { return instance.maxRooms; } }

    public static int TreasureRooms
    { get { return instance.treasureRooms; } }

    public static int MaxTreasureRooms
    { get { return instance.maxTreasureRooms; } }

    public static float TreasureSpawnChance
    {
        get
        {
            if (TreasureRooms < MaxTreasureRooms)
            {
                // E.g. 10 of 20 rooms gives 0.5 plus Random.value, clamped to 0.5 to 1; the chance
                // is 0 once the treasure cap is reached.
                return Mathf.Clamp01((float)Rooms / MaxRooms + Random.value);
            }
            return 0;
        }
    }

    public static float HealthDiceSpawnChance
    {
        get { return instance.healthDiceSpawnChance; }
    }

    public static bool CheckforRectOverlap(Rect rect)
    {
        for (int i = 0; i < instance.roomRects.Count; i++)
        {
            // allowInverse set to true makes rectangles with negative width or height compare
            // correctly.
            if (rect.Overlaps(instance.roomRects[i], true))
            {
                return true;
            }
        }
        return false;
    }

    public static Room_Manager GetRoomAtPosition(Vector2 pos)
    {
        if (instance)
        {
            // roomRects stays null until Start runs.
            if (instance.roomRects == null)
                return null;

            for (int i = 0; i < instance.roomRects.Count; i++)
            {
                // The first rectangle that contains pos wins, and its index picks the matching
                // room.
                if (instance.roomRects[i].Contains(pos))
                {
                    return instance.spawnedRooms[i].GetComponent<Room_Manager>();
                }
            }
        }
        return null;
    }

    public static void AddRoomToSpawnedRooms(GameObject room, Rect rect)
    {
        // Both lists grow together, which keeps their indices aligned.
        instance.roomRects.Add(rect);
        instance.spawnedRooms.Add(room);
        instance.rooms++;
    }

    public static void AddTreasureRoom()
    {
        instance.treasureRooms++;
    }

    public void InternalStartup()
    {
        StartCoroutine(StartupPowerRoll());
    }

    /// <summary>
    /// Picks three dice effects and three different die faces, and writes each effect onto its face
    /// of the player's current head. It then shows the effects as popups that fly into the UI die,
    /// moves the die onto the head and destroys it. All timing uses unscaled time, so it runs
    /// whatever the time scale.
    /// </summary>
    public IEnumerator StartupPowerRoll()
    {
        GameObject[] diceEffects = Resources.LoadAll<GameObject>("DiceEffects/");
        GameObject[] selectedDiceEffects = new GameObject[3];
        int[] currentIndices = new int[3];
        for (int i = 0; i < selectedDiceEffects.Length; i++)
        {
            // Drawn uniformly, so the same effect can come up in more than one slot.
            GameObject effect = diceEffects[Random.Range(0, diceEffects.Length)];

            bool valid = true;
            do
            {
                valid = true;
                // Faces 0 to 5, redrawn until the value differs from the values held in the other
                // two slots.
                currentIndices[i] = Random.Range(0, 6);
                for (int j = 0; j < 3; j++)
                {
                    if (currentIndices[i] == currentIndices[j] && i != j)
                        valid = false;
                }
            }
            while (!valid);

            bool reroll = false;
            foreach (GameObject diceEffect in selectedDiceEffects)
            {
                // A repeat is rejected only when its name appears in an earlier pick and
                // Random.value exceeds 0.7, about three times in ten, so most repeats are kept.
                if (diceEffect != null && diceEffect.name.Contains(effect.name) && Random.value > 0.7f)
                {
                    reroll = true;
                }
            }
            // A repeated effect may be drawn again for this slot.
            if (reroll)
            {
                // Stepping back cancels the loop's increment, so this slot is filled again with
                // fresh draws.
                i--;
                continue;
            }

            selectedDiceEffects[i] = effect;
            // Replaces whatever effect that face held.
            Manager.GetPlayer.currentHead.dieEffects[currentIndices[i]] = effect.GetComponent<EffectGroup>();

            print(currentIndices[i]);
        }

        float xImageOffset = 250;
        GameObject[] spawnedPowers = new GameObject[selectedDiceEffects.Length];
        for (int i = 0; i < selectedDiceEffects.Length; i++)
        {
            spawnedPowers[i] = Instantiate(Resources.Load<GameObject>("UI/AbilityPopup"), transform);
            spawnedPowers[i].GetComponent<Animator>().Play("Item Up");
            // With an offset of 250, the three popups sit at centre minus 250, centre and centre
            // plus 250 pixels.
            spawnedPowers[i].transform.position = new Vector3(Screen.width / 2 + i * xImageOffset - xImageOffset, Screen.height / 2, 0);
            spawnedPowers[i].GetComponent<Image>().sprite = selectedDiceEffects[i].GetComponent<EffectGroup>().icon;
            spawnedPowers[i].GetComponentInChildren<TextMeshProUGUI>().text = selectedDiceEffects[i].GetComponent<EffectGroup>().DisplayName;

            yield return new WaitForSecondsRealtime(0.35f);
        }
        yield return new WaitForSecondsRealtime(1f);

        float time = 0f;
        float maxTime = 0.75f;

        foreach (var image in spawnedPowers)
        {
            image.GetComponent<Animator>().Play("Item Down");
            image.GetComponent<Animator>().speed = .5f;
        }

        // Each step lerps from the current position by a growing fraction, which eases out and
        // reaches the die once time/maxTime hits 1.
        while (time < maxTime)
        {
            time += Time.unscaledDeltaTime;

            foreach (var image in spawnedPowers)
            {
                image.transform.position = Vector3.Lerp(image.transform.position, spawnedDie.transform.position, time / maxTime);
            }

            yield return new WaitForEndOfFrame();
        }

        time = 0;
        // The target is the head's screen position one unit along minus z, which is where the head
        // is moved after the flight.
        Vector3 pos = Camera.main.WorldToScreenPoint(Manager.GetPlayer.currentHead.transform.position - Vector3.forward);
        maxTime = 0.5f;

        // Fades over 0.6 seconds, ignoring time scale, a little longer than the 0.5-second move.
        spawnedDie.GetComponent<Image>().CrossFadeAlpha(0, maxTime * 1.2f, true);

        while (time < maxTime)
        {
            time += Time.unscaledDeltaTime;

            spawnedDie.transform.position = Vector3.Lerp(spawnedDie.transform.position, pos, time / maxTime);
            spawnedDie.transform.localScale = Vector3.Lerp(spawnedDie.transform.localScale, Vector2.one * 0.4f, time / maxTime);

            yield return new WaitForEndOfFrame();
        }

        Manager.GetPlayer.currentHead.transform.position += -Vector3.forward;
        Manager.GetPlayer.currentHead.hideHead = false;
        // Shows the head and sets ReRollOnPickup once the die has landed on it.
        Manager.GetPlayer.currentHead.ReRollOnPickup = true;
        yield return new WaitForSecondsRealtime(1f);
        Destroy(spawnedDie);
    }
}
