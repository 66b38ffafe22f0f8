/*
 * Holds a set of effect prefabs with charge, bullet and display settings. Start instantiates each
 * prefab as a child, and TriggerGroup later fires each child's IDiceEffect, so triggering relies
 * on Start having run. Bullet variant effects are fired straight on the prefab objects instead of
 * on children.
 */
using UnityEngine;

public class EffectGroup : MonoBehaviour
{
    public int chargeReq = 5;
    [Header("-1 is infinite")] public int bulletCount = 10;
    public GameObject[] effects;
    public GameObject[] bulletVariantEffects;
    private IDiceEffect[] diceEffectInstances;
    public string DisplayName;
    public Sprite icon;
    public GameObject bulletPrefab;
    public bool simulateUpdate;

    private void Start()
    {
        diceEffectInstances = new IDiceEffect[effects.Length];
        for (var i = 0; i < effects.Length; i++) Instantiate(effects[i], transform);
    }

    public void SimulatedUpdate(GameObject source)
    {
        if (simulateUpdate)
            for (var i = 0; i < effects.Length; i++)
            {
                if (effects[i] != null)
                {
                }
            }
    }

    public void TriggerGroup(Vector2 position, GameObject instigator)
    {
        print("Triggered Group");
        for (var i = 0; i < transform.childCount; i++)
        {
            print("Triggered " + transform.GetChild(i).name);
            // Every child must carry an IDiceEffect component, since the lookup result is used
            // without a null check.
            transform.GetChild(i).GetComponent<IDiceEffect>().TriggerEffect(position, instigator);
        }
    }

    public void TriggerBulletVariant(Vector2 position, GameObject instigator)
    {
        if (bulletVariantEffects.Length != 0)
            for (var i = 0; i < bulletVariantEffects.Length; i++)
                if (bulletVariantEffects[i] != null)
                    bulletVariantEffects[i].GetComponent<IDiceEffect>().TriggerEffect(position, instigator);
    }
}
