/*
 * Builds a tunnel between two points out of floor, wall and corner prefab clones, each placed at
 * this object's position plus a grid offset. GenerateTunnel moves this object to the start and a
 * child endpoint to the goal. It then lays straight runs with GenerateX or GenerateY and joins
 * them with one of four corner builders, picked by the endpoint's local offset and the start and
 * end directions. A running column x and row y, kept as magnitudes and signed at each call, tell
 * each piece where the previous one stopped, so the calls must keep this order.
 */
using UnityEngine;

public class Room_TunnelSpawner : MonoBehaviour
{
    /// <summary>
    /// The endpoint's local offset from this transform drives every branch below. If none is set,
    /// GenerateTunnel creates a child named End.
    /// </summary>
    public Transform endpoint;
    public bool spawnTunnel;
    public GameObject rightwall;
    public GameObject frontwall;
    public GameObject backwall;
    public GameObject leftwall;
    public GameObject floor;
    [HideInInspector]
    public GameObject tunnel;

    public Direction StartDir;
    public Direction EndDir;

    /// <summary>
    /// Height of one tile row. A horizontal run is two tiles tall, with tiles centred 0.75 above
    /// and below its row line and walls at 2.25.
    /// </summary>
    private float yScale = 1.5f;

    /// <summary>
    /// Builds a tunnel for the world points from and to. Every call makes a new root object and
    /// points tunnel at it.
    /// </summary>
    public void GenerateTunnel(Vector3 from, Vector3 to, Direction startDir, Direction endDir)
    {
        if (!endpoint)
        {
            GameObject end = new GameObject("End");
            endpoint = end.transform;
            end.transform.parent = transform;
        }

        bool straight = false;

        transform.position = from;
        endpoint.transform.position = to;

        StartDir = startDir;
        EndDir = endDir;

        // Every piece is parented under this root, which has no parent itself. Its name carries
        // the endpoint offset.
        tunnel = new GameObject("Tunnel" + endpoint.localPosition.ToString());

        int x = 0;
        float y = 0;

        bool right = endpoint.transform.localPosition.x > 0;

        if (StartDir == Direction.Right || StartDir == Direction.Left)
        {
            // Half the horizontal distance: the first run covers it, a corner turns, and the last
            // run covers the rest. For a goal at (10, 6) ending Right, xEnd is 5 and GenerateX
            // lays columns 1 to 4. Then x becomes 5 for an XY corner and y becomes 3, GenerateY
            // lays rows 3 and 4.5, and y becomes 6. A YX corner follows, x becomes 7, and the last
            // run lays columns 7 to 10.
            float xEnd = Mathf.Abs(endpoint.localPosition.x) / 2;

            // A goal less than one unit above or below counts as straight, so only one run is
            // laid.
            straight = Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.y)) == 0;

