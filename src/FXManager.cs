/*
 * Spawns effect prefabs for blood, dust and potions through a static instance. Each spawn method
 * clones its prefab at the given position and rotation, schedules the clone's destruction after
 * time_destroy seconds and returns it through obj. The dust clone from FX_PotionSprite can be
 * paused and resumed by setting it inactive and active.
 */
using UnityEngine;

public class FXManager : MonoBehaviour
{
    public static FXManager mInstance;
    public GameObject FX_bloodObj;
    public GameObject FX_dustObj;
    public GameObject FX_potionRageObj;
    public GameObject FX_potionRecoveryObj;

    public void Awake()
    {
        mInstance = this;
    }
    public void OnDestroy()
    {
        mInstance = null;
    }
    public void FX_Blood(Vector3 position, Quaternion rotation, float time_destroy, out GameObject obj)
    {
        obj = Instantiate(FX_bloodObj, position, rotation) as GameObject;
        Destroy(obj, time_destroy);
    }

    public void FX_PotionSprite(Vector3 position, Quaternion rotation, float time_destroy, out GameObject obj)
    {
        obj = Instantiate(FX_dustObj, position, rotation) as GameObject;
        Destroy(obj, time_destroy);
    }
    public void FX_PotionSpriteStopMoving(GameObject dust)
    {
        // The null test also skips a clone already destroyed by its timer, since Unity compares
        // destroyed objects equal to null.
        if (dust != null)
        {
            dust.SetActive(false);
        }
    }
    public void FX_PotionSpriteKeepMoving(GameObject dust)
    {
        if (dust != null)
        {
            dust.SetActive(true);
        }
    }
    public void FX_PostionRage(Vector3 position, Quaternion rotation, float time_destroy, out GameObject obj)
    {
        obj = Instantiate(FX_potionRageObj, position, rotation) as GameObject;
        Destroy(obj, time_destroy);
    }
    public void FX_PotionRecovery(Vector3 position, Quaternion rotation, float time_destroy, out GameObject obj)
    {
        obj = Instantiate(FX_potionRecoveryObj, position, rotation) as GameObject;
        Destroy(obj, time_destroy);
    }
}
