/*
 * Builds menu previews of Hanano: each static method adds her prefab under an NGUI parent, sets
 * the shared isShowByUI flag, removes physics, loads bullets and the weapon node for a zero-based
 * weaponId, then starts a skill loop. The two differ only in the second preview's offset and in
 * the loop they start.
 */
using System;
using UnityEngine;

/// <summary>
/// Hanano: menu previews of her two skills, like Kelly's.
/// </summary>
public class Hanano : PlayerController
{
	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Hanano/Hanano"));
		// Static and shared by all players; LevelManager.Start sets it back to false.
		PlayerControllerBase.isShowByUI = true;
		Hanano script = result.GetComponent<Hanano>();
		script.name = "Hanano";
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		// weaponId is zero-based: 0 loads HananoNormalBullet1 and HananoFinalBullet1, and
		// ChangeWeapon(1) shows node weapon1.
		script.normalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop1();
		return result;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Hanano/Hanano"));
		PlayerControllerBase.isShowByUI = true;
		Hanano script = result.GetComponent<Hanano>();
		script.name = "Hanano";
		// The second preview sits 1.75 units right of the parent's origin.
		script.transform.localPosition = new Vector3(1.75f, 0, 0);
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Hanano/bullets/HananoFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop2();
		return result;
	}
}
