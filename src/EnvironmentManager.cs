using UnityEngine;

/// <summary>
/// this manager basically manages what environment to show
/// he does this with objects like walls, background, foreground, tiles, pillars etc etc.
/// </summary>
public class EnvironmentManager : MonoBehaviour {

    #region Variables
    /// <summary>
    /// containers for possible positions for the tiles
    /// </summary>
    [SerializeField]
    private GameObject wallsContainer;
    /// <summary>
    /// Indexes run in parallel with rightWalls; every loop over leftWalls also indexes rightWalls,
    /// so both arrays must have the same length.
    /// </summary>
    public InGameEnvironmentBase[] leftWalls;
    public InGameEnvironmentBase[] rightWalls;
    [SerializeField]
    private GameObject foregroundContainer;
    /// <summary>
    /// Must match RightForeGroundWalls in length, since the foreground loops walk this array and
    /// index the right one with the same i.
    /// </summary>
    public PercentageMovement[] LeftForeGroundWalls;
    public PercentageMovement[] RightForeGroundWalls;
    [SerializeField]
    private SpriteRenderer BackgroundImage;
    [SerializeField]
    private GameObject Vigniete;
    [SerializeField]
    private GameObject backgroundTilesContainer;
    /// <summary>
    /// Tiles are expected top to bottom: index 0 highest, each next one backgroundDist lower, as
    /// Init lays them out.
    /// </summary>
    public InGameEnvironmentBase[] BackgroundTiles;  
    [SerializeField]
    private MoovingBg moovingBg;
    [SerializeField]
    private GameObject gradientContainer;
    [SerializeField]
    private SpriteRenderer[] gradientSpriters;
    /// <summary>
    /// Set by ResetPosition and cleared by OnPlay, so repeated reset requests between two plays
    /// re-lay the tiles only once.
    /// </summary>
    private bool reseted; 
    
    [Header("Do not touch this")]
    /// <summary>
    /// set in inspector!
    /// </summary>
    public Camera mainCam;
    
    
    [Header("Variables to adjust")]
    /// <summary>
    /// a nice random gives infinite tile generation.
    /// </summary>
    public int[] LeftRandomNumbers;
    public int[] RightRandomNumbers;
    public int[] BackgroundRandomNumbers;
    /// <summary>
    /// editable values to set where the tiles are spawned
    /// </summary>
    public float WallTopStartPosition = 8.3f;
    public float ForegroundTopStartPosition = 9.5f;
    public float wallsDist = 5.12f;
    public float backgroundDist = 5f;
    public float ForegroundDist = 7f;
    /// <summary>
    /// A tile more than this far above or below the camera is recycled to the opposite end of its
    /// chain; it should exceed half the chain height or tiles can bounce every frame.
    /// </summary>
    public float DistanceBound = 20f;

    
    int currentBackgroundIndex;
    int currentWallLeftIndex;
    int currentWallRightIndex;
    int currentForegroundLeftIndex;
    int currentForegroundRightIndex;
    /// <summary>
    /// Sorting order for walls: 1 draws them in front, -1 behind; background tiles use -2 and
    /// foreground 2.
    /// </summary>
    int zPosition = 1;
    Transform cameraPosition;
    float leftXPosition;

