using UnityEngine;
/// <summary>
/// This one checks for the ball sesitivity when passing through, but from above
/// and play the animation of the rim things.
/// </summary>
public class BasketScript : MonoBehaviour
{

    [HideInInspector]
    public GameObject player;
    [SerializeField]
    Animation anim;
    ///<summary>
    /// basketrim has 4 colliders at the moment, if 2 are hit, that means you're going under/above
    ///</summary>
    [SerializeField]
    public Collider2D collider;
    [SerializeField]
    Animation[] ObjectsToAnimate;
    [SerializeField]
    GameObject[] ObjectsToHide;
    [SerializeField]
    [Header("Modify down here")]
    int DistanceFromPlayerToReset = 2;
    [SerializeField]
    Texture explosionMat;
    bool Perfect;
    void Awake()
    {
        Perfect = true;
    }
    /// <summary>
    /// if you DO pass through, this function  is called.
    /// plays some sounds and animations
    /// also sets the score
    /// </summary>
    public void Pass()
    {
        // In ThreePointLimit mode nothing is scored while the player cannot score; this also
        // assumes the current player is a DefaultPlayer.
        if (GameManager.Instance != null && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
        {
            if (!(GameManager.Instance.playerManager.currentPlayer as DefaultPlayer).canScore)
                return;
            EventManager.Instance.SendOnThreePointLimit(false);
        }
        // Turned off first so the same pass cannot trigger Pass a second time.
        collider.enabled = false;
        if (anim != null)
            anim.Play();
        for (int i = 0; i < ObjectsToAnimate.Length; i++)
        {
            ObjectsToAnimate[i].Play();
        }
        for (int i = 0; i < ObjectsToHide.Length; i++)
        {
            Destroy(ObjectsToHide[i]);
        }
        // Uses the first animated object's box colliders, so ObjectsToAnimate must not be empty.
        BoxCollider2D[] boxes = ObjectsToAnimate[0].gameObject.GetComponentsInChildren<BoxCollider2D>();
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].enabled = false;
        }
        if (GameManager.Instance != null && GameManager.Instance.currentLevel.currentGameplay == PlayerType.FlappyPlayer)
        {
            // Flappy mode decides "perfect" itself and ignores whether the rim was touched.
            Perfect = (GameManager.Instance.playerManager.currentPlayer as FlappyPlayer).isPerfect;

        }
        if (GameManager.Instance != null )
        {
            if (GameManager.Instance.CanVibrate)
                Handheld.Vibrate();
        }
        EventManager.Instance.SendPlayerPerfect(Perfect);
        EventManager.Instance.SendPlayerCoinEvent(GameManager.Instance.playerManager.coinMultiplier);
        // The null check on explosionMat only selects which skin texture to send; the field itself
        // is never passed on.
        if (explosionMat == null)
        EventManager.Instance.SendOnRimExplode(transform.position,GameManager.Instance.playerManager.playerSkins[GameManager.Instance.playerManager.currentSkin].blueExplosionTexture);
        else
            EventManager.Instance.SendOnRimExplode(transform.position, GameManager.Instance.playerManager.playerSkins[GameManager.Instance.playerManager.currentSkin].rimExplosionTexture);
        // The hoop deactivates itself last, after all events have been sent.
        gameObject.SetActive(false);
    }
#region Variables
    /// <summary>
    /// when the player hits one of the basketball rims, this function is called
    /// </summary>
    /// <param name="_player"></param>
    public void OnRimTouch(GameObject _player)
    {
        player = _player;
        Perfect = false;
    }
    #endregion

    /// <summary>
    /// if the ball is far away from the basket, we want the basket sensitive again
    /// this functions let's that do.. and check that..
    /// </summary>
    void Update()
    {
        
        if (player != null)
        {
            // Resetting needs the ball to leave the range, so a ball that grazes the rim and stays
            // near keeps Perfect false.
            if (Vector2.Distance(player.transform.position, transform.position) > DistanceFromPlayerToReset)
            {
                Perfect = true;
                player = null;
            }
        }
    }
    #region BasketIntro
    /// <summary>
    /// again to make sure abou tthe direction of the ball, one collider 
    /// </summary>
    /// <param name="_other"></param>
    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "ball")
        {
            float angle = GetDirectionsAngle(transform.up, _other.transform.position - transform.position);

            // Angles are measured from the hoop's up vector; anything between 90 and 270 degrees
            // lies on the lower side, so entering there counts as coming from below.
            if (270f > angle && angle > 90f)
                fromAbove = false;
            else
                fromAbove = true;
        }
    }

    bool fromAbove;
    /// <summary>
    /// another one, but for the second collider.
    /// </summary>
    /// <param name="_other"></param>
    void OnTriggerExit2D(Collider2D _other)
    {
        // A score needs the ball to enter from above and then leave on the lower side, which gives
        // a clean top-down pass.
        if (_other.tag == "ball" && fromAbove)
        {
            
            float angle = GetDirectionsAngle(transform.up, _other.transform.position - transform.position);

            if (270f > angle && angle > 90f)
            {
                if (GameManager.Instance != null && GameManager.Instance.currentLevel.currentGameplay == PlayerType.ThreePointLimit)
                {
                    if ((GameManager.Instance.playerManager.currentPlayer as DefaultPlayer).canScore)
                    {
                        Pass();
                    }
                    else
                    {
                        // A correct pass made while scoring is blocked is reported as an underpass
                        // instead.
                        EventManager.Instance.SendUnderpassEvent();
                    }
                }
                else
                {
                    Pass();
                }
            }
        }
    }
    /// <summary>
    /// simple get angle between 2 vectors, with cross and dot product.
    /// </summary>
    /// <param name="_basketUp"></param>
    /// <param name="_ballBasketDir"></param>
    /// <returns></returns>
    float GetDirectionsAngle(Vector3 _basketUp, Vector3 _ballBasketDir)
    {
        Vector2 baseUp = _basketUp;
        Vector2 ballDir = _ballBasketDir;

        float angle = Vector2.Angle(baseUp, ballDir);

        // Vector2.Angle gives only 0 to 180 degrees; a positive cross product flips it so the
        // result runs the full 0 to 360, for example 90 becomes 270.
        if (Vector3.Cross(baseUp, ballDir).z > 0)
            angle = 360 - angle;
        return angle;
    }
    #endregion
}
