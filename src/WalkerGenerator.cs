/*
 * Builds a grid level from a random walk and turns it into collision surfaces and spawn points.
 * Callers steer a cursor with Walk, StepTo, Branch and Reconnect, which append Cell records and
 * widen the bounds; MarkEmpty, EraseCell and InverseWalk carve cells back out. GenerateLevel runs
 * after walking: it rings cells with walls, joins adjacent walls into SurfaceBrain segments facing
 * the walked cells, then fills the ground, air and wall spawn lists, camera centres and loot.
 * ResetWalker clears lists and bounds before a new walk, and the dead flag on walls serves as a
 * visited marker while segments are built.
 */
using System.Collections.Generic;
using UnityEngine;

public class WalkerGenerator : MonoBehaviour
{
    public bool createSpawningRoom = true;
    public bool inverseWorld = false;
    public bool calculateLevelCenters = true;
    /// <summary>
    /// Every segment endpoint produced so far; Snapping compares new endpoints against these so
    /// neighbouring segments meet at shared vertices.
    /// </summary>
    private List<Vector2> snapPositions = new List<Vector2>();
    public bool debugging = true;
    public bool spacedoutSpawnPositions = false;
    public List<Vector2> groundpositions = new List<Vector2>();
    public List<Vector2> airpositions = new List<Vector2>();
    public List<Vector2> wallpositions = new List<Vector2>();
    /// <summary>
    /// floor ends up holding the smallest y reached and ceiling the largest, since Walk lowers
    /// floor and raises ceiling; column scans run from floor towards ceiling.
    /// </summary>
    public int ceiling = 0;
    public int floor = 0;
    public int left = 0;
    public int right = 0;
    public Vector2 lastcellposition = Vector2.zero;
    public Vector2 firstcellposition = Vector2.zero;
    /// <summary>
    /// Scales the random jitter Surface applies to segment endpoints; GenerateLevel overwrites it,
    /// and 0 leaves endpoints on the grid.
    /// </summary>
    private float wonkiness = 0.2f;
    /// <summary>
    /// Cell saved by Branch and returned to by Reconnect; null after ResetWalker until Branch runs.
    /// </summary>
    private Cell branch;
    /// <summary>
    /// Walked cells in walk order; a position walked twice holds several entries, and lookups
    /// return the earliest.
    /// </summary>
    private List < Cell> cells = new List<Cell>();
    private List<Cell> walls = new List<Cell>();
    /// <summary>
    /// Grid points recorded by MarkEmpty; AddWall will not place a wall on them.
    /// </summary>
    private List<Cell> empties = new List<Cell>();
    private int x = 0;
    private int y = 0;
    private int amountofpoints = 0;
    public bool spawnLoot = true;
    
    GameObject dotcontainer;
    GameObject wallcontainer;

    /// <summary>
    /// Width of the walked bounds.
    /// </summary>
    private int LevelWidth
    {
        get
        {
            // Example: cells walked from x = -2 to x = 5 give a width of 7, the distance between
            // the outer columns rather than the column count.
            int r = right - left;
            return r;
        }
    }
    private int LevelHeight
    {
        get
        {
            int r = floor - ceiling;
            return r;
        }
    }

    /// <summary>
    /// Starts floor and ceiling inverted so the first Walk sets both; left and right keep their
    /// current values here, unlike in ResetWalker.
    /// </summary>
    private void Awake()
    {
        x = y = 0;
        cells = new List<Cell>();
        walls = new List<Cell>();
        empties = new List<Cell>();
        ceiling = int.MinValue;
        floor = int.MaxValue;
        // Walks a fixed starter room at (0,0), (0,1), (1,1), (1,0), (2,0), all marked important,
        // and saves (2,0) as the branch point so later walking can resume there.
        if (createSpawningRoom)
        {
            Walk(0, 0, true);
            firstcellposition = cells[0].pos;
            Walk(0, 1, true);
            Walk(1, 0, true);
            Walk(0, -1, true);
            Walk(1, 0, true);
            Branch();
        }
        else
        {
            firstcellposition = Vector2.zero;
        }
    }

    private void Update()
    {
        amountofpoints = cells.Count;
    }