            if (!straight)
            {
                x++;

                // xEnd - xEnd % 1 drops the fraction. GenerateX leaves x on the last column it
                // placed, not past it, which is why x++ follows.
                GenerateX(ref x, y, xEnd - xEnd % 1, tunnel);

                // A vertical offset of about one row (|dy| / 1.5 rounding to 1) leaves no room for
                // a vertical run. An XX corner is used instead, and it advances x by three and y
                // by one row.
                if (Mathf.RoundToInt(Mathf.Abs(endpoint.localPosition.y) / yScale) != 1)
                {
                    x++;
                    GenerateXtoYCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, endpoint.localPosition);
                    y += 2 * yScale;
                }
                else
                {
                    x++;
                    GenerateXtoXCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, endpoint.localPosition);
                    x += 2;
                    y += 1 * yScale;
                }

                // Only goals three or more rows away get a vertical run. The rightwall piece is
                // left out when the goal lies at positive x, and the leftwall piece otherwise.
                // This applies to the first two rows when the goal is above and to none when it is
                // below.
                if (Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.y) / yScale) >= 3)
                {
                    GenerateY(x, ref y, Mathf.Abs(endpoint.localPosition.y), tunnel, !right, right, endpoint.localPosition.y < 0 ? 0 : 2);
                    y += 1 * yScale;
                }
            }
            else
            {
                x++;

                // xMax is |dx| + 2, so for dx = 10 columns 1 to 11 are placed.
                GenerateX(ref x, y, Mathf.Abs(endpoint.localPosition.x) + 2, tunnel);
            }

            // Up, Down and None add nothing after a horizontal start.
            switch (EndDir)
            {
                case Direction.None:
                    break;
                case Direction.Up:
                    break;
                case Direction.Down:
                    break;
                case Direction.Left:
                    if (!straight)
                    {
                        // Skipped when the XX corner was used, since its x += 2 already leads into
                        // the final horizontal run.
                        if (Mathf.RoundToInt(Mathf.Abs(endpoint.localPosition.y) / yScale) != 1)
                        {
                            GenerateYtoXCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, Vector3.left + Vector3.up * endpoint.localPosition.y);
                            x += 2;
                        }
                    }

                    if (!straight)
                    {
                        // The bound x + xEnd + xEnd % 1 - 1 makes the two runs cover |dx| between
                        // them. For dx = 11, xEnd is 5.5: the first run lays columns 1 to 4, and
                        // after the corners this one lays columns 7 to 11.
                        GenerateX(ref x, y, x + xEnd + xEnd % 1 - 1, tunnel);
                    }

                    break;
                case Direction.Right:
                    if (!straight)
                    {
                        if (Mathf.RoundToInt(Mathf.Abs(endpoint.localPosition.y) / yScale) != 1)
                        {
                            GenerateYtoXCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, Vector3.right + Vector3.up * endpoint.localPosition.y);
                            x += 2;
                        }
                    }

                    if (!straight)
                    {
                        GenerateX(ref x, y, x + xEnd + xEnd % 1 - 1, tunnel);
                    }    

                    break;
                default:
                    break;
            }
        }
        else
        {
            straight = Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.x)) == 0;

            // The first row sits at 1.5. Each GenerateY call in this branch leaves both side walls
            // off its first row (ignoreCountMax 1).
            y += 1 * yScale;

            if (straight)
            {
                // Covers |dy| plus one extra row. For dy = 6, rows 1.5 to 6 are laid and y ends at
                // 6.
                GenerateY(x, ref y, Mathf.Abs(endpoint.localPosition.y) + 1 * yScale, tunnel, true, true, 1);
            }
            float yEnd = Mathf.Abs(endpoint.localPosition.y) / 2;
            if (!straight)
            {
                // yEnd - yEnd % yScale rounds half the distance down to whole rows. For dy = 9,
                // yEnd is 4.5 and rows 1.5 and 3 are laid.
                GenerateY(x, ref y, yEnd - yEnd % yScale, tunnel, true, true, 1);

                y += 1 * yScale;

                // A goal about one unit to the side gets a YY corner, which jogs one column and
                // carries on vertically. Otherwise a YX corner turns toward the goal, and a
                // horizontal run up to |dx| follows unless the offset is about two units.
                if (Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.x)) != 1)
                {
                    GenerateYtoXCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, endpoint.localPosition);
                    x += 2;

                    if (Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.x)) != 2)
                    {
                        GenerateX(ref x, y, Mathf.Abs(endpoint.localPosition.x), tunnel);
                        x++;
                    }
                }
                else
                {
                    GenerateYtoYCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, endpoint.localPosition);
                    x++;

                    y += 2 * yScale;

                    GenerateY(x, ref y, y + yEnd - yScale, tunnel, false, false, 1);
                }
            }

            // After a vertical start only Up and Down add a final turn, and only when the tunnel
            // is not straight and the YX branch above was taken.
            switch (EndDir)
            {
                case Direction.None:
                    break;
                case Direction.Up:
                    if (!straight)
                    {
                        if (Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.x)) != 1)
                        {
                            GenerateXtoYCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, Vector3.up + Vector3.right * endpoint.localPosition.x);
                            // Here y moves two rows with the sign of the goal's y; the Down case
                            // adds an unsigned two rows.
                            y += 2 * Mathf.Sign(endpoint.localPosition.y) * yScale;

                            GenerateY(x, ref y, y + yEnd - yScale, tunnel, !right, right, 2);
                        }
                    }
                    break;
                case Direction.Down:
                    if (!straight)
                    {
                        if (Mathf.FloorToInt(Mathf.Abs(endpoint.localPosition.x)) != 1)
                        {
                            GenerateXtoYCorner(x * (int)Mathf.Sign(endpoint.localPosition.x), y * Mathf.Sign(endpoint.localPosition.y), tunnel, Vector3.down + Vector3.right * endpoint.localPosition.x);
                            y += 2 * yScale;

                            // ignoreCountMax 0 keeps every wall. This last run is a fixed four
                            // rows from the new y.
                            GenerateY(x, ref y, y + 4 * yScale, tunnel, !right, right, 0);
                        }
                    }
                    break;
                case Direction.Left:
                    break;
                case Direction.Right:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Lays a 2-by-3 floor block for a one-row sidestep between horizontal runs, with walls around
    /// it, under its own XX Corner parent. x and y arrive already signed by the caller, and end
    /// only supplies direction signs.
    /// </summary>
    private void GenerateXtoXCorner(int x, float y, GameObject tunnel, Vector3 end)
    {
        float yMod = Mathf.Sign(end.y) * yScale;
        float xMod = Mathf.Sign(end.x);
        // xDirMod adds one to the wall columns when the goal lies at negative x, and xMod then
        // flips their offsets toward the goal's x side.
        int xDirMod = xMod < 0 ? 1 : 0;

        GameObject cornerParent = new GameObject("XX Corner");
        cornerParent.transform.parent = tunnel.transform;

        float xPos = -0.5f;

        GameObject sideWallForCorner = xMod < 0 ? rightwall : leftwall;
        GameObject sideWallForEntrance = xMod > 0 ? rightwall : leftwall;
        GameObject regularWallForCorner = yMod < 0 ? frontwall : backwall;
        GameObject regularWallForEntrance = yMod > 0 ? frontwall : backwall;

        Instantiate(regularWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 1 * xMod, y + 1.5f * -yMod), regularWallForCorner.transform.rotation).transform.parent = cornerParent.transform;
        Instantiate(regularWallForCorner, transform.position + new Vector3(xPos + x + xDirMod, y + 1.5f * -yMod), regularWallForCorner.transform.rotation).transform.parent = cornerParent.transform;

        Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y - 0.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;
        // When the goal is below, two more corner side walls and one entrance side wall are added.
        if (yMod < 0)
        {
            Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y - 2.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;
            Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y - 1.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;

            Instantiate(sideWallForEntrance, transform.position + new Vector3(xPos + x + xDirMod - xMod, y + 1.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;
        }

        Instantiate(regularWallForEntrance, transform.position + new Vector3(xPos + x + 1, y + 2.5f * yMod), regularWallForEntrance.transform.rotation).transform.parent = cornerParent.transform;
        Instantiate(regularWallForEntrance, transform.position + new Vector3(xPos + x, y + 2.5f * yMod), regularWallForEntrance.transform.rotation).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x + 1, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(xPos + x + 1, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(xPos + x, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x + 1, y + 1.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x, y + 1.5f * yMod), Quaternion.identity).transform.parent = cornerParent.transform;
    }

    /// <summary>
    /// Lays a 2-by-2 floor block where a horizontal run turns vertical. It adds an entrance wall
    /// pair on the side away from the goal's y, and a side wall column at x + 1.5 toward the goal's
    /// x side.
    /// </summary>
    private void GenerateXtoYCorner(int x, float y, GameObject tunnel, Vector3 end)
    {
        float yMod = Mathf.Sign(end.y) * yScale;
        float xMod = Mathf.Sign(end.x);
        int xDirMod = xMod < 0 ? 1 : 0;

        GameObject cornerParent = new GameObject("XY Corner");
        cornerParent.transform.parent = tunnel.transform;

        float xPos = -0.5f;
        GameObject sideWallForCorner = xMod < 0 ? rightwall : leftwall;
        GameObject regularWallForEntrance = yMod < 0 ? frontwall : backwall;

        Instantiate(regularWallForEntrance, transform.position + new Vector3(xPos + x + xDirMod + 1 * xMod, y + 1.5f * -yMod), regularWallForEntrance.transform.rotation).transform.parent = cornerParent.transform;
        Instantiate(regularWallForEntrance, transform.position + new Vector3(xPos + x + xDirMod, y + 1.5f * -yMod), regularWallForEntrance.transform.rotation).transform.parent = cornerParent.transform;

        // When the goal is below, the side column gains tiles at 2.25 and 3.75 above the row. The
        // top tile keeps its object but hides its first child's sprite.
        if (yMod < 0)
        {
            GameObject wall = Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y + 2.5f * yScale), Quaternion.identity);
            wall.transform.parent = cornerParent.transform;
            wall.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

            Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y + 1.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        }
        Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(sideWallForCorner, transform.position + new Vector3(xPos + x + xDirMod + 2 * xMod, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x + 1, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(xPos + x + 1, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(xPos + x, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(xPos + x, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
    }

    /// <summary>
    /// Turns a vertical run horizontal with a 2-by-2 floor block, a wall pair on the goal's y side,
    /// and a side wall column on the side away from the goal's x.
    /// </summary>
    private void GenerateYtoXCorner(int x, float y, GameObject tunnel, Vector3 end)
    {
        float yMod = Mathf.Sign(end.y) * yScale;
        float xMod = Mathf.Sign(end.x);
        // Combined with 2 * xMod, the side wall lands at x - 1.5 for a goal at positive x (-0.5 -
        // 3 + 2) and at x + 1.5 for negative x (-0.5 + 4 - 2).
        int wallMod = xMod < 0 ? 4 : -3;
        int xDirMod = xMod > 0 ? 1 : 0;

        GameObject cornerParent = new GameObject("YX Corner");
        cornerParent.transform.parent = tunnel.transform;

        GameObject sideWall = xMod > 0 ? rightwall : leftwall;
        GameObject wall = yMod > 0 ? frontwall : backwall;

        Instantiate(wall, transform.position + new Vector3(-0.5f + x + xDirMod, y + 1.5f * yMod), wall.transform.rotation).transform.parent = cornerParent.transform;
        Instantiate(wall, transform.position + new Vector3(-0.5f + x + xDirMod + 1 * -xMod, y + 1.5f * yMod), wall.transform.rotation).transform.parent = cornerParent.transform;

        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 0.5f * -yMod), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y - 0.5f * -yMod), Quaternion.identity).transform.parent = cornerParent.transform;

        // When the goal is above, two more side tiles go above at 2.25 and 3.75, and the top one's
        // first child sprite is hidden.
        if (yMod > 0)
        {
            Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 1.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

            GameObject wallObj = Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 2.5f * yScale), Quaternion.identity);
            wallObj.transform.parent = cornerParent.transform;
            wallObj.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }

        Instantiate(floor, transform.position + new Vector3(-0.5f + x + 1, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(-0.5f + x + 1, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(-0.5f + x, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(-0.5f + x, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
    }

    /// <summary>
    /// Jogs a vertical run by one column. It lays a 3-by-2 floor block over x - 0.5, x + 0.5 and x
    /// + 1.5 * xMod, with side walls on both sides and end walls facing opposite ways.
    /// </summary>
    private void GenerateYtoYCorner(int x, float y, GameObject tunnel, Vector3 end)
    {
        float yMod = Mathf.Sign(end.y) * yScale;
        float xMod = Mathf.Sign(end.x);
        int wallMod = xMod < 0 ? 4 : -3;
        int xDirMod = xMod > 0 ? 1 : 0;

        GameObject cornerParent = new GameObject("YY Corner");
        cornerParent.transform.parent = tunnel.transform;

        GameObject sideWall = xMod > 0 ? rightwall : leftwall;
        GameObject oppSideWall = xMod < 0 ? rightwall : leftwall;

        GameObject wallExit = yMod > 0 ? frontwall : backwall;
        GameObject wallEntrance = yMod < 0 ? frontwall : backwall;

        Instantiate(wallExit, transform.position + new Vector3(-0.5f + x + xDirMod + 1 * -xMod, y + 1.5f * yMod), wallExit.transform.rotation).transform.parent = cornerParent.transform;

        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 0.5f * -yMod), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(wallEntrance, transform.position + new Vector3(-0.5f * -xMod + x + 1 * xMod, y + 1.5f * -yMod), wallEntrance.transform.rotation).transform.parent = cornerParent.transform;

        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y - 0.5f * -yMod), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 1.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(sideWall, transform.position + new Vector3(-0.5f + x + wallMod + 2 * xMod, y + 2.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        // The opposite side column at x + 2.5 * xMod gets two tiles, plus two more above when the
        // goal is below.
        Instantiate(oppSideWall, transform.position + new Vector3(x + 2.5f * xMod, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(oppSideWall, transform.position + new Vector3(x + 2.5f * xMod, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        if (yMod < 0)
        {
            Instantiate(oppSideWall, transform.position + new Vector3(x + 2.5f * xMod, y + 1.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
            Instantiate(oppSideWall, transform.position + new Vector3(x + 2.5f * xMod, y + 2.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        }

        Instantiate(floor, transform.position + new Vector3(-0.5f * -xMod + x + 1 * xMod, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(-0.5f * -xMod + x + 1 * xMod, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(-0.5f + x + 1, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(-0.5f + x + 1, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;

        Instantiate(floor, transform.position + new Vector3(-0.5f + x, y - 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
        Instantiate(floor, transform.position + new Vector3(-0.5f + x, y + 0.5f * yScale), Quaternion.identity).transform.parent = cornerParent.transform;
    }

    /// <summary>
    /// Lays one column for each i from x up to but not including xMax: two floor tiles, a frontwall
    /// above and a backwall below, mirrored by the goal's signs. Column centre is sign(dx) * (i -
    /// 0.5). x is left on the last i placed, or unchanged if the loop never runs.
    /// </summary>
    private void GenerateX(ref int x, float y, float xMax, GameObject tunnel)
    {
        int ySign = (int)Mathf.Sign(endpoint.localPosition.y);
        int xSign = (int)Mathf.Sign(endpoint.localPosition.x);

        for (int i = x; i < xMax; i++)
        {
            Instantiate(floor, transform.position + new Vector3(0.5f * -xSign + Mathf.Sign(endpoint.localPosition.x) * i, ySign * y - 0.5f * yScale), Quaternion.identity).transform.parent = tunnel.transform;
            Instantiate(floor, transform.position + new Vector3(0.5f * -xSign + Mathf.Sign(endpoint.localPosition.x) * i, ySign * y + 0.5f * yScale), Quaternion.identity).transform.parent = tunnel.transform;

            Instantiate(frontwall, transform.position + new Vector3(0.5f * -xSign + Mathf.Sign(endpoint.localPosition.x) * i, ySign * y + 1.5f * yScale), frontwall.transform.rotation).transform.parent = tunnel.transform;
            Instantiate(backwall, transform.position + new Vector3(0.5f * -xSign + Mathf.Sign(endpoint.localPosition.x) * i, ySign * y - 1.5f * yScale), backwall.transform.rotation).transform.parent = tunnel.transform;

            x = i;
        }
    }

    /// <summary>
    /// Lays one row per yScale step from y while below yMax: two floor tiles at x ± 0.5 and a wall
    /// on each side. For the first ignoreCountMax rows the flagged sides get no wall. y ends on the
    /// last row laid, or is unchanged if none is.
    /// </summary>
    private void GenerateY(int x, ref float y, float yMax, GameObject tunnel, bool ignoreLeft, bool ignoreRight, int ignoreCountMax)
    {
        int count = 0;

        int xSign = (int)Mathf.Sign(endpoint.localPosition.x);
        float yMod = Mathf.Sign(endpoint.localPosition.y) * yScale;

        for (float i = y; i < yMax; i += 1 * yScale)
        {
            // Row centre is sign(dy) * (i - 0.75), so for dy > 0 the row at i = 1.5 centres at
            // 0.75.
            Instantiate(floor, transform.position + new Vector3(xSign * x - 0.5f, 0.5f * -yMod + Mathf.Sign(endpoint.localPosition.y) * i), Quaternion.identity).transform.parent = tunnel.transform;
            Instantiate(floor, transform.position + new Vector3(xSign * x + 0.5f, 0.5f * -yMod + Mathf.Sign(endpoint.localPosition.y) * i), Quaternion.identity).transform.parent = tunnel.transform;

            if (!ignoreLeft || count >= ignoreCountMax)
            {
                Instantiate(leftwall, transform.position + new Vector3(xSign * x + 1.5f, 0.5f * -yMod + Mathf.Sign(endpoint.localPosition.y) * i), leftwall.transform.rotation).transform.parent = tunnel.transform;
            }
            if (!ignoreRight || count >= ignoreCountMax)
            {
                Instantiate(rightwall, transform.position + new Vector3(xSign * x - 1.5f, 0.5f * -yMod + Mathf.Sign(endpoint.localPosition.y) * i), rightwall.transform.rotation).transform.parent = tunnel.transform;
            }

            count++;

            y = i;
        }
    }
}
