/*
 * Manages one procedurally generated room. GenerateRooms grows the dungeon outward one door at a
 * time, placing child rooms where they don't overlap and recording them with WorldGenManager. Each
 * room's Start and DelayedStart then build a darkness overlay and a minimap sprite, and give
 * normal non-root rooms a hidden enemy group. DiscoverRoom fades the darkness, activates
 * neighbouring rooms and tunnels, and locks the doors while enemies remain. Each enemy death
 * arrives through the onEnemyDeath delegate, and at zero ClearRoom unlocks the doors; Update
 * switches lights by player distance and tints the map sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class Room_Manager : MonoBehaviour 
{
    #region Variables
    public GameObject[] spawnableRooms;
    /// <summary>
    /// Declared but not read or written anywhere in this class.
    /// </summary>
    Enemy_Hopper[] enemygroup;
    /// <summary>
    /// Set by DiscoverRoom; Update uses it to choose between the grey undiscovered tint and the
    /// base map colour.
    /// </summary>
    public bool isRoomDiscovered = false;
    public bool spawnRoom = false;
    public bool spawnEnemies = true;
    public bool showPos = false;
    public int minEnemyCount;
    public int maxEnemyCount = 10;

    [HideInInspector]
    public bool IsTreasureRoom = false;

    [HideInInspector]
    public bool IsPortalRoom = false;

    /// <summary>
    /// Per room instance, so each room can place at most one portal room through its own doors.
    /// </summary>
    bool portalRoomSpawned = false;

    [HideInInspector]
    public Room_Door[] doors;
    /// <summary>
    /// World-space bounds cached by GenerateRoomRect; Start and DelayedStart size the darkness and
    /// map sprite from it, so it must be computed before the room starts.
    /// </summary>
    public Rect RoomRect;
    public LayerMask layerMask;

    public List<GameObject> adjacentRooms = new List<GameObject>();

    //Lighting/////////////
    public SpriteRenderer roomDarkness = null;
    /// <summary>
    /// Limits for GenerateRandomDoorOffset; they are ints, so the int Random.Range overload is used
    /// and the upper bound is exclusive.
    /// </summary>
    int xMaxRandom = 5;
    int yMaxRandom = 8;
    Light[] lightSourcesInRoom;

    /// Enemy Spawning
    OnRoomClear onRoomClear;
    OnEnemyDeath onEnemyDeath;
    public EnemyGroup[] enemyGroups;
    /// <summary>
    /// Incremented once per spawned enemy and decremented by OnEnemyDeath; zero means the room
    /// needs no locking on discovery.
    /// </summary>
    public int enemiesInRoom;
    /// <summary>
    /// Zero marks the root room; a child gets its parent's depth plus one, and GenerateRooms stops
    /// expanding past WorldGenManager.MaxDepth.
    /// </summary>
    public int roomDepth = 0;
    /// <summary>
    /// Null until DelayedStart fills it, which happens before SpawnEnemies calls
    /// GetTypeSpecificSpawnpoint.
    /// </summary>
    Room_SpawnPoint[] spawnPoints = null;
    /// <summary>
    /// Stays null in rooms that spawn no enemies; DiscoverRoom checks it before scheduling
    /// StartEnemies.
    /// </summary>
    GameObject enemyParent;

    SpriteRenderer mapSprite;
    SpriteRenderer innerMapSprite;
    public bool hoveringMap = false;
    Color mapSpriteBaseColor, mapSpriteInnerBaseColor;
    public RoomType roomType = RoomType.Normal;

    /// <summary>
    /// Remembers the last light state so Update only touches the lights when the player crosses the
    /// distance threshold.
    /// </summary>
    bool roomLightsEnabled = false;

    #endregion

    /// <summary>
    /// Debug-only outline drawn as four scene-view lines: two from the max corner and two from the
    /// min corner, each lasting duration seconds.
    /// </summary>
    void DrawRect(Rect rect, Color color, float duration)
    {
        Debug.DrawLine(rect.max, new Vector2(rect.xMax, rect.yMin), color, duration);
        Debug.DrawLine(rect.max, new Vector2(rect.xMin, rect.yMax), color, duration);
        Debug.DrawLine(rect.min, new Vector2(rect.xMax, rect.yMin), color, duration);
        Debug.DrawLine(rect.min, new Vector2(rect.xMin, rect.yMax), color, duration);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Used by the line-of-sight raycast in GenerateRooms, so only colliders on the Default
        // layer can block a door-to-door connection.
        layerMask = LayerMask.GetMask("Default");
        enemyGroups = Resources.LoadAll<EnemyGroup>("EnemyGroups/");
        // Subscribed here in Start because SpawnEnemies, reached later from DelayedStart, hands
        // this delegate to every enemy, so it must already be non-null.
        onEnemyDeath += OnEnemyDeath;
        // The delay lets the generating parent set roomDepth, roomType and IsPortalRoom after
        // instantiation before DelayedStart reads them.
        Invoke("DelayedStart", 0.04f);

        GameObject darkObj = new GameObject("RoomDarkness");
        darkObj.AddComponent<SpriteRenderer>().sortingLayerID = SortingLayer.NameToID("ForegroundParticles");
        darkObj.GetComponent<SpriteRenderer>().sortingOrder = 10;
        darkObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Dark");
        // Centred on the room, then pushed 6 down and 6 toward the camera below; the width is 90%
        // of the room, so a 20x12 room gets an 18x12 overlay.
        darkObj.transform.position = RoomRect.center + Vector2.up * RoomRect.height * 0;
        Vector2 darkScale = RoomRect.size * 1;
        darkScale.x *= 0.9f;
        darkObj.transform.localScale = darkScale;
        darkObj.transform.position += new Vector3(0, -1, -1) * 6;
        roomDarkness = darkObj.GetComponent<SpriteRenderer>();

        // Cached once; Update enables and disables exactly these lights.
        lightSourcesInRoom = GetComponentsInChildren<Light>();
    }

    void DelayedStart()
    {
        // Cached here so GetTypeSpecificSpawnpoint has a non-null array when SpawnEnemies runs a
        // few lines below.
        spawnPoints = GetComponentsInChildren<Room_SpawnPoint>();
        foreach (var item in GetComponentsInChildren<Room_Door>())
        {
            item.roomManager = this;
        }
        mapSprite = new GameObject(name + " MapLayer").AddComponent<SpriteRenderer>();
        // A unit collider on a transform scaled to the room makes the clickable area match the map
        // sprite.
        mapSprite.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one;
        mapSprite.transform.position = RoomRect.center;
        mapSprite.transform.localScale = RoomRect.size;
        // The height is squashed by 1.5, so a 20x12 RoomRect gives a map sprite scaled to 20x8.
        mapSprite.transform.localScale = new Vector3(mapSprite.transform.localScale.x, mapSprite.transform.localScale.y / 1.5f, 1);
        mapSprite.sortingLayerName = "MapLayer";
        mapSprite.sprite = Resources.Load<Sprite>("RoomMap");
        mapSprite.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
        mapSprite.color = Color.white;
        mapSprite.transform.parent = this.transform;
        if (IsPortalRoom)
        {
            mapSprite.color = Color.blue;
        }
        // Captured after the portal tint so Update fades discovered portal rooms back to blue, not
        // white.
        mapSpriteBaseColor = mapSprite.color;
        // The root room counts as discovered at once; every other room is queued with
        // WorldGenManager, and only Normal rooms receive enemies.
        if (roomDepth != 0)
        {
            WorldGenManager.AddRoomToSpawnQueue(this);
            if (roomType == RoomType.Normal)
            {
                SpawnEnemies();
            }
        }
        else
        {
            DiscoverRoom();
        }
        // Also fills doors and points every door at this manager, which DiscoverRoom later relies
        // on.
        SetDoorsLocked(false);
    }

    private void Update()
    {
        // Lights within 30 units of the player are on and farther ones are off; the flag keeps
        // this from re-running every frame.
        if (Vector2.Distance(Manager.GetPlayer.transform.position, transform.position) > 30)
        {
            if (roomLightsEnabled)
            {
                roomLightsEnabled = false;
                foreach (var item in lightSourcesInRoom)
                {
                    item.enabled = false;
                }
            }
        }
        else
        {
            if (!roomLightsEnabled)
            {
                roomLightsEnabled = true;
                foreach (var item in lightSourcesInRoom)
                {
                    item.enabled = true;
                }
            }
        }

        if (mapSprite)
        {
            Color targetColor = mapSpriteBaseColor;
            if (!isRoomDiscovered)
            {
                targetColor = Color.gray;
                if (hoveringMap)
                {
                    targetColor = Color.gray * 1.1f;
                }
            }
            else
            {
                if (hoveringMap)
                {
                    targetColor = Color.green;
                }
            }
            // Unscaled time keeps the tint moving while the game is paused; at 60 fps each frame
            // moves about 13% of the remaining way toward the target.
            mapSprite.color = Color.Lerp(mapSprite.color, targetColor, Time.unscaledDeltaTime * 8);
        }
    }

    /// <summary>
    /// Alpha is eased toward 0.2 with a weight that grows from 0 to 1 over time seconds, then
    /// snapped to 0; elapsed time uses scaled deltaTime.
    /// </summary>
    IEnumerator FadeOutDarkenss(float time)
    {
        Color targetColor = roomDarkness.color;
        float elapsedTime = 0.0f;
        while (elapsedTime < time)
        {
            targetColor.a = Mathf.Lerp(targetColor.a, 0.2f, (elapsedTime / time));
            yield return new WaitForEndOfFrame();
            elapsedTime += Time.deltaTime;
            roomDarkness.color = targetColor;
        }
        targetColor.a = 0;
        roomDarkness.color = targetColor;
    }

    public void DiscoverRoom()
    {
        isRoomDiscovered = true;
        StartCoroutine(FadeOutDarkenss(0.5f));
        // Only a Normal room with enemies still alive locks its doors and blocks teleporting; any
        // other room allows teleport immediately.
        if (roomType.Equals(RoomType.Normal) && spawnEnemies && enemiesInRoom > 0)
        {
            Manager.AllowTeleport = false;
            SetDoorsLocked(true);
        }
        else
        {
            Manager.AllowTeleport = true;
        }
        // doors must already be filled, which DelayedStart's SetDoorsLocked call guarantees.
        foreach (var item in doors)
        {
            item.DisableTrigger();
        }

        // Neighbouring rooms and the tunnel objects added during generation are switched on as
        // soon as this room is entered.
        foreach (var room in adjacentRooms)
        {
            room.SetActive(true);
        }

        if (enemyParent && spawnEnemies)
        {
            enemyParent.SetActive(true);

            // Enemies appear inactive and are activated 0.75 seconds later by StartEnemies.
            Invoke("StartEnemies", 0.75f);
        }

    }

    public void StartEnemies()
    {
        // Every child of enemyParent must carry an IEnemy component, since SpawnEnemies parents
        // only enemy instances there.
        for (int i = 0; i < enemyParent.transform.childCount; i++)
        {
            enemyParent.transform.GetChild(i).GetComponent<IEnemy>().ActivateEnemy();
        }
    }

    public void SetDoorsLocked(bool locked)
    {
        // Re-queries the doors each call, so doors added or removed since the last call are picked
        // up.
        doors = GetComponentsInChildren<Room_Door>();
        foreach (var item in doors)
        {
            item.SetLocked(locked);
            item.roomManager = this;
        }
    }

    /// <summary>
    /// Direction.None and any unlisted value map to Vector3.zero.
    /// </summary>
    public static Vector3 DirectionToVector(Direction dir)
    {
        switch (dir)
        {
            case Direction.None:
                break;
            case Direction.Up:
                return Vector3.up;
            case Direction.Down:
                return Vector3.down;
            case Direction.Left:
                return Vector3.left;
            case Direction.Right:
                return Vector3.right;
            default:
                break;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// None and unlisted values return Direction.None.
    /// </summary>
    public static Direction GetOppositeDirection(Direction dir)
    {
        switch (dir)
        {
            case Direction.None:
                break;
            case Direction.Up:
                return Direction.Down;
            case Direction.Down:
                return Direction.Up;
            case Direction.Left:
                return Direction.Right;
            case Direction.Right:
                return Direction.Left;
            default:
                break;
        }
        return Direction.None;
    }

    void OnEnemyDeath()
    {
        // With three enemies, the third death brings the count to 0 and clears the room; the <=
        // check also covers extra calls past zero.
        enemiesInRoom--;
        if (enemiesInRoom <= 0)
        {
            ClearRoom();
        }
    }

    void ClearRoom()
    {
        // Random.Range(0, 100) on ints yields 0 to 99, so a chance value of 25 succeeds for rolls
        // 0 to 24, a 25% chance, and only while the player is hurt.
        if (UnityEngine.Random.Range(0, 100) < WorldGenManager.HealthDiceSpawnChance && Manager.GetPlayer.Health < Manager.GetPlayer.maxHealth)
        {
            // Placed one unit from the player in the direction they last moved, taken from the
            // normalized difference between position and lastPos.
            Instantiate(Resources.Load("HealthDice"), Manager.GetPlayer.transform.position + (Manager.GetPlayer.transform.position - Manager.GetPlayer.lastPos).normalized, Quaternion.identity);
        }
        SetDoorsLocked(false);
        Manager.AllowTeleport = true;
        RuntimeManager.PlayOneShot("event:/Environment/DoorOpen");
    }

    void SpawnEnemies()
    {
        // Tries up to 50 random groups and keeps the first whose size is strictly between
        // minEnemyCount and maxEnemyCount; with 0 and 10 that means 1 to 9 enemies. If none fits,
        // the last group tried is used. enemyGroups must hold at least one group.
        EnemyGroup chosenGroup = enemyGroups[Random.Range(0, enemyGroups.Length)];
        for (int i = 0; i < 50; i++)
        {
            chosenGroup = enemyGroups[Random.Range(0, enemyGroups.Length)];
            int count = chosenGroup.enemiesToSpawn.Length;
            if (count > minEnemyCount && count < maxEnemyCount) break;
        }
        enemyParent = new GameObject("Enemies");
        enemyParent.transform.parent = transform;
        for (int i = 0; i < chosenGroup.enemiesToSpawn.Length; i++)
        {
            Vector3 melee = GetTypeSpecificSpawnpoint(EnemyType.Melee);

            // Each enemy goes to a spawn point that accepts its EnemyType, jittered within 0.25
            // units, and keeps its prefab's rotation.
            GameObject enemy = Instantiate(chosenGroup.enemiesToSpawn[i], GetTypeSpecificSpawnpoint(chosenGroup.enemiesToSpawn[i].GetComponent<IEnemy>().EnemyType) + (Vector3)Random.insideUnitCircle * 0.25f, chosenGroup.enemiesToSpawn[i].transform.rotation);
            enemy.GetComponent<IEnemy>().AddToRoom(onEnemyDeath);
            enemy.transform.parent = enemyParent.transform;
            enemiesInRoom++;
        }
        // The group stays hidden until DiscoverRoom activates it.
        enemyParent.SetActive(false);
    }

    Vector3 GetTypeSpecificSpawnpoint(EnemyType type)
    {
        if (spawnPoints.Length != 0)
        {
            List<int> spawnPointOptions = new List<int>();
            // The array is refreshed from the children on every call; the Length check above needs
            // it already non-null.
            spawnPoints = GetComponentsInChildren<Room_SpawnPoint>();

            for (int i = 0; i < spawnPoints.Length; i++)
            {
                if (spawnPoints[i].HasEnemyType(type))
                {
                    spawnPointOptions.Add(i);
                }
            }
            // Falls back to any spawn point when none accepts the type, and to the room's own
            // position when the room has no spawn points.
            if (spawnPointOptions.Count != 0)
            {
                return spawnPoints[spawnPointOptions[Random.Range(0, spawnPointOptions.Count)]].Position;
            }
            else
            {
                return spawnPoints[Random.Range(0, spawnPoints.Length)].Position;
            }
        }
        return transform.position;
    }

    /// <summary>
    /// Unlike Room_SpawnPoint.Position, this returns the spawn point's exact transform position
    /// with no radius offset.
    /// </summary>
    public Vector3 GetRandomSpawnpoint
    {
        get
        {
            // An empty cache is re-queried once before falling back to the room position; a null
            // cache is not handled here.
            if (spawnPoints.Length == 0)
            {
                spawnPoints = GetComponentsInChildren<Room_SpawnPoint>();
                if (spawnPoints.Length == 0)
                {
                    return transform.position;
                }
                else
                {
                    return spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
                }
            }
            else
            {
                return spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
            }
        }
    }

    Vector2 GenerateRandomDoorOffset(Direction dir)
    {
        float x = 0;
        float y = 0;

        switch (dir)
        {
            case Direction.None:
                break;
            case Direction.Up:
                // Up gives y of 6 or 7 and x from -5 to 4 with the exclusive int upper bound.
                y = Random.Range(6, yMaxRandom);
                x = Random.Range(-xMaxRandom, xMaxRandom);
                break;
            case Direction.Down:
                y = Random.Range(-6, -yMaxRandom);
                x = Random.Range(-xMaxRandom, xMaxRandom);
                break;
            case Direction.Left:
                // Left uses yMaxRandom for x as well, so x is 5 to 7 before negation.
                y = Random.Range(-yMaxRandom, yMaxRandom);
                x = Random.Range(5, yMaxRandom);
                x = -x;
                break;
            case Direction.Right:
                y = Random.Range(-yMaxRandom, yMaxRandom);
                // With xMaxRandom at 5 this range collapses and x is always 5.
                x = Random.Range(5, xMaxRandom);
                break;
            default:
                break;
        }
        // Only y is scaled by this room's vertical scale; x is returned as rolled.
        return new Vector2(x, y * transform.localScale.y);
    }
    
    /// <summary>
    /// Each call handles at most the door at index doorNumber, then passes the next index to
    /// WorldGenManager.FinishSpawn and ends, which drives generation one door at a time.
    /// </summary>
    public IEnumerator GenerateRooms(int doorNumber)
    {
        float spawnWaitTime = 0.08f;
        if (roomDepth == 0)
        {
            // Only the root measures and registers itself here; child rooms are registered by the
            // parent that placed them.
            GenerateRoomRect();
            WorldGenManager.AddRoomToSpawnedRooms(gameObject, RoomRect);
        }
        if (roomDepth < (WorldGenManager.MaxDepth + 1))
        {
            doors = GetComponentsInChildren<Room_Door>();
            for (int i = doorNumber; i < doors.Length; i++)
            {
                if (!doors[i].doorAttached)
                {
                    RoomType spawnedRoomType = RoomType.Normal;
                    bool isTreasureRoom = false;
                    GameObject spawnedroom = null;
                    GameObject roomPrefab = null;
                    bool suitableLocationFound = false;

                    // A room at maximum depth that hasn't produced its portal yet asks for a
                    // portal room; otherwise rooms other than the root may ask for a treasure
                    // room.
                    if (roomDepth == WorldGenManager.MaxDepth && !portalRoomSpawned)
                    {
                        spawnedRoomType = RoomType.Portal;
                    }
                    else if (WorldGenManager.TreasureSpawnChance > 0.55f && roomDepth != 0)
                    {
                        spawnedRoomType = RoomType.Treasure;
                        isTreasureRoom = true;
                    }
                    // The new room needs a door facing back toward this one, so the request uses
                    // the opposite direction.
                    roomPrefab = WorldGenManager.GetARoomToSpawn(GetOppositeDirection(doors[i].doorDirection), spawnedRoomType, gameObject);
                    // With no matching prefab, this door is closed off and the next index is
                    // handed on.
                    if (!roomPrefab)
                    {
                        doors[i].DisableDoor();
                        WorldGenManager.FinishSpawn(this, i + 1, doors.Length);
                        break;
                    }
                    // Spawned at a random point up to 10000 units away with z flattened to 0, then
                    // measured before being moved into place.
                    spawnedroom = Instantiate(roomPrefab, Random.insideUnitCircle * 10000, Quaternion.identity);
                    Vector3 roomPos = spawnedroom.transform.position;
                    roomPos.z = 0;
                    spawnedroom.transform.position = roomPos;
                    Room_Manager spawnedRoomManager = spawnedroom.GetComponent<Room_Manager>();
                    spawnedRoomManager.roomType = spawnedRoomType;
                    spawnedRoomManager.showPos = false;
                    Room_Door door = spawnedRoomManager.GetDoorFacingDir(GetOppositeDirection(doors[i].doorDirection));
                    Vector3 doorPos = door.transform.position;

                    Vector3 doorOffset = spawnedroom.transform.position - doorPos;
                    Vector2 doorOffsetVector = GenerateRandomDoorOffset(doors[i].doorDirection);
                    // doorOffset puts the new room's matching door on this door, and the random
                    // offset pushes it out. Example: parent door at (10,0), new door 4 left of its
                    // pivot, Right offset (5,y) gives roomLocation (19,y), so the new door sits at
                    // (15,y).
                    Vector3 roomLocation = doors[i].transform.position + doorOffset + Vector3.right * doorOffsetVector.x + Vector3.up * doorOffsetVector.y;

                    int attemptsLeft = 50;

                    // Up to 50 placements; an overlap destroys the candidate and rolls a new
                    // prefab and offset, while a blocked line of sight only uses up an attempt.
                    while (attemptsLeft-- > 0)
                    {
                        spawnedroom.transform.position = roomLocation;

                        Rect roomRectOffset = spawnedRoomManager.GenerateRoomRect();
                        if (WorldGenManager.CheckforRectOverlap(roomRectOffset))
                        {
                            Destroy(spawnedroom);
                            roomPrefab = WorldGenManager.GetARoomToSpawn(GetOppositeDirection(doors[i].doorDirection), spawnedRoomType, gameObject);
                            spawnedroom = Instantiate(roomPrefab, Random.insideUnitCircle * 10000, Quaternion.identity);
                            roomPos = spawnedroom.transform.position;
                            roomPos.z = 0;
                            spawnedroom.transform.position = roomPos;
                            spawnedRoomManager = spawnedroom.GetComponent<Room_Manager>();
                            spawnedRoomManager.roomType = spawnedRoomType;
                            doorPos = spawnedRoomManager.GetDoorFacingDir(GetOppositeDirection(doors[i].doorDirection)).transform.position;
                            doorOffset = spawnedroom.transform.position - doorPos;

                            //assign new offset vector
                            doorOffsetVector = GenerateRandomDoorOffset(doors[i].doorDirection);
                            roomLocation = doors[i].transform.position + doorOffset + Vector3.right * doorOffsetVector.x + Vector3.up * doorOffsetVector.y;
                        }
                        else
                        {
                            Room_Door doorToAttachTo = spawnedRoomManager.GetDoorFacingDir(GetOppositeDirection(doors[i].doorDirection));
                            if (doorToAttachTo)
                                doorToAttachTo.doorAttached = true;
                            else
                            {
                                Destroy(spawnedroom);
                                WorldGenManager.FinishSpawn(this, i + 1, doors.Length);
                                doors[i].DisableDoor();
                                break;
                            }
                            // The ray starts 2 units out from this door and aims at 1 unit out
                            // from the new door. Any non-trigger Default-layer hit between them
                            // rejects the placement.
                            Vector2 rayOrigin = doors[i].transform.position + DirectionToVector(doors[i].doorDirection) * 2;

                            Vector2 toAttachDir = doorToAttachTo.transform.position + DirectionToVector(doorToAttachTo.doorDirection) - (doors[i].transform.position + DirectionToVector(doors[i].doorDirection) * 2);
                            if (Physics.Raycast(rayOrigin, toAttachDir, toAttachDir.magnitude, layerMask, QueryTriggerInteraction.Ignore))
                            {
                                continue;
                            }
                            else
                            {
                                suitableLocationFound = true;
                                break;
                            }

                        }
                    }

                    //Destro the room if there isnt a place in the locaition found
                    if (!suitableLocationFound)
                    {
                        // Outlines the rejected room in blue for ten seconds before it is
                        // destroyed and this door is closed.
                        DrawRect(spawnedroom.GetComponent<Room_Manager>().GenerateRoomRect(), Color.blue, 10);
                        Destroy(spawnedroom);
                        yield return new WaitForSecondsRealtime(spawnWaitTime);
                        doors[i].DisableDoor();
                        WorldGenManager.FinishSpawn(this, i + 1, doors.Length);
                        break;
                    }

                    spawnedroom.transform.position = roomLocation;
                    Room_TunnelSpawner tunnel = Instantiate(Resources.Load<GameObject>("Tunnel")).GetComponent<Room_TunnelSpawner>();
                    // The tunnel runs from this door to the spot where the new room's door ends
                    // up, roomLocation minus doorOffset.
                    tunnel.GenerateTunnel(doors[i].transform.position, (roomLocation - doorOffset), doors[i].doorDirection, doors[i].doorDirection);
                    spawnedroom.GetComponent<Room_Manager>().roomDepth = roomDepth + 1;
                    adjacentRooms.Add(tunnel.tunnel);

                    if (spawnedroom != null)
                    {
                        spawnedRoomManager.roomType = spawnedRoomType;

                        if (spawnedRoomType == RoomType.Treasure)
                        {
                            Room_SpawnPoint[] spawnpoints = spawnedroom.GetComponentsInChildren<Room_SpawnPoint>();
                            
                            WorldGenManager.AddTreasureRoom();
                        }
                        // Registered with a freshly computed rect, which also fills the child's
                        // RoomRect before its Start uses it.
                        WorldGenManager.AddRoomToSpawnedRooms(spawnedroom, spawnedroom.GetComponent<Room_Manager>().GenerateRoomRect());
                        adjacentRooms.Add(spawnedroom);
                        // Back-links are added only below the root, so the root room's own list
                        // holds just its children and tunnels.
                        if (roomDepth > 0)
                        {
                            spawnedroom.GetComponent<Room_Manager>().adjacentRooms.Add(gameObject);
                            spawnedroom.GetComponent<Room_Manager>().adjacentRooms.Add(tunnel.tunnel);
                        }
                        spawnedroom.GetComponent<Room_Manager>().IsTreasureRoom = isTreasureRoom;
                    }


                    // Only the spawner is destroyed; the tunnel object it built stays referenced
                    // in adjacentRooms.
                    Destroy(tunnel.gameObject);
                    doors[i].doorAttached = true;
                    if (spawnedRoomType == RoomType.Portal){
                        spawnedroom.GetComponent<Room_Manager>().IsPortalRoom = true;
                        WorldGenManager.AddPortalRoomToSpawnedRooms(spawnedroom);
                        portalRoomSpawned = true;
                        // After a portal, this room stops expanding; the coroutine started next
                        // begins past the last door, so its door loop runs no iterations.
                        i = doors.Length;
                        StartCoroutine(GenerateRooms(i + 1));
                        // Every door still unattached is disabled so the portal room's parent has
                        // no open exits.
                        for (int d = 0; d < doors.Length; d++)
                        {
                            if (!doors[d].doorAttached)
                            {
                                foreach (var item in WorldGenManager.instance.spawnedRooms)
                                {
                                    item.GetComponent<Room_Manager>().GetDoorFacingDir(GetOppositeDirection(doors[d].doorDirection));
                                }
                                doors[d].DisableDoor();
                            }
                        }
                        yield return new WaitForSecondsRealtime(spawnWaitTime);
                        WorldGenManager.FinishSpawn(this, doors.Length, doors.Length);
                        break;
                    }

                }
                yield return new WaitForSecondsRealtime(spawnWaitTime);
                print("Spawn finished for " + name);
                WorldGenManager.FinishSpawn(this, i + 1, doors.Length);
                break;
            }
        }
        else
        {
            // Past maximum depth no rooms are added: every free door is disabled and spawning is
            // reported finished without waiting.
            for (int d = 0; d < doors.Length; d++)
            {
                if (!doors[d].doorAttached)
                {
                    foreach (var item in WorldGenManager.instance.spawnedRooms)
                    {
                        item.GetComponent<Room_Manager>().GetDoorFacingDir(GetOppositeDirection(doors[d].doorDirection));
                    }
                    doors[d].DisableDoor();
                }
            }
            print("Spawn finished for " + name);
            WorldGenManager.FinishSpawn(this, doors.Length, doors.Length);
        }
    }

    /// <summary>
    /// Closes every door of this room that no room was attached to.
    /// </summary>
    public void DisableDoors()
    {
        for (int d = 0; d < doors.Length; d++)
        {
            if (!doors[d].doorAttached)
            {
                foreach (var item in WorldGenManager.instance.spawnedRooms)
                {
                    item.GetComponent<Room_Manager>().GetDoorFacingDir(GetOppositeDirection(doors[d].doorDirection));
                }
                doors[d].DisableDoor();
            }
        }
    }

    /// <summary>
    /// Starts from a 1x1 rect at the pivot and grows it to include each child 3D collider's
    /// transform position. Only those centres count, not the collider bounds.
    /// </summary>
    public Rect GenerateRoomRect()
    {
        Rect rect = new Rect();
        rect.Set(transform.position.x, transform.position.y, 1, 1);
        foreach (var item in GetComponentsInChildren<Collider>())
        {
            if (rect.Contains(item.transform.position))
            {
                continue;
            }
            if (item.transform.position.x - transform.position.x > 0)
            {
                if (item.transform.position.x > rect.xMax)
                {
                    rect.xMax = item.transform.position.x;
                }
            }
            else if (item.transform.position.x - transform.position.x < 0)
            {
                if (item.transform.position.x < rect.xMin)
                    rect.xMin = item.transform.position.x;
            }
            if (item.transform.position.y - transform.position.y > 0)
            {
                if (item.transform.position.y > rect.yMax)
                {
                    rect.yMax = item.transform.position.y;
                }
            }
            else if (item.transform.position.y - transform.position.y < 0)
            {
                if (item.transform.position.y < rect.yMin)
                    rect.yMin = item.transform.position.y;
            }
        }

        Vector2 temp = rect.size;
        // Growing the size keeps the min corner fixed, and the next line moves the centre back.
        // For example (0,0) size (10,8) becomes size (11,8.8) with min (-0.5,-0.4), still centred
        // on (5,4).
        rect.size = rect.size * 1.1f;
        rect.center = rect.center -  (rect.size - temp) / 2f;
        RoomRect = rect;
        return rect;
    }

    /// <summary>
    /// Also overwrites this room's doors array. Returns the first door facing dir that is either
    /// unattached or not disabled, or null if none.
    /// </summary>
    public Room_Door GetDoorFacingDir(Direction dir)
    {
        doors = GetComponentsInChildren<Room_Door>();
        foreach (var door in doors)
        {
            if (door.doorDirection == dir)
            {
                if (!door.doorAttached || !door.doorDisabled)
                    return door;
            }
        }
        return null;
    }
}