    /// <summary>
    /// Clears every list and the branch, inverts all four bounds so the next Walk sets them, and
    /// seeds one important cell at the origin; no GameObjects from earlier walks or surfaces are
    /// destroyed.
    /// </summary>
    public void ResetWalker()
    {
        branch = null;
        airpositions = new List<Vector2>();
        groundpositions = new List<Vector2>();
        wallpositions = new List<Vector2>();
        cells = new List<Cell>();
        walls = new List<Cell>();
        empties = new List<Cell>();
        snapPositions = new List<Vector2>();
        x = y = 0;
        right = ceiling = int.MinValue;
        left = floor = int.MaxValue;
        Walk(0, 0, true);
        firstcellposition = cells[0].pos;
        lastcellposition = Vector2.zero;
    }

    /// <summary>
    /// Converts the cursor to a Vector2 through the Cell constructor, which places grid point (x,y)
    /// at world (x,y).
    /// </summary>
    public Vector2 Position()
    {
        Cell c = new Cell(x, y);
        return c.pos;
    }

    /// <summary>
    /// Uses the first cell at (x,y), dead or not; a cell must already exist there, or the property
    /// access fails on null.
    /// </summary>
    public void EnemyFree(int x , int y)
    {
        GetCell(x, y, true).noEnemies = true;

    }
    
    /// <summary>
    /// Remembers the first live cell at the cursor; if none exists there, branch becomes null and a
    /// later Reconnect fails.
    /// </summary>
    public void Branch()
    {
        branch = GetCell(x, y);
    }

    /// <summary>
    /// Moves the cursor back to the saved branch cell without adding a cell, so the next Walk
    /// continues from there. Branch must have run since the last ResetWalker.
    /// </summary>
    public void Reconnect()
    {
        x = branch.x;
        y = branch.y;
    }

