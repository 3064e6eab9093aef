/*
 * Builds and resizes an isometric map in Unity. SetMapRange picks one of eleven square layouts, 12
 * to 22 tiles a side, and reallocates the arrays. CreateTileMap then creates one hidden tile
 * object per layout cell on a diamond grid and gives it a sprite decoded from the cell's code. A
 * second grid, buildMap, has two cells per tile along each axis over the layout minus its outer
 * ring, and marks taken cells with 1; GetTileIndexAtPosition finds a cell from a position,
 * CheckBuildableAtPosition tests a block of cells, and ChangeBuildMapValue sets one. ExpandTileMap
 * must run SetMapRange before CreateTileMap.
 */
using UnityEngine;
using System;
using Ionic.Zip;


/// <summary>
/// Expects tileMapSet to be assigned before CreateTileMap runs, since every tile it creates is
/// parented under that object.
/// </summary>
public class TileManager : MonoBehaviour {

    /* Variables for Map */
#region 전역 변수
    public int[,] map;
    /// <summary>
    /// Occupancy grid indexed [row, column], (size - 2) * 2 cells on each side, e.g. 20 by 20 for
    /// the 12 by 12 layout; a cell holds 1 when taken and 0 when free.
    /// </summary>
    public int[,] buildMap;
    /// <summary>
    /// Side lengths of the current layout, always equal; SetMapRange sets them to 12 plus the
    /// range, and every loop in this class reads them, so they must describe the arrays currently
    /// held.
    /// </summary>
    public int mapSizeW = 12;
    public int mapSizeH = 12;

    /// <summary>
    /// World position of tile [0, 0], stored by CreateTileMap before its row loop moves the start
    /// point.
    /// </summary>
    public Vector2 tileStartPos;        // 맵의 좌표 중심
    /// <summary>
    /// World position of build cell [0, 0], 120 units right of tileStartPos at the same height;
    /// GetTileIndexAtPosition steps out from here in half-tile units.
    /// </summary>
    public Vector2 buildTileStartPos;  // Tile을 놓을 수 있는 중심
    
    public Transform pfTile;             // 일반 타일  
    /// <summary>
    /// Tile objects indexed [row, column], filled by CreateTileMap and destroyed by
    /// RemoveAllTileMap.
    /// </summary>
    public Transform[,] tileMap;         // 실제 일반 타일 객체
    /// <summary>
    /// Parent object for every tile CreateTileMap creates.
    /// </summary>
    public GameObject tileMapSet;        // 부모 타일
#endregion



    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }


    void OnDestroy()
    {
        // Clearing these references before the unload and collection below means this component no
        // longer keeps the arrays and objects they point to alive.
        map = null;
        buildMap = null;
        pfTile = null;

       
        tileMap = null;
        tileMapSet = null;

        Resources.UnloadUnusedAssets();                                   // Destroy된 Object를 Memory에서 해제해줌
        System.GC.Collect();
    }
