/*
 * Per-pawn controller base that caches the sibling Pawn component at Start and keeps the trigger,
 * animation and animation-event info from the latest throw event. For a non-enemy pawn, a throw
 * event also spawns a projectile prefab at a locator and passes it the same info.
 */
using UnityEngine;

public class PawnControllerBase : MonoBehaviour 
{
    protected Pawn pawn;
    
    // simple data
    public TriggerInfo lastTriggerInfo { get; set; }
    public AnimInfo lastAnimInfo { get; set; }
    public AnimationEventInfo lastAnimationEventInfo { get; set; }
 
	// Use this for initialization
	virtual protected void Start()
	{
        pawn = gameObject.GetComponent<Pawn>();
        // Runs only after the Pawn is cached, so an override of ResetVariables can already use it.
        ResetVariables();
	}
    virtual protected void OnDestroy()
    {}

    virtual public void ResetVariables()
    {
        lastTriggerInfo = null;
        lastAnimInfo = null;
        lastAnimationEventInfo = null;
    }

    // Update is called once per frame
	virtual protected void Update()
	{ }

    virtual protected void FixedUpdate()
    { }
    virtual public void OnAnimThrow(TriggerInfo triggerInfo, AnimInfo animInfo, AnimationEventInfo animationEventInfo)
    {
        // The infos are stored for enemies too, before the non-enemy check.
        lastTriggerInfo = triggerInfo;
        lastAnimInfo = animInfo;
        lastAnimationEventInfo = animationEventInfo;
        if (!pawn.isEnemy)
        {
            // The spawn point comes from the locator named in locatorName.
            Vector3 locatorPosition = Helper.FindWorldLogicalPosition(pawn, animationEventInfo.locatorName);
            if (!string.IsNullOrEmpty(animationEventInfo.locatorNameBack))
            {
                // locatorNameBack is used as the Resources path of the projectile prefab, not as a
                // locator name. The rotation tilts the projectile around X by the camera angle.
                // The prefab needs a ProjectileHadoken component for the following assignments to
                // work.
                GameObject hadoken = (GameObject)Instantiate(Resources.Load(animationEventInfo.locatorNameBack), locatorPosition, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
                ProjectileHadoken projectile = hadoken.GetComponent<ProjectileHadoken>();
                projectile.airTime = Tweakables.projectileAirTime;
                projectile.owner = pawn;
                projectile.triggerInfo = triggerInfo;
                projectile.animInfo = animInfo;
                projectile.animationEventInfo = animationEventInfo;
            }
            else
                Debug.LogWarning("For MC throw event, you must specify the hadoken prefab in the locatorNameBack field");
        }
    }
}
