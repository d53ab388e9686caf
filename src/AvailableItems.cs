/*
 * Shows a badge with how many shop items the player can afford, and gives it a repeating
 * pop-and-bounce scale effect. Refresh asks the Shop for a count filtered by Type and Tag. It
 * hides the badge at zero and otherwise writes the count or a plus sign. It reruns whenever soft
 * or hard cash changes, through handlers added in Awake and removed in OnDestroy. Update
 * alternates between running PoppingIn until the scale settles and waiting TimeInterval seconds
 * before restarting the pop at 1.25 scale.
 */
using UnityEngine;

public class AvailableItems : MonoBehaviour
{
    public GUI3DText Text;

    public string Type = string.Empty;
    public string Tag  = string.Empty;
    /// <summary>
    /// Set by Refresh; zero hides the badge.
    /// </summary>
    [HideInInspector]
    public int Count = 0;
    public float TimeInterval  = 2.0f;
    public float MaxScaleSpeed = 15.0f;
    public float MaxAcceleration = 50f;
    public float BounceFactor    = 0.2f;
    public bool  Bounce          = true;

    private Vector3 speed;
    private Vector3 scale;
    private Vector3 difference;
    private int     samePositionFrames;
    private float   timer;
    /// <summary>
    /// Multiplies both the restart speed and the per-frame scale step; nothing here changes it from
    /// 1.
    /// </summary>
    private float   factor = 1f;
    /// <summary>
    /// True while PoppingIn runs; the pause timer only advances while it is false.
    /// </summary>
    private bool effectEnabled = true;

    private GUI3DObject guiObject;

    private void Awake()
    {
        // Handlers are added in Awake rather than OnEnable, so cash changes still refresh the
        // count while the badge is disabled.
        if(GameDataBase<GameData>.Instance != null)
        {
            GameDataBase<GameData>.Instance.PlayerSoftCashChangeEvent += OnMoneyChange;
            GameDataBase<GameData>.Instance.PlayerHardCashChangeEvent += OnMoneyChange;
        } 
    }

    private void OnEnable()
    {
        effectEnabled = true;
        if(Text == null)
        {
            Text = GetComponentInChildren<GUI3DText>();
        }
        
        if(guiObject == null)
        {
            guiObject = GetComponent<GUI3DObject>();
        }
       
        // Refresh dereferences both, so it is skipped until both are found.
        if(guiObject != null && Text != null)
        {
            Refresh();
        }
    }
    
    private void OnDestroy()
    {
        if(GameDataBase<GameData>.Instance != null)
        {
            GameDataBase<GameData>.Instance.PlayerSoftCashChangeEvent -= OnMoneyChange;
            GameDataBase<GameData>.Instance.PlayerHardCashChangeEvent -= OnMoneyChange;
        }   
    }

    public void Refresh()
    {
        // Without the Shop or game data nothing is counted and the badge keeps its previous state.
        if(!MonoBehaviorSingletonCreate<Shop>.IsAvailable() || GameDataBase<GameData>.Instance == null)
        {
            return;
        }
        
        Count = 0;
        // An empty Type counts all items, Type alone counts that type, and Type plus Tag counts
        // that subset with two extra flags set.
        if(Type == string.Empty)
        {
            Count = MonoBehaviorSingletonCreate<Shop>.Instance.CanPurchaseItemsCount();
        }
        else if(Tag == string.Empty)
        {
            Count = MonoBehaviorSingletonCreate<Shop>.Instance.CanPurchaseItemsCount(Type);
        }
        else
        {
            Count = MonoBehaviorSingletonCreate<Shop>.Instance.CanPurchaseItemsCount(Type, Tag, true, true);
        }

        // For example, 3 affordable items shows "3", while any count above 9 shows "+".
        if(Count == 0)
        {
            guiObject.SetVisible(false);   
        }
        else
        {
            if(Count <= 9)
            {
                Text.Text = Count.ToString();
            }
            else
            {
                Text.Text = "+";
            }

            guiObject.SetVisible(true);   
        }
    }
    
    private void OnMoneyChange(int money)
    {
        Refresh();
    }

    private void Update()
    {
        if(Bounce)
        {
            if(effectEnabled)
            {
                if(PoppingIn())
                {
                    effectEnabled = false;
                }
            }
            else
            {
                // Counts the pause between pops using the GUI manager's delta time.
                timer += MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
                if(timer >= TimeInterval)
                {
                    timer = 0;
                    // Restarts x and y at 1.25 with outward speed MaxScaleSpeed. With the
                    // defaults, speed 15 falls by 50 per second, so the scale keeps growing for
                    // 0.3 s before shrinking back.
                    scale = Vector3.zero;
                    scale.x = 1.25f;
                    scale.y = 1.25f;
                    scale.z = 1;
                    difference = Vector3.one - scale;
                    speed = Vector3.one * MaxScaleSpeed * factor;
                    speed.z = 0;
                    // The transform is set to 1 here; the 1.25 start shows from the next PoppingIn
                    // frame.
                    guiObject.transform.localScale = Vector3.one;
                    effectEnabled = true;
                }
            }
        }
    }

    private bool PoppingIn()
    {
        // Only x and y decelerate; z speed stays 0, so depth never changes.
        speed.x -= MaxAcceleration * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
        speed.y -= MaxAcceleration * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;

        scale += speed * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime * factor;
        difference = Vector3.one - scale;

        // Bounce Factor
        if(scale.x < 1f || scale.y < 1f)
        {
            // Dropping below 1 snaps to 1 and reverses speed scaled by BounceFactor, so -20
            // becomes +4 with the default 0.2.
            scale = Vector3.one;
            speed *= -1 * BounceFactor;
            difference = Vector3.one - scale;  
        }

       guiObject.transform.localScale = scale;

       // Check if not moving anymore
       if(difference.sqrMagnitude <= 0f)
        {
            // The difference is zero only when the scale sits exactly at 1; five such frames in a
            // row end the pop.
            samePositionFrames++;
            if(samePositionFrames >= 5)
            {
                return true;
            }
        }
        else
        {
            samePositionFrames = 0;
        }
        return false;
    }
}