#region [Other Methods]
    
    /// <summary>
    /// The order matters: SetMapRange destroys the old tiles and replaces mapSizeW, mapSizeH, map
    /// and tileMap, which CreateTileMap then reads. Passing the same range to both keeps the
    /// vertical offset in CreateTileMap in step with the row shift SetMapRange applies to buildMap,
    /// so occupied cells stay at the same world position.
    /// </summary>
    public void ExpandTileMap(int range)
    {
        SetMapRange(range);
        CreateTileMap(range);
    }

    #region Public Methods

    /// <summary>
    /// Make Tile Map
    /// </summary>
    public void CreateTileMap(int range)
    {
        // Centres the map horizontally on x = 2000 and lowers it 40 units per range step; for 12
        // by 12 at range 0 this gives startX = 2000 - 11 * 80 = 1120 and startY = 1480, and for 13
        // by 13 at range 1, 1040 and 1440.
        float startX = 2000f - (mapSizeW - 1) * 160f / 2f;
        float startY = 1480f - range * 40f;
        tileStartPos = new Vector2(startX, startY);
        // 160 - 40 puts build cell [0, 0] at x = 1240 for the 12 by 12 layout, 120 right of the
        // first tile.
        buildTileStartPos = new Vector2(startX + 160f - 40f, startY);

        // Make Tile Map
        float nextX, nextY;

        // Tile [i, j] ends up at (X0 + 80 * (i + j), Y0 + 40 * (j - i)) with (X0, Y0) =
        // tileStartPos: stepping along a row moves up and right, stepping to the next row moves
        // down and right, giving a diamond of tiles twice as wide as high.
        for (int i = 0; i < mapSizeH; i++)
        {
            for (int j = 0; j < mapSizeW; j++)
            {
                nextX = startX + (j * 80f);
                nextY = startY + (j * 40f);

                // Every tile is placed at the same depth, z = 29.
                GameObject tileObj = Instantiate(Utility.GetTownPrefab("Map/Build/Tile"), new Vector3(nextX, nextY, 29f), Quaternion.identity) as GameObject;

                Transform tile = tileObj.transform;
                tile.transform.parent = tileMapSet.transform;
                // Each slot of tileMap is filled here, which RemoveAllTileMap relies on when it
                // later destroys the tiles.
                tileMap[i, j] = tile;
                tileMap[i, j].renderer.enabled = false;            // Invisible
                // The name joins both indexes with no separator, e.g. Tile011 for row 0, column
                // 11.
                tile.name = "Tile" + i + j;

                // The tile and its first child both start with their renderers off, and this
                // method never turns them back on.
                Transform child = tile.GetChild(0);
                child.renderer.enabled = false;

                tk2dSprite tkSprite = tile.GetComponent<tk2dSprite>();

                // Codes below 100, or 400 and above, are used directly as the sprite index.
                int spriteIndex = map[i, j];

                // Codes 100 to 199 lose 100 and are turned half a turn about z, e.g. 111 shows
                // sprite 11 rotated 180 degrees.
                if (map[i, j] >= 100 && map[i, j] < 200)
                {
                    spriteIndex = map[i, j] - 100;
                    tile.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                }
                else if (map[i, j] >= 200 && map[i, j] < 300)
                {
                    // Codes 200 to 299 and 300 to 399 only lose their hundreds, so 216 and 316
                    // both show sprite 16 without rotation.
                    spriteIndex = map[i, j] - 200;
                }
                else if (map[i, j] >= 300 && map[i, j] < 400)
                {
                    spriteIndex = map[i, j] - 300;
                }

                // Keeps the sprite's current collection and changes only which sprite in it is
                // shown.
                tkSprite.SwitchCollectionAndSprite(tkSprite.collection, spriteIndex);

            }
            // Move the row origin: each next row starts 80 right and 40 down from the previous
            // one.
            startX += 80f;
            startY -= 40f;
        }
    }

    /// <summary>
    /// Destroys the tile objects of the current layout using the sizes still in effect, so it has
    /// to run before SetMapRange changes mapSizeW and mapSizeH. It expects each slot to hold a tile
    /// created by CreateTileMap.
    /// </summary>
    private void RemoveAllTileMap()
    {
        // tileMap is null before the first SetMapRange and after OnDestroy; then there is nothing
        // to remove.
        if (tileMap == null)
        {
            return;
        }
        else
        {
            for (int i = 0; i < mapSizeH; i++)
            {
                for (int j = 0; j < mapSizeW; j++)
                {
                    // Unity defers Destroy to the end of the frame, so when ExpandTileMap follows
                    // with CreateTileMap the old and new tiles coexist until then.
                    Destroy(tileMap[i, j].gameObject);
                }

            }
        }
    }
    #endregion
    /// <summary>
    /// Display Tile Map
    /// </summary>
    public void DisplayTileMapNet(bool active)
    {
    }

    /// <summary>
    /// Walks every build cell's position and compares it with the given point after truncating both
    /// to integers, returning (column, row) on an exact match and (-1, -1) otherwise. Cell [row i,
    /// column j] lies at (bx + 40 * (i + j), by + 20 * (i - j)), with (bx, by) = buildTileStartPos,
    /// half the tile steps of CreateTileMap.
    /// </summary>
    public Vector2 GetTileIndexAtPosition(float x, float y)
    {
        float startX, startY;

        // Rows and columns both run to (size - 2) * 2, matching buildMap.
        for (int i = 0; i < (mapSizeH - 2) * 2; i++)
        {
            // The row origin is truncated once; every later step adds a whole number, so the
            // positions stay integral and compare exactly with the truncated point.
            startX = (int)(buildTileStartPos.x + (i * 40f));
            startY = (int)(buildTileStartPos.y + (i * 20f));

            for (int j = 0; j < (mapSizeW - 2) * 2; j++)
            {
                // With buildTileStartPos (1240, 1480), the point (1360.7, 1460.2) truncates to
                // (1360, 1460), which is reached at row 1, column 2, so the result is (2, 1).
                if (startX == (int)x && startY == (int)y)
                {
                    return new Vector2(j, i);
                }
                // Each next column moves 40 right and 20 down.
                startX += 40f;
                startY -= 20f;
            }
        }
        // A point off this lattice, even by one unit after truncation, ends here.
        return new Vector2(-1, -1);
    }
    /// <summary>
    /// Tests whether a w by h block of build cells starting at column x, row y lies wholly inside
    /// buildMap with no cell marked 1. x and y are in the (column, row) order
    /// GetTileIndexAtPosition returns. Arguments are truncated, and a zero or negative w or h
    /// leaves the loops empty so the result is true.
    /// </summary>
    public bool CheckBuildableAtPosition(float x, float y, float w, float h)
    {
        for (int i = (int)y; i < (int)(y + h); i++)
        {
            // Bounds are checked before buildMap is read, so a block hanging past an edge returns
            // false instead of indexing outside the array; on the 20 by 20 grid, x = 18 with w = 3
            // fails at column 20.
            if (i < 0 || i >= (mapSizeH - 2) * 2)
            {
                return false;
            }
            for (int j = (int)x; j < (int)(x + w); j++)
            {
                if (j < 0 || j >= (mapSizeW - 2) * 2)
                {
                    return false;
                }
                // Any single taken cell under the block rejects the whole placement.
                if (buildMap[i, j] == 1) // Build된 Building과 충돌함.
                {
                    return false;
                }
            }
        }
        // Reached only when every covered cell was in range and free.
        return true;
    }

    /// <summary>
    /// Sets each cell of the w by h block at column x, row y to 1 when built is true and to 0
    /// otherwise, truncating the arguments as CheckBuildableAtPosition does. There is no bounds
    /// check here, so a block outside the grid throws IndexOutOfRangeException; a true result from
    /// CheckBuildableAtPosition for the same block means it fits.
    /// </summary>
    public void ChangeBuildMapValue(float x, float y, float w, float h, bool built)
    {
        for (int i = (int)y; i < (int)(y + h); i++)
        {
            for (int j = (int)x; j < (int)(x + w); j++)
            {
                if (built == true)
                {
                    buildMap[i, j] = 1;
                }
                else
                {
                    buildMap[i, j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Replaces layout, sizes and both arrays for range 0 to 10, giving a side of 12 + range. For
    /// ranges above 0 the old occupancy is carried into the larger grid shifted by startH rows;
    /// with CreateTileMap moving buildTileStartPos 80 left and 40 down per added tile, each carried
    /// cell keeps its world position.
    /// </summary>
    public void SetMapRange(int range)
    {
        // Runs while mapSizeW and mapSizeH still describe the old tileMap.
        RemoveAllTileMap();

        // Any other range matches no case, so sizes, layout and arrays stay as they were, with
        // tileMap still holding the destroyed tiles.
        switch (range)
        {
            case 0:
                //level1 맵 12x12
                mapSizeW = 12;
                mapSizeH = 12;

                // The side lengths are equal, so this allocation matches the [row, column] use in
                // CreateTileMap.
                tileMap = new Transform[mapSizeW, mapSizeH];

                // Each layout is mapSizeH rows of mapSizeW codes: an outer ring, a second ring and
                // a filled interior, with codes in the 100, 200 and 300 ranges near the middle of
                // each side; each larger layout repeats one more interior row and column.
                map = new int[,]{
                {1,16,16,16,16,216,316,216,16,16,16,20},
                {15,5,4,4,4,0,3,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,103,100,7,7,7,6,13},
                {8,12,12,12,12,212,312,212,12,12,12,2}};

                // Range 0 always starts a fresh 20 by 20 grid, dropping any occupancy recorded
                // earlier.
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                break;
            case 1:
                //level2 맵 13x13
                int prevSizeW = mapSizeW;
                // The old side lengths size the copy of the old occupancy below.
                int prevSizeH = mapSizeH;

                mapSizeW = 13;
                mapSizeH = 13;

                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,216,316,216,16,16,16,16,20},
                {15,5,4,4,4,0,3,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,103,100,7,7,7,7,6,13},
                {8,12,12,12,12,212,312,212,12,12,12,12,2}};

                // newBuildMap keeps the previous grid while buildMap is replaced by an empty one
                // of the new size.
                int[,] newBuildMap = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                // Null when no grid existed yet, e.g. when the first call uses range 1; the new
                // grid then starts empty.
                if (newBuildMap != null)
                {
                    int startW = 0;
                    // startH is how many rows the grid gained: from 12 by 12 to 13 by 13 it is 22
                    // - 20 = 2, so old row a lands on new row a + 2 and keeps its column. The copy
                    // assumes the new size is at least the old one, which keeps startH zero or
                    // more.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW - 2) * 2);
                    int a = 0;
                    int b = 0;
                    // a and b walk the old grid while i and j walk the target block; only cells
                    // equal to 1 are written, the rest stay 0 from the new allocation.
                    for (int i = startH; i < startH + (prevSizeW - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH - 2) * 2; j++)
                        {
                            if (newBuildMap[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap[a, b];
                            }
                            b++;
                        }
                        // b is reset and a advanced per row, keeping [a, b] aligned with [i -
                        // startH, j].
                        a++;
                        b = 0;
                    }
                }
                break;
            case 2:
                //level3 맵 14x14
                int prevSizeW2 = mapSizeW;
                int prevSizeH2 = mapSizeH;

                // Range 2 gives 14 by 14 and a 24 by 24 grid; CreateTileMap puts its first tile at
                // x = 2000 - 13 * 80 = 960, y = 1480 - 80 = 1400.
                mapSizeW = 14;
                mapSizeH = 14;

                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,216,316,216,16,16,16,16,20},
                {15,5,4,4,4,4,0,3,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,103,100,7,7,7,7,6,13},
                {8,12,12,12,12,12,212,312,212,12,12,12,12,2}};

                int[,] newBuildMap2 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap2 != null)
                {
                    int startW = 0;
                    // From 13 by 13 this is 24 - 22 = 2; a jump straight from 12 by 12 gives 24 -
                    // 20 = 4, twice the tiles added per side.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW2 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW2 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH2 - 2) * 2; j++)
                        {
                            if (newBuildMap2[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap2[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 3:
                //level4 맵 15x15
                int prevSizeW3 = mapSizeW;
                int prevSizeH3 = mapSizeH;

                // Range 3 gives 15 by 15 and a 26 by 26 grid, with the first tile at (880, 1360).
                mapSizeW = 15;
                mapSizeH = 15;

                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,216,316,216,16,16,16,16,16,20},
                {15,5,4,4,4,4,0,3,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,103,100,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,212,312,212,12,12,12,12,12,2}};

                int[,] newBuildMap3 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap3 != null)
                {
                    int startW = 0;
                    // From 14 by 14, startH = 26 - 24 = 2, so old rows 0 to 23 land on new rows 2
                    // to 25.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW3 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW3 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH3 - 2) * 2; j++)
                        {
                            if (newBuildMap3[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap3[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 4:
                //level5 맵 16x16
                int prevSizeW4 = mapSizeW;
                int prevSizeH4 = mapSizeH;

                // Range 4 gives 16 by 16 and a 28 by 28 grid, with the first tile at (800, 1320).
                mapSizeW = 16;
                mapSizeH = 16;

                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,216,316,216,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,0,3,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,103,100,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,212,312,212,12,12,12,12,12,2}};

                int[,] newBuildMap4 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap4 != null)
                {
                    int startW = 0;
                    // From 15 by 15, startH = 2: old cell [0, 0] at (1000, 1360) becomes [2, 0],
                    // and from the new origin (920, 1320) that is 920 + 80 = 1000, 1320 + 40 =
                    // 1360, the same point.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW4 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW4 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH4 - 2) * 2; j++)
                        {
                            if (newBuildMap4[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap4[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 5:
                int prevSizeW5 = mapSizeW;
                int prevSizeH5 = mapSizeH;

                // Range 5 gives 17 by 17 and a 30 by 30 grid, with the first tile at (720, 1280).
                mapSizeW = 17;
                mapSizeH = 17;

                //level6 맵 17x17
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,0,3,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,103,100,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,2}};

                int[,] newBuildMap5 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap5 != null)
                {
                    int startW = 0;
                    // From 16 by 16, startH = 30 - 28 = 2.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW5 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW5 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH5 - 2) * 2; j++)
                        {
                            if (newBuildMap5[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap5[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 6:
                int prevSizeW6 = mapSizeW;
                int prevSizeH6 = mapSizeH;

                // Range 6 gives 18 by 18 and a 32 by 32 grid, with the first tile at (640, 1240).
                mapSizeW = 18;
                mapSizeH = 18;

                //level7 맵 18x18
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,4,0,3,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,7,103,100,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,2}};

                int[,] newBuildMap6 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap6 != null)
                {
                    int startW = 0;
                    // From 17 by 17, startH = 32 - 30 = 2.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW6 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW6 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH6 - 2) * 2; j++)
                        {
                            if (newBuildMap6[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap6[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 7:
                int prevSizeW7 = mapSizeW;
                int prevSizeH7 = mapSizeH;

                // Range 7 gives 19 by 19 and a 34 by 34 grid, with the first tile at (560, 1200).
                mapSizeW = 19;
                mapSizeH = 19;

                //level8 맵 19x19
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,4,0,3,4,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,7,103,100,7,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,12,2}};

                int[,] newBuildMap7 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap7 != null)
                {
                    int startW = 0;
                    // From 18 by 18, startH = 34 - 32 = 2.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW7 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW7 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH7 - 2) * 2; j++)
                        {
                            if (newBuildMap7[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap7[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 8:
                int prevSizeW8 = mapSizeW;
                int prevSizeH8 = mapSizeH;

                // Range 8 gives 20 by 20 and a 36 by 36 grid, with the first tile at (480, 1160).
                mapSizeW = 20;
                mapSizeH = 20;

                //level9 맵 20x20
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,4,4,0,3,4,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,7,7,103,100,7,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,12,2}};

                int[,] newBuildMap8 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap8 != null)
                {
                    int startW = 0;
                    // From 19 by 19, startH = 36 - 34 = 2.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW8 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW8 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH8 - 2) * 2; j++)
                        {
                            if (newBuildMap8[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap8[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 9:
                int prevSizeW9 = mapSizeW;
                int prevSizeH9 = mapSizeH;

                // Range 9 gives 21 by 21 and a 38 by 38 grid, with the first tile at (400, 1120).
                mapSizeW = 21;
                mapSizeH = 21;

                //level10 맵 21x21
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,4,4,0,3,4,4,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,7,7,103,100,7,7,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,12,12,2}};

                int[,] newBuildMap9 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap9 != null)
                {
                    int startW = 0;
                    // From 20 by 20, startH = 38 - 36 = 2.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW9 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW9 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH9 - 2) * 2; j++)
                        {
                            if (newBuildMap9[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap9[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
            case 10:
                int prevSizeW10 = mapSizeW;
                int prevSizeH10 = mapSizeH;

                // Range 10, the largest, gives 22 by 22 and a 40 by 40 grid, with the first tile
                // at (320, 1080).
                mapSizeW = 22;
                mapSizeH = 22;

                //level11 맵 22x22
                tileMap = new Transform[mapSizeW, mapSizeH];

                map = new int[,]{
                {1,16,16,16,16,16,16,16,16,16,216,316,216,16,16,16,16,16,16,16,16,20},
                {15,5,4,4,4,4,4,4,4,4,0,3,4,4,4,4,4,4,4,4,18,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {215,111,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,9,213},
                {315,109,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,11,313},
                {215,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,213},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,10,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,14,19,13},
                {15,17,7,7,7,7,7,7,7,7,103,100,7,7,7,7,7,7,7,7,6,13},
                {8,12,12,12,12,12,12,12,12,12,212,312,212,12,12,12,12,12,12,12,12,2}};

                int[,] newBuildMap10 = buildMap;
                buildMap = new int[(mapSizeW - 2) * 2, (mapSizeH - 2) * 2];
                if (newBuildMap10 != null)
                {
                    int startW = 0;
                    // From 21 by 21, startH = 40 - 38 = 2; from 12 by 12 in one step it would be
                    // 40 - 20 = 20.
                    int startH = (mapSizeW - 2) * 2 - ((prevSizeW10 - 2) * 2);
                    int a = 0;
                    int b = 0;
                    for (int i = startH; i < startH + (prevSizeW10 - 2) * 2; i++)
                    {
                        for (int j = startW; j < (prevSizeH10 - 2) * 2; j++)
                        {
                            if (newBuildMap10[a, b] == 1)
                            {
                                buildMap[i, j] = newBuildMap10[a, b];
                            }
                            b++;
                        }
                        a++;
                        b = 0;
                    }
                }
                break;
        }

    }
#endregion
}