    /// <summary>
    /// Stays null until the first skin change arrives, so Update and Init rely on onChangeSkin
    /// firing before any frame uses it.
    /// </summary>
    EnvironmentSkin currentSkin;
    #endregion
    #region Properties
    /// <summary>
    /// Setting the colour also tints every child of the tile container, so tiles recoloured here
    /// keep the tint until another value is set.
    /// </summary>
    public Color MoovingBgColor
    {
        set
        {
            moovingBg.currentColor = value;
            for (int i = 0; i < backgroundTilesContainer.transform.childCount; i++)
            {
                backgroundTilesContainer.transform.GetChild(i).GetComponent<SpriteRenderer>().color = value;
            }
        }
        get
        {
            return moovingBg.currentColor;
        }
    }
    #endregion
    #region Delegates
    /// <summary>
    /// when we change the skin of the player, this one is called
    /// </summary>
    /// <param name="_skin"></param>
    void OnChangeSkin(PlayerSkin _skin)
    {
        // Alpha zero means "no gradient"; the skin then picks between its own background colour
        // and the default sprite setup.
        if (_skin.currentGradientColor.a == 0.0f)
        {
            gradientContainer.SetActive(false);
            Color bgColor = _skin.currentSkinBgColor;
            //with this we can use the default colors on the new background
            if (bgColor.a == 0.0f)
            {
                //first we set the color to white (to reset it if it was changed by a skin with a custom background color)
                MoovingBgColor = Color.white;
                //then we can do the default pattern again.
                currentSkin = _skin.environment;
                //check for the current background type (if not moving , just a backimage)
                if (currentSkin.BackgroundSkin != null)
                {
                    BackgroundImage.gameObject.SetActive(true);
                    BackgroundImage.sprite = currentSkin.BackgroundSkin;
                    backgroundTilesContainer.SetActive(false);
                }
                //if we do have a bg tile, use that (most of the time)
                else if (currentSkin.MovableBgSkin.Length > 0)
                {
                    BackgroundImage.gameObject.SetActive(false);
                    backgroundTilesContainer.SetActive(true);
                }
                //if we don't have a bg, but maybe walls etc, disable this
                else
                {
                    BackgroundImage.gameObject.SetActive(false);
                    backgroundTilesContainer.SetActive(false);
                }
            }
            else
            {
                currentSkin = _skin.environment;
                // With a custom colour, the background objects keep whatever active state they
                // already had; only the tint changes.
                MoovingBgColor = bgColor;
            }

        }
        else
        {//if we do have gradient, use that again
            MoovingBgColor = Color.white;
            currentSkin = _skin.environment;
            gradientContainer.SetActive(true);
            for (int i = 0; i < gradientSpriters.Length; i++)
                gradientSpriters[i].color = _skin.currentGradientColor;
        }

        //set the things that always should happen
        Vigniete.SetActive(currentSkin.AvailableVigniete);
        // Must be set before Init, which passes zPosition to every wall it lays out.
        zPosition = (currentSkin.WallsInFront) ? 1 : -1;
        Init();
    }

    #endregion
    #region MonoDevelop
    void Awake()
    {
        cameraPosition = mainCam.transform;
        // Left edge of the view in world units at the bottom-left viewport corner; right walls
        // mirror it at -leftXPosition, so the camera is assumed centred on x = 0 here.
        leftXPosition = mainCam.ViewportToWorldPoint(Vector3.zero).x + 0.9f; //0.9f because the tiles are not exactly a multiple of 2
        // Subscribed without a matching unsubscribe, so the event source holds this manager for
        // its lifetime.
        EventManager.Instance.onChangeSkin += OnChangeSkin;
        EventManager.Instance.onGameStarted += OnPlay;
    }
    
    public void ResetPosition()
    {
        if (reseted)
            return;
        reseted = true;
        Init();
    }

