/*
 * Plays short visual effects over UI objects. The IEnumerator methods instantiate an effect prefab
 * from Resources under the given parent, optionally rescale it, wait a fixed time and destroy it,
 * so a caller must run them with StartCoroutine on an active MonoBehaviour for the cleanup to
 * happen. The void methods only forward to the level-up, upgrade and purchase effect components.
 */
using System.Collections;
using UnityEngine;

public class UIEffectManager : MonoBehaviour
{
    public static IEnumerator ShowComposeEffect(GameObject parent, Vector3 size)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Compose"));
        // A zero size keeps the prefab's own scale; otherwise the first MeshCollider found in the
        // effect's children is rescaled, and nothing changes if there is none.
        if (size != Vector3.zero)
        {
            MeshCollider mec = go.GetComponentInChildren<MeshCollider>();
            if (mec != null)
            {
                mec.transform.localScale = size;
            }
        }
        // The effect object lives for one second before it is destroyed.
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }

    public static IEnumerator ShowUpgradeStarEffect(GameObject parent, Vector3 size)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Upgrade_Star"));
        if(size != Vector3.zero)
        {
            MeshCollider mec = go.GetComponentInChildren<MeshCollider>();
            if(mec != null)
            {
                mec.transform.localScale = size;
            }
        }
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }

    public static IEnumerator ShowUpgradeQualityEffect(GameObject parent, Vector3 size)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Upgrade_Quality"));
        if (size != Vector3.zero)
        {
            MeshCollider mec = go.GetComponentInChildren<MeshCollider>();
            if (mec != null)
            {
                mec.transform.localScale = size;
            }
        }
        yield return new WaitForSeconds(1f);
        Destroy(go);
    }

    public static IEnumerator ShowConsumeEffect(GameObject parent)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Consume"));
        // This effect, the star effect and the upgrade-failed effect last 1.25 seconds.
        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    public static IEnumerator ShowStarEffect(GameObject parent, Vector3 size)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_Star"));
        if (size != Vector3.zero)
        {
            MeshCollider mec = go.GetComponentInChildren<MeshCollider>();
            if (mec != null)
            {
                mec.transform.localScale = size;
            }
        }
        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    public static void ShowLevelUpEffect(GameObject parent, int level)
    {
        UILevelUpEffect.ShowUILevelUpEffect(parent, level);
    }

    public static void ShowSuccessEffect(GameObject parent, string effectName, int fightpoint)
    {
        UIUpgradeEffect.ShowUIUpgradeEffect(parent, effectName, fightpoint);
    }

    public static IEnumerator ShowUpgradeFailedEffect(GameObject parent)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_UpgradeFailed"));
        // Moved to z = -1000 within the parent; the other effects are not repositioned.
        go.transform.localPosition = new Vector3(0, 0, -1000);
        yield return new WaitForSeconds(1.25f);
        Destroy(go);
    }

    public static void ShowPurchaseSuccessEffect(GameObject parent, UIPurchaseEffect.ItemType itemType, int id)
    {
        // Receives the item type and st_id chosen by the caller; its lifetime is left to
        // UIPurchaseEffect.
        UIPurchaseEffect.ShowUIPurchaseEffect(parent, itemType, id);
    }
}