    /// <summary>
    /// Moves the cursor without adding a cell or touching the bounds; the next Walk links to
    /// whatever live cell, if any, sits at the new spot.
    /// </summary>
    public void StepTo(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Copies the cursor out through the ref parameters; their incoming values are ignored.
    /// </summary>
    public void GetPos(ref int x, ref int y)
    {
        x = this.x;
        y = this.y;
    }

    /// <summary>
    /// Adds a cell at cursor plus (xdir, ydir), linked as child to the first live cell at the old
    /// cursor (null if none), then moves the cursor and widens the bounds. Walk(0,0) adds a cell at
    /// the cursor itself, and revisiting a position adds a duplicate rather than reusing the cell.
    /// </summary>
    public void Walk(int xdir, int ydir, bool important = false)
    {
        Cell c = new Cell(x + xdir, y + ydir,GetCell(x,y));
        cells.Add(c);
        
        c.important = important;
        x = x + xdir;
        y = y + ydir;

        // Example: from (2,0), Walk(0,-1) moves to (2,-1); if floor was 0 it becomes -1 while
        // ceiling stays.
        if (y < floor)
        {
            floor = y;
        }
        if (y > ceiling)
        {
            ceiling = y;
        }
        if (x < left)
        {
            left = x;
        }
        if (x > right)
        {
            right = x;
        }

        // Debug markers are parented to this transform: teal for important cells, dark blue for
        // the rest.
        if(debugging)
        {
            GameObject point = new GameObject("cell");
            SpriteRenderer PointSkin = point.AddComponent<SpriteRenderer>();
            PointSkin.sprite = Resources.Load<Sprite>("sprites/white64");
            if (c.important)
            {

                PointSkin.color = new Color(0.2f, 0.8f, 0.7f, 0.5f);
            }
            else
            {
                PointSkin.color = new Color(0.2f, 0.3f, 0.4f, 0.5f);
            }
            point.transform.position = new Vector3(x, y);
            point.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            point.transform.parent = transform;

        }
       
    }

    /// <summary>
    /// Loops because Walk can store several cells at one position; every one is removed, dead ones
    /// included.
    /// </summary>
    public void EraseCell(int x, int y)
    {
        Cell c = GetCell(x, y, true);
        while (c != null)
        {
            cells.Remove(c);
            c = GetCell(x, y, true);
        }
    }

    /// <summary>
    /// Records the point before erasing so AddWall, through EmptySpace, never builds a wall over
    /// the carved-out spot.
    /// </summary>
    public void MarkEmpty(int x, int y)
    {
       
        empties.Add(new Cell(x, y));
        EraseCell(x, y);
    }

    /// <summary>
    /// Unlike EraseCell, removes only the first cell at (x,y), so a position walked twice stays
    /// occupied.
    /// </summary>
    public void InverseWalk(int x, int y)
    {
        Cell c = GetCell(x, y, true);
        if (c != null)
        {
            cells.Remove(c);
        }
        return;
    }

    /// <summary>
    /// Scans y from floor up to but excluding ceiling, so cells on the top row are never picked.
    /// Returns Vector2.zero when the column has no live cell.
    /// </summary>
    public Vector2 RandomPositionOnXAxis(int x)
    {                
        List<Vector2> columnCells = new List<Vector2>();
        for (int i = floor; i < ceiling; i++)
        {
            Cell c = GetCell(x, i);
            if (c!= null)
            {
                columnCells.Add(c.pos);
            }
            
        }
        if (columnCells.Count == 0)
        {
            return Vector2.zero;
        }
        return columnCells[Random.Range(0, columnCells.Count)];
    }

    /// <summary>
    /// Collects cells with a live wall directly above, scanning from ceiling down to but excluding
    /// floor. A non-negative index replaces the random pick without clamping, so it must be below
    /// the number of roof cells found.
    /// </summary>
    public Vector2 RoofPositionOnX(int x, int index = -1, bool printDebug = true)
    {
        List<Vector2> columnCells = new List<Vector2>();
        for (int i = ceiling; i > floor; i--)
        {
            Cell roofCell = GetCell(x, i );
            Cell bleh = GetWall(x, i + 1);

            if (roofCell != null && bleh != null)
            {
                columnCells.Add(roofCell.pos);
            }
        }
        if (columnCells.Count == 0)
        {
            if (printDebug)
            {
                print("no roof found in RoofPositionOnX(" + x + ");, level is" + LevelWidth + " units wide");
            }
            return Vector2.zero;
        }
        int i2 = Random.Range(0, columnCells.Count);
        if (index > -1)
        {
            i2 = index;
        }
        return columnCells[i2];
    }

    /// <summary>
    /// Counterpart of RoofPositionOnX for floors: a cell counts as ground when a live wall sits
    /// directly below it. Inverse worlds skip the grid and raycast instead. Example: three ground
    /// cells and index 7 clamp to the third; index -1 picks randomly.
    /// </summary>
    public Vector2 GroundPositionOnX(int x, int index = -1)
    {
        if (inverseWorld)
        {
            return ClosestGroundPosTo(x);
        }
        List<Vector2> columnCells = new List<Vector2>();
        for (int i = floor; i < ceiling; i++)
        {
            Cell groundcell = GetCell(x, i);
            Cell walllcell = GetWall(x, i - 1);
            
            if (groundcell != null && walllcell != null)
            {
                columnCells.Add(groundcell.pos);
            }
        }

        if (columnCells.Count == 0 )
        {
            if (debugging)
            {
                print("no ground found in GroundPositionOnX(" + x + ");, level is" + LevelWidth + " units wide");
            }
            return Vector2.zero;
        }
        int i2 = Random.Range(0, columnCells.Count);
        if (index > -1)
        {
            i2 = Mathf.Clamp(index, 0, columnCells.Count-1);
        }
        return columnCells[i2];
    }

    /// <summary>
    /// Casts 1000 units straight down from y = 500, so only surfaces between y = 500 and y = -500
    /// are found; a miss returns Vector2.zero.
    /// </summary>
    private Vector2 InverseGroundPosOnX(int x)
    {
        Vector2 p = new Vector2((float)x, 500);

        RaycastHit2D sghit = Physics2D.Raycast(p, Vector2.down, 1000f, GameSettings.SETTINGS.surfacemask);
        if (sghit.collider)
        {
            p = sghit.point;
        }
        else
        {
            p *= 0;
        }
        return p;
    }

    /// <summary>
    /// Searches outward from column x: counter 0,1,2,3,4,5 gives offsets 0,0,-1,+1,-2,+2, trying
    /// left before right at each distance. A result within 0.1 of the origin counts as a miss, and
    /// the loop only ends once some column returns a hit.
    /// </summary>
    public Vector2 ClosestGroundPosTo(int x)
    {
        Vector2 p = Vector2.zero;
        int counter = 0;
        while (p.magnitude < 0.1f)
        {
            int i = counter / 2;
            if (counter % 2 == 0)
            {
                i *= -1;
            }
            p = InverseGroundPosOnX(x + i);
            counter++;

        }
        return p;
    }

    /// <summary>
    /// Linear search returning the first matching cell in walk order; dead cells are skipped unless
    /// getdeads is set.
    /// </summary>
    private Cell GetCell(int x, int y, bool getdeads = false)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (!cells[i].dead || getdeads){
                if (cells[i].x == x)
                {
                    if (cells[i].y == y)
                    {
                        return cells[i];
                    }
                }
            }
                
        }
        return null;
    }

    /// <summary>
    /// Matches by distance instead of exact coordinates: the first cell whose pos lies within 0.5
    /// units.
    /// </summary>
    private Cell GetCell(Vector2 pos, bool getdeads = false)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (!cells[i].dead || getdeads)
            {
                if ((cells[i].pos-pos).magnitude <0.5f)
                {
                    return cells[i];
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Same as GetCell but ignores the dead flag entirely.
    /// </summary>
    private Cell TestGetCell(int x, int y)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i].x == x)
            {
                if (cells[i].y == y)
                {
                    return cells[i];
                }
            }

        }
        return null;
    }

    /// <summary>
    /// Same lookup over the wall list; GenerateSurfaces relies on it skipping dead walls by
    /// default.
    /// </summary>
    private Cell GetWall(int x, int y, bool getdeads = false)
    {
        for (int i = 0; i < walls.Count; i++)
        {
            if (getdeads || !walls[i].dead)
            {
                
                if (walls[i].x == x)
                {
                    if (walls[i].y == y)
                    {
                        return walls[i];
                    }
                }
            }
            
        }
        return null;
    }

    /// <summary>
    /// For two adjacent walls, looks on both sides perpendicular to the pair for walked cells and
    /// adds a unit step toward each one found. If the found cells are not all on one side, the sum
    /// is shorter than the count and the result is zero, meaning no surface. Example: cells right
    /// of both walls give (2,0); a cell right of one and left of the other gives (0,0). The result
    /// is not normalized.
    /// </summary>
    private Vector2 NeighborDirection(Cell c1, Cell c2)
    {
        Vector2 dir = Vector2.zero;
        float counter = 0;

        if (c1.y != c2.y)
        {
            if (!EmptyOrWallSpace(c1.x + 1, c1.y))
            {
                dir.x++;
                counter++;
            }
            if (!EmptyOrWallSpace(c1.x - 1, c1.y))
            {
                dir.x--;
                counter++;
            }
            if (!EmptyOrWallSpace(c2.x + 1, c2.y))
            {
                dir.x++;
                counter++;
            }
            if (!EmptyOrWallSpace(c2.x - 1, c2.y))
            {
                dir.x--;
                counter++;
            }
        }
        else
        {
            if (!EmptyOrWallSpace(c1.x, c1.y + 1))
            {
                dir.y++;
                counter++;
            }
            if (!EmptyOrWallSpace(c1.x, c1.y - 1))
            {
                dir.y--;
                counter++;
            }
            if (!EmptyOrWallSpace(c2.x, c2.y + 1))
            {
                dir.y++;
                counter++;
            }
            if (!EmptyOrWallSpace(c2.x, c2.y - 1))
            {
                dir.y--;
                counter++;
            }
        }
        // Example: right, right, left gives dir (1,0) with counter 3; 1 < 2.5, so the mixed case
        // is rejected.
        if (dir.magnitude < counter-0.5f)
        {
            dir = Vector2.zero;
        }
        return dir;
    }

    /// <summary>
    /// True only when nothing occupies (x,y): no empty marker, no cell dead or alive, and no wall.
    /// </summary>
    private bool EmptySpace(int x, int y)
    {
        for (int i = 0; i < empties.Count; i++)
        {
            if (empties[i].x == x)
            {
                if (empties[i].y == y)
                {
                    return false;
                }
            }

        }

        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i].x == x)
            {
                if (cells[i].y == y)
                {
                    return false;
                }
            }

        }

        for (int i = 0; i < walls.Count; i++)
        {
            if (walls[i].x == x)
            {
                if (walls[i].y == y)
                {
                    return false;
                }
            }

        }
        return true;
    }

    /// <summary>
    /// True when no walked cell sits at (x,y); walls and empties are not checked, and dead cells
    /// still count as cells.
    /// </summary>
    private bool EmptyOrWallSpace(int x, int y)
    {
        for (int i = 0; i < cells.Count; i++)
        {

            if (cells[i].x == x)
            {
                if (cells[i].y == y)
                {
                    return false;
                }
            }

        }
        return true;
    }

    /// <summary>
    /// Brute-force nearest cell; ties keep the earliest. With no cells, returns the input
    /// unchanged.
    /// </summary>
    public Vector2 ClosestCellPosition(Vector2 pos)
    {
        Cell closest = null;
        float mag = float.MaxValue;
        for (int i = 0; i < cells.Count; i++)
        {
            float newmag = (pos - cells[i].pos).magnitude;
            if (newmag < mag)
            {
                mag = newmag;
                closest = cells[i];
            }
        }
        if (closest == null)
        {
            return pos;
        }
        return closest.pos;
    }

    /// <summary>
    /// Walls only go on unoccupied points, so they never overlap cells, empties or each other. The
    /// walls container is created on first use, and the red sprite is only added when debugging.
    /// </summary>
    private void AddWall(int x, int y)
    {
        if (EmptySpace(x,y))
        {
            walls.Add(new Cell(x, y));
            GameObject obj = new GameObject("wall");
            if (wallcontainer == null)
            {
                wallcontainer = new GameObject("walls");
                wallcontainer.transform.parent = transform;
            }
            obj.transform.position = new Vector3(x, y);
            obj.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
            obj.transform.parent = wallcontainer.transform;
            if (debugging)
            {
                SpriteRenderer PointSkin = obj.AddComponent<SpriteRenderer>();
                PointSkin.sprite = Resources.Load<Sprite>("sprites/white64");
                PointSkin.color = new Color(0.9f, 0.3f, 0.4f, 0.5f);

            }
        }
    }

    /// <summary>
    /// Step order matters: walls must exist before surfaces, and spawn search, camera centres and
    /// decoration all read the finished surfaces. goaldirection sets which way the end cell is
    /// pushed; the default -1 moves it up.
    /// </summary>
    public void GenerateLevel(float wonkiness = 1f, int goaldirection = -1)
    {
        this.wonkiness = wonkiness;
        // Rings every cell with all eight neighbours so diagonal corners are closed; AddWall drops
        // points already taken.
        for (int i = 0; i < cells.Count; i++)
        {
            Cell c = cells[i];
            AddWall(c.x, c.y + 1);
            AddWall(c.x, c.y - 1);
            AddWall(c.x + 1, c.y);
            AddWall(c.x - 1, c.y);

            AddWall(c.x + 1, c.y + 1);
            AddWall(c.x + 1, c.y - 1);
            AddWall(c.x - 1, c.y + 1);
            AddWall(c.x - 1, c.y - 1);
        }
        // Horizontal pass: each wall chains leftward and GenerateSurfaces marks every wall it
        // reaches dead, so a wall already used as a left end is not paired again and each adjacent
        // pair yields one segment.
        for (int i = 0; i < walls.Count; i++)
        {
            if (!walls[i].dead)
            {
                GenerateSurfaces(walls[i]);
            }
        }
        
        // Clears the dead markers so the vertical pass, which chains downward, can reuse the same
        // walls.
        for (int i = 0; i < walls.Count; i++)
        {
            walls[i].dead = false;
        }
        for (int i = 0; i < walls.Count; i++)
        {
            if (!walls[i].dead)
            {
                GenerateSurfaces(walls[i], false);
            }
        }
        // Starts from the last walked cell and moves by -goaldirection in y while a live cell is
        // there. Example: last cell (5,2) with cells at (5,3) and (5,4) and goaldirection -1 ends
        // at (5,4). Needs at least one cell.
        Cell endcell = cells[cells.Count - 1];
        while (GetCell(endcell.x, endcell.y - goaldirection) != null)
        {
            endcell = GetCell(endcell.x, endcell.y - goaldirection);
        } 
        lastcellposition = endcell.pos;
        if (inverseWorld)
        {
            FindInversePositions();
        }
        else
        {
            FindSpawnPositions();
        }
        
        if (calculateLevelCenters)
        {
            CalcLevelCenters();
        }
        if (spawnLoot)
        {
            // Requires a RoomDecorator on the same GameObject.
            GetComponent<RoomDecorator>().Decorate(this);
        }
        
    }

    /// <summary>
    /// Reads every SurfaceBrain in the scene, not only this generator's, and offsets each by its
    /// normal to get a point off the surface. Three passes run in order: walls, upward-facing
    /// ground, then cells as air; each rejects points within 1 unit of wall positions, and air also
    /// rejects ground positions. With spacedoutSpawnPositions, plspawn flips on every item across
    /// all three passes, so only every second item is considered.
    /// </summary>
    private void FindSpawnPositions()
    {
        airpositions.Clear();
        groundpositions.Clear();
        wallpositions.Clear();
        SurfaceBrain[] surfaces = FindObjectsOfType<SurfaceBrain>();

        bool plspawn = true;

        foreach (SurfaceBrain surface in surfaces)
        {
            Vector2 pos = surface.transform.position;
            pos = pos + surface.normal;
            bool canSpawn = true;
            // Checking against walls already accepted keeps wall spawn points at least 1 unit
            // apart.
            foreach (Vector2 p in wallpositions)
            {
                if ((p - pos).magnitude < 1f)
                {
                    canSpawn = false;
                    break;
                }
            }

            if (plspawn)
            {
                if (canSpawn)
                {
                    if (surface.ISWALL)
                    {
                        wallpositions.Add(pos);
                    }
                }

            }
            if (spacedoutSpawnPositions)
            {
                plspawn = !plspawn;
            }
        }

        foreach (SurfaceBrain surface in surfaces)
        {
            Vector2 pos = surface.transform.position;
            pos = pos + surface.normal;
            bool canSpawn = true;
            foreach (Vector2 p in wallpositions)
            {
                if ((p - pos).magnitude < 1f)
                {
                    canSpawn = false;
                    break;
                }
            }
            if (plspawn)
            {
                if (canSpawn)
                {
                    if (surface.ISGROUND && surface.normal.y > 0)
                    {
                        groundpositions.Add(pos);
                    }
                }
            }
            if (spacedoutSpawnPositions)
            {
                plspawn = !plspawn;
            }
        }

        // Air candidates are raw cell positions, so cells beside a wall point or on a ground point
        // are dropped.
        foreach (Cell c in cells)
        {
            Vector2 pos = c.pos;
            bool canSpawn = true;
            if (plspawn)
            {
                foreach (Vector2 p in wallpositions)
                {
                    if ((p - pos).magnitude < 1f)
                    {
                        canSpawn = false;
                        break;
                    }
                }
                foreach (Vector2 g in groundpositions)
                {
                    if ((g - pos).magnitude < 1f)
                    {
                        canSpawn = false;
                        break;
                    }
                }
                if (canSpawn)
                {
                    airpositions.Add(pos);
                }
            }
            if (spacedoutSpawnPositions)
            {
                plspawn = !plspawn;
            }
        }
        
    }
    /// <summary>
    /// Inverse-world variant that probes surfaces with raycasts. A wall surface yields a position
    /// only if a 2-unit ray along its normal, starting 0.3 out, hits nothing on the wall mask; the
    /// stored point adds surfacenormal. Ground points sit one unit above upward-facing ground and
    /// are rejected near walls or when the roof-mask ray hits.
    /// </summary>
    private void FindInversePositions()
    {
        airpositions.Clear();
        groundpositions.Clear();
        wallpositions.Clear();
        SurfaceBrain[] surfaces = FindObjectsOfType<SurfaceBrain>();
        foreach (SurfaceBrain surface in surfaces)
        {
            Vector2 pos = surface.transform.position;
            Vector2 raystartpos = pos = pos + surface.normal.normalized * 0.3f;
            RaycastHit2D hit = Physics2D.Raycast(raystartpos, surface.normal, 2f, GameSettings.SETTINGS.wallmask);

            if (hit.collider == null)
            {
                
                if (surface.ISWALL )
                {
                        wallpositions.Add(pos+surface.surfacenormal);
                }
            }
        }
        // Alternation here only toggles on ground-type surfaces, unlike FindSpawnPositions.
        bool plspawn = true;
        foreach (SurfaceBrain surface in surfaces)
        {
            Vector2 pos = surface.transform.position;
            bool canSpawn = true;
            if (surface.ISGROUND && surface.normal.y > 0)
            {
                pos += Vector2.up;
                foreach (Vector2 p in wallpositions)
                {
                    if ((p - pos).magnitude < 1f)
                    {
                        canSpawn = false;
                        break;
                    }
                }
                Vector2 raystartpos = pos = pos - surface.normal.normalized * 0.3f;
                RaycastHit2D hit = Physics2D.Raycast(raystartpos, surface.normal, 2f, GameSettings.SETTINGS.roofmask);
                

                 if(hit.collider != null)
                {
                    
                    // Debug rays last five seconds: red where the roof check rejects the point,
                    // green with small jitter where it passes.
                    Debug.DrawRay(raystartpos, surface.normal  *2, Color.red, 5f);
                }
                 else
                {
                       
                    Debug.DrawRay(raystartpos, surface.normal * 2 + Random.insideUnitCircle * 0.2f, Color.green, 5f);
                }
               
                if(hit.collider != null)
                {
                    canSpawn = false;
                }
                if(canSpawn && plspawn)
                {
                    groundpositions.Add(pos);
                }
                if(spacedoutSpawnPositions)
                {
                    plspawn = !plspawn;
                }
            }
        }
        // Air points stack above each ground point up to the first surface, or 10 units. Example:
        // a surface 4.5 above gives offsets 1, 2, 3, 4, or 1 and 3 when spaced out.
        foreach (Vector2 groundpos in groundpositions)
        {

            
            float maxheight = 10;
            RaycastHit2D hit = Physics2D.Raycast(groundpos, Vector2.up, maxheight, GameSettings.SETTINGS.surfacemask);
            if (hit)
            {
                    maxheight = hit.distance;
            }

            int spaceBetween = 1;
            if (spacedoutSpawnPositions)
            {
                spaceBetween = 2;
            }
            for (int i = 1; i < maxheight; i += spaceBetween)
            {
                    airpositions.Add(groundpos + Vector2.up * i);
            }
        }
    }

    /// <summary>
    /// Replaces the camera's room centres with one point per column x = 0 to LevelWidth - 1 that
    /// has ground, halfway up to the surface above, or 2 units up if nothing is hit. Example:
    /// ground (3,1) with a hit 6 away gives (3,4). Ground is picked randomly per column, so centres
    /// vary between calls.
    /// </summary>
    public void CalcLevelCenters()
    {
        GameControls.camBrain.roomCenters.Clear();
        for (int i = 0; i < LevelWidth; i++)
        {
            Vector2 pos = GroundPositionOnX(i);
            // Zero is the no-ground result from GroundPositionOnX.
            if (pos.magnitude > 0.1f)
            {
                RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.up, 1000f, GameSettings.SETTINGS.surfacemask);
                if (hit)
                {
                    GameControls.camBrain.roomCenters.Add(pos + (Vector2.up * hit.distance * 0.5f));
                }
                else
                {
                    GameControls.camBrain.roomCenters.Add(pos + Vector2.up * 2);
                }
            }
        }
    }

    /// <summary>
    /// Replaces v with the first stored endpoint within 0.5 units, which need not be the nearest,
    /// then records the result, so repeated vertices accumulate in the list.
    /// </summary>
    private void Snapping(ref Vector2 v)
    {
        float snapDist = 0.5f;
        for (int i = 0; i < snapPositions.Count; i++)
        {
            float dist = (snapPositions[i] - v).magnitude;
            if (dist < snapDist)
            {
                v = snapPositions[i];
                break;
            }


        }
        snapPositions.Add(v);
    }

    /// <summary>
    /// Recursively follows a straight run of live walls leftward (horizontal) or downward
    /// (vertical), marking each next wall dead and emitting a segment per pair; recursion depth
    /// equals run length.
    /// </summary>
    private void GenerateSurfaces(Cell c, bool horizontal = true)
    {
        Cell newpiece;
        if (horizontal)
        {
            newpiece = GetWall(c.x-1, c.y);
            if (newpiece != null)
            {
                newpiece.dead = true;
                Surface(c, newpiece, horizontal);
                GenerateSurfaces(newpiece, horizontal);
            }
        }
        else
        {
            newpiece = GetWall(c.x, c.y-1);
            if (newpiece != null)
            {
                newpiece.dead = true;
                Surface(c, newpiece, horizontal);
                GenerateSurfaces(newpiece, horizontal);
            }
        }
    }

    /// <summary>
    /// Builds one SurfaceBrain between two adjacent walls, or none when NeighborDirection finds no
    /// single open side; inverse worlds flip the normal so it faces away from the cells. Returns
    /// whether a segment was made.
    /// </summary>
    private bool Surface(Cell start, Cell end, bool horizontal)
    {
        Vector2 normal = NeighborDirection(start, end);
        if(inverseWorld)
        {
            normal *= -1;
        }
        if (normal.magnitude < 0.1f)
        {
            if (debugging)
            {
                GameObject g = new GameObject("nosurfacehere");
                g.transform.localScale = new Vector3(0.2f, 0.2f);
                g.transform.position = start.pos + (end.pos - start.pos) * 0.5f;
                SpriteRenderer green = g.AddComponent<SpriteRenderer>();
                green.sprite = Resources.Load<Sprite>("sprites/white64");
                green.color = new Color(1f, 0.1f, 0.1f, 1f);
            }
            return false;
        }
        GameObject obj = new GameObject("Ground");

        SurfaceBrain sg = obj.AddComponent<SurfaceBrain>();
        
        // Endpoints are jittered by up to 0.2 × wonkiness, except at the ends of a run, where no
        // wall (dead or alive) lies beyond, which stay on the grid point.
        Vector2 a = start.pos + Random.insideUnitCircle * 0.2f  * wonkiness;
        Vector2 b = end.pos + Random.insideUnitCircle * 0.2f * wonkiness;
        if (horizontal)
        {
           
            if (GetWall(end.x - 1, end.y, true) == null)
            {
                Debug.DrawLine(start.pos + Vector2.up * 0.1f, end.pos + 0.1f * Vector2.up, Color.cyan, 5f);
                b = end.pos;
            }
            if (GetWall(start.x + 1, start.y, true) == null)
            {
                Debug.DrawLine(start.pos + Vector2.up * 0.1f, end.pos + 0.1f * Vector2.up, Color.cyan, 5f);
                a = start.pos;
            }
        }
        else
        {
            if (GetWall(end.x, end.y - 1, true) == null)
            {
                Debug.DrawLine(start.pos + Vector2.up * 0.1f, end.pos + 0.1f * Vector2.up, Color.red, 5f);
                b = end.pos;
            }
            if (GetWall(start.x, start.y + 1, true) == null)
            {
                Debug.DrawLine(start.pos + Vector2.up * 0.1f, end.pos + 0.1f * Vector2.up, Color.red, 5f);
                a = start.pos;
            }
        }
          
        obj.isStatic = true;
        
        // Snapping joins endpoints of neighbouring segments; start.pos is overwritten so the
        // vertical pass and CreateOverlay see the moved vertex.
        Snapping(ref a);
        Snapping(ref b);
        start.pos = a;
        sg.Setup(a, b);
        sg.SetNormal(normal);

        // Both walls keep a reference to the segment.
        start.lines.Add(sg);
        end.lines.Add(sg);
        return true;
    }

    /// <summary>
    /// Traces a path through walls from (-1,0), preferring up, right, down, left among unvisited
    /// neighbours and stopping when none remain, then places a TriangulatorPoint at each visited
    /// wall's pos and adds a white CreateMesh. The path is greedy, so it can stop before covering
    /// every wall.
    /// </summary>
    private void CreateOverlay()
    {
        int x = -1;
        int y = 0;

        List<Cell> visitedwalls = new List<Cell>();
        bool deafultSwitch = false;
        while (!deafultSwitch)
        {
            Cell c1 = GetWall(x, y,true);
            visitedwalls.Add(c1);
            Cell c2 = GetWall(x, y + 1, true);
            if (!visitedwalls.Contains(GetWall(x, y + 1, true)) && GetWall(x, y + 1, true) != null)
            {
                y++;
                continue;
            }
            else if (!visitedwalls.Contains(GetWall(x + 1, y, true)) && GetWall(x + 1, y, true) != null)
            {
                x++;
                continue;
            }
            else if (!visitedwalls.Contains(GetWall(x, y - 1, true)) && GetWall(x, y - 1, true) != null)
            {
                y--;
                continue;
            }
            else if (!visitedwalls.Contains(GetWall(x - 1, y, true)) && GetWall(x - 1, y, true) != null)
            {
                x--;
                continue;
            }
            deafultSwitch = true;
        }
        GameObject TriangulatorPointHolder = new GameObject("tripoints");
        TriangulatorPointHolder.transform.parent = transform;
        foreach (var item in visitedwalls)
        {
            GameObject Triangulated = new GameObject("tripoint");
            Triangulated.transform.parent = TriangulatorPointHolder.transform;
            Triangulated.AddComponent<TriangulatorPoint>();
            Triangulated.transform.localPosition = new Vector3(item.pos.x, item.pos.y);
        }
        CreateMesh meshbrain = gameObject.AddComponent<CreateMesh>();
        meshbrain.findFlickerColor = false;
        meshbrain.color = Color.white;
    }

    /// <summary>
    /// Grid record used for both walked cells and walls; child links a walked cell to the cell it
    /// was walked from, dead hides a record from default lookups and marks visited walls, and lines
    /// holds segments touching a wall.
    /// </summary>
    private class Cell
    {
        public Vector2 pos;
        public Cell child;
        public int x;
        public int y;
        public int checks;
        public bool dead;
        public bool important;
        public bool noEnemies;

        public List<SurfaceBrain> lines;
        public Cell(int x, int y, Cell child = null)
        {
            this.x = x;
            this.y = y;
            if(child != null)
            {
                this.child = child;
            }
            // pos starts at the grid point; Surface may later move a wall's pos off it.
            pos = new Vector2(x, y) * 1;
            lines = new List<SurfaceBrain>();
        }
    }
}