    void Update()
    {
        
        // Recycling stops while the player is dead, so tiles stay put until the next reset.
        if (!PlayerManager.isPlayerDead)
        {
            if (currentSkin.WallsSkin.Length > 0)
            {
                CheckWalls();
            }
            if (currentSkin.ForegroundSkin.Length > 0)
            {
                CheckForeGround();
            }
            if (currentSkin.MovableBgSkin.Length > 0)
            {
                CheckBackground();
            }
        }
    }
    /// <summary>
    /// allows the position to be reset again
    /// </summary>
    void OnPlay()
    {
        reseted = false;
    }
    #endregion
    #region Custom
    /// <summary>
    /// the same as the foreground, but then a bit simpeler
    /// </summary>
    void CheckBackground()
    {
        for (int i = 0; i < BackgroundTiles.Length; i++)
        {
            // Tile far above the camera: move it below the lowest tile. Index 0 has no lower
            // neighbour in array order, so it wraps to the last tile.
            if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {//if the first and the last tile didnt change their position, we need to set them both to the start position
                if ( i == 0 )
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[BackgroundTiles.Length - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                else
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i - 1].transform.position.y - backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                // Negative offset from the running index picks sprites for the lower end; Abs in
                // the lookup keeps negative indexes valid.
                BackgroundTiles[i].Init(GetNextBackgroundSprite(currentBackgroundIndex - BackgroundTiles.Length), -2);
                currentBackgroundIndex--;
            }
            else if (BackgroundTiles[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {//if the first and the last tile didnt change their position, we need to set them both to the start position
                if (i == BackgroundTiles.Length - 1)//this one is needed to make tile on the other side
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[0].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                else
                {
                    BackgroundTiles[i].transform.position = new Vector3(BackgroundTiles[i].transform.position.x, BackgroundTiles[i + 1].transform.position.y + backgroundDist, BackgroundTiles[i].transform.position.z);
                }
                BackgroundTiles[i].Init(GetNextBackgroundSprite(currentBackgroundIndex), -2);
                
                currentBackgroundIndex++;
            }
        }
    }

    /// <summary>
    /// this one basically looks if the foreground walls are out of the camera, and put them back at the back if possible
    /// </summary>
    void CheckForeGround()
    {
        for (int i = 0; i < LeftForeGroundWalls.Length; i++)
        {
            // The left tile alone decides when a pair moves; right tiles are moved with the same
            // i, so both sides stay aligned.
            if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {
                //if the first and the last tile didnt change their position, we need to set them both to the start position
                if (i == 0)
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[LeftForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[RightForeGroundWalls.Length - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                else
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i - 1].transform.position.y - ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i - 1].transform.position.y - ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                // Index minus array length chooses sprites for tiles moved downward; with 4 tiles
                // and index 0 the lookup index is -4, and Abs(-4 % n) stays in range.
                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex - RightForeGroundWalls.Length), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex - LeftForeGroundWalls.Length), 2);
                
                currentForegroundLeftIndex--;
                currentForegroundRightIndex--;
            }
            else if (LeftForeGroundWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {
                //if the first and the last tile didnt change their position, we need to set them both to the start position
                if (i == LeftForeGroundWalls.Length - 1)//this one is needed to make tile on the other side
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[0].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[0].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                  
                }
                else
                {
                    LeftForeGroundWalls[i].transform.position = new Vector3(LeftForeGroundWalls[i].transform.position.x, LeftForeGroundWalls[i + 1].transform.position.y + ForegroundDist, LeftForeGroundWalls[i].transform.position.z);
                    RightForeGroundWalls[i].transform.position = new Vector3(RightForeGroundWalls[i].transform.position.x, RightForeGroundWalls[i + 1].transform.position.y + ForegroundDist, RightForeGroundWalls[i].transform.position.z);
                }
                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundRightIndex), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundLeftIndex), 2);
               
                
                currentForegroundLeftIndex++;
                currentForegroundRightIndex++;
            }
        }
    }
    /// <summary>
    /// Similar to the background
    /// </summary>
    void CheckWalls()
    {
        for (int i = 0; i < leftWalls.Length; i++)
        {
            // Same recycling as the foreground, but with wallsDist spacing and the skin's wall
            // sprites.
            if (leftWalls[i].transform.position.y - cameraPosition.position.y > DistanceBound)
            {
                //if the first and the last tile didnt change their position, we need to set them both to the start position
                if (i == 0)
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[leftWalls.Length - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[rightWalls.Length - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
                }
                else
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i - 1].transform.position.y - wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i - 1].transform.position.y - wallsDist, rightWalls[i].transform.position.z);
                }
                // Right walls take the left counter here and left walls the right one; both
                // counters always change together, so the value is the same.
                rightWalls[i].Init(GetNextWallSprite(false, currentWallLeftIndex - rightWalls.Length), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallRightIndex - leftWalls.Length), zPosition);
                
                currentWallLeftIndex--;
                currentWallRightIndex--;
            }
            else if (leftWalls[i].transform.position.y - cameraPosition.position.y < -DistanceBound)
            {
                //if the first and the last tile didnt change their position, we need to set them both to the start position
                if (i == leftWalls.Length - 1)//this one is needed to make tile on the other side
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[0].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[0].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
                }
                else
                {
                    leftWalls[i].transform.position = new Vector3(leftWalls[i].transform.position.x, leftWalls[i + 1].transform.position.y + wallsDist, leftWalls[i].transform.position.z);
                    rightWalls[i].transform.position = new Vector3(rightWalls[i].transform.position.x, rightWalls[i + 1].transform.position.y + wallsDist, rightWalls[i].transform.position.z);
                }
                rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
                
                currentWallRightIndex++;
                currentWallLeftIndex++;
            }
        }
    }
    /// <summary>
    /// after the game has been reset, this one is called
    /// </summary>
    void Init()
    {
        //first, reset the current tileindexes
        currentWallRightIndex = 0;
        currentWallLeftIndex = 0;
        currentForegroundLeftIndex = 0;
        currentForegroundRightIndex = 0;
        currentBackgroundIndex = 0;
        
        //continue with checking if we do have walls, if we do, set all the walls, left and right to the starting positions and position them right
        if (currentSkin.WallsSkin.Length > 0)
        {
            wallsContainer.SetActive(true);
            for (int i = 0; i < leftWalls.Length; i++)
            {
                // Tile i sits wallsDist lower than tile i-1, e.g. with 8.3 and 5.12 the first
                // three are at 8.3, 3.18 and -1.94.
                leftWalls[i].transform.position = new Vector3(leftXPosition, WallTopStartPosition - wallsDist * i, 0);
                rightWalls[i].transform.position = new Vector3(-leftXPosition, WallTopStartPosition - wallsDist * i, 0);
                rightWalls[i].Init(GetNextWallSprite(false, currentWallRightIndex), zPosition);
                leftWalls[i].Init(GetNextWallSprite(true, currentWallLeftIndex), zPosition);
                
                currentWallRightIndex++;
                currentWallLeftIndex++;
            }
        }
        else
        {//and else , disable them
            wallsContainer.SetActive(false);
        }
        if (currentSkin.MovableBgSkin.Length > 0)
        {
            backgroundTilesContainer.SetActive(true);
            for (int i = 0; i < BackgroundTiles.Length; i++)
            {
                BackgroundTiles[i].transform.position = new Vector3(0, WallTopStartPosition - backgroundDist * i, 0);
                BackgroundTiles[i].Init(GetNextBackgroundSprite(currentBackgroundIndex), -2);
                currentBackgroundIndex++;
            }
        }
        else
        {
            backgroundTilesContainer.SetActive(false);
        }
       
        if (currentSkin.ForegroundSkin.Length > 0)
        {
            foregroundContainer.SetActive(true);
            for (int i = 0; i < LeftForeGroundWalls.Length; i++)
            {
                LeftForeGroundWalls[i].transform.position = new Vector3(leftXPosition, ForegroundTopStartPosition - ForegroundDist * i, 0);
                RightForeGroundWalls[i].transform.position = new Vector3(-leftXPosition, ForegroundTopStartPosition - ForegroundDist * i, 0);
                RightForeGroundWalls[i].Init(GetNextForeGroundSprite(false, currentForegroundLeftIndex), 2);
                LeftForeGroundWalls[i].Init(GetNextForeGroundSprite(true, currentForegroundRightIndex), 2);
                
                currentForegroundLeftIndex++;
                currentForegroundRightIndex++;
            }
            
        }
        else
        {
            foregroundContainer.SetActive(false);
        }

        // Counters are zeroed again after laying out, so recycling counts from 0 instead of
        // continuing from the array length.
        currentWallRightIndex = 0;
        currentWallLeftIndex = 0;
        currentForegroundLeftIndex = 0;
        currentForegroundRightIndex = 0;
        currentBackgroundIndex = 0;

        // Runs one recycle pass straight away so a background tile already past DistanceBound is
        // moved before the first frame is drawn.
        CheckBackground();
        
    }
    /// <summary>
    /// get the next sprite on count of their "randon" array for walls
    /// </summary>
    /// <param name="_left"></param>
    /// <param name="_index"></param>
    /// <returns></returns>
    Sprite GetNextWallSprite(bool _left,int _index)
    {
        if (_left)
            return currentSkin.WallsSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
        else
            return currentSkin.WallsSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
    }
    /// <summary>
    /// get the next sprite on count of their "randon" array for attributes
    /// </summary>
    /// <param name="_left"></param>
    /// <param name="_index"></param>
    /// <returns></returns>
    Sprite GetNextForeGroundSprite(bool _left, int _index)
    {
        if (_left)
            return currentSkin.ForegroundSkin[LeftRandomNumbers[Mathf.Abs(_index % LeftRandomNumbers.Length)]];
        else
            return currentSkin.ForegroundSkin[RightRandomNumbers[Mathf.Abs(_index % RightRandomNumbers.Length)]];
    }
    /// <summary>
    /// get the indexes from its own array
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    Sprite GetNextBackgroundSprite(int _index)
    {
        // Returns null when either array is empty, which leaves that tile with no sprite.
        if (BackgroundRandomNumbers.Length > 0 && currentSkin.MovableBgSkin.Length > 0)
        {
            return currentSkin.MovableBgSkin[BackgroundRandomNumbers[Mathf.Abs(_index % BackgroundRandomNumbers.Length)]];
        }
        else
            return null;
    }
    #endregion
}
